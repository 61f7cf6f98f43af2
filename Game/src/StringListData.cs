/*
 * Asset holding an array of strings, readable by index, as the whole array or by enumeration. The
 * Import menu command splits an assigned text asset on newlines and then clears the reference.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StringListData : ScriptableObject, IEnumerable<string>
{
  [SerializeField]
  private string[] data;

  public string this[int index]
  {
    get { return data[index]; }
  }

  public int Length
  {
    get { return data.Length; }
  }

  public string[] Array
  {
    get { return data; }
  }

  public TextAsset importTextData;

  [ContextMenu("Import text data")]
  void Import()
  {
    if (importTextData != null)
    {
      // Split only on '\n', so a carriage return before a newline stays at the end of its line.
      data = importTextData.text.Split('\n');
      importTextData = null;
    }
  }

  public IEnumerator<string> GetEnumerator()
  {
    foreach (var text in data)
    {
      yield return text;
    }
  }

  IEnumerator IEnumerable.GetEnumerator()
  {
    return GetEnumerator();
  }
}
