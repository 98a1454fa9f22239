/*
 * Shows one guild log entry as localized text plus a formatted time, inside a recycled list run by
 * GuildLogScrollRect. SetContent fills the row at first layout and binds the widgets lazily. The
 * recycle overrides take the next or previous entry from the scroll rect and redraw the row.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuildLogInfinitem : InfiniteItem
{
    private bool isBindController = false;

    // 日志显示
    private Text txtContent;

    // 事件时间
    private Text txtTime;

    // 信息
    private ClientGuildLog logInfo;

    private GuildLogScrollRect guildLogScrollRect
    {
        get { return scrollRect as GuildLogScrollRect; }
    }

    public void SetContent(ClientGuildLog _logInfo)
    {
        // Widgets are looked up only on the first fill; the recycle overrides and RefreshInfo
        // assume SetContent has already run once.
        if (!isBindController)
        {
            BindController();

            isBindController = true;
        }

        logInfo = _logInfo;
        RefreshInfo(logInfo);
    }

    public void Dispose()
    {

    }

    public override void DoFirstToLast()
    {
        base.DoFirstToLast();

        // The scroll rect shifts its queues and returns the entry that should now appear in this
        // row.
        logInfo = guildLogScrollRect.GetNext();

        RefreshInfo(logInfo);
    }

    public override void DoLastToFirst()
    {
        base.DoLastToFirst();

        logInfo = guildLogScrollRect.GetLast();

        RefreshInfo(logInfo);
    }

    void RefreshInfo(ClientGuildLog _log)
    {
        // 设置对应的信息
        string content = GameMessage.GetLang(RefGuildLog.GetRefData(_log.LogType).Content);
        // The localized template comes from the log type's reference data and receives the player
        // name as its only format argument.
        txtContent.text = string.Format(content, _log.PlayerName);

        txtTime.text = TimeUtil.GetNormTimeFormat(_log.LogTime);
    }
    void BindController()
    {
        txtContent   = UGUITool.GetChildControl<Text>(gameObject, "Txt_Content");
        txtTime      = UGUITool.GetChildControl<Text>(gameObject, "Txt_Time");
    }
}
