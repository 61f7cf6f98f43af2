using UnityEngine;

/// <summary>
/// Static class that give info about current platform device and methods about devices.
/// </summary>
public static class DeviceInfo
{
  public enum DeviceCategory
  {
    unknown = 0,
    phone = 1,
    phablet = 2,
    tablet = 3,
    desktop = 4
  }

  public const float InchToCm = 2.54f;

  /// <summary>
  /// Get device screen dpi state
  /// </summary>
  public static float DPI
  {
    get { return Screen.dpi; }
  }

  /// <summary>
  /// Get device screen aspect ratio state
  /// </summary>
  public static float Aspect
  {
    // Uses the monitor resolution rather than the game window size.
    get { return (float) Screen.currentResolution.width/Screen.currentResolution.height; }
  }

  /// <summary>
  /// Get device screen physical characteristics (width x height, in cm)
  /// </summary>
  /// <returns></returns>
  public static Vector2 GetScreenPhysicalSize()
  {
    // Pixels divided by dpi give inches, times 2.54 gives cm. For 1920 px at 480 dpi that is 4 in,
    // or 10.16 cm. Screen.dpi is 0 when unknown, which makes the division infinite.
    return new Vector2(Screen.currentResolution.width/Screen.dpi*InchToCm, Screen.currentResolution.height/Screen.dpi*InchToCm);
  }

  /// <summary>
  /// Get device category based on the device screen height.
  /// </summary>
  /// <returns></returns>
  public static DeviceCategory GetDeviceCategory()
  {
    float nHeight = Screen.currentResolution.height / Screen.dpi * InchToCm ;
    Debug.Log("Screen.currentResolution.height " + Screen.currentResolution.height);
    Debug.Log("Screen.dpi " + Screen.dpi);
    Debug.Log("Physical height is " + (nHeight / InchToCm) +" inches");
    Debug.Log("Physical height is " + nHeight +" cm");
    // Based on physical height only: 12 cm or more is a tablet, 6 cm or more a phablet, and
    // anything above 0 a phone. A dpi of 0 gives infinity, which counts as a tablet.
    if (nHeight >= 12.0f)
    {
      return DeviceCategory.tablet;
    }
    if (nHeight >= 6.0f)
    {
      return DeviceCategory.phablet;
    }
    if (nHeight > 0)
    {
      return DeviceCategory.phone;
    }
    return DeviceCategory.unknown;
  }

  /// <summary>
  /// For helper purpose. Allow to adapt the load path of a Unity Prefab by the device category, by appending suffix at the end. 
  /// </summary>
  /// <param name="commonPath"></param>
  /// <param name="namePrefix"></param>
  /// <returns></returns>
  public static string GetDeviceDependentPrefabLoadPath(string commonPath, string namePrefix)
  {
    // Every category except phone uses the tablet prefab, including unknown and phablet.
    switch (GetDeviceCategory())
    {
      case DeviceCategory.unknown:
      case DeviceCategory.phablet:
      case DeviceCategory.tablet:
      case DeviceCategory.desktop:
        return commonPath + "/Tablet/" + namePrefix + "_tablet";
      case DeviceCategory.phone:
        return commonPath + "/Phone/" + namePrefix + "_phone";
    }
    return null;
  }

  /// <summary>
  /// For helper purpose. Allow to add suffix to a file path, depending on the device category.
  /// </summary>
  /// <param name="path"></param>
  /// <returns></returns>
  public static string AppendDeviceDependentSuffix(string path)
  {
    // Same split as GetDeviceDependentPrefabLoadPath: only phones get "_phone".
    switch (GetDeviceCategory())
    {
      case DeviceCategory.unknown:
      case DeviceCategory.phablet:
      case DeviceCategory.tablet:
      case DeviceCategory.desktop:
        return path + "_tablet";
      case DeviceCategory.phone:
        return path + "_phone";
    }
    return path;
  }

  /// <summary>
  /// Check if we are using an iPhone style small screen
  /// e.i. only phone and phablet
  /// </summary>
  /// <returns>true if it is, false if not</returns>
  public static bool IsIPhoneStyleScreen()
  {
    DeviceCategory deviceCategory;
    deviceCategory = GetDeviceCategory();
    return deviceCategory == DeviceCategory.phone || deviceCategory == DeviceCategory.phablet;
  }
}
