/// <summary>
/// 出战前体力不足的提示。
/// </summary>
public class BattleVigorEnoughPanel
{
    public enum BattleVigorEnoughErrorType
    {
        None,
        Vigor_lack
    }
}
