/*
 * Popup panel of actions on another chat player: start a private chat, add them to the blacklist
 * or add them as a friend. The panel is placed at an anchor from the biz, and its four button
 * listeners are added on open and removed before close. Blacklisting and befriending first
 * re-query the blacklist through the biz and scan it for the player id before sending anything;
 * befriending also scans the friend list. SetOff, called from AddSubscribe, uses
 * Go_ChatPlayerInfo, so OnInitGUI must already have run.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public partial class ChatPlayerInfoWin : UIBaseWindow, IEscapeClickHandler
{
    private Button Btn_Chat;
    private Button Btn_Check;
    private Button Btn_BlackList;
    private Button Btn_Add;
    private GameObject Go_ChatPlayerInfo;
    /// <summary>
    /// Taken from windowBiz in AddSubscribe. It supplies playerID, the anchor transform, the offset
    /// and the top/bom limits, and the query and send calls whose results return through the
    /// callbacks below.
    /// </summary>
    private ChatPlayerInfoWinBiz chatPlayerInfoWinBiz;
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        Go_ChatPlayerInfo = transform.Find("Go_ChatPlayerInfo").gameObject;
        Btn_Chat          = UGUITool.GetChildControl<Button>(Go_ChatPlayerInfo, "Btn_Chat");
        Btn_Check         = UGUITool.GetChildControl<Button>(Go_ChatPlayerInfo, "Btn_Check");
        Btn_BlackList     = UGUITool.GetChildControl<Button>(Go_ChatPlayerInfo, "Btn_BlackList");
        Btn_Add           = UGUITool.GetChildControl<Button>(Go_ChatPlayerInfo, "Btn_Add");
    }
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        Btn_Chat.onClick.AddListener(BtnChatOn_Click);
        Btn_Check.onClick.AddListener(BtnCheckOn_Click);
        Btn_BlackList.onClick.AddListener(BtnBlackList_Click);
        Btn_Add.onClick.AddListener(BtnAdd_Click);
    }

    /// <summary>
    /// Only a successful online check closes the window and then broadcasts SetPrivateMessage. A
    /// failed check leaves the window open with no tip.
    /// </summary>
    void SetPrivateFriendCallBack(bool _isOk)
    {
        if (_isOk)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(typeof(ChatPlayerInfoWin).Name);
            WinMsg.SendMsg(WinMsgType.SetPrivateMessage);
        }
    }

    void BtnChatOn_Click()
    {
        chatPlayerInfoWinBiz.QueryIsOnline(chatPlayerInfoWinBiz.playerID, SetPrivateFriendCallBack);
    }

    void BtnCheckOn_Click()
    {
        GameMessage.TipsMessage("暂未开放");
    }

    void BtnBlackList_Click()
    {
        string content = GameMessage.GetLang("BlacklistAddTips");
        // The empty lambda sits beside the Cancel label and QueryAndAddBlackList beside the
        // Confirm label, so only confirming starts the blacklist request.
        GameMessage.ConfirmCancelBox(content, RefLanguage.GetLanguage("Cancel").Content, RefLanguage.GetLanguage("Confirm").Content,
            ()=> {}, 
            QueryAndAddBlackList, GameMessage.GetLang("BlacklistAddTitle"), true);
    }

    void QueryAndAddBlackList()
    {
        chatPlayerInfoWinBiz.QueryBlacklistList(QueryBlackListCallBack);
    }

    /// <summary>
    /// The blacklist is queried fresh before adding. If the player is already in it, a tip is shown
    /// and the window closes without sending. If the query fails, nothing happens and the window
    /// stays open.
    /// </summary>
    void QueryBlackListCallBack(bool _isOk)
    {
        if (_isOk)
        {
            // ChatGetBlacklist() is called again on every pass and every compare, and entries are
            // compared directly with playerID.
            for (int i = 0; i < chatPlayerInfoWinBiz.ChatGetBlacklist().Count; i++)
            {
                if (chatPlayerInfoWinBiz.playerID == chatPlayerInfoWinBiz.ChatGetBlacklist()[i])
                {
                    GameMessage.TipsMessage(GameMessage.GetLang("Friend_Tips_10"));
                    Singleton<UIWindowController>.Instance.CloseWindow(typeof(ChatPlayerInfoWin).Name);
                    return;
                }
            }
            chatPlayerInfoWinBiz.SendAddBlack(AddBlackListCallBack);
        }
    }

    /// <summary>
    /// The window closes whatever the result; only the tip text depends on _isOk.
    /// </summary>
    void AddBlackListCallBack(bool _isOk)
    {
        if (_isOk)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BlocklistAddTips"));
        }
        else
        {
            GameMessage.TipsMessage(GameMessage.GetLang("AddSuccess"));
        }
        Singleton<UIWindowController>.Instance.CloseWindow(typeof(ChatPlayerInfoWin).Name);
    }

    /// <summary>
    /// Adding a friend also starts with a blacklist query, so a player found in the blacklist is
    /// never sent a friend request.
    /// </summary>
    void BtnAdd_Click()
    {
        chatPlayerInfoWinBiz.QueryBlacklistList(AddFriendInBlackListCallBack);
    }

    /// <summary>
    /// Unlike QueryBlackListCallBack, finding the player here only shows a tip and keeps the window
    /// open.
    /// </summary>
    void AddFriendInBlackListCallBack(bool _isOk)
    {
        if (_isOk)
        {
            for (int i = 0; i < chatPlayerInfoWinBiz.ChatGetBlacklist().Count; i++)
            {
                if (chatPlayerInfoWinBiz.playerID == chatPlayerInfoWinBiz.ChatGetBlacklist()[i])
                {
                    GameMessage.TipsMessage(GameMessage.GetLang("Friend_Tips_10"));
                    return;
                }
            }
            chatPlayerInfoWinBiz.QueryFriendList(QueryFriendListCallBack);
        }
    }

    void QueryFriendListCallBack(bool _isOk)
    {
        if (_isOk)
        {
            for (int i = 0; i < chatPlayerInfoWinBiz.ChatGetFriend().Count; i++)
            {
                // Friend entries are matched on their PlayerId. An existing friend gets a tip and
                // no request is sent.
                if (chatPlayerInfoWinBiz.playerID == chatPlayerInfoWinBiz.ChatGetFriend()[i].PlayerId)
                {
                    GameMessage.TipsMessage(GameMessage.GetLang("Friend_Tips_7"));
                    return;
                }
            }
            chatPlayerInfoWinBiz.SendAddFriend(AddFriendListCallBack);
        }
    }

    /// <summary>
    /// Only a successful add closes the window; a failure leaves it open.
    /// </summary>
    void AddFriendListCallBack(bool _isOk)
    {
        if (_isOk)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(typeof(ChatPlayerInfoWin).Name);
        }
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        // OnAfterOpen adds these listeners again on every open, so they are cleared here to keep
        // clicks from firing twice.
        Btn_Chat.onClick.RemoveAllListeners();
        Btn_Check.onClick.RemoveAllListeners();
        Btn_BlackList.onClick.RemoveAllListeners();
        Btn_Add.onClick.RemoveAllListeners();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        chatPlayerInfoWinBiz = windowBiz as ChatPlayerInfoWinBiz;
        SetOff();
    }

    /// <summary>
    /// The panel first takes the anchor's world position, then the offset is added in local space,
    /// and finally local y is clamped to bom..top. Example: local y of 420 after the offset with
    /// top 300 becomes 300. Because the bom check runs second, it wins if bom is above top.
    /// </summary>
    private void SetOff()
    {
        Go_ChatPlayerInfo.transform.position = chatPlayerInfoWinBiz.transform.position;
        Go_ChatPlayerInfo.transform.localPosition = Go_ChatPlayerInfo.transform.localPosition + chatPlayerInfoWinBiz.offset;
        if (Go_ChatPlayerInfo.transform.localPosition.y > chatPlayerInfoWinBiz.top)
        {
            Go_ChatPlayerInfo.transform.localPosition = Go_ChatPlayerInfo.transform.localPosition.SetY(chatPlayerInfoWinBiz.top);
        }

        if (Go_ChatPlayerInfo.transform.localPosition.y < chatPlayerInfoWinBiz.bom)
        {
            Go_ChatPlayerInfo.transform.localPosition = Go_ChatPlayerInfo.transform.localPosition.SetY(chatPlayerInfoWinBiz.bom);
        }


    }

    public bool OnEscapeClick()
    {
        // Closes and reports the escape as handled only while the window is Opened; in any other
        // state it returns false and does nothing.
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name);
            return true;
        }
        return false;
    }
}
