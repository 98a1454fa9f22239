/*
 * Base state for the draw state machine. The constructor binds the fsm State's enter, action and
 * exit delegates to virtual methods for subclasses to override. Completed serves as the check on
 * the state's outgoing transition.
 */
using fsm;

/// <summary>
/// 抽卡状态机中的一个状态；Completed 返回 true 时状态机进入下一个状态
/// </summary>
public class LuckDrawState : State
{
    protected LuckDrawStateMachine luckDrawStateMachine;
    protected int index;

    public LuckDrawState(LuckDrawStateMachine _fsm, int _index, string _name, State _parent = null)
        : base(_name, _parent)
    {
        luckDrawStateMachine = _fsm;
        index = _index;
        onEnter = Enter;
        onAction = Action;
        onExit = Exit;
    }

    protected virtual void Enter(State _exit, State _enter)
    {
    }

    protected virtual void Action(State _state)
    {
    }

    protected virtual void Exit(State _exit, State _enter)
    {
    }

    /// <summary>
    /// 状态结束，若返回true执行Exit
    /// </summary>
    public virtual bool Completed()
    {
        return false;
    }
}
