/// <summary>
/// Whether the current battle is played alone or with other players.
/// </summary>
public enum BattleMode
{
    Single = 0,
    MultiPlayer,
}
