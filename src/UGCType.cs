/// <summary>
/// 宝箱奖励中UGCCard._type的取值：怪物卡牌为1，其余为全局技能
/// </summary>
public static class UGCType
{
    public const int CARD = 1;
}
