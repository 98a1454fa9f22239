/// <summary>
/// Which side an AI node searches: the actor's enemies or its own group.
/// </summary>
public enum AICampType
{
    Enemy,
    Ally,
}
