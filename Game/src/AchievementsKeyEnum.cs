/// <summary>
/// Keys that identify the game's achievements; as no values are given, members count up from zero
/// in declaration order.
/// </summary>
public enum AchievementsKeyEnum
{
  ACHI_VICTORY0,
  ACHI_VICTORY1,
  ACHI_VICTORY2,
  ACHI_VICTORY3,
  ACHI_PLAYALOT,
  ACHI_VICTORY_FIRSTTURN,
  ACHI_FAIL_FIRSTTURN,
  ACHI_RACIST_WOMEN,
  ACHI_RACIST_BLACK,
  ACHI_RACIST_NERD,
  ACHI_TP_UNCERTAIN,
  ACHI_ALL_SUSPECTS,
  ACHI_TUTORIAL,
  ACHI_SOCLOSE,
  ACHI_ROLLCREDITS
}
