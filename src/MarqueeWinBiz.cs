/// <summary>
/// 跑马灯公告：逐条取出系统公告
/// </summary>
public class MarqueeWinBiz : CatBizBase
{
    /// <summary>
    /// Set only by the constructor; both methods call through it, so a null argument shows up as a
    /// NullReferenceException on first use.
    /// </summary>
    IChatData chatData;

    public MarqueeWinBiz(IChatData _chatData)
    {
        chatData = _chatData;
    }

    public ChatData GetSysChat()
    {
        return chatData.GetNextSysChat();
    }

    /// <summary>
    /// 队列里还有公告时继续滚动
    /// </summary>
    public bool ContinueShow()
    {
        return chatData.GetSysList().Count > 0;
    }
}
