/// <summary>
/// Holds idle-state flags, a reached flag and a position; Clear resets these but leaves
/// SetLocalTime and WaitingSkill unchanged.
/// </summary>
public class NetIdleCmd
{
    public uint SetLocalTime;     //实现逻辑表现
    public bool IsActivity;       //进入Action状态   
    public bool ExecuteEnd;       //Action状态执行完毕
    public bool IsReach;          //是否已经到达目标点
    public UnityEngine.Vector2 PosV2;//目标位置

    public bool WaitingSkill;//动作是否在等其他技能动作结束
    
	public void Clear()
    {
        IsActivity  = false;
        ExecuteEnd  = false;
        IsReach     = false;
        PosV2 = UnityEngine.Vector2.zero;
    }
}
