/*
 * Base component for a state machine element that holds an integer state. A transition raises a
 * will-change event, runs a subclass hook, then stores the state and raises a did-change event.
 * Each event has a persistent form and a one-shot Shoot_ form whose handlers are dropped right
 * after they fire. SetState runs the hook at once, while SetStateSynchronously is a coroutine that
 * waits for the subclass coroutine before storing the state. InTransition is true from the
 * will-change step until the state is stored. Index and circle can also be read and written packed
 * into one integer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;


/// <summary>
/// Element that came with behavious of a finite state machine (FSM). The internal states will be 
///  considered to identified circles. Often a element equals a circle and vice versa. 
///  Actually circle concept is more general.
/// </summary>
public class FSMElement : MonoBehaviour
{
  public enum GenericState
  {
    normalPosition,
    relaxPosition,
    stressPosition
  }

  #region Members

  public int index;
  public int circle;
  public bool isCircleRoot;
  protected int actualState;

  private Dictionary<string, object> transitionData;

  #endregion

  #region Properties

  public int CombinedIndex8
  {
    // Index sits above the low 8 bits and circle in them: index 3 with circle 5 gives 3<<8|5 =
    // 773. Circle must stay below 256 to read back unchanged.
    get { return index << 8 | circle; }
    set
    {
      index = value >> 8;
      // Inverse of the getter: 773 >> 8 is index 3 and 773 & 0xFF is circle 5.
      circle = (value & 0xFF);
    }
  }

  public int CombinedIndex16
  {
    // Same packing with 16 bits for circle: index 3 with circle 5 gives 196613, and circle must
    // stay below 65536.
    get { return index << 16 | circle; }
    set
    {
      index = value >> 16;
      circle = (value & 0xFFFF);
    }
  }


  /// <summary>
  /// When true, moving to the state already held stores nothing and raises no did-change event.
  /// </summary>
  private bool _notifyOnlyIfChange = true;
  
  public bool InTransition { get; protected set; }
  public bool NotifyOnlyIfChange
  {
    get { return _notifyOnlyIfChange; }
    set { _notifyOnlyIfChange = value; }
  }

  public int ActualState
  {
    get { return actualState; }
  }

  /// <summary>
  /// Created on first read, so the getter returns null only if null was assigned through the
  /// setter.
  /// </summary>
  public Dictionary<string, object> TransitionData {
    get {
      if (transitionData == null) {
        transitionData = new Dictionary<string, object> ();
      }
      return transitionData;
    }
    set {
      transitionData = value;
    }
  }

  #endregion

  #region State change event

  public event Action<FSMElement, int, int, FSMElement> ElementWillChangeState;
  public event Action<FSMElement, int, FSMElement> ElementDidChangeState;

  /// <summary>
  /// One-shot events: each is set to null right after it is raised, so a handler runs for a single
  /// transition.
  /// </summary>
  public event Action<FSMElement, int, int, FSMElement> Shoot_ElementWillChangeState;
  public event Action<FSMElement, int, FSMElement> Shoot_ElementDidChangeState;

  #endregion
  
  #region Methods

  /// <summary>
  /// Writes the state with no events, no hook and no change to InTransition.
  /// </summary>
  public virtual void OverrideState(int nextState)
  {
    actualState = nextState;
  }

  public virtual IEnumerator SetStateSynchronously(int nextState, int transitionEvent = 0, FSMElement transitionTrigger = null)
  {
    InTransition = true;
    notifyWillChange(nextState, transitionEvent, transitionTrigger);
    // The state is stored only after the subclass coroutine ends; with the default hook that is at
    // least one frame after will-change.
    yield return StartCoroutine(OnSetStateSynchronously(nextState, transitionEvent, transitionTrigger));
    changeStateAndNotify(nextState, transitionEvent, transitionTrigger, NotifyOnlyIfChange);
    InTransition = false;
       
  }

  public virtual void SetState(int nextState, int transitionEvent = 0, FSMElement transitionTrigger = null)
  {
    InTransition = true;
    notifyWillChange(nextState, transitionEvent, transitionTrigger);
    OnSetState(nextState, transitionEvent, transitionTrigger);
    changeStateAndNotify(nextState, transitionEvent, transitionTrigger, NotifyOnlyIfChange);
    InTransition = false;
  }

  protected virtual void OnSetState(int nextState, int transitionEvent = 0, FSMElement transitionTrigger = null)
  {
  }

  protected virtual IEnumerator OnSetStateSynchronously(int nextState, int transitionEvent = 0, FSMElement transitionTrigger = null)
  {
    yield return null;
  }

  public void SetGenericState(GenericState nextState, int transitionEvent = 0, FSMElement transitionTrigger = null)
  {
    SetState((int)nextState, transitionEvent, transitionTrigger);
  }


  protected void changeStateAndNotify(int nextState, int transitionEvent = 0, FSMElement transitionTrigger = null,
    bool onlyIfChange = true)
  {
    // A repeated state returns here, though will-change has already fired for it.
    if (onlyIfChange && nextState == actualState)
    {
      return;
    }
    actualState = nextState;
    if (ElementDidChangeState != null)
    {
      ElementDidChangeState(this, transitionEvent, transitionTrigger);
    }
    if (Shoot_ElementDidChangeState != null)
    {
      Shoot_ElementDidChangeState(this, transitionEvent, transitionTrigger);
      // Cleared after invoking, so handlers added for one transition do not run again.
      Shoot_ElementDidChangeState = null;
    }
  }

  /// <summary>
  /// Re-sends the did-change events for the unchanged state, with this element as trigger.
  /// </summary>
  protected void notifyActualState(int transition = (int) FSMStandardTransitionEvent.none)
  {
    if (ElementDidChangeState != null)
    {
      ElementDidChangeState(this, transition, this);
    }
    if (Shoot_ElementDidChangeState != null)
    {
      Shoot_ElementDidChangeState(this, transition, this);
      Shoot_ElementDidChangeState = null;
    }
  }

  protected void notifyWillChange(int nextState, int transitionEvent = 0, FSMElement transitionTrigger = null)
  {
    if (ElementWillChangeState != null)
    {
      ElementWillChangeState(this, nextState, transitionEvent, transitionTrigger);
    }
    if (Shoot_ElementWillChangeState != null)
    {
      Shoot_ElementWillChangeState(this, nextState, transitionEvent, transitionTrigger);
      Shoot_ElementWillChangeState = null;
    }
  }

  public void ClearAllEvents()
  {
    ElementDidChangeState = null;
    ElementWillChangeState = null;

    Shoot_ElementDidChangeState = null;
    Shoot_ElementWillChangeState = null;
  }

  public void ClearShotEvents()
  {
    Shoot_ElementDidChangeState = null;
    Shoot_ElementWillChangeState = null;
  }

  #endregion

}
