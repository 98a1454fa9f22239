/// <summary>
/// Where actors are living now; a dungeon sets BATTLE.
/// </summary>
public enum ActorEnvironment
{
    BATTLE = 0,
}
