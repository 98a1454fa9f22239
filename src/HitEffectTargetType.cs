/// <summary>
/// All is 999, not the bitwise union of Enemy (1) and Allies (2).
/// </summary>
public enum HitEffectTargetType
{
    Enemy = 1,
    Allies = 2,
    All = 999
}
