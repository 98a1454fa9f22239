/// <summary>
/// 出战前体力不足的提示。
/// </summary>
public class BattleVigorEnoughPanel
{
    /// <summary>
    /// Shares its numbering with the attack-prepare errors, so values here must not reuse theirs.
    /// </summary>
    public enum BattleVigorEnoughErrorType
    {
        None,
        Vigor_lack = 4,//出战检查里 1-3 是空着的卡牌排
    }
}
