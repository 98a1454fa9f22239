/// <summary>
/// 关卡通关：替换为通关建筑并逐个显示星星
/// </summary>
public class PassState : ChapterState
{
    public PassState(WorldMapChapter _chapter, string _name, fsm.State _parent = null)
        : base(_chapter, _name, _parent)
    {
    }

    /// <summary>
    /// Enter, Action and Exit each hand off to the chapter's pass methods, so the pass logic lives
    /// in WorldMapChapter.
    /// </summary>
    protected override void Enter(fsm.State _exit, fsm.State _enter)
    {
        chapter.EnterPass();
    }

    protected override void Action(fsm.State _state)
    {
        chapter.ActionPass();
    }

    protected override void Exit(fsm.State _exit, fsm.State _enter)
    {
        chapter.EixtPass();
    }
}
