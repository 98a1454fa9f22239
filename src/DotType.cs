/// <summary>
/// Numbering starts at 1, so a zero DotType names no kind.
/// </summary>
public enum DotType
{
    Poison = 1,  // 最大生命值百分比伤害
    Burn = 2,  // 根据攻击次数增加伤害速度
    /// <summary>
    /// These are per-mille values, so a configured 50 is 5% of the base.
    /// </summary>
    Bleed = 3,  // 根据攻击力千分比伤害
    Plague = 4,  // 根据最大生命值千分比伤害
    Heal = 5,   // hp持续恢复dot
    Laser = 6,  // 光束伤害
    God = 7,  // 不可驱散的dot
    All = 999,  // 作为dot id：驱散一个可驱散的dot
}
