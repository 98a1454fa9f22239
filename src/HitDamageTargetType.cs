/// <summary>
/// Obsolete; its values match HitEffectTargetType, including All at 999.
/// </summary>
[System.Obsolete("废弃,用HitEffectTargetType代替")]
public enum HitDamageTargetType
{
    Enemy = 1,
    Allies = 2,
    All = 999
}
