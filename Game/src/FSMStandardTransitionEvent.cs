/// <summary>
/// Enumerating all standard transition Expectations that come with FSM standard state. It is recommanded that custom FSM state machine fits to this enumeration for any needs.
/// </summary>
public enum FSMStandardTransitionEvent
{
  /// <summary>
  /// The gaps between groups leave room for more events in each group; values are compared as ints,
  /// so existing numbers must not change.
  /// </summary>
  any = 0,
  none = 1,
  update = 2,
  interrupt = 3,
  click = 10,
  build = 20,
  dispose = 21,
  scene_change = 30,
  animation = 40,
  animation_start = 41,
  animation_end = 42,
  show = 50,
  hide = 51,
  move = 52,
  custom = 100
}
