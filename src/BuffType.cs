/// <summary>
/// Buff ids that are commands rather than buffs.
/// </summary>
public enum BuffType
{
    AllRmoveNeGative = 999,  // 驱散一个负面buff
}
