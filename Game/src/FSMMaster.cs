using System.Collections.Generic;

/// <summary>
/// Element that came with behavious of a finite state machine (FSM). The internal states will be 
///  considered to identified circles. Often a element equals a circle and vice versa. 
///  Actually circle concept is more general.
/// </summary>
public class FSMMaster : FSMLazyElement {
  
  #region Statics

  public static int DefaultGroupId;
  /// <summary>
  /// Fixed id 777 for the scene controller group.
  /// </summary>
  public static int DefaultSceneController = 777;

  #endregion

  #region Members

  protected FSMElement applicationFSM;

  protected Dictionary<int, List<FSMElement>> elementsGroups;
  protected Dictionary<int, List<FSMElement>> elementsStateMap;

  #endregion

  #region Properties

  /// <summary>
  /// Enable only stores the flag; nothing in this class reads it.
  /// </summary>
  protected bool _active;
  public bool Enable
  {
    get { return _active; }
    set { _active = value; }
  }

  /// <summary>
  /// Must be set before Register; elements registered while it is false are never tracked in the
  /// state map.
  /// </summary>
  public bool AutoStateTracking { get; set; }

  #endregion

  protected FSMMaster()
  {
    elementsGroups = new Dictionary<int, List<FSMElement>>();
    elementsStateMap = new Dictionary<int, List<FSMElement>>();
  }

  /// <summary>
  /// Group lists accept duplicates. The same element registered twice is stored twice.
  /// </summary>
  public void Register(int groupId, FSMElement element)
  {
    List<FSMElement> list = null;
    elementsGroups.TryGetValue(groupId, out list);
    if (list == null)
    {
      list = new List<FSMElement>();
      elementsGroups.Add(groupId, list);
    }
    list.Add(element);

    if (AutoStateTracking)
    {
      element.ElementWillChangeState += autotrackWillChangeFunc;
      element.ElementDidChangeState += autotrackDidChangeFunc;
    }
  }

  /// <summary>
  /// Runs before the state changes, so ActualState is still the old key; the did-change handler
  /// then adds the element under the new one. A state entered again sends no did-change while
  /// NotifyOnlyIfChange holds, so the element then stays where it is.
  /// </summary>
  void autotrackWillChangeFunc(FSMElement e, int next, int tevt, FSMElement trigger)
  {
    if (e.NotifyOnlyIfChange && next == e.ActualState)
    {
      return;
    }
    removeFromStateMap(e.ActualState, e);
  }

  void autotrackDidChangeFunc(FSMElement e, int tevt, FSMElement trigger)
  {
    addToStateMap(e.ActualState, e);
  }

  /// <summary>
  /// Returns 1 if the element was removed, 0 if the group exists without it, and -1 if there is no
  /// such group. Only one occurrence is removed.
  /// </summary>
  public int Delete(int groupId, FSMElement element)
  {
    List<FSMElement> list = getElementGroup(groupId);
    if (list != null)
    {
      if (list.Contains(element) && list.Remove(element))
      {
        return 1;
      }
      return 0;
    }
    return -1;
  }

  public void StopTrackingElement(FSMElement element)
  {
    element.ElementWillChangeState -= autotrackWillChangeFunc;
    element.ElementDidChangeState -= autotrackDidChangeFunc;
  }

  public void DeleteFromAll(FSMElement element)
  {
    foreach (int id in elementsGroups.Keys)
    {
      Delete(id, element);
    }

    if (AutoStateTracking)
    {
      element.ElementWillChangeState -= autotrackWillChangeFunc;
      element.ElementDidChangeState -= autotrackDidChangeFunc;
      removeFromStateMap(element.ActualState, element);
    }
  }

  protected List<FSMElement> getElementGroup(int groupId)
  {
    List<FSMElement> list = null;
    elementsGroups.TryGetValue(groupId, out list);
    return list;
  }

  protected void addToStateMap(int state, FSMElement element)
  {
    List<FSMElement> list = null;
    elementsStateMap.TryGetValue(state, out list);
    if (list == null)
    {
      list = new List<FSMElement>();
      elementsStateMap.Add(state, list);
    }
    list.Add(element);
  }

  /// <summary>
  /// By default a missing state gets an empty list stored in the map, so the result is never null
  /// unless createIfAny is false.
  /// </summary>
  protected List<FSMElement> getStateElements(int state, bool createIfAny = true)
  {
    List<FSMElement> list = null;
    elementsStateMap.TryGetValue(state, out list);
    if (list == null && createIfAny)
    {
      list = new List<FSMElement>();
      elementsStateMap.Add(state, list);
    }
    return list;
  }
  protected List<FSMElement> getStateElements(GenericState state, bool createIfAny = true)
  {
    return getStateElements((int) state, createIfAny);
  }

  protected void removeFromStateMap(int state, FSMElement element)
  {
    List<FSMElement> list = null;
    elementsStateMap.TryGetValue(state, out list);
    if (list != null)
    {
      list.Remove(element);
    }
  }


  public override void LazyInitialization(FSMElement manager)
  {
  }
  
}
