/// <summary>
/// 出战前体力不足的提示。
/// </summary>
public class BattleVigorEnoughPanel
{
    public enum BattleVigorEnoughErrorType
    {
        Vigor_lack = 4,//体力不足
    }
}
