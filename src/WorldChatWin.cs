/*
 * Runs a chat window whose world page and private page share one message list, with the friend
 * list shown only on the private page. AddSubscribe gets the chat data from the persistent
 * manager, hands the biz object to both scroll views, links the private tab's red point to the
 * data and draws the world page. Listeners and message registrations are added in OnAfterOpen and
 * removed in OnPreClose. curChannel, set by ShowWorld and ShowPrivate, decides which updates
 * redraw the list: world messages and world-send replies only on the world page, private content
 * only on the private page.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 聊天窗口：世界频道与私聊两页，下面是输入框与发送按钮；私聊页旁边列出最近联系人，选中谁就显示和谁的会话
/// </summary>
public class WorldChatWin : UIBaseWindow, IEscapeClickHandler
{
    private Toggle togWorld;
    private Toggle togPrivate;
    private Image imgPrivateRedPoint;
    private ChatScrollView chatScrollView;
    private ChatFriendScrollView chatFriendScrollView;
    private InputField ipfContent;
    private Button btnSend;
    private Button btnClose;

    private ChatWinBiz biz;
    private IChatData chatData;
    /// <summary>
    /// Starts as the world channel, which matches the toggle that AddSubscribe turns on.
    /// </summary>
    private ChatType curChannel = ChatType.WorldChat;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        togWorld = UGUITool.GetChildControl<Toggle>(gameObject, "Go_Channel/Tog_World");
        togPrivate = UGUITool.GetChildControl<Toggle>(gameObject, "Go_Channel/Tog_Private");
        imgPrivateRedPoint = UGUITool.GetChildControl<Image>(gameObject, "Go_Channel/Tog_Private/Img_RedPoint");
        chatScrollView = UGUITool.GetChildControl<ChatScrollView>(gameObject, "Go_ChatList");
        chatFriendScrollView = UGUITool.GetChildControl<ChatFriendScrollView>(gameObject, "Go_FriendList");
        ipfContent = UGUITool.GetChildControl<InputField>(gameObject, "Go_Input/Ipf_Content");
        btnSend = UGUITool.GetChildControl<Button>(gameObject, "Go_Input/Btn_Send");
        btnClose = UGUITool.GetChildControl<Button>(gameObject, "Btn_Close");
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        biz = windowBiz as ChatWinBiz;
        chatData = Singleton<PersistentMgr>.Instance.GetInterface<IChatData>();
        chatScrollView.InitInfo(biz);
        chatFriendScrollView.InitInfo(biz);
        // Shows or hides the private tab's red point each time the data's private red-point value
        // changes.
        subscribe.Add(chatData.GetPrivateRedpoint().Subscribe(x => imgPrivateRedPoint.gameObject.SetActive(x)));
        // The toggle listeners are not added until OnAfterOpen, so setting isOn here fires
        // nothing, and ShowWorld is called directly to draw the first page.
        togWorld.isOn = true;
        ShowWorld();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        togWorld.onValueChanged.AddListener(TogWorld_OnValueChanged);
        togPrivate.onValueChanged.AddListener(TogPrivate_OnValueChanged);
        btnSend.onClick.AddListener(BtnSend_OnClick);
        btnClose.onClick.AddListener(BtnClose_OnClick);
        // Private conversations arrive through this biz event and are drawn only while the private
        // page is shown.
        biz.PrivateContentChange += OnPrivateContentChange;
        WinMsg.RegisterMsg(WinMsgType.AddChatMessage, OnAddChatMessage);
        WinMsg.RegisterMsg(WinMsgType.SetPrivateMessage, OnSetPrivateMessage);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        togWorld.onValueChanged.RemoveAllListeners();
        togPrivate.onValueChanged.RemoveAllListeners();
        btnSend.onClick.RemoveAllListeners();
        btnClose.onClick.RemoveAllListeners();
        biz.PrivateContentChange -= OnPrivateContentChange;
        WinMsg.UnregisterMsg(WinMsgType.AddChatMessage, OnAddChatMessage);
        WinMsg.UnregisterMsg(WinMsgType.SetPrivateMessage, OnSetPrivateMessage);
    }

    /// <summary>
    /// Escape closes the window only while it is open, and returns true to mark the key as handled;
    /// in any other state it returns false.
    /// </summary>
    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            BtnClose_OnClick();
            return true;
        }
        return false;
    }

    private void ShowWorld()
    {
        curChannel = ChatType.WorldChat;
        chatFriendScrollView.gameObject.SetActive(false);
        chatScrollView.RefreshInfo(chatData.GetWorldChannel());
    }

    /// <summary>
    /// The private messages are read again and then the recent contacts, whose reply shows the
    /// conversation of the one selected.
    /// </summary>
    private void ShowPrivate()
    {
        curChannel = ChatType.PrivateChat;
        chatFriendScrollView.gameObject.SetActive(true);
        chatData.SetPrivateRedpoint(false);
        chatData.ChatReadPrivateChannel();
        chatFriendScrollView.QueryFriendList();
    }

    private void TogWorld_OnValueChanged(bool _isOn)
    {
        // A change to off is ignored, so a page switch runs only the page that was turned on.
        if (_isOn)
        {
            ShowWorld();
        }
    }

    private void TogPrivate_OnValueChanged(bool _isOn)
    {
        if (_isOn)
        {
            ShowPrivate();
        }
    }

    private void OnPrivateContentChange(System.Collections.Generic.List<ChatData> _list)
    {
        // Private content that arrives while the world page is shown is dropped, so it cannot
        // replace the world list.
        if (curChannel == ChatType.PrivateChat)
        {
            chatScrollView.RefreshInfo(_list);
        }
    }

    private void OnAddChatMessage(params object[] _objs)
    {
        // _objs[0] holds the message's channel; a world message redraws the list only while the
        // world page is shown.
        if (curChannel == ChatType.WorldChat && (ChatType)_objs[0] == ChatType.WorldChat)
        {
            chatScrollView.RefreshInfo(chatData.GetWorldChannel());
        }
    }

    /// <summary>
    /// A private chat chosen elsewhere (a player's card, the friends' list) opens on the private
    /// page.
    /// </summary>
    private void OnSetPrivateMessage(params object[] _objs)
    {
        // When the private page is already on, setting isOn to true again fires no change event,
        // so ShowPrivate is called directly to reload.
        if (togPrivate.isOn)
        {
            ShowPrivate();
        }
        else
        {
            togPrivate.isOn = true;
        }
    }

    /// <summary>
    /// An empty message is refused with a tip; a private one goes to the contact selected.
    /// </summary>
    private void BtnSend_OnClick()
    {
        string content = ipfContent.text;
        // Trim is used only for this test, and the text is sent unchanged: "  hi " is sent with
        // its spaces, while "   " is refused.
        if (string.IsNullOrEmpty(content.Trim()))
        {
            GameMessage.TipsMessage(GameMessage.GetLang("ChatContentEmpty"), 200f, 1f);
            return;
        }

        if (curChannel == ChatType.WorldChat)
        {
            ChatData data = new ChatData(content);
            data.chattype = ChatType.WorldChat;
            chatData.ChatSendWorldChannel(data, SendWorldCallBack);
        }
        else
        {
            int receiveID = biz.GetSelectedPrivateID();
            // The receiver's name is taken from the friend list entry whose PlayerId matches the
            // selected id.
            string receiveName = chatData.GetFriendList().Find(_friend => _friend.PlayerId == receiveID).PlayName;
            chatData.ChatSendPrivateChannel(new ChatData(content, receiveID, receiveName));
        }
        // The input is cleared at once, without waiting for the world-send callback.
        ipfContent.text = string.Empty;
    }

    private void SendWorldCallBack(bool _isOk)
    {
        // The list is redrawn only if the send succeeded and the world page is still shown when
        // the reply comes.
        if (_isOk && curChannel == ChatType.WorldChat)
        {
            chatScrollView.RefreshInfo(chatData.GetWorldChannel());
        }
    }

    private void BtnClose_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("WorldChatWin");
    }
}
