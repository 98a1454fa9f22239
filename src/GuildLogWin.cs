/*
 * Shows the guild log list from GuildLogBiz when the window opens and passes each GuildLogNotify
 * message to the scroll rect as a single new entry. The message handler is registered after
 * opening and unregistered before closing, and the close button's listener follows the same
 * pairing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GuildLogWin : UIBaseWindow, IEscapeClickHandler
{

    private GuildLogScrollRect logScrollRect;
    private GuildLogBiz biz;

    private Button btnClose;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        logScrollRect = UGUITool.GetChildControl<GuildLogScrollRect>(gameObject, "Go_LogList/Go_LogScrollRect");
        btnClose = UGUITool.GetChildControl<Button>(gameObject, "Btn_Close");
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        biz = (GuildLogBiz) windowBiz;
    }


    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        WinMsg.RegisterMsg(WinMsgType.GuildLogNotify, ShowGuildLog);
        btnClose.onClick.AddListener(btnCloseonClick);
        InitInfo();
    }

	public bool OnEscapeClick()
	{
		if(windowState == WindowState.Opened)
		{
			btnCloseonClick();
			return true;
		}
		return false;
	}

    private void btnCloseonClick()
    {
        GuildNavigationWin.CloseGuildInfoWin();
    }

    /// <summary>
    /// 刷新日志窗口
    /// </summary>
    /// <param name="_objs"> 1.ClientGuildLog </param>
    void ShowGuildLog(params object[] _objs)
    {
        // The first argument must be a ClientGuildLog; an empty array or another type in that
        // position throws.
        logScrollRect.RefreshLogNotify((ClientGuildLog)_objs[0]);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        // Unregistering here keeps the handler from reaching the scroll rect once the window is
        // closing.
        WinMsg.UnregisterMsg(WinMsgType.GuildLogNotify, ShowGuildLog);
        btnClose.onClick.RemoveAllListeners();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    private void InitInfo()
    {
        // The list is handed to the scroll rect exactly as biz returns it, together with biz
        // itself.
        List<ClientGuildLog> sortedClientLogList = biz.QueryGuildLogList();
        logScrollRect.RefreshContent(sortedClientLogList, biz);
    }
}
