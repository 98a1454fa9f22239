/*
 * Drives the main-screen HUD. It finds its child widgets once, shows or hides them for each
 * main-stage area (AirShip, WorldMap, UGCOverLook, ChapterMap), and keeps texts, sliders and red
 * points in step with reactive values from CharacterMgr, CurrencyMgr and the persistent models.
 * OnInitGUI binds the widgets and hides them all. AddSubscribe wires the reactive values and lays
 * out the current area over a few frames. OnAfterOpen attaches click handlers, stage events and
 * message hooks, then starts the guide check; OnPreClose detaches them and OnAfterClose hides
 * everything again. Two nested helpers, QuestIndicator and BossInvadePanel, manage the reward tip
 * and the boss-invasion buttons.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UniRx;

/// <summary>
/// A handler added in OnAfterOpen needs a matching removal in OnPreClose. Without it, the closed
/// window keeps reacting to events, and each reopening adds a second copy of the handler.
/// </summary>
public class MainWin : UIBaseWindow
{
    // Team Info
    private GameObject goTeamInfo;
    private Button btnTeamHead;
    private Button btnVIP;
    private Image imgTeamHeadIcon;
    private Image imgTeamHeadFrame;
    private Text txtPlayerName;
    private Text txtPlayerLevel;
    private Text txtVipLevel;

    // Menu
    private GameObject goMenu;
    /// <summary>
    /// PopupList on Go_Menu. Its isUnfold value drives both the menu red point and the quest
    /// indicator, and both of those only show while the menu is folded.
    /// </summary>
    private PopupList ppMenu;
    private Button btnHero;
    private Button btnBackpack;
    private Button btnMission;
    private Button btnFriend;
    private Button btnAchievement;

    // Convert
    private GameObject goConvertButtonRight;
    private Button btnWorldToAirShip;
    private Button btnToWorld;
    private GameObject goConvertButtonLeft;
    private Button btnToUGC;
    private Button btnUGCToAirShip;
    private Button btnChallengeList;
    private Button btnGuild;

    // UGC Function
    private Button btnUGCShop;
    private Button btnUGCRecord;

    // activity
    private Button Btn_TimeLimitedSale;
    private Button btnFirstRecharge;
    private Button btnActivityOpenService;

    //redpoint
    private Image imgRedPointMenu;
    /// <summary>
    /// Each red point is a plain toggle. Its GameObject is switched on or off by a Refresh or On
    /// handler that combines model flags; the buttons it sits on never change it.
    /// </summary>
    private Image imgRedPointHero;
    private Image imgRedPointChallengeMenu;
    private Image imgRedPointQuest;
    private Image imgRedPointAchievement;
    private Image imgRedPointFriend;
    private Image imgRedPointOpenService;
    private Image imgGuildRedPoint;

    private GameObject goEnergy;
    private Text txtEnergyCount;
    private Button btnBuyEnergy;
    /// <summary>
    /// This icon object carries a UIEventListener. Holding it shows the currency-recovery tip for
    /// the energy good, and releasing it closes the tip.
    /// </summary>
    private GameObject mGoEnergyImg;
    private UIEventListener mEnergyImgListener;
    private Slider mEnergySlider;

    private GameObject goVigor;
    private Text txtVigorCount;
    private Button btnBuyVigor;
    private GameObject mGoVigorImg;
    private UIEventListener mVigorImgListener;
    private Slider mVigorSlider;

    // Stage Select
    private GameObject goStageDifficultySelect;
    private Button btnNormal;
    private Button btnHard;
    /// <summary>
    /// StageDifficultySelectAim animates the whole difficulty selector, which plays "Close" when
    /// the window closes. TurnplateAim animates only its Go_Pointer child and switches between the
    /// "ElitetoNormal" and "StageDifficultyPointer" states.
    /// </summary>
    private Animator StageDifficultySelectAim;
    private Animator TurnplateAim;
    private Button btnChat;

    // chat
    private GameObject goChat;
    /// <summary>
    /// goChatMask is what gets toggled to show or hide the chat ticker. goChat inside it holds the
    /// Animator that slides each message in and out.
    /// </summary>
    private GameObject goChatMask;
    private Animator chatAnim;
    private Text txtChannel;
    private Text txtChatPlayerName;
    private Text txtChatDetails;

    // UGC Chest
    GameObject goUGCChest;

    // center
    private GameObject goUserCenter;
    private Button btnUserCenter;

    /// <summary>
    /// questGuidePanel is a component added to Go_MainQuestIntro. questIndicator and
    /// bossInvadePanel are plain objects created with new that only keep references to their bound
    /// GameObjects, so they get no Unity callbacks of their own.
    /// </summary>
    QuestGuidePanel questGuidePanel;
    QuestIndicator questIndicator;
    BossInvadePanel bossInvadePanel;

    /// <summary>
    /// Resolves every child by a fixed path from this window's transform, so renaming or moving a
    /// child in the prefab must be mirrored here. It ends with HideWinElement, so nothing shows
    /// until SwitchWinElement or Co_SwitchWinElement lays out the current area.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        // Team Info
        {
            goTeamInfo = transform.Find("Go_TeamInfo").gameObject;
            txtPlayerName = UGUITool.GetChildControl<Text>(goTeamInfo, "Go_PlayerName/Txt_PlayerName");
            txtPlayerLevel = UGUITool.GetChildControl<Text>(goTeamInfo, "Go_PlayerLevel/Txt_PlayerLevel");
            btnTeamHead = UGUITool.GetChildControl<Button>(goTeamInfo, "Btn_HeadIcon");
            // The head button's own Image is the frame, while the portrait is a separate Image
            // under a mask child. OnTeamHeadFrameChange and OnTeamHeadIconChange can therefore
            // swap them independently.
            imgTeamHeadFrame = UGUITool.GetChildControl<Image>(goTeamInfo, "Btn_HeadIcon");
            imgTeamHeadIcon = UGUITool.GetChildControl<Image>(goTeamInfo, "Btn_HeadIcon/Img_HeadIconMask/Img_HeadIcon");
            btnVIP = UGUITool.GetChildControl<Button>(goTeamInfo, "Btn_VIP");
            txtVipLevel = UGUITool.GetChildControl<Text>(goTeamInfo, "Btn_VIP/Text");
        }

        // Menu
        {
            goMenu = transform.Find("Go_Menu").gameObject;
            ppMenu = UGUITool.GetChildControl<PopupList>(gameObject, "Go_Menu");
            btnHero = UGUITool.GetChildControl<Button>(goMenu, "Msk_DisplayArea/Grid/Btn_Hero");
            btnBackpack = UGUITool.GetChildControl<Button>(goMenu, "Msk_DisplayArea/Grid/Btn_Backpack");
            btnMission = UGUITool.GetChildControl<Button>(goMenu, "Msk_DisplayArea/Grid/Btn_Mission");
            btnFriend = UGUITool.GetChildControl<Button>(goMenu, "Msk_DisplayArea/Grid/Btn_Friend");
            // Looked up here rather than in the red point block because the path is relative to
            // btnFriend, which must already be assigned.
            imgRedPointFriend = UGUITool.GetChildControl<Image>(btnFriend.gameObject, "Img_RedPoint");
            btnAchievement = UGUITool.GetChildControl<Button>(goMenu, "Msk_DisplayArea/Grid/Btn_Achievement");
        }

        // Convert
        {
            goConvertButtonRight = transform.Find("Go_ConvertButtonRight").gameObject;
            btnWorldToAirShip = UGUITool.GetChildControl<Button>(goConvertButtonRight, "Btn_ToAirShip");
            btnToWorld = UGUITool.GetChildControl<Button>(goConvertButtonRight, "Btn_ToWord");
            goConvertButtonLeft = transform.Find("Go_ConvertButtonLeft").gameObject;
            btnUGCToAirShip = UGUITool.GetChildControl<Button>(goConvertButtonLeft, "Btn_ToAirShip");
            btnToUGC = UGUITool.GetChildControl<Button>(goConvertButtonLeft, "Btn_ToUGC");

            btnChallengeList = UGUITool.GetChildControl<Button>(gameObject, "Go_Entrance/Btn_Challenge");
            btnGuild = UGUITool.GetChildControl<Button>(gameObject, "Go_Entrance/Btn_Guild");
        }

        // UGC Function
        {
            btnUGCShop = UGUITool.GetChildControl<Button>(gameObject, "Go_UGCFunction/Btn_UGCShop");
            btnUGCRecord = UGUITool.GetChildControl<Button>(gameObject, "Go_UGCFunction/Btn_UGCRecord");
        }

        // redpoint
        {
            imgGuildRedPoint = UGUITool.GetChildControl<Image>(gameObject, "Go_Entrance/Btn_Guild/Img_RedPoint");
            imgRedPointChallengeMenu = UGUITool.GetChildControl<Image>(gameObject, "Go_Entrance/Btn_Challenge/Img_RedPoint");
            // imgRedPointMenu sits on the menu container itself, so it stays visible when the menu
            // is folded; the per-button points live inside the scrolling grid.
            imgRedPointMenu = UGUITool.GetChildControl<Image>(goMenu, "Img_RedPoint");
            imgRedPointHero = UGUITool.GetChildControl<Image>(goMenu, "Msk_DisplayArea/Grid/Btn_Hero/Img_RedPoint");
            imgRedPointQuest = UGUITool.GetChildControl<Image>(goMenu, "Msk_DisplayArea/Grid/Btn_Mission/Img_RedPoint");
            imgRedPointAchievement = UGUITool.GetChildControl<Image>(goMenu, "Msk_DisplayArea/Grid/Btn_Achievement/Img_RedPoint");
            imgRedPointOpenService = UGUITool.GetChildControl<Image>(gameObject, "Go_ActivityList/Btn_ActivityOpenService/Img_RedPoint");
        }

        // Resource
        {
            goEnergy = goTeamInfo.transform.Find("Go_Energy").gameObject;
            txtEnergyCount = UGUITool.GetChildControl<Text>(goEnergy, "Txt_EnergyCount");
            // The buy button is the Background child of the progress slider, so tapping the bar
            // itself opens the purchase flow.
            btnBuyEnergy = UGUITool.GetChildControl<Button>(goEnergy, "Pgb_Shards/Background");
            mGoEnergyImg = goEnergy.transform.Find("Img_Energy").gameObject;
            // AddMissingComponent reuses a UIEventListener already on the icon instead of adding a
            // second one. The press delegates in OnAfterOpen therefore attach to a single
            // listener.
            mEnergyImgListener = UGUITool.AddMissingComponent<UIEventListener>(mGoEnergyImg);
            mEnergySlider = UGUITool.GetChildControl<Slider>(goEnergy, "Pgb_Shards");

            btnFirstRecharge = UGUITool.GetChildControl<Button>(gameObject, "Go_ActivityList/Btn_FirstRecharge");
            btnActivityOpenService = UGUITool.GetChildControl<Button>(gameObject, "Go_ActivityList/Btn_ActivityOpenService");
            Btn_TimeLimitedSale = UGUITool.GetChildControl<Button>(gameObject, "Go_ActivityList/Btn_TimeLimitedSale");

            goVigor = goTeamInfo.transform.Find("Go_Vigor").gameObject;
            txtVigorCount = UGUITool.GetChildControl<Text>(goVigor, "Txt_VigorCount");
            btnBuyVigor = UGUITool.GetChildControl<Button>(goVigor, "Pgb_Shards/Background");
            mGoVigorImg = goVigor.transform.Find("Img_Vigor").gameObject;
            mVigorImgListener = UGUITool.AddMissingComponent<UIEventListener>(mGoVigorImg);
            mVigorSlider = UGUITool.GetChildControl<Slider>(goVigor, "Pgb_Shards");
        }

        // Stage Select
        {
            goStageDifficultySelect = transform.Find("Go_StageDifficultySelect").gameObject;
            StageDifficultySelectAim = goStageDifficultySelect.GetComponent<Animator>();
            // The pointer Animator sits on the Go_Pointer child, and both difficulty buttons are
            // children of that pointer.
            TurnplateAim = goStageDifficultySelect.transform.Find("Go_Pointer").GetComponent<Animator>();
            btnNormal = UGUITool.GetChildControl<Button>(goStageDifficultySelect, "Go_Pointer/Btn_Normal");
            btnHard = UGUITool.GetChildControl<Button>(goStageDifficultySelect, "Go_Pointer/Btn_Hard");
        }

        // chat
        {
            btnChat = UGUITool.GetChildControl<Button>(gameObject, "Btn_Chat");
            goChatMask = transform.Find("Go_ChatMask").gameObject;
            // goChat is found under goChatMask, so hiding the mask also hides the chat panel
            // regardless of its animation state.
            goChat = goChatMask.transform.Find("Go_Chat").gameObject;
            chatAnim = goChat.GetComponent<Animator>();
            txtChannel = UGUITool.GetChildControl<Text>(goChat, "Txt_Channel");
            txtChatPlayerName = UGUITool.GetChildControl<Text>(goChat, "Txt_ChatPlayerName");
            txtChatDetails = UGUITool.GetChildControl<Text>(goChat, "Txt_ChatDetails");
        }

        // ugc chest
        {
            goUGCChest = transform.Find("Go_UGCChest").gameObject;
        }
        // center
        {
            goUserCenter = transform.Find("Go_UserCenter").gameObject;
            btnUserCenter = UGUITool.GetChildControl<Button>(goUserCenter, "Btn_UserCenter");
        }

        // The guide panel binds itself after being added. The indicator and the boss panel need
        // their GameObjects passed in because they are not components.
        questGuidePanel = transform.Find("Go_MainQuestIntro").AddMissingComponent<QuestGuidePanel>();
        questGuidePanel.BindController();
        questIndicator = new QuestIndicator();
        questIndicator.BindController(transform.Find("Go_QuestTip").gameObject);
        bossInvadePanel = new BossInvadePanel();
        bossInvadePanel.BindController(transform.Find("Go_BossInvade").gameObject);
        // Starts fully hidden. The first visible layout comes from Co_SwitchWinElement in
        // AddSubscribe.
        HideWinElement();
    }

    protected override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// Callback for the fight-record query started by BtnUGCRecord_OnClick. It opens ArenaRecordWin
    /// with a UgcRecordBiz over the UGC map model only when the query reports success; a failed
    /// query shows nothing.
    /// </summary>
    void UgcQueryFightRecordsCallBack(bool _ok)
    {
        if (_ok)
        {
            var mapInterface = Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>();
            UgcRecordBiz recordBiz = new UgcRecordBiz(mapInterface);
            Singleton<UIWindowController>.Instance.OpenWindow("ArenaRecordWin", recordBiz);
        }
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    // GuildModle
    GuildModel guildModel;

    /// <summary>
    /// guildModel is fetched first because the guild red-point subscriptions below and the guild
    /// button callbacks all read it. TeamLevel is subscribed three times: for the level text, for
    /// the vigor gate, and for the challenge button.
    /// </summary>
    protected override void AddSubscribe()
    {
        guildModel = Singleton<PersistentMgr>.Instance.GetInterface<GuildModel>();

        subscribe.Add(Singleton<CharacterMgr>.Instance.TeamHeadIconId.Subscribe(x => { OnTeamHeadIconChange(x); }));
        subscribe.Add(Singleton<CharacterMgr>.Instance.TeamHeadFrame.Subscribe(x => { OnTeamHeadFrameChange(x); }));
        subscribe.Add(Singleton<CharacterMgr>.Instance.VipLevel.Subscribe(x => { OnVipLevelChange(x); }));
        // The level arrives as an int and is written into the text through a plain "{0}" format.
        subscribe.Add(Singleton<CharacterMgr>.Instance.TeamLevel.Subscribe(x => { txtPlayerLevel.text = string.Format("{0}", x.ToString()); }));
        subscribe.Add(Singleton<CharacterMgr>.Instance.TeamName.Subscribe(x => { txtPlayerName.text = string.Format("{0}", x); }));
        // OnCombatPowerChange does no work; CheckCombatPowerChange in OnAfterOpen is what shows
        // power changes.
        subscribe.Add(Singleton<CharacterMgr>.Instance.CombatPower.Subscribe(x => OnCombatPowerChange(x)));

        // Energy and its upper limit each get their own handler. Whichever one changes, the
        // handler reads the other from CurrencyMgr, so the text and slider stay consistent.
        subscribe.Add(Singleton<CurrencyMgr>.Instance.Energy.Subscribe(x => OnEnergyChange(x)));
        subscribe.Add(Singleton<CurrencyMgr>.Instance.EnergyUpperLimit.Subscribe(x => OnEnergyLimitUpperChange(x)));
        subscribe.Add(Singleton<CurrencyMgr>.Instance.Vigor.Subscribe(x => OnVigorChange(x)));
        subscribe.Add(Singleton<CurrencyMgr>.Instance.VigorUpperLimit.Subscribe(x => OnVigorLimitUpperChange(x)));
        subscribe.Add(Singleton<CharacterMgr>.Instance.TeamLevel.Subscribe(x => OnTeamLevelChange(x)));
        // Two subscriptions on the same isUnfold value. One recomputes the menu red point, which
        // hides while the menu is open, and the other folds or unfolds the quest indicator.
        subscribe.Add(ppMenu.isUnfold.Subscribe(x => RefreshMenuRedPoint()));
        subscribe.Add(ppMenu.isUnfold.Subscribe(x => ShowQuestIndicator(x)));
        // The stage is cast straight to MainStage, so AddSubscribe expects the main stage to be
        // the active stage. The same cast is used by the tower red-point lines below.
        subscribe.Add(((MainStage)Singleton<StageMgr>.Instance.Stage).HeroRedPoint.HeroListRedPointState.Subscribe(x => RefreshMenuRedPoint()));

        // The FloatIsland building level gates every UGC element on this screen; a level of 1 or
        // more counts as unlocked.
        var floatIsLand = Singleton<PersistentMgr>.Instance.GetInterface<MainCityModel>().GetBuildingData(BuildingType.FloatIsland);
        subscribe.Add(floatIsLand.level.Subscribe(x => OnFloatIsLandLevelChange(x)));

        // Challenge Red Point
        subscribe.Add(((MainStage)Singleton<StageMgr>.Instance.Stage).TowerRedPoint.TowerRedPointSweep.Subscribe(x => RefreshChallengeRedPoint()));
        subscribe.Add(((MainStage)Singleton<StageMgr>.Instance.Stage).TowerRedPoint.TowerRedPointStarsReward.Subscribe(x => RefreshChallengeRedPoint()));
        // Three sources feed the single challenge red point. Any of them changing triggers a full
        // recompute in RefreshChallengeRedPoint.
        subscribe.Add(Singleton<PersistentMgr>.Instance.GetInterface<ITrialModel>().GetRedPointFlagReactiveProperty().Subscribe(x => RefreshChallengeRedPoint()));
        // Friend Red Point
        subscribe.Add(Singleton<PersistentMgr>.Instance.GetInterface<FriendModel>().AddRequestRedPoint.Subscribe(x => RefreshFriendRedPoint()));
        subscribe.Add(Singleton<PersistentMgr>.Instance.GetInterface<FriendModel>().RecvEnergyRedPoint.Subscribe(x => RefreshFriendRedPoint()));

        //首充按钮显示状态
        subscribe.Add(Singleton<CharacterMgr>.Instance.isRecharge.Subscribe(x => OnFirstRecharge(x)));
        //冲级活动状态
        subscribe.Add(Singleton<CharacterMgr>.Instance.OpenServiceFlag.Subscribe(x => imgRedPointOpenService.gameObject.SetActive(x)));
        subscribe.Add(Singleton<CharacterMgr>.Instance.OpenServiceSwitch.Subscribe(x => OnOpenServiceSwitch(x)));
        subscribe.Add(Singleton<CharacterMgr>.Instance.TeamLevel.Subscribe(x => OnOpenGamePlayChallengeBtn()));
        subscribe.Add(Singleton<CharacterMgr>.Instance.isTriggeredDiscount.Subscribe(x => OnTriggeredDiscount(x)));

        // joinRequest, heroShardHelp and ugcBoxHelp each trigger RefreshGuildRedPoint, which ORs
        // all three, so one flag turning false does not hide the dot while another is still true.
        subscribe.Add(guildModel.joinRequest.Subscribe(x => RefreshGuildRedPoint()));
        subscribe.Add(guildModel.heroShardHelp.Subscribe(x => RefreshGuildRedPoint()));
        subscribe.Add(guildModel.ugcBoxHelp.Subscribe(x => RefreshGuildRedPoint()));

        // Lays out the current area over three frames. InitQuestGuide then sets the quest red
        // points, the indicator and the guide panel once, without waiting for the first quest
        // event.
        StartCoroutine(Co_SwitchWinElement(MainStageAreaConverter.CurrentMainStageArea));
        InitQuestGuide();
    }

    protected override void OnAfterOpen()
    {
        // Attaches handlers only once the window is open; OnPreClose removes the same set.
        base.OnAfterOpen();

        btnNormal.onClick.AddListener(BtnNormal_OnClick);
        btnHard.onClick.AddListener(BtnHard_onClick);
        btnHero.onClick.AddListener(BtnHero_OnClick);
        btnBackpack.onClick.AddListener(BtnBackpack_OnClick);
        btnMission.onClick.AddListener(BtnMission_OnClick);
        btnFriend.onClick.AddListener(BtnFriend_OnClick);
        btnAchievement.onClick.AddListener(BtnAchievement_OnClick);
        btnTeamHead.onClick.AddListener(BtnTeamHead_OnClick);
        btnChat.onClick.AddListener(BtnChat_OnClick);
        btnWorldToAirShip.onClick.AddListener(BtnWorldToAirship_OnClick);
        btnToWorld.onClick.AddListener(BtnToWorldMap_OnClick);
        btnUGCToAirShip.onClick.AddListener(BtnUGCToCity_OnClick);
        btnToUGC.onClick.AddListener(BtnToUGC_OnClick);
        btnChallengeList.onClick.AddListener(BtnChallengeList_OnClick);

        btnFirstRecharge.onClick.AddListener(BtnFirstRecharge_OnClick);
        btnActivityOpenService.onClick.AddListener(BtnActivityOpenService_OnClick);
        Btn_TimeLimitedSale.onClick.AddListener(Btn_TimeLimitedSale_OnClick);

        btnBuyEnergy.onClick.AddListener(BtnBuyEnergy_OnClick);
        btnBuyVigor.onClick.AddListener(BtnBuyVigor_OnClick);
        btnVIP.onClick.AddListener(BtnVIP_OnClick);
        btnUGCRecord.onClick.AddListener(BtnUGCRecord_OnClick);
        btnUserCenter.onClick.AddListener(BtnUserCenter_onClick);
        btnUGCShop.onClick.AddListener(BtnUGCShop_OnClick);
        btnGuild.onClick.AddListener(BtnGuild_OnClick);
        // The energy and vigor icons use press and press-end delegates rather than onClick, so
        // their tip stays up only while the icon is held.
        mEnergyImgListener.onPress += OnEnergyImgPress;
        mEnergyImgListener.onPressEnd += OnEnergyImgCancelPress;

        mVigorImgListener.onPress += OnVigorImgPress;
        mVigorImgListener.onPressEnd += OnVigorImgCancelPress;

        var mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        // Main-line and daily quest refreshes share OnQuestRefresh because both feed the same
        // quest red point and indicator.
        mainStage.QMsgProcessor.MainLineQuestRefreshEvent += OnQuestRefresh;
        mainStage.QMsgProcessor.DailyQuestRefreshEvent += OnQuestRefresh;
        mainStage.QMsgProcessor.AchievementRefreshEvent += OnAchievementRefresh;
        mainStage.QMsgProcessor.QuestGuideRefreshEvent += OnQuestGuideRefresh;

        // The boss-invasion events only reach the panel while the window is open. The panel's
        // state at open time is read directly a few lines below.
        Singleton<BossInvadeMsgProcessor>.Instance.BossInvadeBeginEvent += OnBossInvadeBegin;
        Singleton<BossInvadeMsgProcessor>.Instance.BossInvadeEndEvent += OnBossInvadeEnd;
        Singleton<BossInvadeMsgProcessor>.Instance.BossInvadeInviteJoinNotifyEvent += OnBossInvadeInvite;
        Singleton<BossInvadeMsgProcessor>.Instance.BossInvadeRefuseInvitationEvent += OnBossInvadeInviteRefuse;

        // AreaConverterEvent is static, so this subscription keeps the window referenced until
        // OnPreClose removes it. Each area change re-lays the HUD through SwitchWinElement.
        MainStageAreaConverter.AreaConverterEvent += SwitchWinElement;
        MsgSender.RegisterMsg(SendType.UGCChestStateChange, OnUGCChestStateChange);
        MsgSender.RegisterMsg(SendType.ResourceBuyReturn, OnResourceBuyReturn);

        WinMsg.RegisterMsg(WinMsgType.ReceiveShowChat, ShowChatInfo);
        MsgSender.RegisterMsg(SendType.UGCChestOpened, OnUGCChestOpened);

        // CheckCombatPowerChange runs after the hooks are in place and only notifies while the
        // team info is active, which means only in the AirShip area.
        CheckCombatPowerChange();

        CheckWaitForShowAchievement();

        //set the first story point
        if (!Singleton<GameGuideManager>.Instance.IsGuideStepFinished(GuideType.FirstStory))
        {
            // The save point is recorded only while the FirstStory step is unfinished, so
            // reopening the window after the story does not record it again.
            Singleton<GameGuideManager>.Instance.SavePoint(GuideType.FirstStory);
        }

        // Force refresh next step, in case startup 0001 then suddenly get second refreshed step 0201 data.
        if (Singleton<GameGuideManager>.Instance.NextFuncGuideStep == GuideType.None)
        {
            Singleton<GameGuideManager>.Instance.Update(true);
        }

        // In UGCOverLook the boss panel is hidden. Elsewhere the parent shows if there is an
        // invasion or an invitation, and then each button follows its own flag. Example: invasion
        // false, invitation true gives a visible panel with only the invite button.
        if (MainStageAreaConverter.CurrentMainStageArea == MainStageAreaType.UGCOverLook)
        {
            bossInvadePanel.SetActive(false);
        }
        else
        {
            bossInvadePanel.SetActive(Singleton<BossInvadeMsgProcessor>.Instance.HasBossInavde || Singleton<BossInvadeMsgProcessor>.Instance.HasInvitation);
            bossInvadePanel.SetBossInvadeActive(Singleton<BossInvadeMsgProcessor>.Instance.HasBossInavde);
            bossInvadePanel.SetInvitationActive(Singleton<BossInvadeMsgProcessor>.Instance.HasInvitation);
        }

        // start guide
        StartCoroutine("OpGuide");

        // After opened
        isAfterOpened = true;
        // PlayUIEffect runs after the layout work above, so effects start only on an opened
        // window.
        PlayUIEffect();

        // One-shot request. Whoever sets isOpenActivityFlashSalesWin gets the flash-sales window
        // opened once on the next open, and the flag is cleared straight after.
        if (isOpenActivityFlashSalesWin)
        {
            Singleton<UIWindowController>.Instance.OpenWindow("ActivityFlashSalesWin");
            isOpenActivityFlashSalesWin = false;
        }
    }

    /// <summary>
    /// Reports afterOpened, which is true from the frame after OnAfterOpen until OnPreClose resets
    /// it.
    /// </summary>
    public bool AfterOpened { get { return afterOpened; } }
        bool afterOpened = false;
    /// <summary>
    /// Static, so it is shared by every MainWin and readable without an instance. It is true from
    /// OnAfterOpen until OnAfterClose.
    /// </summary>
    public static bool isAfterOpened = false;
    public static bool isOpenActivityFlashSalesWin = false;
    /// <summary>
    /// Waits one frame, then checks the guide steps in a fixed order and opens at most one guide,
    /// leaving through yield break after the first match. The elite guide comes first but only on
    /// the WorldMap with the elite chapter unlocked. The UGC pairs follow, and the generic Process
    /// call is the fallback when a function guide step is pending. Reordering the checks changes
    /// which guide wins.
    /// </summary>
    IEnumerator OpGuide()
    {
        yield return null;
        afterOpened = true;

        if (!Singleton<GameGuideManager>.Instance.IsGuideStepFinished(GuideType.JingYing) && IsOpenElite() && MainStageAreaConverter.CurrentMainStageArea == MainStageAreaType.WorldMap)//征战-精英副本
        {
            Singleton<GameGuideManager>.Instance.OpenGuide(GuideType.JingYing, 0, true);
            yield break;
        }
        //ugc study
        if (Singleton<GameGuideManager>.Instance.IsGuideStepFinished(GuideType.UGCguide101Data) && !Singleton<GameGuideManager>.Instance.IsGuideStepFinished(GuideType.UGCguide102))
        {
            Singleton<GameGuideManager>.Instance.OpenGuide(GuideType.UGCguide102, 0, true);
            yield break;
        }
        if (Singleton<GameGuideManager>.Instance.IsGuideStepFinished(GuideType.UGCguide103) && !Singleton<GameGuideManager>.Instance.IsGuideStepFinished(GuideType.UGCguide104))
        {
            Singleton<GameGuideManager>.Instance.OpenGuide(GuideType.UGCguide104, 0, true);
            yield break;
        }

        if (Singleton<GameGuideManager>.Instance.IsGuideStepFinished(GuideType.UGCguide106) && !Singleton<GameGuideManager>.Instance.IsGuideStepFinished(GuideType.UGCguide107))
        {
            Singleton<GameGuideManager>.Instance.OpenGuide(GuideType.UGCguide107, 0, true);
            yield break;
        }

        if (Singleton<GameGuideManager>.Instance.IsGuideStepFinished(GuideType.UGCguide108) && !Singleton<GameGuideManager>.Instance.IsGuideStepFinished(GuideType.UGCguide109))
        {
           Singleton<GameGuideManager>.Instance.OpenGuide(GuideType.UGCguide109, 0, true);
            yield break;
        }

        // Reached only when no earlier check matched. Nothing runs if NextFuncGuideStep is still
        // None.
        if (Singleton<GameGuideManager>.Instance.NextFuncGuideStep != GuideType.None)
        {
            Singleton<GameGuideManager>.Instance.Process();
        }
    }

    /// <summary>
    /// Clears afterOpened first so anything reading AfterOpened sees the window as closing.
    /// RemoveAllListeners drops every runtime listener on these buttons, not just the ones added in
    /// OnAfterOpen.
    /// </summary>
    protected override void OnPreClose()
    {
        afterOpened = false;

        btnNormal.onClick.RemoveAllListeners();
        btnHard.onClick.RemoveAllListeners();

        btnHero.onClick.RemoveAllListeners();
        btnBackpack.onClick.RemoveAllListeners();
        btnFriend.onClick.RemoveAllListeners();
        btnMission.onClick.RemoveAllListeners();
        btnAchievement.onClick.RemoveAllListeners();
        btnTeamHead.onClick.RemoveAllListeners();

        btnChat.onClick.RemoveAllListeners();
        btnWorldToAirShip.onClick.RemoveAllListeners();
        btnToWorld.onClick.RemoveAllListeners();
        btnUGCToAirShip.onClick.RemoveAllListeners();
        btnToUGC.onClick.RemoveAllListeners();
        btnChallengeList.onClick.RemoveAllListeners();

        btnBuyEnergy.onClick.RemoveAllListeners();
        btnBuyVigor.onClick.RemoveAllListeners();

        btnUGCShop.onClick.RemoveAllListeners();
        btnGuild.onClick.RemoveAllListeners();

        btnFirstRecharge.onClick.RemoveAllListeners();
        btnActivityOpenService.onClick.RemoveAllListeners();
        Btn_TimeLimitedSale.onClick.RemoveAllListeners();
        btnVIP.onClick.RemoveAllListeners();
        btnUGCRecord.onClick.RemoveAllListeners();

        // The delegate removals must name the same methods added in OnAfterOpen; removing a
        // different method leaves the original attached.
        mEnergyImgListener.onPress -= OnEnergyImgPress;
        mEnergyImgListener.onPressEnd -= OnEnergyImgCancelPress;

        mVigorImgListener.onPress -= OnVigorImgPress;
        mVigorImgListener.onPressEnd -= OnVigorImgCancelPress;

        // Hides the chat ticker and plays the selector's Close animation, so neither is left
        // showing behind the next window.
        goChatMask.SetActive(false);

        StageDifficultySelectAim.Play("Close");

        Singleton<SFXPlay>.Instance.Stop(btnToUGC.gameObject);
        Singleton<SFXPlay>.Instance.Stop(btnToWorld.gameObject);
        Singleton<SFXPlay>.Instance.Stop(btnChallengeList.gameObject);

        MsgSender.UnregisterMsg(SendType.UGCChestStateChange, OnUGCChestStateChange);
        MsgSender.UnregisterMsg(SendType.ResourceBuyReturn, OnResourceBuyReturn);

        WinMsg.UnregisterMsg(WinMsgType.ReceiveShowChat, ShowChatInfo);
        MsgSender.UnregisterMsg(SendType.UGCChestOpened, OnUGCChestOpened);

        var mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        mainStage.QMsgProcessor.MainLineQuestRefreshEvent -= OnQuestRefresh;
        mainStage.QMsgProcessor.DailyQuestRefreshEvent -= OnQuestRefresh;
        mainStage.QMsgProcessor.AchievementRefreshEvent -= OnAchievementRefresh;
        mainStage.QMsgProcessor.QuestGuideRefreshEvent -= OnQuestGuideRefresh;

        // Stops the panel's looping effects before hiding it, so no effect keeps playing on a
        // hidden button.
        bossInvadePanel.ProcessOnPreClose();
        bossInvadePanel.SetActive(false);
        Singleton<BossInvadeMsgProcessor>.Instance.BossInvadeBeginEvent -= OnBossInvadeBegin;
        Singleton<BossInvadeMsgProcessor>.Instance.BossInvadeEndEvent -= OnBossInvadeEnd;
        Singleton<BossInvadeMsgProcessor>.Instance.BossInvadeInviteJoinNotifyEvent -= OnBossInvadeInvite;
        Singleton<BossInvadeMsgProcessor>.Instance.BossInvadeRefuseInvitationEvent -= OnBossInvadeInviteRefuse;

        MainStageAreaConverter.AreaConverterEvent -= SwitchWinElement;
        // Ends a pending OpGuide if the window closes before its first frame has passed.
        StopCoroutine("OpGuide");

        // Passing true folds the quest indicator, playing its Close animation, so it starts folded
        // on the next open.
        ShowQuestIndicator(true);
        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        // Everything is hidden before base.OnAfterClose runs, and the static isAfterOpened flag is
        // cleared last.
        HideWinElement();

        base.OnAfterClose();

        isAfterOpened = false;
    }

    /// <summary>
    /// Returns whether the elite chapter linked to the first chapter of GetChapterList is unlocked.
    /// It indexes element 0, so it needs a non-empty chapter list. It gates both the elite guide in
    /// OpGuide and the difficulty selector on the world map.
    /// </summary>
    bool IsOpenElite()
    {
        ChapterModel mChapterData = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
        RefFunctionOpen func = RefFunctionOpen.GetRefData(RefGeneral.GetIntValue("EliteOpen", 0));
        bool EliteChapterIsOpen = mChapterData.CheckEliteChapterUnlock(mChapterData.GetChapterList()[0].ChapterId);
        return EliteChapterIsOpen;
    }

    /// <summary>
    /// Closes the world chat window, if it is open, before any area conversion, so it does not stay
    /// over the new area.
    /// </summary>
    void ClosedChatWin()
    {
        if (Singleton<UIWindowController>.Instance.IsWindowOpened("WorldChatWin"))
        {
            Singleton<UIWindowController>.Instance.CloseWindow("WorldChatWin", true);
        }
    }

    /// <summary>
    /// The key is used as an actor id, and the portrait comes from that actor's HeadIcon. An
    /// unknown id leaves the current portrait as it is.
    /// </summary>
    void OnTeamHeadIconChange(int _iconKey)
    {
        var refActor = RefActor.GetRefData(_iconKey);
        if (refActor == null) return;
        RefIcon.SetSprite(imgTeamHeadIcon, refActor.HeadIcon);
    }

    /// <summary>
    /// Shows btnToUGC only when the float island is at level 1 or higher and the current area is
    /// AirShip; any other area or level 0 hides it here. SwitchWinElement also shows the button on
    /// the WorldMap when the area changes.
    /// </summary>
    void OnFloatIsLandLevelChange(int _level)
    {
        if (_level >= 1 && MainStageAreaConverter.CurrentMainStageArea == MainStageAreaType.AirShip)
        {
            if (MainStageAreaConverter.CurrentMainStageArea == MainStageAreaType.AirShip || MainStageAreaConverter.CurrentMainStageArea == MainStageAreaType.WorldMap)
            {
                btnToUGC.gameObject.SetActive(true);
            }
            else
            {
                btnToUGC.gameObject.SetActive(false);
            }
        }
        else
        {
            btnToUGC.gameObject.SetActive(false);
        }
    }


    #region menu Btns
    /// <summary>
    /// Every menu button closes all other windows first, so the target window opens alone.
    /// </summary>
    void BtnHero_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        Singleton<UIWindowController>.Instance.OpenWindow("HeroListWin");
    }

    void BtnBackpack_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        Singleton<UIWindowController>.Instance.OpenWindow("BackpackWin");
    }

    void BtnMission_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        // ViewType.None is passed as is; the same QuestBiz construction is used by
        // QuestIndicator.OpenQuestWin.
        QuestBiz questBiz = new QuestBiz(QuestBiz.ViewType.None);
        Singleton<UIWindowController>.Instance.OpenWindow("QuestWin", questBiz);
    }

    /// <summary>
    /// Opens achievements only if function-open row 42 is open and the team level is at least its
    /// TeamLevelNeed. Otherwise the needed level is formatted into the FunctionOpenLevelLimit text;
    /// for example, a need of 15 puts 15 in the tip. QuestIndicator.OpenAchievementWin applies the
    /// same gate, so the two should be changed together.
    /// </summary>
    void BtnAchievement_OnClick()
    {
        // func is open?
        var func = RefFunctionOpen.GetRefData(42);
        if (func.IsOpen && Singleton<CharacterMgr>.Instance.TeamLevel.Value >= func.TeamLevelNeed)
        {
            Singleton<UIWindowController>.Instance.CloseAllWindow();
            AchievementBiz achievementBiz = new AchievementBiz();
            Singleton<UIWindowController>.Instance.OpenWindow("AchievementWin", achievementBiz);
        }
        else
        {
            string message = string.Format(GameMessage.GetLang("FunctionOpenLevelLimit"), func.TeamLevelNeed);
            GameMessage.TipsMessage(message, 200f);
        }
    }
    #endregion

    void BtnFriend_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseAllWindow();
        FriendModel model = Singleton<PersistentMgr>.Instance.GetInterface<FriendModel>();
        FriendListBiz biz = new FriendListBiz(model, FriendFunctionType.ViewFriend);
        Singleton<UIWindowController>.Instance.OpenWindow("FriendListWin", biz);
    }

    /// <summary>
    /// Acts only when the current stage is a MainStage. It closes world chat, then asks the area
    /// converter to leave the world map for the airship.
    /// </summary>
    void BtnWorldToAirship_OnClick()
    {
        var mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;

        if (mainStage != null)
        {
            ClosedChatWin();
            mainStage.AreaConverter.ConvertWorldToAirShip();
        }
    }

    /// <summary>
    /// Picks the conversion from the current area: AirShip and UGCOverLook each have their own
    /// path, and a click from any other area does nothing. btnToWorld is shown only in those two
    /// areas.
    /// </summary>
    void BtnToWorldMap_OnClick()
    {
        var mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        ClosedChatWin();
        switch (MainStageAreaConverter.CurrentMainStageArea)
        {
            case MainStageAreaType.AirShip:
                mainStage.AreaConverter.ConvertAirShipToWorld();
                break;
            case MainStageAreaType.UGCOverLook:
                mainStage.AreaConverter.ConvertUGCOverLookToWorld();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Mirrors BtnToWorldMap_OnClick. Only AirShip and WorldMap lead to the UGC overlook, which are
    /// the areas where btnToUGC can be visible.
    /// </summary>
    void BtnToUGC_OnClick()
    {
        var mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        ClosedChatWin();
        switch (MainStageAreaConverter.CurrentMainStageArea)
        {
            case MainStageAreaType.AirShip:
                mainStage.AreaConverter.ConvertAirShipToUGCOverLook();
                break;
            case MainStageAreaType.WorldMap:
                mainStage.AreaConverter.ConvertWorldToUGCOverLook();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Same pattern as BtnWorldToAirship_OnClick, leaving the UGC overlook for the airship.
    /// </summary>
    void BtnUGCToCity_OnClick()
    {
        var mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;

        if (mainStage != null)
        {
            ClosedChatWin();
            mainStage.AreaConverter.ConvertUGCOverLookToAirShip();
        }
    }

    /// <summary>
    /// Marks the world channel read through the chat data first; the chat window is opened only by
    /// the callback.
    /// </summary>
    void BtnChat_OnClick()
    {
        var _chatData = Singleton<PersistentMgr>.Instance.GetInterface<IChatData>();
        _chatData.ChatReadWorldChannel(BtnChat_OnClickCallBack);
    }

    /// <summary>
    /// Opens WorldChatWin with a ChatWinBiz over the chat data on success. On failure the click has
    /// no visible result.
    /// </summary>
    void BtnChat_OnClickCallBack(bool _isOk)
    {
        if (_isOk)
        {
            var mChatData = Singleton<PersistentMgr>.Instance.GetInterface<IChatData>();
            ChatWinBiz mChatWinBiz = new ChatWinBiz(mChatData);
            Singleton<UIWindowController>.Instance.OpenWindow("WorldChatWin", mChatWinBiz);
        }
    }

    /// <summary>
    /// Runs only when the current difficulty is not already Normal. It turns the pointer, ignores
    /// raycasts on both buttons for 1.5 seconds so a second tap cannot start the opposite turn
    /// mid-animation, and then broadcasts Normal to the world-map type and shader listeners.
    /// </summary>
    void BtnNormal_OnClick()
    {
        if (Singleton<DungeonMgr>.Instance.ChallengeDifficulty != NormalOrElite.Normal)
        {
            var mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
            if (mainStage != null)
            {
                TurnplateAim.Play("ElitetoNormal");
                UGUITool.IgnoreRaycast(btnNormal.gameObject, 1.5f);
                UGUITool.IgnoreRaycast(btnHard.gameObject, 1.5f);
                WinMsg.SendMsg(WinMsgType.ChapterWorldMapType, NormalOrElite.Normal);
                WinMsg.SendMsg(WinMsgType.SetNorOrEliteShader, NormalOrElite.Normal);
            }
        }
    }

    /// <summary>
    /// Mirror of BtnNormal_OnClick for Elite. The two animation names here and in SwitchWinElement
    /// must match the pointer Animator's states.
    /// </summary>
    void BtnHard_onClick()
    {
        if (Singleton<DungeonMgr>.Instance.ChallengeDifficulty != NormalOrElite.Elite)
        {
            var mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
            if (mainStage != null)
            {
                TurnplateAim.Play("StageDifficultyPointer");
                UGUITool.IgnoreRaycast(btnNormal.gameObject, 1.5f);
                UGUITool.IgnoreRaycast(btnHard.gameObject, 1.5f);
                WinMsg.SendMsg(WinMsgType.ChapterWorldMapType, NormalOrElite.Elite);
                WinMsg.SendMsg(WinMsgType.SetNorOrEliteShader, NormalOrElite.Elite);
            }
        }
    }

    void BtnTeamHead_OnClick()
    {
        Singleton<UIWindowController>.Instance.OpenWindow("CharacterInfoWin");
    }

    /// <summary>
    /// The first-recharge and VIP buttons hand off to the Lua side through a "UIMessage" command
    /// carrying a view name and no payload.
    /// </summary>
    void BtnFirstRecharge_OnClick()
    {
        LuaFramework.AppFacade.Instance.SendMessageCommand("UIMessage", "FirstRecharge", null);
    }

    /// <summary>
    /// Only issues the open-service activity request to ActivityModel; nothing in this method opens
    /// a window.
    /// </summary>
    void BtnActivityOpenService_OnClick()
    {
        var mActivityModel = Singleton<PersistentMgr>.Instance.GetInterface<ActivityModel>();
        mActivityModel.RequestOpenServiceActivity();
    }

    /// <summary>
    /// Opens the same window that OnAfterOpen opens when isOpenActivityFlashSalesWin is set.
    /// </summary>
    void Btn_TimeLimitedSale_OnClick()
    {
        Singleton<UIWindowController>.Instance.OpenWindow("ActivityFlashSalesWin");
    }
    #region bottom right btns
    /// <summary>
    /// Compares current energy with EnergyAbsoluteLimit, not with the displayed EnergyUpperLimit,
    /// so buying stays allowed above the shown maximum. Example: upper 120, absolute 999, current
    /// 130 opens the purchase window, while a current of 999 shows EnergyFullTip. Good id 4001 is
    /// the same one OnEnergyImgPress reads.
    /// </summary>
    void BtnBuyEnergy_OnClick()
    {
        if (Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Energy) >= Singleton<GeneralDefine>.Instance.EnergyAbsoluteLimit)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("EnergyFullTip"), 200.0f);
        }
        else
        {
            var mShopModle = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();
            ItemPurchaseBiz mItemPurchaseBiz = new ItemPurchaseBiz(mShopModle, 4001);
            Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", mItemPurchaseBiz);
        }
    }

    /// <summary>
    /// Vigor version of BtnBuyEnergy_OnClick, using VigorAbsoluteLimit, VigorFullTip and good id
    /// 4003, which matches OnVigorImgPress.
    /// </summary>
    void BtnBuyVigor_OnClick()
    {
        if (Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Vigour) >= Singleton<GeneralDefine>.Instance.VigorAbsoluteLimit)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("VigorFullTip"), 200.0f);
        }
        else
        {
            var mShopModle = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();
            ItemPurchaseBiz mItemPurchaseBiz = new ItemPurchaseBiz(mShopModle, 4003);
            Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", mItemPurchaseBiz);
        }
    }

    void BtnVIP_OnClick()
    {
        LuaFramework.AppFacade.Instance.SendMessageCommand("UIMessage", "Privilege", null);
    }
    #endregion

    /// <summary>
    /// Asks the UGC map model for fight records; UgcQueryFightRecordsCallBack opens the record
    /// window if the query succeeds.
    /// </summary>
    void BtnUGCRecord_OnClick()
    {
        IUGCMapInterface mapInterface = Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>();
        mapInterface.UgcQueryFightRecords(UgcQueryFightRecordsCallBack);
    }

    /// <summary>
    /// Leaves when the stage is not a MainStage or the world map is zoomed, so a click mid-zoom is
    /// ignored. After those guards it sets WorldMapChapter.isShow and switches to the challenge
    /// chapter map.
    /// </summary>
    void BtnChallengeList_OnClick()
    {
        var mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        if (mainStage == null) return;
        if(SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.InZoom)return;
        WorldMapChapter.isShow = true;
        var mChapterData = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
        // OnLeaveAreaMap is sent with the current chapter id before SetCurChapterId(99) replaces
        // it, so listeners receive the chapter being left.
        MsgSender.SendMsg(SendType.OnLeaveAreaMap, mChapterData.GetCurChapterId().Value);
        Singleton<UIWindowController>.Instance.CloseAllWindow();

        // switch win
        MainStageAreaConverter.CurrentMainStageArea = MainStageAreaType.ChapterMap;
        // The area is already set to ChapterMap, so both conversion calls below run with
        // ChapterMap as the current area. The chapter object for id 99 comes from the world-map
        // chapter biz.
        mChapterData.SetCurChapterId(99);
        mainStage.AreaConverter.ConvertToChapterMapImmediately();
        mainStage.AreaConverter.ConvertAirShipToChallenge(SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.mChapterBiz.GetWorldMapChapter(99));
    }

    /// <summary>
    /// The guide panel is shown only in AirShip, WorldMap and ChapterMap; in any other area it is
    /// hidden and the method returns. If the main-line list has never been requested, it is fetched
    /// first and the panel is refreshed in the callback. On failure a fixed tip appears and the
    /// panel keeps its earlier content.
    /// </summary>
    void OnQuestGuideRefresh()
    {
        // main win no need to open
        if ((MainStageAreaConverter.CurrentMainStageArea == MainStageAreaType.AirShip) || MainStageAreaConverter.CurrentMainStageArea == MainStageAreaType.WorldMap
            || MainStageAreaConverter.CurrentMainStageArea == MainStageAreaType.ChapterMap)
        {
            questGuidePanel.SetActive(true);
        }
        else
        {
            questGuidePanel.SetActive(false);
            return;
        }
        var mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        if (mainStage != null)
        {
            if (mainStage.QMsgProcessor.NeverRequestMainLineQuestList)
            {
                mainStage.QMsgProcessor.RequestMainLineQuest(_ok =>
                {
                    if (_ok)
                    {
                        RefreshQuestGuide();
                    }
                    else
                    {
                        GameMessage.TipsMessage("Fail to Request MainLineQuest!", 200f);
                    }
                });
            }
            else
            {
                RefreshQuestGuide();
            }
        }
    }

    /// <summary>
    /// Shared by the main-line and daily refresh events. The quest red point follows CanQuestAward.
    /// </summary>
    void OnQuestRefresh()
    {
        MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        if (mainStage != null)
        {
            imgRedPointQuest.gameObject.SetActive(mainStage.QMsgProcessor.CanQuestAward());
            // The indicator needs any claimable award and a folded menu. Example: an award is
            // ready but the menu is open, so the indicator stays hidden until the menu folds.
            questIndicator.SetActive(mainStage.QMsgProcessor.CanAward() && (!ppMenu.isUnfold.Value));
        }
    }
    void OnAchievementRefresh()
    {
        MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        if (mainStage != null)
        {
            // Same as OnQuestRefresh, but drives the achievement red point. Both methods use the
            // combined CanAward for the indicator.
            imgRedPointAchievement.gameObject.SetActive(mainStage.QMsgProcessor.CanAchieveAward());
            questIndicator.SetActive(mainStage.QMsgProcessor.CanAward() && (!ppMenu.isUnfold.Value));
        }
    }
    /// <summary>
    /// A null or empty key leaves the current frame sprite in place.
    /// </summary>
    void OnTeamHeadFrameChange(string _iconKey)
    {
        if (!string.IsNullOrEmpty(_iconKey))
            RefIcon.SetSprite(imgTeamHeadFrame, _iconKey);
    }

    /// <summary>
    /// Runs on every AreaConverterEvent and sets each HUD element from the new area and the unlock
    /// flags computed at the top. Co_SwitchWinElement repeats these rules for the first layout, so
    /// a rule changed here should be changed there too.
    /// </summary>
    void SwitchWinElement(MainStageAreaType _type)
    {
        bool isAirShip = (_type == MainStageAreaType.AirShip);
        bool isWorld = (_type == MainStageAreaType.WorldMap);
        bool isUGC = (_type == MainStageAreaType.UGCOverLook);
        bool isChapter = (_type == MainStageAreaType.ChapterMap);
        var mChapterData = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
        var isChanllengeOpen = mChapterData.GetGamePlayChanllgeIsOpen();
        // Same function-open row and comparison as BtnGuild_OnClick, so the button is only shown
        // when a click would pass the level check.
        bool guildOpen = Singleton<CharacterMgr>.Instance.TeamLevel.Value >= RefFunctionOpen.GetRefData(49).TeamLevelNeed;

        // ugc
        var mainCityModel = Singleton<PersistentMgr>.Instance.GetInterface<MainCityModel>();
        // Example: with the float island at level 0, every UGC element stays hidden, even inside
        // the UGCOverLook area.
        bool isUGCOpen = mainCityModel.GetBuildingData(BuildingType.FloatIsland).level.Value >= 1;
        goChatMask.SetActive(false);

        // Team info shows only on the AirShip. The menu and both convert containers always show,
        // and the individual buttons inside them decide what is visible.
        goTeamInfo.SetActive(isAirShip);
        goMenu.SetActive(true);
        goConvertButtonRight.gameObject.SetActive(true);
        goConvertButtonLeft.gameObject.SetActive(true);

        // convert
        btnToWorld.gameObject.SetActive((isAirShip || isUGC) && true);
        btnWorldToAirShip.gameObject.SetActive(isWorld);
        btnUGCToAirShip.gameObject.SetActive(isUGC && isUGCOpen);
        btnToUGC.gameObject.SetActive((isAirShip || isWorld) && isUGCOpen);

        // activity
        Btn_TimeLimitedSale.gameObject.SetActive(false);

        // Challenge and guild entrances appear only on the AirShip and the WorldMap, and each also
        // needs its own unlock.
        btnChallengeList.gameObject.SetActive((isAirShip || isWorld) && isChanllengeOpen);
        btnGuild.gameObject.SetActive((isAirShip || isWorld) && guildOpen);

        // The user-center container and its button both follow whether the SDK reports at least
        // one user-center entry.
        goUserCenter.SetActive(Singleton<ThirdPlatformManager>.Instance.getSDKUserCenterAmount() > 0);
        btnUserCenter.gameObject.SetActive(Singleton<ThirdPlatformManager>.Instance.getSDKUserCenterAmount() > 0);
        {
            // activity
            btnFirstRecharge.gameObject.SetActive((Singleton<CharacterMgr>.Instance.isRecharge.Value == false) && isAirShip);
        }
        {
            // activity
            btnActivityOpenService.gameObject.SetActive(Singleton<CharacterMgr>.Instance.OpenServiceSwitch.Value == true && isAirShip);
        }

        //boss 入侵
        bossInvadePanel.ShitUp(!isAirShip || isWorld || isChapter || isUGC);
        {
            // activity
            Btn_TimeLimitedSale.gameObject.SetActive(Singleton<CharacterMgr>.Instance.isTriggeredDiscount.Value == true && isAirShip);
        }

        //战役按钮
        goStageDifficultySelect.SetActive(IsOpenElite() && isWorld);

        // ugc
        goUGCChest.SetActive(isUGC && isUGCOpen);
        // The UGC shop and record buttons, like the chest, appear only inside the UGC overlook
        // once UGC is unlocked.
        btnUGCShop.gameObject.SetActive(isUGC && isUGCOpen);
        btnUGCRecord.gameObject.SetActive(isUGC && isUGCOpen);
        // extra setting
        switch (_type)
        {
            // Replays the pointer animation only when the difficulty differs from the last one
            // recorded in LastChallengeDifficulty_2, then records it. Example: last Normal, now
            // Elite plays StageDifficultyPointer and stores Elite; the next WorldMap entry still
            // on Elite plays nothing.
            case MainStageAreaType.WorldMap:
                {
                    if (Singleton<DungeonMgr>.Instance.LastChallengeDifficulty_2 != Singleton<DungeonMgr>.Instance.ChallengeDifficulty)
                    {
                        if (Singleton<DungeonMgr>.Instance.ChallengeDifficulty == NormalOrElite.Normal)
                        {
                            TurnplateAim.Play("ElitetoNormal");
                        }
                        else
                        {
                            TurnplateAim.Play("StageDifficultyPointer");
                        }
                        Singleton<DungeonMgr>.Instance.LastChallengeDifficulty_2 = Singleton<DungeonMgr>.Instance.ChallengeDifficulty;
                    }
                }
                break;
            case MainStageAreaType.UGCOverLook:
                {
                    // AddMissingComponent keeps a single UGCChestModulCtr on the chest object.
                    // Init runs with the current chest list on every entry to the overlook, and
                    // OnUGCChestOpened does the same.
                    UGCChestModulCtr chestCtr = goUGCChest.AddMissingComponent<UGCChestModulCtr>();
                    chestCtr.Init(Singleton<PersistentMgr>.Instance.GetInterface<IUGCMapInterface>().GetUGCChestList());
                    // ShitUp picks its offset from MainStageAreaConverter.CurrentMainStageArea,
                    // not from _type, so the shift follows the area the converter has recorded.
                    // For UGCOverLook that is +70 on the y axis.
                    bossInvadePanel.ShitUp(true);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Applies the same layout rules as SwitchWinElement but spreads them over three frames,
    /// pausing after the team info and again after the convert, challenge and guild buttons.
    /// AddSubscribe starts it with the current area. It leaves Btn_TimeLimitedSale alone, so that
    /// button's visibility comes only from OnTriggeredDiscount.
    /// </summary>
    IEnumerator Co_SwitchWinElement(MainStageAreaType _type)
    {
        bool isAirShip = (_type == MainStageAreaType.AirShip);
        bool isWorld = (_type == MainStageAreaType.WorldMap);
        bool isUGC = (_type == MainStageAreaType.UGCOverLook);
        bool isChapter = (_type == MainStageAreaType.ChapterMap);
        var mChapterData = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
        var isChanllengeOpen = mChapterData.GetGamePlayChanllgeIsOpen();
        bool guildOpen = Singleton<CharacterMgr>.Instance.TeamLevel.Value >= RefFunctionOpen.GetRefData(49).TeamLevelNeed;

        // ugc
        var mainCityModel = Singleton<PersistentMgr>.Instance.GetInterface<MainCityModel>();
        bool isUGCOpen = mainCityModel.GetBuildingData(BuildingType.FloatIsland).level.Value >= 1;
        goChatMask.SetActive(false);

        goTeamInfo.SetActive(isAirShip);
        yield return null;
        goMenu.SetActive(true);
        goConvertButtonRight.gameObject.SetActive(true);
        goConvertButtonLeft.gameObject.SetActive(true);

        // convert
        btnToWorld.gameObject.SetActive((isAirShip || isUGC) && true);
        btnWorldToAirShip.gameObject.SetActive(isWorld);
        btnUGCToAirShip.gameObject.SetActive(isUGC && isUGCOpen);
        btnToUGC.gameObject.SetActive((isAirShip || isWorld) && isUGCOpen);

        btnChallengeList.gameObject.SetActive((isAirShip || isWorld) && isChanllengeOpen);
        btnGuild.gameObject.SetActive((isAirShip || isWorld) && guildOpen);

        // The last frame sets the user center, activity buttons, boss offset, difficulty selector
        // and UGC elements.
        yield return null;
        goUserCenter.SetActive(Singleton<ThirdPlatformManager>.Instance.getSDKUserCenterAmount() > 0);
        btnUserCenter.gameObject.SetActive(Singleton<ThirdPlatformManager>.Instance.getSDKUserCenterAmount() > 0);
        {
            // activity
            btnFirstRecharge.gameObject.SetActive((Singleton<CharacterMgr>.Instance.isRecharge.Value == false) && isAirShip);
        }
        {
            // activity
            btnActivityOpenService.gameObject.SetActive(Singleton<CharacterMgr>.Instance.OpenServiceSwitch.Value == true && isAirShip);
        }

        //boss 入侵
        bossInvadePanel.ShitUp(!isAirShip || isWorld || isChapter || isUGC);
        //战役按钮
        goStageDifficultySelect.SetActive(IsOpenElite() && isWorld);

        // ugc
        goUGCChest.SetActive(isUGC && isUGCOpen);
        btnUGCShop.gameObject.SetActive(isUGC && isUGCOpen);
        btnUGCRecord.gameObject.SetActive(isUGC && isUGCOpen);
        // extra setting
        switch (_type)
        {
            case MainStageAreaType.WorldMap:
                {
                    if (Singleton<DungeonMgr>.Instance.LastChallengeDifficulty_2 != Singleton<DungeonMgr>.Instance.ChallengeDifficulty)
                    {
                        if (Singleton<DungeonMgr>.Instance.ChallengeDifficulty == NormalOrElite.Normal)
                        {
                            TurnplateAim.Play("ElitetoNormal");
                        }
                        else
                        {
                            TurnplateAim.Play("StageDifficultyPointer");
                        }
                        Singleton<DungeonMgr>.Instance.LastChallengeDifficulty_2 = Singleton<DungeonMgr>.Instance.ChallengeDifficulty;
                    }
                }
                break;
            case MainStageAreaType.UGCOverLook:
                {
                    UGCChestModulCtr chestCtr = goUGCChest.AddMissingComponent<UGCChestModulCtr>();
                    chestCtr.Init(Singleton<PersistentMgr>.Instance.GetInterface<IUGCMapInterface>().GetUGCChestList());
                    bossInvadePanel.ShitUp(true);
                }
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Called at the end of OnInitGUI and from OnAfterClose. It hides every area-dependent element
    /// and the boss panel, so the next layout starts from a blank HUD.
    /// </summary>
    void HideWinElement()
    {
        goChatMask.SetActive(false);
        goTeamInfo.SetActive(false);
        goMenu.SetActive(false);
        goConvertButtonRight.gameObject.SetActive(false);
        goConvertButtonLeft.gameObject.SetActive(false);

        // convert
        btnToWorld.gameObject.SetActive(false);
        btnWorldToAirShip.gameObject.SetActive(false);
        btnUGCToAirShip.gameObject.SetActive(false);
        btnToUGC.gameObject.SetActive(false);

        btnChallengeList.gameObject.SetActive(false);
        btnGuild.gameObject.SetActive(false);

        goUserCenter.SetActive(false);
        btnUserCenter.gameObject.SetActive(false);

        // activity
        btnFirstRecharge.gameObject.SetActive(false);
        btnActivityOpenService.gameObject.SetActive(false);
        //boss 入侵
        bossInvadePanel.SetActive(false);

        //战役按钮
        goStageDifficultySelect.SetActive(false);

        goUGCChest.SetActive(false);
        btnUGCShop.gameObject.SetActive(false);
        btnUGCRecord.gameObject.SetActive(false);
    }

    /// <summary>
    /// A tip shown beside the folded menu when a reward is claimable. Its state picks both the text
    /// and which window a tap opens.
    /// </summary>
    public class QuestIndicator
    {
        /// <summary>
        /// None is the starting state; it gives empty text, and a tap does nothing.
        /// </summary>
        public enum QuestIndicatorState
        {
            None,
            Quest,
            Achievement,
        }

        QuestIndicatorState state;
        GameObject goIndicator;
        Text txtTip;
        Button btnOpen;
        Animator animator;

        bool isQuest;
        /// <summary>
        /// _parent is the Go_QuestTip object. The Animator, text and button sit under a further
        /// Go_QuestTip child, so their full paths repeat that name.
        /// </summary>
        public void BindController(GameObject _parent)
        {
            goIndicator = _parent;

            animator = goIndicator.transform.Find("Go_QuestTip").GetComponent<Animator>();
            txtTip = UGUITool.GetChildControl<Text>(goIndicator, "Go_QuestTip/Text");
            btnOpen = UGUITool.GetChildControl<Button>(goIndicator, "Go_QuestTip/Img_Bg");
        }
        /// <summary>
        /// Removes every listener and then adds one, so any number of calls leaves exactly one
        /// click handler on the button.
        /// </summary>
        public void SetActive(bool _value)
        {
            goIndicator.SetActive(_value);
            btnOpen.onClick.RemoveAllListeners();
            btnOpen.onClick.AddListener(BtnOpen_OnClick);
        }
        /// <summary>
        /// Stores the state for BtnOpen_OnClick and sets the tip text from the matching language
        /// key. Any other state gives string.Empty.
        /// </summary>
        public void SetState(QuestIndicatorState _state)
        {
            state = _state;
            string tip = string.Empty;
            switch (_state)
            {
                case QuestIndicatorState.Quest:
                    tip = GameMessage.GetLang("Quest");
                    break;
                case QuestIndicatorState.Achievement:
                    tip = GameMessage.GetLang("Achievement");
                    break;
                default:
                    break;
            }
            txtTip.text = tip;
        }
        /// <summary>
        /// Activates the object before playing, because an Animator only plays on an active
        /// GameObject. Flod does the same, so the Close animation plays visibly instead of the tip
        /// vanishing at once.
        /// </summary>
        public void UnFlod()
        {
            goIndicator.SetActive(true);
            animator.Play("Open");
        }
        public void Flod()
        {
            goIndicator.SetActive(true);
            animator.Play("Close");
        }

        /// <summary>
        /// Routes the tap by the last state set through SetState.
        /// </summary>
        void BtnOpen_OnClick()
        {
            switch (state)
            {
                case QuestIndicatorState.Quest:
                    OpenQuestWin();
                    break;
                case QuestIndicatorState.Achievement:
                    OpenAchievementWin();
                    break;
                default:
                    break;
            }
        }
        private void OpenQuestWin()
        {
            Singleton<UIWindowController>.Instance.CloseAllWindow();
            QuestBiz questBiz = new QuestBiz(QuestBiz.ViewType.None);
            Singleton<UIWindowController>.Instance.OpenWindow("QuestWin", questBiz);
        }
        /// <summary>
        /// Repeats the row-42 gate from MainWin.BtnAchievement_OnClick, including the level-limit
        /// tip.
        /// </summary>
        private void OpenAchievementWin()
        {
            // func is open?
            var func = RefFunctionOpen.GetRefData(42);
            if (func.IsOpen && Singleton<CharacterMgr>.Instance.TeamLevel.Value >= func.TeamLevelNeed)
            {
                Singleton<UIWindowController>.Instance.CloseAllWindow();
                AchievementBiz achievementBiz = new AchievementBiz();
                Singleton<UIWindowController>.Instance.OpenWindow("AchievementWin", achievementBiz);
            }
            else
            {
                string message = string.Format(GameMessage.GetLang("FunctionOpenLevelLimit"), func.TeamLevelNeed);
                GameMessage.TipsMessage(message, 200f);
            }
        }
    }

    /// <summary>
    /// Holds the boss-invasion and invitation buttons with their looping effects. Its parent
    /// RectTransform is shifted vertically per area, always relative to the position captured when
    /// it was bound.
    /// </summary>
    public class BossInvadePanel
    {
        RectTransform rectTransform;
        GameObject parent;
        Button btnBoss;
        Button btnInvite;

        /// <summary>
        /// Captured once in BindController. Every shift is computed from it, so repeated calls to
        /// ShitUp never accumulate.
        /// </summary>
        Vector2 originalAnchoredPosition;

        public void BindController(GameObject _parent)
        {
            parent = _parent;
            rectTransform = parent.transform as RectTransform;
            originalAnchoredPosition = rectTransform.anchoredPosition;
            btnBoss = UGUITool.GetChildControl<Button>(parent, "Go_Button/Btn_BossInvade");
            btnInvite = UGUITool.GetChildControl<Button>(parent, "Go_Button/Btn_Invite");
        }

        public void SetActive(bool _active)
        {
            parent.SetActive(_active);
        }

        /// <summary>
        /// With true, the offset comes from the current area; with false, the panel goes back to
        /// its original position. Example: original (0,100) becomes (0,70) on the WorldMap, (0,170)
        /// in UGCOverLook or ChapterMap, and (0,100) on the AirShip. Any other area leaves the
        /// position unchanged.
        /// </summary>
        public void ShitUp(bool _value)
        {
            if (_value)
            {
                switch (MainStageAreaConverter.CurrentMainStageArea)
                {
                    case MainStageAreaType.WorldMap:
                        rectTransform.anchoredPosition = originalAnchoredPosition + new Vector2(0, -30);
                        break;
                    case MainStageAreaType.UGCOverLook:
                        rectTransform.anchoredPosition = originalAnchoredPosition + new Vector2(0, 70);
                        break;
                    case MainStageAreaType.ChapterMap:
                        rectTransform.anchoredPosition = originalAnchoredPosition + new Vector2(0, 70);
                        break;
                    case MainStageAreaType.AirShip:
                        rectTransform.anchoredPosition = originalAnchoredPosition;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                rectTransform.anchoredPosition = originalAnchoredPosition;
            }
        }

        /// <summary>
        /// Turns the parent on when needed but never turns it off, so clearing this flag only hides
        /// the boss button. activeInHierarchy is also false when an ancestor is inactive; in that
        /// case SetActive(true) on the parent does not make it visible.
        /// </summary>
        public void SetBossInvadeActive(bool _active)
        {
            if (!parent.activeInHierarchy)
            {
                if (_active)
                {
                    parent.SetActive(true);
                }
            }
            btnBoss.gameObject.SetActive(_active);
            if (_active)
            {
                btnBoss.onClick.RemoveAllListeners();
                btnBoss.onClick.AddListener(BtnBossInvade_OnClick);

                // Stops the effect before playing it, so activating again does not stack a second
                // copy of the looping effect.
                Singleton<SFXPlay>.Instance.Stop(btnBoss.gameObject, "E_Win_BossInvadeOverview");
                Singleton<SFXPlay>.Instance.Play(btnBoss.gameObject, "E_Win_BossInvadeOverview", 1f, true, false);
            }
            else
            {
                btnBoss.onClick.RemoveAllListeners();
                Singleton<SFXPlay>.Instance.Stop(btnBoss.gameObject, "E_Win_BossInvadeOverview");
            }
        }

        /// <summary>
        /// Same pattern as SetBossInvadeActive, for the invitation button and its own effect name.
        /// </summary>
        public void SetInvitationActive(bool _active)
        {
            if (!parent.activeInHierarchy)
            {
                if (_active)
                {
                    parent.SetActive(true);
                }
            }
            btnInvite.gameObject.SetActive(_active);
            if (_active)
            {
                btnInvite.onClick.RemoveAllListeners();
                btnInvite.onClick.AddListener(BtnInvitation_OnClick);

                Singleton<SFXPlay>.Instance.Stop(btnInvite.gameObject, "E_Win_BossInvadeOverview_1");
                Singleton<SFXPlay>.Instance.Play(btnInvite.gameObject, "E_Win_BossInvadeOverview_1", 1f, true, false);
            }
            else
            {
                btnInvite.onClick.RemoveAllListeners();
                Singleton<SFXPlay>.Instance.Stop(btnInvite.gameObject, "E_Win_BossInvadeOverview_1");
            }
        }

        /// <summary>
        /// Stops both looping effects, whichever buttons happen to be active.
        /// </summary>
        public void ProcessOnPreClose()
        {
            Singleton<SFXPlay>.Instance.Stop(btnBoss.gameObject, "E_Win_BossInvadeOverview");
            Singleton<SFXPlay>.Instance.Stop(btnInvite.gameObject, "E_Win_BossInvadeOverview_1");
        }

        /// <summary>
        /// Tapping the boss button asks the processor to create a team; nothing else happens here.
        /// </summary>
        void BtnBossInvade_OnClick()
        {
            Singleton<BossInvadeMsgProcessor>.Instance.CreateTeam();
        }
        /// <summary>
        /// Checks HasInvitation again at tap time, so a tap after the last invitation has gone
        /// opens nothing.
        /// </summary>
        void BtnInvitation_OnClick()
        {
            if (Singleton<BossInvadeMsgProcessor>.Instance.HasInvitation)
            {
                BIInvitationListBiz biz = new BIInvitationListBiz();
                Singleton<UIWindowController>.Instance.OpenWindow("BossInvadeInvitationWin", biz);
            }
        }

    }
    #region RedPoint

    /// <summary>
    /// The dot shows while any of the three guild flags is true. Example: joinRequest false,
    /// heroShardHelp false, ugcBoxHelp true shows it.
    /// </summary>
    void RefreshGuildRedPoint()
    {
        bool showRedPoint = (guildModel.ugcBoxHelp.Value || guildModel.joinRequest.Value || guildModel.heroShardHelp.Value);
        imgGuildRedPoint.gameObject.SetActive(showRedPoint);
    }

    /// <summary>
    /// Reads both friend flags fresh on every call, so whichever subscription fired, the dot
    /// reflects their OR.
    /// </summary>
    void RefreshFriendRedPoint()
    {
        var _friendModel = Singleton<PersistentMgr>.Instance.GetInterface<FriendModel>();
        imgRedPointFriend.gameObject.SetActive(_friendModel.RecvEnergyRedPoint.Value || _friendModel.AddRequestRedPoint.Value);
    }

    /// <summary>
    /// Shows the challenge dot when any of the tower sweep, tower star-reward or trial flags is
    /// set. It casts the stage without a check, so it expects the main stage to be active.
    /// </summary>
    void RefreshChallengeRedPoint()
    {
        MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;

        bool towerRedPointSweep = mainStage.TowerRedPoint.TowerRedPointSweep.Value;
        bool towerRedPointStarsRward = mainStage.TowerRedPoint.TowerRedPointStarsReward.Value;
        bool strongholStarsRwardChanllege = Singleton<PersistentMgr>.Instance.GetInterface<ITrialModel>().GetRedPointFlag();
        if (towerRedPointSweep || towerRedPointStarsRward || strongholStarsRwardChanllege)
        {
            imgRedPointChallengeMenu.gameObject.SetActive(true);
        }
        else
        {
            imgRedPointChallengeMenu.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// With hero points pending, the hero dot always shows, and the menu dot shows only while the
    /// menu is folded; with no hero points, both are hidden. Example: state true with the menu open
    /// gives the hero dot on and the menu dot off.
    /// </summary>
    void RefreshMenuRedPoint()
    {
        MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;

        bool heroListRedPointState = mainStage.HeroRedPoint.HeroListRedPointState.Value;

        if (heroListRedPointState)
        {
            if (!ppMenu.isUnfold.Value)
            {
                imgRedPointMenu.gameObject.SetActive(true);
            }
            else
            {
                imgRedPointMenu.gameObject.SetActive(false);
            }
            imgRedPointHero.gameObject.SetActive(true);
        }
        else
        {
            imgRedPointMenu.gameObject.SetActive(false);
            imgRedPointHero.gameObject.SetActive(false);
        }
    }
    #endregion

    #region QuestGuide
    /// <summary>
    /// When the menu folds (false), the tip's state is chosen with quest rewards taking precedence
    /// over achievements, and it unfolds only if either reward is ready. Example: quest false,
    /// achievement true gives the Achievement state and unfolds the tip. With neither ready, the
    /// state is left unchanged and nothing plays. When the menu unfolds, the tip plays Close.
    /// </summary>
    void ShowQuestIndicator(bool _value)
    {
        if (_value == false)
        {
            MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;

            bool questAward = mainStage.QMsgProcessor.CanQuestAward();
            bool achieveAward = mainStage.QMsgProcessor.CanAchieveAward();
            if (questAward)
            {
                questIndicator.SetState(QuestIndicator.QuestIndicatorState.Quest);
            }
            else if (achieveAward)
            {
                questIndicator.SetState(QuestIndicator.QuestIndicatorState.Achievement);
            }
            if (questAward || achieveAward)
            {
                questIndicator.UnFlod();
            }
        }
        else
        {
            questIndicator.Flod();
        }
    }

    /// <summary>
    /// Chooses the guide content in priority order. A positive guide id shows that exact quest with
    /// its progress. Otherwise daily quests come first, then main-line quests, then achievements.
    /// Example: guide id 0, no daily quests and 3 main-line quests gives MainLine mode.
    /// </summary>
    void RefreshQuestGuide()
    {
        MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        int questGuideId = mainStage.QMsgProcessor.GetQuestGuideId();

        if (questGuideId > 0)
        {
            QuestProgress progess = mainStage.QMsgProcessor.GetQuestProgress(questGuideId);
            questGuidePanel.SetGuideContent(QuestGuidePanel.GuildMode.Accurate, questGuideId, progess);
        }
        else // Find fit daily quest Tip to Push player
        {
            int dailyQuestCount = mainStage.QMsgProcessor.QueryQuestCountByType(QuestType.daily);
            if (dailyQuestCount > 0)
            {
                questGuidePanel.SetGuideContent(QuestGuidePanel.GuildMode.Daily);
            }
            else
            {
                int mainLineQuestCount = mainStage.QMsgProcessor.QueryQuestCountByType(QuestType.mainLine);
                if (mainLineQuestCount > 0)
                {
                    questGuidePanel.SetGuideContent(QuestGuidePanel.GuildMode.MainLine);
                }
                else
                {
                    questGuidePanel.SetGuideContent(QuestGuidePanel.GuildMode.Achievement);
                }
            }
        }
    }




    #endregion


    #region chat
    /// <summary>
    /// Expects a ChatData in _objs[0]. It shows the ticker, restarts the slide-in from its first
    /// frame, fills the channel, name and text, and then restarts the auto-close timer.
    /// </summary>
    void ShowChatInfo(params object[] _objs)
    {
        var chatData = _objs[0] as ChatData;

        goChatMask.SetActive(true);
        chatAnim.Play("ChatForward", 0, 0.0f);

        string chatChannel;
        if (chatData.chattype == ChatType.PrivateChat)
        {
            chatChannel = GameMessage.GetLang("ChatPrivate");
        }
        else
        {
            chatChannel = GameMessage.GetLang("ChatWorld");
        }

        // Private messages get the private colour and label; every other chat type falls back to
        // the world colour and label.
        txtChannel.color = chatData.chattype == ChatType.PrivateChat ? Constant.PrivateChatColor : Constant.WorldChatColor;
        txtChannel.text = chatChannel;

        // The sender is shown as "Name :", with a space before the colon.
        txtChatPlayerName.text = string.Format("{0} :", chatData.PlayerName);
        txtChatDetails.text = chatData.ChatContent;

        // Stopping before starting restarts the 4-second timer for each message. Example: messages
        // at 0 s and 3 s make the ticker slide out at 7 s, not at 4 s.
        StopCoroutine("CloseChatInfo");
        StartCoroutine("CloseChatInfo");
    }

    /// <summary>
    /// Rebuilds the chest controller with the current chest list, as the UGCOverLook branch of
    /// SwitchWinElement does.
    /// </summary>
    void OnUGCChestOpened(params object[] _objs)
    {
        UGCChestModulCtr chestCtr = goUGCChest.AddMissingComponent<UGCChestModulCtr>();
        chestCtr.Init(Singleton<PersistentMgr>.Instance.GetInterface<IUGCMapInterface>().GetUGCChestList());
    }
    /// <summary>
    /// Plays the slide-out after 4 seconds. The mask stays active and is hidden only by an area
    /// switch or by closing the window.
    /// </summary>
    IEnumerator CloseChatInfo()
    {
        yield return new WaitForSeconds(4f);
        chatAnim.Play("ChatInward", 0, 0.0f);
    }

    #endregion

    /// <summary>
    /// The first-recharge button shows only when the player has not recharged and the area is
    /// AirShip.
    /// </summary>
    void OnFirstRecharge(bool _value)
    {
        if (_value == false && MainStageAreaConverter.CurrentMainStageArea == MainStageAreaType.AirShip)
        {
            btnFirstRecharge.gameObject.SetActive(true);
        }
        else
        {
            btnFirstRecharge.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// The open-service button follows its switch but only on the AirShip, matching
    /// SwitchWinElement.
    /// </summary>
    void OnOpenServiceSwitch(bool _value)
    {
        btnActivityOpenService.gameObject.SetActive(_value && MainStageAreaConverter.CurrentMainStageArea == MainStageAreaType.AirShip);
    }

    /// <summary>
    /// Updates the challenge button only while on the AirShip; in other areas its visibility is
    /// left to the area layout.
    /// </summary>
    void OnOpenGamePlayChallengeBtn()
    {
        if (MainStageAreaConverter.CurrentMainStageArea == MainStageAreaType.AirShip)
        {
            var mChapterData = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
            var isChanllengeOpen = mChapterData.GetGamePlayChanllgeIsOpen();
            btnChallengeList.gameObject.SetActive(isChanllengeOpen);
        }
    }

    /// <summary>
    /// Same AirShip-only rule as the layout applies to the time-limited sale button.
    /// </summary>
    void OnTriggeredDiscount(bool _value)
    {
        Btn_TimeLimitedSale.gameObject.SetActive(_value && MainStageAreaConverter.CurrentMainStageArea == MainStageAreaType.AirShip);
    }

    /// <summary>
    /// Writes "current/max" and fills the slider by their ratio, capped at 1. Example: 30 of 60
    /// gives "30/60" and 0.5, while 75 of 60 gives "75/60" and a full bar.
    /// </summary>
    void OnEnergyChange(int _count)
    {
        int maximumEnergy = Singleton<CurrencyMgr>.Instance.EnergyUpperLimit.Value;
        txtEnergyCount.text = string.Format("{0}/{1}", _count.ToString(), maximumEnergy.ToString());
        mEnergySlider.value = Mathf.Min((float)_count / maximumEnergy, 1.0f);
    }

    /// <summary>
    /// Called when the limit changes; reads the current energy so the text and bar use the new
    /// limit.
    /// </summary>
    void OnEnergyLimitUpperChange(int _count)
    {
        int currentEnergy = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Energy);
        txtEnergyCount.text = string.Format("{0}/{1}", currentEnergy.ToString(), _count);
        mEnergySlider.value = Mathf.Min((float)currentEnergy / _count, 1.0f);
    }

    /// <summary>
    /// Vigor version of OnEnergyChange, with the same capped ratio.
    /// </summary>
    void OnVigorChange(int _count)
    {
        int maximumVigor = Singleton<CurrencyMgr>.Instance.VigorUpperLimit.Value;
        txtVigorCount.text = string.Format("{0}/{1}", _count.ToString(), maximumVigor.ToString());
        mVigorSlider.value = Mathf.Min((float)_count / maximumVigor, 1.0f);
    }

    /// <summary>
    /// Vigor version of OnEnergyLimitUpperChange.
    /// </summary>
    void OnVigorLimitUpperChange(int _count)
    {
        int currentVigor = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Vigour);
        txtVigorCount.text = string.Format("{0}/{1}", currentVigor.ToString(), _count);
        mVigorSlider.value = Mathf.Min((float)currentVigor / _count, 1.0f);
    }

    /// <summary>
    /// Looks up the convenient-buy shop good 4001 and shows its recovery tip at the press position;
    /// OnEnergyImgCancelPress closes it on release.
    /// </summary>
    void OnEnergyImgPress(PointerEventData eventData)
    {
        IShopData _shopData = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();
        Good g = _shopData.GetShopGood(ShopType.ConvenientBuyShop, 0, 4001);
        GameMessage.CurrencyRecoverTips(g, eventData);
    }

    void OnEnergyImgCancelPress()
    {
        GameMessage.CloseCurrencyRecoverTips();
    }

    /// <summary>
    /// Vigor counterpart, using good 4003.
    /// </summary>
    void OnVigorImgPress(PointerEventData eventData)
    {
        IShopData _shopData = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();
        Good g = _shopData.GetShopGood(ShopType.ConvenientBuyShop, 0, 4003);
        GameMessage.CurrencyRecoverTips(g, eventData);
    }

    void OnVigorImgCancelPress()
    {
        GameMessage.CloseCurrencyRecoverTips();
    }

    /// <summary>
    /// The vigor group shows from the AsyncArenaUnlockLevel value upward; with the default of 0,
    /// every level shows it. Example: unlock 20 hides it at level 19 and shows it at 20.
    /// </summary>
    void OnTeamLevelChange(int teamLevel)
    {
        if (teamLevel < RefGeneral.GetIntValue("AsyncArenaUnlockLevel", 0))
        {
            goVigor.SetActive(false);
        }
        else
        {
            goVigor.SetActive(true);
        }
    }

    /// <summary>
    /// The energy and vigor images have their effects stopped before replaying, so reopening does
    /// not stack them. All four effects are tied to this window's windowType.
    /// </summary>
    void PlayUIEffect()
    {
        if (mGoEnergyImg != null)
        {
            Singleton<SFXPlay>.Instance.Stop(mGoEnergyImg);
            Singleton<SFXPlay>.Instance.PlayUIEffect(mGoEnergyImg, "E_UI_Energy_1", 1.0f, true, winInfo.windowType);
        }
        if (mGoVigorImg != null)
        {
            Singleton<SFXPlay>.Instance.Stop(mGoVigorImg);
            Singleton<SFXPlay>.Instance.PlayUIEffect(mGoVigorImg, "E_UI_Jingli_1", 1.0f, true, winInfo.windowType);
        }
        Singleton<SFXPlay>.Instance.PlayUIEffect(btnChallengeList.gameObject, "E_UI_Main_08", 1.0f, true, winInfo.windowType);
        Singleton<SFXPlay>.Instance.PlayUIEffect(btnToUGC.gameObject, "E_UI_MainCity_Cloud_1", 1.0f, true, winInfo.windowType);
    }

    void OnUGCChestStateChange(params object[] _objs) { }
    void OnResourceBuyReturn(params object[] _objs) { }

    void OnCombatPowerChange(int _value)
    {
    }

    /// <summary>
    /// Shows the localized VIP name for the level; an unknown level leaves the previous text.
    /// </summary>
    void OnVipLevelChange(int _value)
    {
        RefVip refVip = RefVip.GetRefData(_value);
        if (refVip != null)
        {
            txtVipLevel.text = GameMessage.GetLang(refVip.vipName);
        }
    }

    /// <summary>
    /// Recomputes power from the top three heroes and pushes it to CharacterMgr, then reads how far
    /// it moved. A rise is announced only while the team info is visible. Example: power 1200 with
    /// a deviation of 150 notifies a change from 1050 to 1200, while a deviation of 0 or less shows
    /// nothing.
    /// </summary>
    void CheckCombatPowerChange()
    {
        Singleton<CharacterMgr>.Instance.ChangeCombatPower(HeroModule.BizHero.GetTopThreeHeroTotalCombatPower());
        int combatPowerDeviationValue = Singleton<CharacterMgr>.Instance.GetCombatPowerDeviationValue();
        if (goTeamInfo.activeInHierarchy && combatPowerDeviationValue > 0)
        {
            GameMessage.CombatPowerChangeNotify(Singleton<CharacterMgr>.Instance.CombatPower.Value - combatPowerDeviationValue, Singleton<CharacterMgr>.Instance.CombatPower.Value, true);
        }
    }

    /// <summary>
    /// Opens the achievement showcase only when the pending list is non-null and non-empty.
    /// </summary>
    void CheckWaitForShowAchievement()
    {
        MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
        List<int> list = mainStage.QMsgProcessor.QueryWaitForShowAchievement();
        if (list != null && list.Count > 0)
        {
            AchievementShowBiz showBiz = new AchievementShowBiz();
            Singleton<UIWindowController>.Instance.OpenWindow("AchievementShowWin", showBiz);
        }
    }

    /// <summary>
    /// Runs the three quest handlers once so the red points, the indicator and the guide panel are
    /// correct before any quest event arrives.
    /// </summary>
    void InitQuestGuide()
    {
        OnQuestRefresh();
        OnAchievementRefresh();
        OnQuestGuideRefresh();
    }

    /// <summary>
    /// Invasion begin and end are ignored in the UGC overlook, where OnAfterOpen keeps the panel
    /// hidden.
    /// </summary>
    void OnBossInvadeBegin()
    {
        if (MainStageAreaConverter.CurrentMainStageArea != MainStageAreaType.UGCOverLook)
        {
            bossInvadePanel.SetBossInvadeActive(true);
        }
    }

    void OnBossInvadeEnd()
    {
        if (MainStageAreaConverter.CurrentMainStageArea != MainStageAreaType.UGCOverLook)
        {
            bossInvadePanel.SetBossInvadeActive(false);
        }
    }

    /// <summary>
    /// Both invite and refuse re-read HasInvitation rather than assuming the result, so a refusal
    /// that leaves other invitations keeps the button shown.
    /// </summary>
    void OnBossInvadeInvite()
    {
        if (MainStageAreaConverter.CurrentMainStageArea != MainStageAreaType.UGCOverLook)
        {
            var mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
            bossInvadePanel.SetInvitationActive(Singleton<BossInvadeMsgProcessor>.Instance.HasInvitation);
        }
    }
    void OnBossInvadeInviteRefuse()
    {
        if (MainStageAreaConverter.CurrentMainStageArea != MainStageAreaType.UGCOverLook)
        {
            var mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;
            bossInvadePanel.SetInvitationActive(Singleton<BossInvadeMsgProcessor>.Instance.HasInvitation);
        }
    }

    /// <summary>
    /// Does nothing while ThirdPlatformManager.sdkUserConterList is empty. Visibility is decided
    /// separately in SwitchWinElement from getSDKUserCenterAmount.
    /// </summary>
    void BtnUserCenter_onClick()
    {
        if (ThirdPlatformManager.sdkUserConterList == string.Empty)
        {
            return;
        }
        Singleton<UIWindowController>.Instance.OpenWindow("UserCenterWin");
    }

    void BtnUGCShop_OnClick()
    {
        // Delegates to GeneralShopBiz with the UGC shop type; no window name is used here.
        GeneralShopBiz.OpenGeneraShop(ShopType.UGCShop);
    }

    /// <summary>
    /// Checks function-open row 49 against the team level first and shows the level tip if it is
    /// too low. Otherwise it queries guild info, and the result is handled in
    /// RequestQueryGuildInfoCallBack.
    /// </summary>
    void BtnGuild_OnClick()
    {
        RefFunctionOpen refFunc = RefFunctionOpen.GetRefData(49);
        if (Singleton<CharacterMgr>.Instance.TeamLevel.Value < refFunc.TeamLevelNeed)
        {
            string message = string.Format(GameMessage.GetLang("FunctionOpenLevelLimit"), refFunc.TeamLevelNeed);
            GameMessage.TipsMessage(message, 200f);
            return;
        }
        guildModel.RequestQueryGuildInfo(RequestQueryGuildInfoCallBack);
    }

    /// <summary>
    /// A successful query enters the guild stage only when the guild id is positive; success with
    /// id 0 does nothing. A failed query moves on to the join-delay check.
    /// </summary>
    void RequestQueryGuildInfoCallBack(bool _isOK)
    {
        if (_isOK)
        {
            if (guildModel.GetGuildBaseData().Id > 0)
            {
                SingletonMonoBehaviour<CatGame>.Instance.EnterGuildStage();
            }
        }
        else
        {
            guildModel.GuildQueryEnableJoinDelay(GuildQueryEnableJoinDelayCallBack);
        }
    }

    /// <summary>
    /// Opens GuildNotJoinWin only when the join-delay query succeeds; a failure shows nothing.
    /// </summary>
    void GuildQueryEnableJoinDelayCallBack(bool _isOK)
    {
        if (_isOK)
        {
            Singleton<UIWindowController>.Instance.OpenWindow("GuildNotJoinWin");
        }
    }
}
