/*
 * Asset with a vector list, starting as one zero vector, and an index of -1.
 */
using UnityEngine;

public class Vector3ListData : ScriptableObject
{
  public int index = -1;
  public Vector3[] vectorList = {Vector3.zero};
}
