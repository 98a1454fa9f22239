/// <summary>
/// 跑马灯公告的业务：依次取出系统公告。
/// </summary>
public class MarqueeWinBiz : CatBizBase
{
    private IChatData iChatData;

    public MarqueeWinBiz(IChatData _iChatData)
    {
        iChatData = _iChatData;
    }

    /// <summary>
    /// 下一条系统公告，没有了返回null
    /// </summary>
    public ChatData GetSysChat()
    {
        return iChatData.GetNextSysChat();
    }

    /// <summary>
    /// 还有没播放的公告
    /// </summary>
    public bool ContinueShow()
    {
        return iChatData.GetSysList().Count > 0;
    }
}
