/*
 * Stands in for a state machine element that is instantiated from targetRef only when needed.
 * SetState from apart with a state of 99 or more starts a coroutine that instantiates the target
 * under this transform, copies index, circle and transition data, initialises it and relays its
 * events through the Held events. Once built, other states go to the instance, and dispose
 * destroys it and returns to apart. The placeholder's own did-change events report building and
 * disposal.
 */
using System;
using System.Collections;
using UnityEngine;

public class FSMPlaceholder : FSMElement
{
  public enum PlaceholderStates
  {
    /// <summary>
    /// Build states are numbered so one &gt;= buildAndWait check covers 99, 100 and 101, while
    /// dispose (98) and apart (1) fail it.
    /// </summary>
    apart = 1,
    built = 101,
    buildAndWait = 99,
    buildAndOpen = 100,
    dispose = 98
  }

  public FSMLazyElement targetRef; 
  public FSMElement placeholderParent;
  public bool overrideIndexAndCircle = true;

  private FSMLazyElement targetInstance;
  public FSMLazyElement TargetInstance {
    get { return targetInstance; }
  }

  public event Action<FSMElement, int, int, FSMElement> HeldElementWillChangeState;
  public event Action<FSMElement, int, FSMElement> HeldElementDidChangeState;

  public event Action<FSMElement, int, int, FSMElement> Shoot_HeldElementWillChangeState;
  public event Action<FSMElement, int, FSMElement> Shoot_HeldElementDidChangeState;
  

  private void Start()
  {
    // Set without events; before Start runs the state is 0, so SetState neither builds nor
    // forwards.
    actualState = (int)PlaceholderStates.apart;
  }

  public void BuildAndWait()
  {
    StartCoroutine(buildRef((int)PlaceholderStates.buildAndWait));
  }

  public void BuildAndOpen()
  {
    StartCoroutine(buildRef((int) PlaceholderStates.buildAndOpen));
  }

  public override void SetState(int nextState, int transitionEvent = 0, FSMElement transitionTrigger = null)
  {
    // The coroutine creates targetInstance before its first yield, so a second build request while
    // building finds it set and is ignored.
    if (actualState == (int)PlaceholderStates.apart && nextState >= (int)PlaceholderStates.buildAndWait && targetInstance == null)
    {
      StartCoroutine(buildRef(nextState));

    }
    else if (actualState == (int)PlaceholderStates.built && nextState != (int)PlaceholderStates.dispose)
    {
      // The placeholder itself stays built; only the instance takes the new state, with the same
      // transition data.
      targetInstance.TransitionData = TransitionData;
      targetInstance.SetState(nextState, transitionEvent, transitionTrigger);
    }
    else if (actualState == (int)PlaceholderStates.built && nextState == (int)PlaceholderStates.dispose)
    {
      Destroy(targetInstance.gameObject);
      // Reported with the dispose event and placeholderParent as trigger.
      changeStateAndNotify((int)PlaceholderStates.apart, (int)FSMStandardTransitionEvent.dispose, placeholderParent);
    }
  }

  public void setState(PlaceholderStates state)
  {
    SetState((int) state, 0);
  }

  IEnumerator buildRef(int nextState)
  {
    Debug.Log("PLACEHOLDER ---> buildRef ");
    targetInstance = Instantiate(targetRef);
    // Waits one frame after instantiation before copying index and circle and initialising.
    yield return null;

    if (overrideIndexAndCircle)
    {
      targetInstance.circle = circle;
      targetInstance.index = index;
    }

    Debug.Log("PLACEHOLDER ---> Instantiate done  >> "+targetInstance.name);
    
    targetInstance.transform.SetParent(transform);
    targetInstance.transform.localPosition = Vector3.zero;
    targetInstance.TransitionData = TransitionData;
    // Runs after parenting and transition data are set, so initialisation can use them.
    targetInstance.LazyInitialization(placeholderParent);
    yield return null;

    buildTargetInstanceEventBridges();



    if (nextState == (int) PlaceholderStates.buildAndOpen)
    {
      // buildAndOpen puts the instance into state 0 after the bridges exist, so Held listeners see
      // that change.
      targetInstance.SetState(0);
    }

    // The placeholder becomes built only here, so forwarding to the instance starts once it is set
    // up.
    changeStateAndNotify((int) PlaceholderStates.built, (int) FSMStandardTransitionEvent.build, placeholderParent);
  }

  /// <summary>
  /// Each lambda reads its Held event when it fires, so handlers added later still receive instance
  /// events. The instance clears its Shoot_ events after raising them, so the last two bridges
  /// relay only its first transition.
  /// </summary>
  private void buildTargetInstanceEventBridges()
  {
    targetInstance.ElementDidChangeState += (arg1, arg2, arg3) =>
    {
      if (HeldElementDidChangeState != null) HeldElementDidChangeState(arg1, arg2, arg3);
    };

    targetInstance.ElementWillChangeState += (arg1, arg2, arg3, arg4) =>
    {
      if (HeldElementWillChangeState != null) HeldElementWillChangeState(arg1, arg2, arg3, arg4);
    };


    targetInstance.Shoot_ElementDidChangeState += (arg1, arg2, arg3) =>
    {
      if (Shoot_HeldElementDidChangeState != null) Shoot_HeldElementDidChangeState(arg1, arg2, arg3);
    };

    targetInstance.Shoot_ElementWillChangeState += (arg1, arg2, arg3, arg4) =>
    {
      if (Shoot_HeldElementWillChangeState != null) Shoot_HeldElementWillChangeState(arg1, arg2, arg3, arg4);
    };
  }

  [ContextMenu("BuildAndWait")]
  void editor_buildAndWait()
  {
    // Forces apart first, so the editor command builds even when the placeholder is already built;
    // the instance built before is destroyed, as dispose does.
    actualState = (int) PlaceholderStates.apart;
    if (targetInstance != null) Destroy(targetInstance.gameObject);
    targetInstance = null;
    SetState((int) PlaceholderStates.buildAndWait, 0);
  }
}
