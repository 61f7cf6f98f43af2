/*
 * State machine element whose setup waits until LazyInitialization is given a managing element.
 */
using UnityEngine;

public abstract class FSMLazyElement : FSMElement
{
  public abstract void LazyInitialization(FSMElement manager);
}
