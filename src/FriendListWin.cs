/*
 * Drives the friends window: it binds buttons, tabs, the search box and the scroll list to a
 * FriendListBiz, which holds the current function type (friends, applications, blacklist or
 * search), the editing flag and the lists. AddSubscribe must run before OnAfterOpen, because it
 * sets biz, which the listeners, RefreshFriendList and RegEvent all dereference. AddSubscribe also
 * wires the red-point streams and calls InitWindowInfo to select the matching tab and query that
 * tab's list. OnAfterOpen attaches the UI listeners, draws the list and registers biz events, and
 * OnPreClose removes them again. Tab clicks set biz.FunctionType and query; biz change events
 * redraw through RefreshFriendList and SetControllerState.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// IEscapeClickHandler lets the Escape key act like the back button while the window is opened; see
/// OnEscapeClick.
/// </summary>
public class FriendListWin : UIBaseWindow, IEscapeClickHandler
{
    #region 组件

    //返回按钮
    private Button btnBack;

    //编辑按钮
    private Button btnEdit;

    //一键赠送按钮
    private Button btnOneKeyDonate;

    //一键领取按钮
    private Button btnOneKeyGain;

    //完成按钮
    private Button btnComplete;

    //一键拒绝按钮
    private Button btnConfuse;

    //刷新按钮
    private Button btnRefresh;

    //一键赠送按钮特效
    private ImageEffect imgEffectOnekeyDonate;

    //一键领取按钮特效
    private ImageEffect imgEffectOnekeyGain;

    //体力次数
    private Text txtNum;

    //未收取体力根对象
    private GameObject goUnCollectedEnergy;

    //未收取体力文本
    private Text txtUnCollectedEnergy;

    //标签组
    private ToggleGroup toggleGroup;

    //标签好友
    private Toggle togFriend;

    //标签申请
    private Toggle togApplication;

    //标签黑名单
    private Toggle togBlack;

    //标签搜索
    private Toggle togSearech;

    //申请提醒
    private Image Img_ApplicationNotice;

    //好友提醒
    private Image Img_FriendNotice;

    //好友状态根对象
    private GameObject goFriendPanel;

    //好友列表
    private FriendScrollRect friendScrollRect;

    //搜索根对象
    private GameObject goSearch;

    //名字搜索按钮
    private Button btnSearch;

    //名字输入框
    private InputField input;

    //空信息
    private GameObject Go_Null;
    /// <summary>
    /// Text inside Go_Null. RefreshFriendList only rewrites it when the shown tab's list is null or
    /// empty, so otherwise it keeps its previous text while hidden.
    /// </summary>
    private Text Txt_NullText;
    #endregion

    //好友列表业务逻辑
    private FriendListBiz biz;

    /// <summary>
    /// Resolves every control by hierarchy path once. All later methods assume these lookups
    /// succeeded, because a missing path makes Transform.Find return null and the .gameObject
    /// access throws.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        btnBack                  = UGUITool.GetChildControl<Button>(gameObject, "Go_Back/Btn_Back");

        var goEdit               = transform.Find("Go_Edit").gameObject;
        btnEdit                  = UGUITool.GetChildControl<Button>(goEdit, "BtnEdit");
        btnOneKeyDonate          = UGUITool.GetChildControl<Button>(goEdit, "BtnOneKeyDonate");
        btnOneKeyGain            = UGUITool.GetChildControl<Button>(goEdit, "BtnOneKeyGain");
        btnComplete              = UGUITool.GetChildControl<Button>(goEdit, "BtnComplete");
        btnConfuse               = UGUITool.GetChildControl<Button>(goEdit, "BtnConfuse");
        btnRefresh               = UGUITool.GetChildControl<Button>(goEdit, "BtnRefresh");
        // The ImageEffect components sit on the same objects as the donate and gain buttons, so
        // BeginGray and EndGray change how those buttons look.
        imgEffectOnekeyDonate    = UGUITool.GetChildControl<ImageEffect>(goEdit, "BtnOneKeyDonate");
        imgEffectOnekeyGain      = UGUITool.GetChildControl<ImageEffect>(goEdit, "BtnOneKeyGain");
        txtNum                   = UGUITool.GetChildControl<Text>(goEdit, "Txt_TimeNum");
        // This is the same object whose text is fetched on the next line, reached here from the
        // window root rather than from goEdit.
        goUnCollectedEnergy      = transform.Find("Go_Edit/Go_Energy").gameObject;
        txtUnCollectedEnergy     = UGUITool.GetChildControl<Text>(goEdit, "Go_Energy/Txt_Num");

        var goToggleGrup         = transform.Find("Go_ToggleList/Go_ScrollRect/Go_ToggleGroup").gameObject;
        toggleGroup              =  goToggleGrup.GetComponent<ToggleGroup>();
        // The tabs are named Toggle1 to Toggle4 in the order friend, application, blacklist,
        // search; StringBuild joins the prefix and the index into a name such as "Toggle1".
        togFriend                = UGUITool.GetChildControl<Toggle>(goToggleGrup, StringUtil.StringBuild("Toggle", 1));
        // Red-dot images are children of their tab toggles and are shown or hidden by the
        // FriendModel subscriptions in AddSubscribe.
        Img_FriendNotice         = UGUITool.GetChildControl<Image>(togFriend.gameObject, "Img_Notice");
        togApplication           = UGUITool.GetChildControl<Toggle>(goToggleGrup, StringUtil.StringBuild("Toggle", 2));
        Img_ApplicationNotice    = UGUITool.GetChildControl<Image>(togApplication.gameObject, "Img_Notice");
        togBlack                 = UGUITool.GetChildControl<Toggle>(goToggleGrup, StringUtil.StringBuild("Toggle", 3));
        togSearech               = UGUITool.GetChildControl<Toggle>(goToggleGrup, StringUtil.StringBuild("Toggle", 4));

        goFriendPanel            = transform.Find("Go_FriendItem/Go_FriendPanel").gameObject;
        friendScrollRect         = UGUITool.GetChildControl<FriendScrollRect>(goFriendPanel, "Go_FriendList");

        // The search panel lives under the friend panel, and RefreshFriendList shows it only on
        // the search tab.
        goSearch                 = goFriendPanel.transform.Find("Go_Search").gameObject;
        btnSearch                = UGUITool.GetChildControl<Button>(goSearch, "Go_SearchPlayerName/Btn_Search");
        input                    = UGUITool.GetChildControl<InputField>(goSearch, "Go_SearchPlayerName/Input_Field");

        Go_Null                  = transform.Find("Go_FriendItem/Go_Null").gameObject;
        Txt_NullText             = UGUITool.GetChildControl<Text>(Go_Null, "Txt_NullText");
        // OnPreClose calls this as well, so every open starts with hidden list content until
        // RefreshContent runs.
        friendScrollRect.HideContent();
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        // Listeners are added on every open and cleared with RemoveAllListeners in OnPreClose,
        // which leaves one handler per control across repeated open and close cycles.
        btnBack.onClick.AddListener(BtnBack_OnClick);                                   //返回标题界面
        btnEdit.onClick.AddListener(BtnEdit_OnClick);                                   //显示编辑按钮
        btnComplete.onClick.AddListener(BtnEditComplete_OnClick);                       //显示完成按钮
        btnConfuse.onClick.AddListener(BtnConfuse_OnClick);                             //显示一键拒绝按钮
        btnRefresh.onClick.AddListener(BtnRefresh_OnClick);                             //刷新按钮（推荐好友）
        btnSearch.onClick.AddListener(BtnSearch_OnClick);                               //按名字搜索玩家按钮
        btnOneKeyDonate.onClick.AddListener(BtnOneKeyDonate_OnClick);                   //一键赠送
        btnOneKeyGain.onClick.AddListener(BtnOneKeyGain_OnClick);                       //一键收取
        togFriend.onValueChanged.AddListener(OnTogFriend_OnValueChange);                //切换当前功能状态为好友模块
        togApplication.onValueChanged.AddListener(OnTogApplication_OnValueChange);      //切换当前状态为申请模块
        togBlack.onValueChanged.AddListener(OnTogBlack_OnValueChange);                  //切换当前状态为黑名单模块
        togSearech.onValueChanged.AddListener(OnTogSearch_OnValueChange);               //切换当前状态为搜索模块
        // Draws from whatever lists biz already holds, then registers biz events so that later
        // query results redraw the list.
        RefreshFriendList();
        RegEvent();
    }

    protected override void OnPreClose()
    {
        // Biz events are detached first, so no redraw reaches controls while they are being torn
        // down.
        UnRegEvent();
        btnBack.onClick.RemoveAllListeners();
        btnEdit.onClick.RemoveAllListeners();
        btnComplete.onClick.RemoveAllListeners();
        btnConfuse.onClick.RemoveAllListeners();
        btnRefresh.onClick.RemoveAllListeners();
        btnSearch.onClick.RemoveAllListeners();
        btnOneKeyDonate.onClick.RemoveAllListeners();
        btnOneKeyGain.onClick.RemoveAllListeners();
        togFriend.onValueChanged.RemoveAllListeners();
        togApplication.onValueChanged.RemoveAllListeners();
        togBlack.onValueChanged.RemoveAllListeners();
        togSearech.onValueChanged.RemoveAllListeners();
        friendScrollRect.HideContent();
        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        // This is the biz's own UnRegEvent, separate from the window's UnRegEvent, which only
        // removes this window's handlers.
        biz.UnRegEvent();
        base.OnAfterClose();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe(); 
        // The "as" cast leaves biz null when windowBiz is not a FriendListBiz, and InitWindowInfo
        // below would then throw.
        biz = windowBiz as FriendListBiz;
        // Both subscriptions go into the subscribe collection; each value pushed by a FriendModel
        // stream shows or hides the matching red dot.
        subscribe.Add(Singleton<PersistentMgr>.Instance.GetInterface<FriendModel>().AddRequestRedPoint.Subscribe(x => { RefreshApplicationRedPoint(x); }));
        subscribe.Add(Singleton<PersistentMgr>.Instance.GetInterface<FriendModel>().RecvEnergyRedPoint.Subscribe(x => { RefreshFriendRedPoint(x); }));
        // Runs right after biz is assigned, because InitWindowInfo reads biz.FunctionType and
        // biz.Editing.
        InitWindowInfo();
    }

    private void RefreshApplicationRedPoint(bool _vale)
    {
        Img_ApplicationNotice.gameObject.SetActive(_vale);
    }

    private void RefreshFriendRedPoint(bool _vale)
    {
        Img_FriendNotice.gameObject.SetActive(_vale);
    }

    private void RegEvent()
    {
        // All four list-change events lead to RefreshFriendList, which re-reads FunctionType, so a
        // change to a list that is not on screen still redraws the current tab.
        biz.FriendListChangeEvent += RefreshFriendList;

        biz.ApplicationListChangeEvent += RefreshFriendList;

        biz.BlackListChangeEvent += RefreshFriendList;

        biz.SearchListChangeEvent += RefreshFriendList;

        biz.FunctionChangeEvent += OnFunctionTypeChange;

        biz.EditStateEvent += OnEditStateChange;

        biz.DonateEnergyOkEvent += OnDonateEnergyOkEvent;

        biz.GainEnergyOkEvent += OnGainEnergyOkEvent;

        biz.FriendListToChatEvent += FriendListToChat;
    }
    private void UnRegEvent()
    {
        // This must mirror RegEvent handler for handler; removing a delegate that was never added
        // is a no-op in C#, but any event left attached would keep calling this window after
        // close.
        biz.FriendListChangeEvent -= RefreshFriendList;

        biz.ApplicationListChangeEvent -= RefreshFriendList;

        biz.BlackListChangeEvent -= RefreshFriendList;

        biz.SearchListChangeEvent -= RefreshFriendList;

        biz.FunctionChangeEvent -= OnFunctionTypeChange;

        biz.EditStateEvent -= OnEditStateChange;

        biz.DonateEnergyOkEvent -= OnDonateEnergyOkEvent;

        biz.GainEnergyOkEvent -= OnGainEnergyOkEvent;

        biz.FriendListToChatEvent -= FriendListToChat;
    }



    //刷新好友列表
    private void RefreshFriendList()
    {
        // The search input panel is visible only while the function type is SearchFriend.
        if (biz.FunctionType == FriendFunctionType.SearchFriend)
        {
            goSearch.SetActive(true);
        }
        else
        {
            goSearch.SetActive(false);
        }

        switch (biz.FunctionType)
        {

            case FriendFunctionType.ViewFriend:
                // The empty panel is shown when the list is null or has no items. For example, a
                // FriendList with 0 entries activates Go_Null and shows the FriendEmptyTips_1
                // text.
                Go_Null.SetActive(biz.FriendList == null ||biz.FriendList.Count<1);
                if (biz.FriendList == null || biz.FriendList.Count < 1)
                {
                    Txt_NullText.text = GameMessage.GetLang("FriendEmptyTips_1");
                }
                // The friend tab draws biz.SortFriendList() instead of the raw FriendList. The
                // last argument is false on every tab except search.
                friendScrollRect.RefreshContent(biz, biz.SortFriendList(),false);
                break;
            case FriendFunctionType.ViewApplication:
                Go_Null.SetActive(biz.ApplicationList == null || biz.ApplicationList.Count < 1);
                if (biz.ApplicationList == null || biz.ApplicationList.Count < 1)
                {
                    Txt_NullText.text = GameMessage.GetLang("FriendEmptyTips_2");
                }
                friendScrollRect.RefreshContent(biz, biz.ApplicationList,false);
                break;
            case FriendFunctionType.ViewBlack:
                Go_Null.SetActive(biz.BlackList == null || biz.BlackList.Count < 1);
                if (biz.BlackList == null || biz.BlackList.Count < 1)
                {
                    Txt_NullText.text = GameMessage.GetLang("FriendEmptyTips_3");
                }
                friendScrollRect.RefreshContent(biz, biz.BlackList,false);
                break;
            case FriendFunctionType.SearchFriend:
                // The search tab never shows the empty panel, even when SearchList is empty.
                Go_Null.SetActive(false);
                friendScrollRect.RefreshContent(biz, biz.SearchList,true);
                break;
        }

        // Updated on every tab. For example, a FriendCount of 12 and a FriendCountLimit of 50 give
        // "12/50".
        txtNum.text = StringUtil.StringBuild(biz.FriendCount, "/", biz.FriendCountLimit);
    }

    //改变当前功能类型-好友
    private void OnTogFriend_OnValueChange(bool _value)
    {
        // In a ToggleGroup, onValueChanged fires with false for the tab being turned off and with
        // true for the new one, so this check makes only the newly selected tab query.
        if (_value)
        {
            biz.FunctionType = FriendFunctionType.ViewFriend;
            biz.QueryFriendList(QueryRecommendListCallBack);
            // Each tab switch clears the name input, so the search tab always opens empty.
            input.text = string.Empty;
        }
    }
    //改变当前功能类型-申请
    private void OnTogApplication_OnValueChange(bool _value)
    {
        if (_value)
        {
            biz.FunctionType = FriendFunctionType.ViewApplication;
            biz.QueryApplyList(QueryApplyListCallBack);
            input.text = string.Empty;
        }
    }
    //改变当前功能类型-黑名单
    private void OnTogBlack_OnValueChange(bool _value)
    {
        if (_value)
        {
            biz.FunctionType = FriendFunctionType.ViewBlack;
            biz.QueryBlackList(QueryBlackListCallBack);
            input.text = string.Empty;
        }
    }
    //改变当前功能类型-搜索
    private void OnTogSearch_OnValueChange(bool _value)
    {
        if (_value)
        {
            biz.FunctionType = FriendFunctionType.SearchFriend;
            biz.QueryRecommendList(QueryRecommendListCallBack);
            input.text = string.Empty;
        }
    }
    //返回点击事件
    private void FriendListToChat()
    {
        // Raised by biz; it reuses the back logic to close this window and restore the windows of
        // the current main stage area.
        BtnBack_OnClick();
    }

    //返回标题界面
    private void BtnBack_OnClick()
    {


        // Closes this window by its class name first, then reopens windows for the current main
        // stage area. Areas not listed in the switch reopen nothing, and the UGCOverLook case
        // opens MainWin before UGCResourceWin.
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, true);
        switch (MainStageAreaConverter.CurrentMainStageArea)
        {
            case MainStageAreaType.ChapterMap:
                Singleton<UIWindowController>.Instance.OpenWindow("ChapterMapWin");
                Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
                break;
            case MainStageAreaType.AirShip:
                Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin");
                Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
                break;
            case MainStageAreaType.WorldMap:
                Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
                break;
            case MainStageAreaType.UGCOverLook:
                Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
                Singleton<UIWindowController>.Instance.OpenWindow("UGCResourceWin");
                break;
        }
    }

    //显示编辑按钮
    private void BtnEdit_OnClick()
    {
        // Sets the flag on biz and swaps the Edit and Complete buttons directly, matching what
        // SetControllerState shows on the friend tab.
        biz.Editing = true;
        btnEdit.gameObject.SetActive(false);
        btnComplete.gameObject.SetActive(true);
    }

    //显示完成按钮
    private void BtnEditComplete_OnClick()
    {
        biz.Editing = false;
        btnEdit.gameObject.SetActive(true);
        btnComplete.gameObject.SetActive(false);
    }

    //一键赠送按钮
    private void BtnOneKeyDonate_OnClick()
    {
        // The outcome is reported through OneKeyDonateCallBack, which shows a tip and redraws the
        // list on success.
        biz.OneKeyDonate(OneKeyDonateCallBack);
    }

    //一键收取按钮
    private void BtnOneKeyGain_OnClick()
    {
        biz.OneKeyGain(OneKeyGainCallBack);
    }

    //一键拒绝按钮
    private void BtnConfuse_OnClick()
    {
        biz.OneKeyReject(OneKeyRejectCallBack);
    }

    //刷新按钮
    private void BtnRefresh_OnClick()
    {
        // Requests the recommended list again. SetControllerState shows this button only on the
        // search tab.
        biz.QueryRecommendList(QueryRecommendListCallBack);
    }

    //搜索友方名玩家
    void BtnSearch_OnClick()
    {

        string name = input.text;

        // The comparison with the player's own team name is exact (ordinal, case-sensitive and
        // untrimmed), so only an identical name is stopped before the query.
        if (name.Equals(Singleton<CharacterMgr>.Instance.TeamName.Value))
        {
            GameMessage.TipsMessage(GameMessage.GetLang("AddMyselfTips"), 200, 1);
            return;
        }
        biz.QueryUserByName(name, QueryUserCallBack);
    }
    private void QueryUserCallBack(bool _isOk)
    {

    }

    private void QueryFriendListCallBack(bool _isOk)
    {

    }

    private void QueryApplyListCallBack(bool _isOk)
    {

    }

    private void QueryRecommendListCallBack(bool _isOk)
    {

    }

    private void QueryBlackListCallBack(bool _isOk)
    {

    }

    private void OneKeyAcceptCallBack(bool _isOk)
    {

    }

    private void OneKeyRejectCallBack(bool _isOk)
    {

    }

    private void OneKeyDonateCallBack(bool _isOk)
    {
        // On success it shows the localized tip and redraws the list; on failure it shows a
        // literal message and keeps the current list.
        if (_isOk)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("OnekeySendEnergyOk"), 200, 1);
            RefreshFriendList();
        }
        else
        {
            GameMessage.TipsMessage("Send energy opng!", 200, 1);
        }

    }

    private void OneKeyGainCallBack(bool _isOk, int _energy)
    {
        if (_isOk)
        {
            // The gained amount is passed to GetLang along with the text key, so the tip can
            // include the collected energy.
            GameMessage.TipsMessage(GameMessage.GetLang("OnekeyReceiveEnergyOk", _energy), 200, 1);
            RefreshFriendList();
        }
        else
        {
            GameMessage.TipsMessage("Receive energy opng!", 200, 1);
        }
    }

    private void OnEditStateChange()
    {
        // Edit-state changes rebuild the button set from the current function type and editing
        // flag.
        SetControllerState(biz.FunctionType, biz.Editing);
    }

    private void OnGainEnergyOkEvent()
    {
        // The gain button turns gray when no uncollected energy remains. The counter shows, for
        // example, "3/10" from GetUnGainEnergyNum and GainEnergyLimit.
        if (biz.HaveUnGainEnergy())
        {
            imgEffectOnekeyGain.EndGray();
        }
        else
        {
            imgEffectOnekeyGain.BeginGray();
        }
        txtUnCollectedEnergy.text = StringUtil.StringBuild(biz.GetUnGainEnergyNum(), "/", biz.GainEnergyLimit);
    }
    private void OnDonateEnergyOkEvent()
    {
        // The donate button turns gray when no friend can receive energy.
        if (biz.HaveCanDonateFriend())
        {
            imgEffectOnekeyDonate.EndGray();
        }
        else
        {
            imgEffectOnekeyDonate.BeginGray();
        }
    }

    private void OnFunctionTypeChange()
    {
        SetControllerState(biz.FunctionType, biz.Editing);
    }

    /// <summary>
    /// 在界面预打开的时候初始化
    /// </summary>
    private void InitWindowInfo()
    {
        // Each tab is on only when its type equals FunctionType, so one of the four values selects
        // exactly one tab.
        togFriend.isOn = biz.FunctionType == FriendFunctionType.ViewFriend;
        togApplication.isOn = biz.FunctionType == FriendFunctionType.ViewApplication;
        togBlack.isOn = biz.FunctionType == FriendFunctionType.ViewBlack;
        togSearech.isOn = biz.FunctionType == FriendFunctionType.SearchFriend;
        txtUnCollectedEnergy.text = StringUtil.StringBuild(biz.GetUnGainEnergyNum(), "/", biz.GainEnergyLimit);
        SetControllerState(biz.FunctionType, biz.Editing);
        // Issues the query for the current type; the results come back through the biz list-change
        // events registered in RegEvent.
        switch (biz.FunctionType)
        {
            case FriendFunctionType.ViewFriend:
                biz.QueryFriendList(QueryFriendListCallBack);

                break;
            case FriendFunctionType.ViewApplication:
                biz.QueryApplyList(QueryApplyListCallBack);

                break;
            case FriendFunctionType.ViewBlack:
                biz.QueryBlackList(QueryBlackListCallBack);

                break;
            case FriendFunctionType.SearchFriend:
                biz.QueryRecommendList(QueryRecommendListCallBack);

                break;
        }
    }

    /// <summary>
    /// 每个功能类型对应的控件状态
    /// </summary>
    /// <param name="_type"></param>
    private void SetControllerState(FriendFunctionType _type, bool _editing)
    {
        // Button matrix, with examples: ViewFriend not editing shows Edit, Donate and Gain;
        // ViewFriend editing shows only Complete; ViewApplication shows the reject button;
        // SearchFriend shows Refresh; ViewBlack shows none of these.
        btnEdit.gameObject.SetActive(_type == FriendFunctionType.ViewFriend && !_editing);
        btnComplete.gameObject.SetActive(_type == FriendFunctionType.ViewFriend && _editing);
        btnOneKeyDonate.gameObject.SetActive(_type == FriendFunctionType.ViewFriend && !_editing);
        btnOneKeyGain.gameObject.SetActive(_type == FriendFunctionType.ViewFriend && !_editing);
        // The gray states are recomputed whatever the type, so they are already correct when the
        // friend-tab buttons become visible.
        if (biz.HaveCanDonateFriend())
        {
            imgEffectOnekeyDonate.EndGray();
        }
        else
        {
            imgEffectOnekeyDonate.BeginGray();
        }
        if (biz.HaveUnGainEnergy())
        {
            imgEffectOnekeyGain.EndGray();
        }
        else
        {
            imgEffectOnekeyGain.BeginGray();
        }
        btnConfuse.gameObject.SetActive(_type == FriendFunctionType.ViewApplication);
        btnRefresh.gameObject.SetActive(_type == FriendFunctionType.SearchFriend);
        // The uncollected-energy counter appears only on the friend tab.
        goUnCollectedEnergy.SetActive(_type == FriendFunctionType.ViewFriend);
    }
    #region 覆盖ESC实现

    public bool OnEscapeClick()
    {
        // Handles Escape only while the window is Opened; returning false leaves the key to the
        // caller.
        if (windowState == WindowState.Opened)
        {
            //返回标题界面
            BtnBack_OnClick();
            return true;
        }
        return false;
    }

    #endregion
}
