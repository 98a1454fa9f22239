/*
 * Runs the guild side navigation with three buttons: base info, log, and join applications. Each
 * click sends a request through GuildNavigationBiz. A successful callback closes the other content
 * windows, opens the matching window with a new biz, and moves the selection checkmark to that
 * button. Opening the window loads base info at once, and the application button is shown only
 * when the biz allows it. The biz rechecks this on every guild job change.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GuildNavigationWin : UIBaseWindow
{
    private Image applyInfoRedPoint;
    /// <summary>
    /// Wraps one navigation button: its root GameObject, its Button, and the "Background/Checkmark"
    /// image that marks it as selected. BindController must run before any other member, because
    /// all of them use the fields it sets.
    /// </summary>
    public class NavigationButton
    {
        private GameObject parent;

        private Button button;

        private Image imgSelected;

        public void BindController(GameObject _parent)
        {
            parent = _parent;
            button = parent.GetComponent<Button>();
            imgSelected = UGUITool.GetChildControl<Image>(parent, "Background/Checkmark");
        }

        public void AddListener(UnityAction _action)
        {
            button.onClick.AddListener(_action);
        }

        /// <summary>
        /// Removes every click listener on the button, so the next AddListener in OnAfterOpen does
        /// not stack a second handler.
        /// </summary>
        public void Dispose()
        {
            button.onClick.RemoveAllListeners();
        }

        public void SetActive(bool _active)
        {
            parent.SetActive(_active);
        }

        public void SetSelectedState(bool _state)
        {
            imgSelected.gameObject.SetActiveEx(_state);
        }

    }

    private NavigationButton btnBaseInfo = new NavigationButton();
    private NavigationButton btnLog = new NavigationButton();
    private NavigationButton btnApplyInfo = new NavigationButton();

    private GuildNavigationBiz biz;


    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        btnBaseInfo.BindController(transform.Find("Go_ButtonList/Button_0").gameObject);
        btnLog.BindController(transform.Find("Go_ButtonList/Button_1").gameObject);
        btnApplyInfo.BindController(transform.Find("Go_ButtonList/Button_2").gameObject);
        applyInfoRedPoint = UGUITool.GetChildControl<Image>(gameObject, "Go_ButtonList/Button_2/Img_RedPoint");
    }

    /// <summary>
    /// All three checkmarks are cleared before opening, and none is shown until the first
    /// successful request callback marks one.
    /// </summary>
    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        btnBaseInfo.SetSelectedState(false);
        btnLog.SetSelectedState(false);
        btnApplyInfo.SetSelectedState(false);
    }

    #region ====================================监听区域==============================
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // A direct cast: a windowBiz of another type throws here instead of leaving biz null.
        biz = (GuildNavigationBiz)windowBiz;
        GuildModel guildModel = PersistentMgr.Instance.GetInterface<GuildModel>();
        subscribe.Add(guildModel.joinRequest.Subscribe(x=> {
            RefreshApplyInfoRedPoint(x);            
        }));

        // InitInfo starts the base-info request, so the base-info window opens on its own shortly
        // after the navigation.
        InitInfo();
    }

    #endregion

    #region ============================================红点==================
    private void RefreshApplyInfoRedPoint(bool _isShow)
    {
        applyInfoRedPoint.gameObject.SetActive(_isShow);
    }
    #endregion

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        btnBaseInfo.AddListener(BtnInfo_OnClick);
        btnLog.AddListener(BtnLog_OnClick);
        btnApplyInfo.AddListener(BtnApplyInfo_OnClick);

        // Subscribed here and removed in OnPreClose, so job changes update the application button
        // only while the window is open.
        biz.GuildJobChangeEvent += OnBecomePresident;
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        biz.GuildJobChangeEvent -= OnBecomePresident;
        btnBaseInfo.Dispose();
        btnLog.Dispose();
        btnApplyInfo.Dispose();

        biz.ActionClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    private void BtnInfo_OnClick()
    {
        ViewGuildInfo();
    }

    private void BtnLog_OnClick()
    {
        ViewGuildLog();
    }

    private void BtnApplyInfo_OnClick()
    {
        ViewGuildApplyInfo();
    }

    #region

    /// <summary>
    /// Closes every guild info window including this one, while CloseExceptNavigation leaves the
    /// navigation open.
    /// </summary>
    public static void CloseGuildInfoWin()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("GuildBaseInfoWin");
        Singleton<UIWindowController>.Instance.CloseWindow("GuildNavigationWin");
        Singleton<UIWindowController>.Instance.CloseWindow("GuildJoinRequestManageWin");
        Singleton<UIWindowController>.Instance.CloseWindow("GuildLogWin");
    }

    #endregion


    /// <summary>
    /// Only one content window stays open beside the navigation. Each successful callback calls
    /// this before it opens its own window.
    /// </summary>
    private void CloseExceptNavigation()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("GuildBaseInfoWin");
        Singleton<UIWindowController>.Instance.CloseWindow("GuildJoinRequestManageWin");
        Singleton<UIWindowController>.Instance.CloseWindow("GuildLogWin");
    }

    private void InitInfo()
    {
        biz.RequestGuildBaseInfo((_ok) =>
        {
            RequestGuildBaseInfoCallBack(_ok);
            // Visibility is set after the base-info response arrives, whether or not it succeeded,
            // because the callback runs this line either way.
            btnApplyInfo.SetActive(biz.CanViewJoinApplyInfo());
        });
    }

    private void ViewGuildInfo()
    {
        biz.RequestGuildBaseInfo(RequestGuildBaseInfoCallBack);
    }

    private void ViewGuildLog()
    {
        biz.RequestGuildLog(RequestGuildLogCallBack);
    }

    private void ViewGuildApplyInfo()
    {
        biz.RequestGuildManagerInfo(RequestGuildManagerInfoCallBack);
    }

    /// <summary>
    /// The application view takes two requests in a row: manager info, then apply info. A failure
    /// at either step leaves the current content window and selection as they were.
    /// </summary>
    private void RequestGuildManagerInfoCallBack(bool _ok)
    {
        if (_ok)
        {
            biz.RequestGuildApplyInfo(RequestGuildApplyInfoCallBack);
        }
    }

    private void RequestGuildBaseInfoCallBack(bool _ok)
    {
        if (_ok)
        {
            // Each successful callback opens its window with a new biz object and marks only its
            // own button as selected.
            CloseExceptNavigation();
            GuildBaseInfoBiz guildBaseInfoBiz = new GuildBaseInfoBiz();
            Singleton<UIWindowController>.Instance.OpenWindow("GuildBaseInfoWin", guildBaseInfoBiz);
            btnBaseInfo.SetSelectedState(true);
            btnLog.SetSelectedState(false);
            btnApplyInfo.SetSelectedState(false);
        }
    }

    private void RequestGuildLogCallBack(bool _ok)
    {
        if (_ok)
        {
            CloseExceptNavigation();
            GuildLogBiz guildLogBiz = new GuildLogBiz();
            Singleton<UIWindowController>.Instance.OpenWindow("GuildLogWin", guildLogBiz);
            btnBaseInfo.SetSelectedState(false);
            btnLog.SetSelectedState(true);
            btnApplyInfo.SetSelectedState(false);
        }
    }

    private void RequestGuildApplyInfoCallBack(bool _ok)
    {
        if (_ok)
        {
            CloseExceptNavigation();
            GuildOperationBiz guildManageBiz = new GuildOperationBiz();
            Singleton<UIWindowController>.Instance.OpenWindow("GuildJoinRequestManageWin", guildManageBiz);
            btnBaseInfo.SetSelectedState(false);
            btnLog.SetSelectedState(false);
            btnApplyInfo.SetSelectedState(true);
        }
    }

    private void OnBecomePresident(GuildJob _job)
    {
        // The job value is not read; the button's visibility is recomputed from
        // biz.CanViewJoinApplyInfo.
        btnApplyInfo.SetActive(biz.CanViewJoinApplyInfo());
    }
    
}
