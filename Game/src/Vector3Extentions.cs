using UnityEngine;

public static class Vector3Extentions
{
  /// <summary>
  /// Allow to modify the vector (this) without declaring a variable and encapsulate that into a new vector. 
  /// In processing IT WILL REQUIRE an extra allocation.
  /// </summary>
  public static Vector3 CloneAndModify(this Vector3 source, float x, float y, float z)
  {
    return new Vector3
    {
      x = source.x + x,
      y = source.y + y,
      z = source.z + z
    };
  }

  /// <summary>
  /// Allow to modify the the vector settings (this) in a execution "i-dont-care" style.
  /// This return the modified copy to has the ability to chain it ! <3 ^^.
  /// </summary>
  public static Vector3 Modify(this Vector3 source, float x, float y, float z)
  {
    source.x += x;
    source.y += y;
    source.z += z;
    return source;
  }

  /// <summary>
  ///  Allow to modify the vector  (this) without declaring a variable and encapsulate that into a new vector, in a random access style, by the way not trough the component but heavily modifying them.
  /// In processing IT WILL REQUIRE an extra allocation.
  /// </summary>
  public static Vector3 CloneAndSetZ(this Vector3 source, float z)
  {
    return new Vector3
    {
      x = source.x,
      y = source.y,
      z = z
    };
  }

  /// <summary>
  ///  Allow to modify the  vector (this) without declaring a variable and encapsulate that into a new vector, in a random access style, by the way not trough the component but heavily modifying them. 
  /// In processing IT WILL REQUIRE an extra allocation.
  /// </summary>
  public static Vector3 CloneAndSetY(this Vector3 source, float y)
  {
    return new Vector3
    {
      x = source.x,
      y = y,
      z = source.z
    };
  }

  /// <summary>
  /// Allow to modify the vector (this) without declaring a variable and encapsulate that into a new vector, in a random access style, by the way not trough the components but heavily modifying them. 
  /// In processing IT WILL REQUIRE an extra allocation.
  /// </summary>
  public static Vector3 CloneAndSetX(this Vector3 source, float x)
  {
    return new Vector3
    {
      x = x,
      y = source.y,
      z = source.z
    };
  }

  /// <summary>
  /// Allow to modify the vector (this) in a execution "i-dont-care" style, in a random access style, by the way not trough the components but heavily modifying them.
  /// This return the modified copy to has the ability to chain it ! <3 ^^.
  /// </summary>
  public static Vector3 SetZ(this Vector3 source, float z)
  {
    source.z = z;
    return source;
  }

  /// <summary>
  /// Allow to modify the vector (this) in a execution "i-dont-care" style.
  /// This return the modified copy to has the ability to chain it ! <3 ^^.
  /// </summary>
  public static Vector3 SetY(this Vector3 source, float y)
  {
    source.y = y;
    return source;
  }

  /// <summary>
  /// Allow to modify the vector (this) in a execution "i-dont-care" style.
  /// This return the modified copy to has the ability to chain it ! <3 ^^
  /// </summary>
  public static Vector3 SetX(this Vector3 source, float x)
  {
    source.x = x;
    return source;
  }

  /// <summary>
  /// Allow to modify the vector (this) in a execution "i-dont-care" style setting a single value
  /// This return the modified copy to has the ability to chain it ! <3 ^^
  /// </summary>
  public static Vector3 Filled(this Vector3 source, float filler)
  {
    source.Set(filler, filler, filler);
    return source;
  }

  /// <summary>
  /// Allow to multiple the vector (this) without declaring a variable and encapsulate that into a new vector, in a random access style, by the way not trough the components but heavily modifying them. 
  /// In processing IT WILL REQUIRE an extra allocation.
  /// </summary>
  public static Vector3 MultiplyComponents(this Vector3 source, Vector3 multiply)
  {
    return new Vector3
    {
      x = source.x * multiply.x,
      y = source.y * multiply.y,
      z = source.z * multiply.z
    };
  }

  /// <summary>
  /// Allow to divide the vector (this) without declaring a variable and encapsulate that into a new vector, in a random access style, by the way not trough the components but heavily modifying them. 
  /// In processing IT WILL REQUIRE an extra allocation.
  /// </summary>
  public static Vector3 DivideComponents(this Vector3 source, Vector3 multiply)
  {
    // A zero component in the divisor gives infinity or NaN, with no exception.
    return new Vector3
    {
      x = source.x / multiply.x,
      y = source.y / multiply.y,
      z = source.z / multiply.z
    };
  }

  /// <summary>
  /// Correct vector (usually position) x component by screen ratio to increase gameplay area on device that have a ratio > default one. Consider a fixed height (Top to Bottom axis). Usually used with camera to enlarge view on wide screen.
  /// </summary>
  public static Vector3 CorrectByScreenRatioFixedHeight(this Vector3 source, Vector2 defaultScreenRef)
  {
    // Scales x by the current aspect over the reference aspect. A 2:1 screen against a 16:9
    // reference multiplies x by about 1.125.
    source.x = source.x*((Screen.width/(float) Screen.height)/(defaultScreenRef.x/defaultScreenRef.y));
    return source;
  }

  /// <summary>
  /// Correct vector (usually position) x component by screen ratio to increase gameplay area on device that have a ratio > default one. Consider a fixed height (Top to Bottom axis). Usually used with camera to enlarge view on wide screen.
  /// </summary>
  public static Vector3 CorrectByScreenRatioFixedHeight(this Vector3 source, float defaultRatioRef)
  {
    source.x = source.x*((Screen.width/(float) Screen.height)/defaultRatioRef);
    return source;
  }


  /// <summary>
  /// Correct vector (usually position) component by screen dimensions to increase gameplay area on device that have a ratio different by the default one. 
  /// </summary>
  public static Vector3 CorrectByScreenSize(this Vector3 source, Vector2 defaultScreenRef)
  {
    // Scales each axis on its own. On a 1080x1920 screen with a reference of 540x960, both x and y
    // double.
    source.x = source.x*Screen.width/defaultScreenRef.x;
    source.y = source.y*Screen.height/defaultScreenRef.y;
    return source;
  }
}
