/// <summary>
/// The extra effect of a skill phase, its values in the phase's extraEffectVals. none, the
/// default, has no effect.
/// </summary>
public enum AttackExtraEffectType
{
    none = 0,
    hurtByDis,
    reduceAnger,
    reduceAngerTauntBySelf,
    addHurtWhenHpLowerThenTarget,
    addControlDurationWhenHpLowerThenTarget,
    addControlDurationByDotLayer,
    reduceCdWhenKill,
    limitControl,
    incShieldHurt,
}
