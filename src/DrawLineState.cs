/// <summary>
/// 画出通往下一关的路线
/// </summary>
public class DrawLineState : ChapterState
{
    public DrawLineState(WorldMapChapter _chapter, string _name, fsm.State _parent = null)
        : base(_chapter, _name, _parent)
    {
    }

    /// <summary>
    /// Entering hands over to the chapter's EnterShowLine; the two states passed in are not used.
    /// </summary>
    protected override void Enter(fsm.State _exit, fsm.State _enter)
    {
        chapter.EnterShowLine();
    }

    /// <summary>
    /// Each Action call goes on to ActionShowLine, the step that follows EnterShowLine.
    /// </summary>
    protected override void Action(fsm.State _state)
    {
        chapter.ActionShowLine();
    }
}
