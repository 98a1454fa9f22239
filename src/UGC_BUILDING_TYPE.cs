/// <summary>
/// TYPE_NONE is 0xff while the others count from 0, so the default value is TYPE_TRAP.
/// </summary>
public enum UGC_BUILDING_TYPE
{
    TYPE_NONE = 0xff,
    TYPE_TRAP = 0,		// 陷阱
    TYPE_TURRENT,		// 炮台
    TYPE_BARRACK,		// 兵营
    TYPE_DEFEND_HQ,
    TYPE_ATTACK_HQ,
    TYPE_ATTACK_FLAG,
    TYPE_DEFEND_FLAG
}
