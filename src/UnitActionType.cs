/// <summary>
/// 动画机 BaseLayerAction 的基础动作值，与 BaseActionObj.IdleState / RunState 相同。
/// </summary>
public enum UnitActionType
{
    eIdle = 0,
    eRun = 1,
}
