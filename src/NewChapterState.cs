/// <summary>
/// 章节最后一关通关后进入下一章节
/// </summary>
public class NewChapterState : ChapterState
{
    public NewChapterState(WorldMapChapter _chapter, string _name, fsm.State _parent = null)
        : base(_chapter, _name, _parent)
    {
    }

    protected override void Enter(fsm.State _exit, fsm.State _enter)
    {
        // Entering moves the chapter straight on to the next one; there is no action or exit.
        chapter.EnterNextChapter();
    }
}
