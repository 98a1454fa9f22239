/// <summary>
/// 解锁下一关
/// </summary>
public class UnlockState : ChapterState
{
    public UnlockState(WorldMapChapter _chapter, string _name, fsm.State _parent = null)
        : base(_chapter, _name, _parent)
    {
    }

    /// <summary>
    /// Enter, Action and Exit all forward to the chapter's matching unlock methods, so the unlock
    /// behaviour itself lives in WorldMapChapter.
    /// </summary>
    protected override void Enter(fsm.State _exit, fsm.State _enter)
    {
        chapter.EnterUnlock();
    }

    protected override void Action(fsm.State _state)
    {
        chapter.ActionUnlock();
    }

    protected override void Exit(fsm.State _exit, fsm.State _enter)
    {
        chapter.ExitUnlock();
    }
}
