/*
 * Idle state: it completes as soon as BeginLuckDraw sets HasLuckDraw, which the machine clears
 * again on leaving this state.
 */
using fsm;

/// <summary>
/// 待机状态：没有抽卡在播放，收到抽卡结果后结束
/// </summary>
public class LuckDrawDefault : LuckDrawState
{
    public LuckDrawDefault(LuckDrawStateMachine _fsm, int _index, string _name, State _parent = null)
        : base(_fsm, _index, _name, _parent)
    {
    }

    public override bool Completed()
    {
        return luckDrawStateMachine.HasLuckDraw;
    }
}
