/// <summary>
/// Mix (3) equals Buff | DeBuff numerically (1 | 2), although the enum has no Flags attribute.
/// </summary>
public enum EffectType
{
    None = 0,
    Buff = 1,  // 增益型
    DeBuff = 2,  // 减益型
    Mix = 3,  // 混合型
}
