/// <summary>
/// Dungeon sides with explicit values: Attacker is zero and Defender is one.
/// </summary>
public enum EDungeonTeamType
{
    Attacker = 0,
    Defender = 1,
}
