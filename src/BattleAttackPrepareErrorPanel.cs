/// <summary>
/// 出战前的阵容检查提示。
/// </summary>
public class BattleAttackPrepareErrorPanel
{
    public enum BattleAttackErrorType
    {
        Empty_card_location_battle_0 = 1,//第一排卡牌位已解锁但没有卡牌
        Empty_card_location_battle_1 = 2,//第二排
        Empty_card_location_battle_2 = 3,//第三排
    }
}
