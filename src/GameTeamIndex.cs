/// <summary>
/// The player's saved team lines; each value is the line number the server stores the team under.
/// </summary>
public enum GameTeamIndex
{
    Line1_Attack = 1,
    Line2_Defence = 2,
    Line3_3V3 = 3,
    Line4_AsyncBattle_Old = 4,
    Line6_UGCMode = 6,
    Line7_Boss_INVADE = 7,
    Line9_AsyncBattle_New = 9,
}
