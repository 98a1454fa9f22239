/*
 * Drives the guild-scene overlay: a slide-out panel of nine function buttons, a context button
 * that opens whichever building the hero is currently near, plus chat, leave and avatar buttons.
 * Picking a function button turns its index into a building config id (1000 + index) and sends the
 * main hero path-finding to that building's stand position. Scene messages about approaching or
 * leaving a building update the shared currentClosestBuildingId and the context button's state.
 * OpenFunctionWin maps that id to a child window and usually closes this window, handing ClosedWin
 * to the child so this window can be reopened. Guild-model flags feed the red-point badges.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class GuildSceneWin : UIBaseWindow, IEscapeClickHandler
{
    #region 定义
    private Button btnOpenUI;
    /// <summary>
    /// Second tint target for the context button; it is always recoloured together with
    /// imgMaskOpenUI.
    /// </summary>
    private Image imgMaskOpenUI;
    private Image imgMaskOpenUI1;
    private Text txtOpenUI;
    private Button btnNavigation;
    private Image imgNavigationArrow;
    /// <summary>
    /// True while the panel is slid out; reset in OnPreClose so each opening starts collapsed,
    /// matching OnPreOpen.
    /// </summary>
    private bool isOpenNavigation = false;
    private Button btnHeroIcon;
    private Image imgHeroIcon;
    private Button btnChat;
    private Button btnLeave;
    private RectTransform rectNavigation;
    private List<Button> btnFunctions = new List<Button>();
    private GuildSceneWinBiz m_Biz;        //Biz
    /// <summary>
    /// Id of the building the hero is near, or -1 when there is none; BtnOpenUI_Click does nothing
    /// while it is -1.
    /// </summary>
    private int currentClosestBuildingId = -1;
    /// <summary>
    /// Unfolded (visible) local position of the panel, captured in OnInitGUI before OnPreOpen
    /// shifts the panel down.
    /// </summary>
    private Vector3 navigationOriginalPos = Vector3.zero;
    private Image hallRedPoint;
    private Image helpRedPoint;
    /// <summary>
    /// Badge on the unfold button, lit when either the hall badge or the help badge has a reason to
    /// show.
    /// </summary>
    private Image unfoldRedPoint;
    private GuildModel guildModel;
    #endregion

    #region 系统函数
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        btnOpenUI = UGUITool.GetChildControl<Button>(gameObject, "Btn_OpenUI");
        imgMaskOpenUI = UGUITool.GetChildControl<Image>(btnOpenUI.gameObject, "Img_Adorn");
        imgMaskOpenUI1 = UGUITool.GetChildControl<Image>(btnOpenUI.gameObject, "Img_Chat");
        txtOpenUI = UGUITool.GetChildControl<Text>(btnOpenUI.gameObject, "Text");
        rectNavigation = this.transform.Find("Go_Navigation/Go_Mask") as RectTransform;
        btnNavigation = UGUITool.GetChildControl<Button>(gameObject, "Go_Navigation/Go_Mask/Btn_Unfold");
        imgNavigationArrow = UGUITool.GetChildControl<Image>(btnNavigation.gameObject, "Img_Arrow");

        btnHeroIcon = UGUITool.GetChildControl<Button>(gameObject, "Go_HeroIcon/Button_HeadIcon");
        imgHeroIcon = UGUITool.GetChildControl<Image>(btnHeroIcon.gameObject, "Img_HeadIconMask/Image_HeadIcon");
        btnChat = UGUITool.GetChildControl<Button>(gameObject, "Button_Chat");
        btnLeave = UGUITool.GetChildControl<Button>(gameObject, "Btn_Leave");
        btnFunctions.Clear();

        Button btnTemp = null;
        // Finds the nodes Btn_Function_01 to Btn_Function_09: i = 0 builds "..._0" + 1, and i = 8
        // gives "_09". The list order is the building order, so index i later stands for building
        // id 1000 + i.
        for (int i = 0; i < 9; i++)
        {
            btnTemp = UGUITool.GetChildControl<Button>(gameObject, StringUtil.StringBuild("Go_Navigation/Go_Mask/Grid/Btn_Function_0", (i + 1)));
            btnFunctions.Add(btnTemp);
        }
        navigationOriginalPos = rectNavigation.localPosition;
        unfoldRedPoint = UGUITool.GetChildControl<Image>(rectNavigation.gameObject, "Btn_Unfold/Img_RedPoint");
        // The hall badge sits on the first function button (building 1000) and the help badge on
        // the second (building 1001, mutual help).
        hallRedPoint = UGUITool.GetChildControl<Image>(rectNavigation.gameObject, "Grid/Btn_Function_01/Img_RedPoint");
        helpRedPoint = UGUITool.GetChildControl<Image>(rectNavigation.gameObject, "Grid/Btn_Function_02/Img_RedPoint");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        // Starts the panel collapsed, one panel height below its unfolded spot. For example, a
        // height of 200 and an origin of (0, 50) place it at (0, -150).
        rectNavigation.localPosition = navigationOriginalPos + new Vector3(0, -rectNavigation.rect.height);
        imgNavigationArrow.transform.eulerAngles = Unity.SetZ(imgNavigationArrow.transform.eulerAngles, 90);
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        m_Biz = windowBiz as GuildSceneWinBiz;
        // Falls back to a fresh biz when the window was opened without a GuildSceneWinBiz, so
        // OnFunctionButtonClicked can still call TracingPosition.
        if(m_Biz == null)
        {
            m_Biz = new GuildSceneWinBiz();
        }
        guildModel = Singleton<PersistentMgr>.Instance.GetInterface<GuildModel>();

        subscribe.Add(guildModel.joinRequest.Subscribe(x => { RefreshHallRedPoint(x); }));
        subscribe.Add(guildModel.heroShardHelp.Subscribe(x => { RefreshHelpRedPoint(x); }));
        // Added to subscribe, so this observer goes away with the window's other subscriptions.
        subscribe.Add(Singleton<CharacterMgr>.Instance.TeamHeadIconId.Subscribe(x => { OnHeroHeadIconChanged(x); }));
    }

    private void RefreshHelpRedPoint(bool _isShow)
    {
        helpRedPoint.gameObject.SetActive(_isShow);
        // Reads both flags from the model rather than using _isShow, so whichever flag changed,
        // the unfold badge reflects both. For example, joinRequest true and heroShardHelp false
        // keeps it lit.
        unfoldRedPoint.gameObject.SetActive(guildModel.joinRequest.Value || guildModel.heroShardHelp.Value);
    }


    private void RefreshHallRedPoint(bool _isShow)
    {
        hallRedPoint.gameObject.SetActive(_isShow);
        unfoldRedPoint.gameObject.SetActive(guildModel.joinRequest.Value || guildModel.heroShardHelp.Value);
    }

    private void OnHeroHeadIconChanged(int iconId)
    {
        RefActor data = RefActor.GetRefData(iconId);
        // An icon id with no RefActor entry leaves the current sprite in place.
        if (data == null)
            return;

        RefIcon.SetSprite(imgHeroIcon, data.HeadIcon);
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        for (int i = 0; i < btnFunctions.Count; i++)
        {
            // Each click emits the Button itself, and OnFunctionButtonClicked turns it back into
            // an index with IndexOf.
            btnFunctions[i].OnClickAsObservable2().Subscribe(OnFunctionButtonClicked);
        }

        btnChat.onClick.AddListener(BtnChat_OnClick);
        btnNavigation.onClick.AddListener(BtnNavigation_OnClick);
        btnHeroIcon.onClick.AddListener(BtnHeroHead_OnClick);
        btnOpenUI.onClick.AddListener(BtnOpenUI_Click);
        btnLeave.onClick.AddListener(BtnLeave_OnClick);
        // These three registrations are undone in OnPreClose with the same handlers, so messages
        // reach this window only while it is open.
        MsgSender.RegisterMsg(SendType.GuildSceneCloseToBuilding, OnCloseToBuilding);
        MsgSender.RegisterMsg(SendType.GuildSceneCloseToBuildingOpen, OnCloseToBuildingOpen);
        MsgSender.RegisterMsg(SendType.GuildSceneLeaveBuilding, OnLeaveBuilding);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        for (int i = 0; i < btnFunctions.Count; i++)
        {
            btnFunctions[i].onClick.RemoveAllListeners();
        }
        MsgSender.UnregisterMsg(SendType.GuildSceneCloseToBuilding, OnCloseToBuilding);
        MsgSender.UnregisterMsg(SendType.GuildSceneCloseToBuildingOpen, OnCloseToBuildingOpen);
        MsgSender.UnregisterMsg(SendType.GuildSceneLeaveBuilding, OnLeaveBuilding);
        btnChat.onClick.RemoveAllListeners();
        btnOpenUI.onClick.RemoveAllListeners();
        btnNavigation.onClick.RemoveAllListeners();
        btnHeroIcon.onClick.RemoveAllListeners();
        btnLeave.onClick.RemoveAllListeners();
        isOpenNavigation = false;
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    #endregion

    #region//响应ESC
    public bool OnEscapeClick()
    {

        // While open, Escape raises the same leave confirmation as the leave button and returns
        // false; in any other state it returns true.
        if (windowState == WindowState.Opened)
        {
            BtnLeave_OnClick();

            return false;
        }
        return true;
    }
    #endregion

    #region BtnOpenUI_Click
    private void BtnOpenUI_Click()
    {
        if(currentClosestBuildingId == -1)
        {
            return;
        }
        OpenFunctionWin(currentClosestBuildingId);
    }

    private void OpenWinCallBack(bool _isOk)
    {
        if (_isOk)
        {
            // Closes this window once a child window has been opened in its place.
            Singleton<UIWindowController>.Instance.CloseWindow("GuildSceneWin", true);
        }
    }
    #endregion

    #region OpenFuctionWin
    private void ClosedWin()
    {
        // Given to child-window bizes as their callback; calling it reopens this scene window.
        Singleton<UIWindowController>.Instance.OpenWindow("GuildSceneWin", null, null);
    }
    private void OpenFunctionWin(int id)
    {
        switch (id)
        {
            case 1000:
                GuildBaseData info = guildModel.GetGuildBaseData();
                // Opens the guild info window only when the player's guild data has a positive Id;
                // otherwise nothing happens and this window stays open.
                if (info.Id > 0)
                {
                    GuildNavigationBiz biz = new GuildNavigationBiz(GuildNavigationBiz.ViewType.BaseInfo, null, ClosedWin);
                    Singleton<UIWindowController>.Instance.OpenWindow("GuildNavigationWin", biz, null);
                    OpenWinCallBack(true);
                }
                break;
            case 1001:
                OpMutualHelpWin();
                break;
            case 1002:
                // Opens the guild shop without closing this window, unlike the hall and
                // mutual-help cases.
                GeneralShopBiz.OpenGeneraShop(ShopType.GuildShop, null, null);
                break;
            case 1003:
                // Ids 1003 to 1008 only show a tip. Any id outside 1000 to 1008 falls through the
                // switch and does nothing.
                GameMessage.TipsMessage("Coming Soon!", 200f, 1f);
                break;
            case 1004:
                GameMessage.TipsMessage("Coming Soon!", 200f, 1f);
                break;
            case 1005:
                GameMessage.TipsMessage("Coming Soon!", 200f, 1f);
                break;
            case 1006:
                GameMessage.TipsMessage("Coming Soon!", 200f, 1f);
                break;
            case 1007:
                GameMessage.TipsMessage("Coming Soon!", 200f, 1f);
                break;
            case 1008:
                GameMessage.TipsMessage("Coming Soon!", 200f, 1f);
                break;
        }
    }

    private void QuListCallBack(bool _isOk)
    {
        // The mutual-help window opens whatever the query result. The result window is stacked on
        // top only when _isOk is true, and this window is closed in both cases.
        GuildMutualHelpBiz biz = new GuildMutualHelpBiz(guildModel, ClosedWin);
        Singleton<UIWindowController>.Instance.OpenWindow("GuildMutualHelpWin", biz, null);
        if (_isOk)
        {
            Singleton<UIWindowController>.Instance.OpenWindow("GuildMutualHelpResultWin", biz, null);
        }
        OpenWinCallBack(true);
    }

    private void OpMutualHelpWin()
    {
        // The mutual-help window is opened only from the query callback, after QueryMutualHelpHero
        // answers.
        guildModel.QueryMutualHelpHero(QuListCallBack);
    }
    #endregion

    #region 按钮响应
    private void BtnLeave_OnClick()
    {
       // The first callback does nothing and simply lets the box close; the second leaves the
       // guild scene through EnterMainStage(false, null).
       GameMessage.ConfirmCancelBox(GameMessage.GetLang("GuildLevelScene"), GameMessage.GetLang("Cancel"), GameMessage.GetLang("Confirm"), () =>
       {
           return;
       }, () =>
       {
           SingletonMonoBehaviour<CatGame>.Instance.EnterMainStage(false, null);
       }, string.Empty, false);
    }

    private void BtnNavigation_OnClick()
    {
        // Toggles the panel with a 0.7 s local-space tween. Closing moves it down by its height,
        // and opening returns it to navigationOriginalPos.
        if (isOpenNavigation)
        {
            isOpenNavigation = false;
            imgNavigationArrow.transform.eulerAngles = Unity.SetZ(imgNavigationArrow.transform.eulerAngles, 270);
            Vector3 finalPos = navigationOriginalPos + new Vector3(0, -rectNavigation.rect.height);
            iTween.MoveTo(rectNavigation.gameObject, iTween.Hash("position", finalPos,
                "time", 0.7f,
                "islocal", true));
        }
        else
        {
            isOpenNavigation = true;
            imgNavigationArrow.transform.eulerAngles = Unity.SetZ(imgNavigationArrow.transform.eulerAngles, 90);
            iTween.MoveTo(rectNavigation.gameObject, iTween.Hash("position", navigationOriginalPos,
                "time", 0.7f,
                "islocal", true));
        }
    }

    private void BtnHeroHead_OnClick()
    {
        Singleton<UIWindowController>.Instance.OpenWindow("TeamIconChangeWin", null, null);
    }

    private void BtnChat_OnClick()
    {
        IChatData chatData = Singleton<PersistentMgr>.Instance.GetInterface<IChatData>();
        // Marks the world channel as read first; the chat window opens only if that call reports
        // success.
        chatData.ChatReadWorldChannel(BtnChatOnClickCallBack);
    }

    private void BtnChatOnClickCallBack(bool _isOk)
    {
        if (_isOk)
        {
            IChatData chatData = Singleton<PersistentMgr>.Instance.GetInterface<IChatData>();
            ChatWinBiz biz = new ChatWinBiz(chatData);
            Singleton<UIWindowController>.Instance.OpenWindow("WorldChatWin", biz, null);
        }
    }

    private void OnFunctionButtonClicked(Button button)
    {
        int funcitonIndex = btnFunctions.IndexOf(button);
        if (funcitonIndex == -1)
        {
            CatDebugger.LogError(string.Format("找不到指定的功能索引 : {0}", funcitonIndex));
            return;
        }

        // For example, the third button has index 2 and gives id 1002, which OpenFunctionWin
        // treats as the guild shop. A missing config entry stops here before the hero is moved.
        int buildingConfigID = 1000 + funcitonIndex;
        RefGuildBuilding buildingConfigData = RefGuildBuilding.GetRefData(buildingConfigID);
        if(buildingConfigData == null)
        {
            CatDebugger.LogError(string.Format("找不到指定的功能索引的静态配置表 : {0}", buildingConfigID));
            return;
        }

        Player hero = Singleton<PlayerMgr>.Instance.GetMainHero();
        // Switches the hero to path-finding at run speed before giving it the building's stand
        // position. m_Biz is then told which building and position are being traced.
        hero.UsePathFinding = true;
        hero.MoveSpeed = hero.RunSpeed;
        hero.NormalizeSpeed = hero.RunSpeed;
        hero.TrackingTargetPosition(buildingConfigData.standPos);
        m_Biz.TracingPosition(buildingConfigID, buildingConfigData.standPos);
    }

    private void OnCloseToBuildingOpen(params object[] values)
    {
        int buildingConfigId = -1;
        // values[0] is parsed through ToString, so the building id may arrive as an int or as a
        // string. On success the building window opens straight away, with no press of the context
        // button.
        if (int.TryParse(values[0].ToString(), out buildingConfigId))
        {
            currentClosestBuildingId = buildingConfigId;
            OpenFunctionWin(currentClosestBuildingId);
        }
    }
    private void OnCloseToBuilding(params object[] values)
    {
        int buildingConfigId = -1;
        if (int.TryParse(values[0].ToString(), out buildingConfigId))
        {
            currentClosestBuildingId = buildingConfigId;
            // Enables the context button and restores its full tint. An id that fails to parse
            // greys and disables the button instead, leaving currentClosestBuildingId as it was.
            btnOpenUI.interactable = true;
            imgMaskOpenUI.color = Color.white;
            imgMaskOpenUI1.color = Color.white;
        }
        else
        {
            imgMaskOpenUI.color = new Color(0.2f, 0.2f, 0.2f, 1);
            imgMaskOpenUI1.color = new Color(0.2f, 0.2f, 0.2f, 1);
            btnOpenUI.interactable = false;
        }
    }

    private void OnLeaveBuilding(params object[] values)
    {
        imgMaskOpenUI.color = new Color(0.2f, 0.2f, 0.2f, 1);
        imgMaskOpenUI1.color = new Color(0.2f, 0.2f, 0.2f, 1);
        btnOpenUI.interactable = false;
        // Clearing the id to -1 makes BtnOpenUI_Click a no-op until another building is reached.
        currentClosestBuildingId = -1;
    }
    #endregion
}
