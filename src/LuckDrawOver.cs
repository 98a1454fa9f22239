/*
 * The final draw state. It completes as soon as it is entered, and on exit it re-enables home
 * camera control and tells LuckDrawStateMachine the draw is over.
 */
using System;
using fsm;

class LuckDrawOver : LuckDrawState
{

    public LuckDrawOver(LuckDrawStateMachine _fsm, int _index, string _name, State _parent = null)
        : base(_fsm, _index, _name, _parent)
    {

    }
    
    protected override void Enter(State _exit, State _enter)
    {
        base.Enter(_exit, _enter);
    }

    protected override void Action(State _state)
    {
        base.Action(_state);
    }

	/// <summary>
    /// 动画结束，若状态结束则返回true执行Exit
	/// </summary>
    public override bool Completed()
	{
        return true;
    }

    protected override void Exit(State _exit, State _enter)
    {
        HomeCameraMgr.Instance.enabled = true;
        luckDrawStateMachine.LuckDrawOver();
    }
}
