/// <summary>
/// 进攻准备的错误提示：已解锁的卡位组里没有放卡。
/// </summary>
public class BattleAttackPrepareErrorPanel
{
    /// <summary>
    /// None keeps 0, and the three empty-group cases take 1 to 3, one for each card slot group
    /// numbered 0 to 2.
    /// </summary>
    public enum BattleAttackErrorType
    {
        None,
        Empty_card_location_battle_0,
        Empty_card_location_battle_1,
        Empty_card_location_battle_2
    }
}
