public static class ArrayExtentions
{
  /// <summary>
  /// Allow you to extract subarray from the given array. 
  /// </summary>
  public static T[] SubArray<T>(this T[] data, int index, int length)
  {
    // Throws if index plus length goes past the source.
    T[] result = new T[length];
    System.Array.Copy(data, index, result, 0, length);
    return result;
  }

  public static string PrintToString<T>(this T[] data)
  {
    string str = string.Empty;
    string delimiter = ",";

    for(int i=0; i<data.Length; i++)
    {
      // No comma is written after the last element. For {1,2,3} the result is "1,2,3".
      str += string.Empty + data[i] + (i < data.Length-1 ? delimiter : string.Empty);
    }
    return str;
  }


  /// <summary>
  /// Reads each int as a Unicode code point. Values outside the valid range throw.
  /// </summary>
  public static string AsString(this int[] array)
  {
    string result= string.Empty;
   for (int i = 0; i < array.Length; i++)
   {
     result+= string.Empty + char.ConvertFromUtf32(array[i]);
   }
   return result;
  }

}
