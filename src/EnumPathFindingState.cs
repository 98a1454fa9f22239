/// <summary>
/// 寻路状态：None 表示寻路对象已经停下，不再寻路。
/// </summary>
public static class EnumPathFindingState
{
    public const PF.MovingState None = PF.MovingState.Stop;
}
