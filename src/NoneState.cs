/// <summary>
/// 章节静止状态，等待通关触发
/// </summary>
public class NoneState : ChapterState
{
    /// <summary>
    /// Adds no enter, action or exit behaviour to ChapterState.
    /// </summary>
    public NoneState(WorldMapChapter _chapter, string _name, fsm.State _parent = null)
        : base(_chapter, _name, _parent)
    {
    }
}
