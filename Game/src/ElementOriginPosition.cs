/*
 * Holds an origin position for a component; setting it moves the local position when linked, then
 * raises the change event.
 */
using System;
using UnityEngine;

public class ElementOriginPosition : MonoBehaviour
{
  public Vector3 origin;
  public bool linkedGameObject;
  
  public event Action ElementOriginPositionChanged;

  public void UpdatePositionAndNotify (Vector3 nPos) {
    origin = nPos;
    if(linkedGameObject) {
      gameObject.transform.localPosition = origin;
    }
    if(ElementOriginPositionChanged != null) {
      ElementOriginPositionChanged();
    }
  }
}
