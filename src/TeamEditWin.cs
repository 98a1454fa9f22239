/*
 * Drives the team-editing screen, where the player picks up to three heroes and then starts or
 * saves a battle team for the current mode. The window takes a TeamEditBiz in AddSubscribe and
 * redraws itself from it: changes to the shown hero class rebuild the hero list, and changes to
 * team combat power recolour the power limit and grey the Start button. Start goes through
 * StartAdventure, which checks the team, blocks further edits and sends the team to
 * BattleTeamMgr.SetDungeonTeam. A per-mode callback then asks the server to begin the fight and
 * clears the isStar flag. Back and Escape restore the original team and reopen whichever screen
 * led here, again chosen by mode.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using NetMsg;

public class TeamEditWin : UIBaseWindow, IEscapeClickHandler
{
    private Text txtPower;
    private Text txtName;
    private Button btnLift;
    private Button btnRight;
    private Image imgHeroType;
    private Text txtHeroType;
    private Button btnStart;
    private Button btnSave;
    private Button btnBack;
    private Button mBtnTest1;
    private Button mBtnTest2;
    private Button mBtnTest3;

    private Button mBtnLock0;
    private Button mBtnLock1;
    private Button mBtnLock2;

    private GameObject goLock0;
    private GameObject goLock1;
    private GameObject goLock2;

    /// <summary>
    /// Parent for the pooled hero-entry objects that OnActorClassChange creates.
    /// </summary>
    private GameObject mGoHeroListRoot;
    private GameObject goClassChange;
    private GameObject goPowerLimit;
    private Text txtPowerLimit;
    /// <summary>
    /// Holds only the lock overlay clicked most recently; HideEffect hides whatever this holds when
    /// it runs.
    /// </summary>
    private GameObject curLock;

    /// <summary>
    /// The three team-slot objects in slot order; InitWindowInfo indexes this list by hero
    /// position, so it has room for positions 0 to 2 only.
    /// </summary>
    private List<GameObject> mGoTeamHeroModels = new List<GameObject>();

    TeamEditBiz mTeamEditBiz;

    /// <summary>
    /// True from the moment a launch starts until its set-team callback runs; while true, Back and
    /// Escape do nothing.
    /// </summary>
    private bool isStar = false;

    /// <summary>
    /// Icon sprite name for each class; OnActorClassChange looks the current class up here, so any
    /// class not listed as a key throws KeyNotFoundException.
    /// </summary>
    Dictionary<ActorClass, string> mActorClassToImg = new Dictionary<ActorClass, string>()
    {
        {ActorClass.none, "Icon_class_all"},
        {ActorClass.dps, "Icon_class_dps_01"},
        {ActorClass.tank, "Icon_class_tank_01"},
        {ActorClass.heals, "Icon_class_support_01"},
    };

    /// <summary>
    /// Static list that only the Tower branch of BtnBack_OnClick reads, to decide whether to reuse
    /// an open tower window.
    /// </summary>
    static public List<string> WindowNames = new List<string>();
    /// <summary>
    /// Cycle order for the left and right class arrows; the arrow handlers wrap at both ends of
    /// this list.
    /// </summary>
    List<ActorClass> mActorClassList = new List<ActorClass>()
    {
        ActorClass.none,
        ActorClass.dps,
        ActorClass.tank,
        ActorClass.heals,
    };

    /// <summary>
    /// Resolves every child control once by its hierarchy path. Transform.Find returns null for a
    /// missing path, so a renamed prefab child makes the .gameObject access throw here.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        // The local and the field both resolve the same child; the arrow buttons, class text and
        // icon are looked up under it.
        GameObject goClassChange = transform.Find("Go_List/Go_ClassChange").gameObject;

        mGoHeroListRoot = transform.Find("Go_List/Go_ScrollList/Go_HeroList").gameObject;

        this.goClassChange = transform.Find("Go_List/Go_ClassChange").gameObject;

        btnLift = UGUITool.GetChildControl<Button>(goClassChange, "Btn_LeftArrow");
        btnRight = UGUITool.GetChildControl<Button>(goClassChange, "Btn_RightArrow");
        txtHeroType = UGUITool.GetChildControl<Text>(goClassChange, "Txt_Class");
        imgHeroType = UGUITool.GetChildControl<Image>(goClassChange, "Img_Class");
        btnStart = UGUITool.GetChildControl<Button>(gameObject, "Btn_Start");
        btnSave = UGUITool.GetChildControl<Button>(gameObject, "Btn_Save");
        btnBack = UGUITool.GetChildControl<Button>(gameObject, "Go_Back/Btn_Back");
        txtName = UGUITool.GetChildControl<Text>(gameObject, "Go_Back/Btn_Back/Txt_SystemName");
        txtPower = UGUITool.GetChildControl<Text>(gameObject, "Go_Power/Txt_PowerNum");
        mBtnTest1 = UGUITool.GetChildControl<Button>(gameObject, "Btn_Test1");
        mBtnTest2 = UGUITool.GetChildControl<Button>(gameObject, "Btn_Test2");
        mBtnTest3 = UGUITool.GetChildControl<Button>(gameObject, "Btn_Test3");


        mBtnLock0 = UGUITool.GetChildControl<Button>(gameObject, "Go_TeamEditHeroModel0/Go_Lock/Btn_Lock");
        mBtnLock1 = UGUITool.GetChildControl<Button>(gameObject, "Go_TeamEditHeroModel1/Go_Lock/Btn_Lock");
        mBtnLock2 = UGUITool.GetChildControl<Button>(gameObject, "Go_TeamEditHeroModel2/Go_Lock/Btn_Lock");

        goLock0 = transform.Find("Go_TeamEditHeroModel0/Go_Lock").gameObject;
        goLock1 = transform.Find("Go_TeamEditHeroModel1/Go_Lock").gameObject;
        goLock2 = transform.Find("Go_TeamEditHeroModel2/Go_Lock").gameObject;

        // Slot objects are found by appending the index to the name, giving Go_TeamEditHeroModel0
        // to Go_TeamEditHeroModel2, the same objects that hold the three lock buttons above.
        for (int i = 0; i < 3; i++)
        {
            GameObject goTeamHeroModel = transform.Find(string.Concat("Go_TeamEditHeroModel", i)).gameObject;
            mGoTeamHeroModels.Add(goTeamHeroModel);
        }

        goPowerLimit = transform.Find("Go_PowerLimit").gameObject;
        txtPowerLimit = UGUITool.GetChildControl<Text>(goPowerLimit, "Text_PowerLimit");
    }

    /// <summary>
    /// Runs on every open, before the window shows.
    /// </summary>
    protected override void OnPreOpen()
    {
        base.OnPreOpen();

        // On the main stage, switches from the scene light to the UI light for the hero models;
        // OnPreClose reverses this under the same check, so both sides must test MasterLight
        // alike.
        if (Singleton<StageMgr>.Instance.Stage is MainStage)
        {
            MainStage stage = Singleton<StageMgr>.Instance.Stage as MainStage;
            if (stage.MasterLight != null)
            {
                stage.MasterLight.enabled = false;
                stage.UILight.enabled = true;
            }
        }

        // The test buttons are hidden on every open, even though OnAfterOpen still attaches
        // handlers to them.
        this.mBtnTest1.gameObject.SetActive(false);
        this.mBtnTest2.gameObject.SetActive(false);
        this.mBtnTest3.gameObject.SetActive(false);
    }

    /// <summary>
    /// Attaches click handlers on every open. OnPreClose removes them all, so both methods must be
    /// changed together or handlers stack up and fire twice after a reopen. It reads mTeamEditBiz,
    /// which AddSubscribe sets.
    /// </summary>
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        // Clears any launch state left from an earlier open of this window.
        isStar = false;

        mBtnLock0.onClick.AddListener(BtnLockOnClick0);
        mBtnLock1.onClick.AddListener(BtnLockOnClick1);
        mBtnLock2.onClick.AddListener(BtnLockOnClick2);

        btnLift.onClick.AddListener(BtnLeft_OnClick);
        btnRight.onClick.AddListener(BtnRight_OnClick);
        btnBack.onClick.AddListener(BtnBack_OnClick);
        // Defending an async arena and Boss Invade only save a team and never start a fight, so
        // Save replaces Start. Only the visible button gets a listener.
        if (mTeamEditBiz.mWinType == TeamEditType.DefendAsyncArena
            || mTeamEditBiz.mDungeonType.Value == EDungeonType.BossInvade)
        {
            this.btnStart.gameObject.SetActive(false);
            this.btnSave.gameObject.SetActive(true);
            btnSave.onClick.AddListener(BtnSave_OnClick);
        }
        else
        {
            this.btnStart.gameObject.SetActive(true);
            this.btnSave.gameObject.SetActive(false);
            btnStart.onClick.AddListener(BtnStart_OnClick);
        }

        // 测试按钮 - begin
        this.mBtnTest1.onClick.AddListener(BtnTest1_OnClick);
        this.mBtnTest2.onClick.AddListener(BtnTest2_OnClick);
        this.mBtnTest3.onClick.AddListener(BtnTest3_OnClick);

        // 测试按钮 - end
        txtPowerLimit.text = mTeamEditBiz.RequirePower.ToString();
        // A RequirePower of 0 hides the limit panel; with 0 the red/grey test below is false for
        // any power that is not negative.
        goPowerLimit.SetActive(mTeamEditBiz.RequirePower != 0);
        var gray = UGUITool.AddMissingComponent<ImageEffect>(btnStart);
        // Same test as OnTeamCombatPowerChange, repeated here so the first paint is right before
        // the power changes. Example: RequirePower 5000 and power 4200 turn the text red and grey
        // out Start. Greying changes only the look; the button still takes clicks.
        if (mTeamEditBiz.RequirePower > mTeamEditBiz.mMyTeamCombatPower.Value)
        {
            txtPowerLimit.color = Color.red;
            gray.BeginGray();
        }
        else
        {
            txtPowerLimit.color = Color.white;
            gray.EndGray();
        }
    }

    /// <summary>
    /// The three test handlers differ only in which NewUGCBattleManager flag they raise, and all of
    /// them launch a UGC battle with the current mode's attacker team.
    /// </summary>
    private void BtnTest1_OnClick()
    {
        NewUGCBattleManager.IsDoingTest1 = true;
        battleTeamBiz = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(Singleton<DungeonMgr>.Instance.EDungeonType, EDungeonTeamType.Attacker));
        this.StartAdventure(EDungeonType.UGCMode, SetUGCModeTeamBack);
    }

    private void BtnTest2_OnClick()
    {
        NewUGCBattleManager.IsDoingTest2 = true;
        battleTeamBiz = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(Singleton<DungeonMgr>.Instance.EDungeonType, EDungeonTeamType.Attacker));
        this.StartAdventure(EDungeonType.UGCMode, SetUGCModeTeamBack);
    }

    private void BtnTest3_OnClick()
    {
        NewUGCBattleManager.IsDoingTest3 = true;
        battleTeamBiz = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(Singleton<DungeonMgr>.Instance.EDungeonType, EDungeonTeamType.Attacker));
        this.StartAdventure(EDungeonType.UGCMode, SetUGCModeTeamBack);
    }

    /// <summary>
    /// Binds the window to its biz and must run before OnAfterOpen and InitWindowInfo, which both
    /// read mTeamEditBiz.
    /// </summary>
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // The cast gives null for any other biz type, and every later use of mTeamEditBiz then
        // throws, so this window must be opened with a TeamEditBiz.
        mTeamEditBiz = windowBiz as TeamEditBiz;
        subscribe.Add(mTeamEditBiz.mCurShowHeroClass.Subscribe(x => OnActorClassChange(x)));
        subscribe.Add(mTeamEditBiz.mMyTeamCombatPower.Subscribe(x => OnTeamCombatPowerChange(x)));

        // Opens the background window with the same biz; OnAfterClose closes it again.
        Singleton<UIWindowController>.Instance.OpenWindow(typeof(TeamEditBgWin).Name, mTeamEditBiz);

        // Unregistered in OnPreClose; while registered, a rebuilt session in async-arena mode
        // sends the player back to the arena.
        NetClient.LogicSession.Instance.RegSessionBuiltEvent(OnSessionRebulit);
        // Lets the biz take edits again; StartAdventure calls BlockOperation once a launch begins.
        mTeamEditBiz.AcceptOperation();
        InitWindowInfo();
    }

    /// <summary>
    /// Undoes OnAfterOpen and OnPreOpen: drops every click listener, puts the scene light back and
    /// stops listening for session rebuilds.
    /// </summary>
    protected override void OnPreClose()
    {
        base.OnPreClose();
        mBtnLock0.onClick.RemoveAllListeners();
        mBtnLock1.onClick.RemoveAllListeners();
        mBtnLock2.onClick.RemoveAllListeners();
        mBtnTest1.onClick.RemoveAllListeners();
        mBtnTest2.onClick.RemoveAllListeners();
        mBtnTest3.onClick.RemoveAllListeners();
        btnLift.onClick.RemoveAllListeners();
        btnRight.onClick.RemoveAllListeners();
        btnBack.onClick.RemoveAllListeners();
        btnStart.onClick.RemoveAllListeners();
        btnSave.onClick.RemoveAllListeners();

        if (Singleton<StageMgr>.Instance.Stage is MainStage)
        {
            MainStage stage = Singleton<StageMgr>.Instance.Stage as MainStage;
            if (stage.MasterLight != null)
            {
                stage.MasterLight.enabled = true;
                stage.UILight.enabled = false;
            }
        }

        NetClient.LogicSession.Instance.UnRegSessionBuiltEvent(OnSessionRebulit);
    }

    /// <summary>
    /// The background window opened in AddSubscribe is closed only after this window has fully
    /// closed.
    /// </summary>
    protected override void OnAfterClose()
    {
        base.OnAfterClose();

        Singleton<UIWindowController>.Instance.CloseWindow(typeof(TeamEditBgWin).Name, true);
    }

    #region 英雄详情

    GameObject heroInfoPrefab;
    /// <summary>
    /// Pool of hero-entry controllers. It only grows; entries past the current list length are
    /// hidden instead of destroyed.
    /// </summary>
    List<TeamChangeHeroInfo> heroInfoCtrlList = new List<TeamChangeHeroInfo>();

    /// <summary>
    /// Rebuilds the hero list for a class change. It reads mTeamEditBiz.mCurShowHeroList rather
    /// than the argument, so the biz must update that list before it publishes the new class. The
    /// argument only picks the icon and label.
    /// </summary>
    void OnActorClassChange(ActorClass actorClass)
    {
        List<HeroModule.BoHeroInList> heroList = mTeamEditBiz.mCurShowHeroList.Value;

        // Only the shortfall is instantiated. Example: with 5 pooled entries, a list of 7 creates
        // 2 new ones named with suffixes 5 and 6, and a later list of 3 shows entries 0 to 2 and
        // hides 3 and 4.
        int countBuy = heroList.Count - heroInfoCtrlList.Count;
        if (countBuy > 0)
        {
            if (heroInfoPrefab == null)
            {
                heroInfoPrefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_TeamChangeHeroInfo", false);
            }

            for (int i = 0; i < countBuy; i++)
            {
                GameObject heroInfo = GameObject.Instantiate(heroInfoPrefab) as GameObject;

                heroInfo.transform.SetParentEx(mGoHeroListRoot.transform, Vector3.zero, Quaternion.identity, Vector3.one);
                var heroInfoCtrl = heroInfo.GetComponent<TeamChangeHeroInfo>();
                heroInfo.name = StringUtil.StringBuild("Go_TeamChangeHeroInfo_", heroInfoCtrlList.Count);
                heroInfoCtrlList.Add(heroInfoCtrl);
            }
        }

        // Each visible entry is rebound to its hero every time, so a reused entry never keeps data
        // from the last class.
        for (int i = 0; i < heroInfoCtrlList.Count; i++)
        {
            if (i < heroList.Count)
            {
                heroInfoCtrlList[i].gameObject.SetActive(true);
                heroInfoCtrlList[i].InitCtrl(heroList[i], mTeamEditBiz);
            }
            else
            {
                heroInfoCtrlList[i].gameObject.SetActive(false);
            }
        }

        // The label switch has no default text, so a class other than these four keeps the
        // previous label.
        RefIcon.SetSprite(imgHeroType, mActorClassToImg[actorClass]);
        switch (actorClass)
        {
            case ActorClass.none:
                txtHeroType.text = GameMessage.GetLang("Class_All");
                break;
            case ActorClass.tank:
                txtHeroType.text = GameMessage.GetLang("Class_MT");
                break;
            case ActorClass.heals:
                txtHeroType.text = GameMessage.GetLang("Class_Support");
                break;
            case ActorClass.dps:
                txtHeroType.text = GameMessage.GetLang("Class_Dps");
                break;
            default:
                break;
        }

    }

    #endregion

    /// <summary>
    /// The three lock handlers differ only in which button hosts the effect and which lock overlay
    /// gets hidden.
    /// </summary>
    private void BtnLockOnClick0()
    {
        PlayLockEffect(mBtnLock0.gameObject, goLock0);
    }

    private void BtnLockOnClick1()
    {
        PlayLockEffect(mBtnLock1.gameObject, goLock1);
    }

    private void BtnLockOnClick2()
    {
        PlayLockEffect(mBtnLock2.gameObject, goLock2);
    }

    GameObject lockEffect;

    /// <summary>
    /// Plays the unlock effect on the clicked button and, after half a second, hides the lock
    /// overlay.
    /// </summary>
    void PlayLockEffect(GameObject _go, GameObject _lockgo)
    {
        curLock = _lockgo;
        lockEffect = Singleton<SFXPlay>.Instance.PlayUIEffect(_go, "E_WeaponEvolution_2_1", 1, true, WindowType.Flag);
        // Invoke finds HideEffect by its name as a string, so renaming that method silently stops
        // the overlay from hiding.
        Invoke("HideEffect", 0.5f);
    }

    /// <summary>
    /// Stops the effect if one was returned, then hides the overlay stored in curLock.
    /// </summary>
    void HideEffect()
    {
        if (lockEffect != null)
        {
            Singleton<SFXPlay>.Instance.StopSfx(lockEffect);
        }

        curLock.SetActive(false);
    }

    /// <summary>
    /// Steps back one class and wraps. Example: from none at index 0 the index becomes -1, then 3,
    /// which gives heals.
    /// </summary>
    private void BtnLeft_OnClick()
    {
        var toIndex = mActorClassList.IndexOf(mTeamEditBiz.mCurShowHeroClass.Value) - 1;
        if (toIndex < 0)
        {
            toIndex += 4;
        }
        // The hard-coded 4 matches the list's four entries; if the list length changes, the wrap
        // above must change with it.
        var toActorClass = mActorClassList[toIndex % mActorClassList.Count];
        mTeamEditBiz.SetCurHeroClass(toActorClass);
    }

    /// <summary>
    /// Steps forward and wraps with modulo. Example: from heals at index 3, 4 % 4 gives 0, which is
    /// none.
    /// </summary>
    private void BtnRight_OnClick()
    {
        var toIndex = mActorClassList.IndexOf(mTeamEditBiz.mCurShowHeroClass.Value) + 1;
        var toActorClass = mActorClassList[toIndex % mActorClassList.Count];
        mTeamEditBiz.SetCurHeroClass(toActorClass);
    }

    /// <summary>
    /// Leaves the screen. The mode decides which window opens next and whether this window closes
    /// itself here or leaves that to another flow.
    /// </summary>
    private void BtnBack_OnClick()
    {
        // Ignored while a launch is in flight, so the team is not restored under a pending
        // request.
        if (isStar)
        {
            return;
        }

        // The window stays open at this point in the two async-arena modes and in Duelist. In the
        // arena modes, requesting the opponent list moves the player on. In Duelist, the duelist
        // main window gets a close action to run.
        if (mTeamEditBiz.mWinType != TeamEditType.AsyncArena
            && mTeamEditBiz.mWinType != TeamEditType.DefendAsyncArena
            && mTeamEditBiz.mWinType != TeamEditType.Duelist)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(typeof(TeamEditWin).Name);
        }
        if (mTeamEditBiz.mWinType == TeamEditType.Dungeon)
        {
            Singleton<UIWindowController>.Instance.OpenWindow(typeof(MainWin).Name);
            Singleton<UIWindowController>.Instance.OpenWindow(typeof(ChapterMapWin).Name);
            Singleton<UIWindowController>.Instance.OpenWindow(typeof(StageInfoWin).Name);
        }
        else if (mTeamEditBiz.mWinType == TeamEditType.AsyncArena)
        {
            IAsyncArenaData asyncArenaData = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncArenaData>();
            asyncArenaData.RequestOpponentList();
        }
        else if (mTeamEditBiz.mWinType == TeamEditType.Duelist)
        {
            // The close action is built once and kept in a static field, so every duelist back
            // press passes the same delegate.
            if (TeamEditBackAction == null)
            {
                TeamEditBackAction = () => { Singleton<UIWindowController>.Instance.CloseWindow(typeof(TeamEditWin).Name); };
            }
            DuelistMainBiz.OpenDuelistMainWin(TeamEditBackAction);
        }
        else if (mTeamEditBiz.mWinType == TeamEditType.SynPVE)
        {
            Singleton<UIWindowController>.Instance.OpenWindow(typeof(MainWin).Name);
            Singleton<UIWindowController>.Instance.OpenWindow(typeof(ResourceWin).Name);
        }
        else if (mTeamEditBiz.mWinType == TeamEditType.UGCMode)
        {
            if (Singleton<StageMgr>.Instance.Stage is NewUGCDungeonStage)
            {
                Singleton<UIWindowController>.Instance.OpenWindow(typeof(UGCViewOpponentWin).Name, Singleton<UGCCastleEditMgr>.Instance.UgcBiz);
                Singleton<UIWindowController>.Instance.CloseWindow(typeof(TeamEditWin).Name);
            }
            else if (Singleton<StageMgr>.Instance.Stage is MainStage)
            {
                Singleton<UIWindowController>.Instance.CloseWindow(typeof(TeamEditWin).Name);
                Singleton<UIWindowController>.Instance.OpenWindow(typeof(MainWin).Name);
            }
        }
        else if (mTeamEditBiz.mWinType == TeamEditType.Tower)
        {
            // Reuses the tower window only when WindowNames holds the tower name and the
            // controller reports it open; otherwise a new tower window opens with a fresh
            // TowerBiz.
            UIBaseWindow window = null;
            int i = 0;
            for (i = 0; i < WindowNames.Count; i++)
            {
                if (WindowNames[i] == (TowerWin.towerWinName)
                    && Singleton<UIWindowController>.Instance.IsWindowOpened(TowerWin.towerWinName))
                {
                    window = Singleton<UIWindowController>.Instance.OpenWindowSync(TowerWin.towerWinName);
                }
            }
            if (window == null)
            {
                TowerBiz towerBiz = new TowerBiz();
                Singleton<UIWindowController>.Instance.OpenWindow(TowerWin.towerWinName, towerBiz);
            }
        }
        else if (mTeamEditBiz.mWinType == TeamEditType.DefendAsyncArena)
        {
            IAsyncArenaData asyncArenaData = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncArenaData>();
            asyncArenaData.RequestOpponentList();
        }
        else if (mTeamEditBiz.mWinType == TeamEditType.BossInvade)
        {
            BossInvadeModel BIModel = Singleton<PersistentMgr>.Instance.GetInterface<BossInvadeModel>();

            if (BIModel.isLeader)
            {
                BITeamLeaderBiz Leader = new BITeamLeaderBiz(BIModel);
                Singleton<UIWindowController>.Instance.OpenWindow(typeof(BossInvadePrepareWin).Name, Leader);
            }
            else
            {
                BITeammateBiz Teammate = new BITeammateBiz(BIModel);
                Singleton<UIWindowController>.Instance.OpenWindow(typeof(BossInvadePrepareWin).Name, Teammate);
            }
        }
        else if (mTeamEditBiz.mWinType == TeamEditType.Trial)
        {
            Singleton<UIWindowController>.Instance.OpenWindow(typeof(TrialsSelectionWin).Name);
            Singleton<UIWindowController>.Instance.OpenWindow(typeof(TrialsInfoWin).Name);
        }
        // Runs for every mode once the guard passes, putting the battle team back to its stored
        // original state so unsaved slot changes are dropped.
        mTeamEditBiz.mBattleTeamBiz.RestoreTeamFromOrigin();
    }

    /// <summary>
    /// Sets up the three slots, the title text for the mode, the Start/Save choice and the guide
    /// locks.
    /// </summary>
    private void InitWindowInfo()
    {
        // 英雄位置控件显示
        var heroOrderList = mTeamEditBiz.mHeroOrderList;
        // There are only three slot objects, so an order list longer than three would index past
        // mGoTeamHeroModels.
        for (int i = 0; i < heroOrderList.Count; i++)
        {
            mGoTeamHeroModels[i].GetComponent<TeamEditHeroModelCtrl>().InitCtrl(mTeamEditBiz, i);
        }
        goClassChange.SetActive(true);
        btnStart.gameObject.SetActive(true);
        txtName.gameObject.SetActive(true);
        switch (mTeamEditBiz.mWinType)
        {
            case TeamEditType.AsyncArena:
            case TeamEditType.Duelist:
            case TeamEditType.SynPVE:
            case TeamEditType.DefendAsyncArena:
                txtName.text = GameMessage.GetLang("ArenaName");
                break;
            case TeamEditType.Dungeon:
                txtName.text = GameMessage.GetLang(Singleton<StageInfoMgr>.Instance.chanllengeData.Value.name);
                break;
            case TeamEditType.Tower:
                txtName.text = GameMessage.GetLang("$Win_Main_09");
                break;
            case TeamEditType.Trial:
                txtName.text = GameMessage.GetLang("Trial");
                break;
            case TeamEditType.BossInvade:
                txtName.text = GameMessage.GetLang("$Win_BossInvadeInfo_04");
                break;
            default:
                txtName.text = GameMessage.GetLang("$Win_Main_09");
                break;
        }

        // Looks only at the dungeon type; OnAfterOpen sets the same two buttons and also shows
        // Save for DefendAsyncArena.
        if (mTeamEditBiz.mDungeonType.Value == EDungeonType.BossInvade)
        {
            this.btnSave.gameObject.SetActive(true);
            this.btnStart.gameObject.SetActive(false);
        }
        else
        {
            this.btnSave.gameObject.SetActive(false);
            this.btnStart.gameObject.SetActive(true);
        }

        // The first slot stays locked until its guide step is finished.
        goLock0.SetActive(!Singleton<GameGuideManager>.Instance.IsGuideStepFinished(GuideType.level_1_1));
        // Slots 1 and 2 lock only while their guide step is unfinished and the team is still too
        // small. Example: a team of 2 heroes hides lock 1 but keeps lock 2 if its step is
        // unfinished.
        goLock1.SetActive(!Singleton<GameGuideManager>.Instance.IsGuideStepFinished(GuideType.level_2_2) && mTeamEditBiz.mBattleTeamBiz.HeroList.Count <= 1);
        goLock2.SetActive(!Singleton<GameGuideManager>.Instance.IsGuideStepFinished(GuideType.level_6_1_2) && mTeamEditBiz.mBattleTeamBiz.HeroList.Count <= 2);
    }

    /// <summary>
    /// Called on every power change; the comparison reads the biz value rather than the argument,
    /// which is the same value only if the property is updated before it notifies.
    /// </summary>
    private void OnTeamCombatPowerChange(int power)
    {
        txtPower.text = power.ToString();
        var gray = UGUITool.AddMissingComponent<ImageEffect>(btnStart);
        if (mTeamEditBiz.RequirePower > mTeamEditBiz.mMyTeamCombatPower.Value)
        {
            txtPowerLimit.color = Color.red;
            gray.BeginGray();
        }
        else
        {
            txtPowerLimit.color = Color.white;
            gray.EndGray();
        }
    }

    //这个是界面上的按钮
    private void BtnStart_OnClick()
    {
        // Clears the first two test flags so a normal start does not run as a test; IsDoingTest3
        // is not touched here.
        NewUGCBattleManager.IsDoingTest1 = false;
        NewUGCBattleManager.IsDoingTest2 = false;
        // StartAdventure reads this field, so it must be loaded first. The team comes from
        // DungeonMgr's current type, not from the biz.
        battleTeamBiz = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(Singleton<DungeonMgr>.Instance.EDungeonType, EDungeonTeamType.Attacker));

        // Any dungeon type not listed here makes Start do nothing.
        switch (Singleton<DungeonMgr>.Instance.EDungeonType)
        {
            case EDungeonType.LevelChallenge:
                // If the stage cannot be entered, the launch is silently skipped.
                if (!Singleton<StageInfoMgr>.Instance.IsCanEnterStage())
                {
                    break;
                }
                this.StartAdventure(EDungeonType.LevelChallenge, SetLevelChallengeTeamCallBack);


                break;
            case EDungeonType.AsyncBattle:

                this.StartAdventure(EDungeonType.AsyncBattle, SetAsyncAttackTeamCallBack);

                IAyncArenaTeam asyncBattleTeam = Singleton<PersistentMgr>.Instance.GetInterface<IAyncArenaTeam>();
                asyncBattleTeam.SetCurTeamPower(this.mTeamEditBiz.mMyTeamCombatPower.Value);

                break;
            case EDungeonType.Duelist:
                this.StartAdventure(EDungeonType.Duelist, SetDueListTeamCallBack);
                break;
            case EDungeonType.UGCMode:
                UGCMapModel ugcModel = Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>();
                // Before the UGC guide is finished, the team is not sent: Start stops taking
                // clicks and the UGC callback runs directly with success.
                if (ugcModel.IsGuideFinished)
                {
                    StartAdventure(EDungeonType.UGCMode, SetUGCModeTeamBack);
                }
                else
                {
                    UGUITool.IgnoreRaycast(btnStart.gameObject);
                    SetUGCModeTeamBack(true);
                }
                break;
            case EDungeonType.Tower:
                // Tower is the only mode that blocks Start for low power; the greyed button alone
                // does not stop a click.
                if (this.mTeamEditBiz.RequirePower > this.mTeamEditBiz.mMyTeamCombatPower.Value)
                {
                    GameMessage.TipsMessage(GameMessage.GetLang("TowerPwoerLimit"), 200f, 1f);
                    return;
                }
                this.StartAdventure(EDungeonType.Tower, SetTowerTeamCallBack);
                break;
            case EDungeonType.Trial:
                this.StartAdventure(EDungeonType.Trial, SetTrailTeamCallBack);
                break;
        }
    }

    /// <summary>
    /// Saves a team without starting a fight: Boss Invade saves through the biz, and a defending
    /// arena saves the defender team.
    /// </summary>
    private void BtnSave_OnClick()
    {
        //保存队伍
        if (this.mTeamEditBiz.mDungeonType.Value == EDungeonType.BossInvade)

        {
            // Sets the level-challenge attacker team with no callback before the Boss Invade save.
            Singleton<BattleTeamMgr>.Instance.SetDungeonTeam(EDungeonType.LevelChallenge, EDungeonTeamType.Attacker, null);
            mTeamEditBiz.SaveBossInvadeBattleTeam(SaveBattleTeamCallBack);
        }
        else if (this.mTeamEditBiz.mWinType == TeamEditType.DefendAsyncArena)
        {
            // The defender team must have at least one hero before it is sent.
            this.battleTeamBiz = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(Singleton<DungeonMgr>.Instance.EDungeonType, EDungeonTeamType.Defender));
            if (this.battleTeamBiz.HeroList.Count <= 0)
            {
                GameMessage.TipsMessage(GameMessage.GetLang("PleaseSelectAHeroToCombat"), 200f, 1f);
                return;
            }
            Singleton<BattleTeamMgr>.Instance.SetDungeonTeam(this.mTeamEditBiz.mDungeonType.Value, EDungeonTeamType.Defender, SetAsyncBattleDefenseTeamCallBack);
        }
    }


    /// <summary>
    /// On success, returns to the Boss Invade prepare window with a leader or teammate biz,
    /// matching the back path for Boss Invade.
    /// </summary>
    void SaveBattleTeamCallBack(bool _isOk)
    {
        if (_isOk)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().FullName);
            BossInvadeModel BIModel = Singleton<PersistentMgr>.Instance.GetInterface<BossInvadeModel>();

            if (BIModel.isLeader)
            {
                BITeamLeaderBiz Leader = new BITeamLeaderBiz(BIModel);
                Singleton<UIWindowController>.Instance.OpenWindow(typeof(BossInvadePrepareWin).Name, Leader);
            }
            else
            {
                BITeammateBiz Teammate = new BITeammateBiz(BIModel);
                Singleton<UIWindowController>.Instance.OpenWindow(typeof(BossInvadePrepareWin).Name, Teammate);
            }
        }
        else
        {
            GameMessage.TipsMessage("Failed to save BattleTeam!", 200f, 1f);
        }
    }

    /// <summary>
    /// Common launch path. It rejects an empty team, asks for confirmation when the team is not
    /// full, then raises isStar, blocks clicks and edits, and sends the attacker team. UGC mode
    /// first sends the attack on the current opponent and sets the team in its completion callback.
    /// </summary>
    void StartAdventure(EDungeonType _type, Action<bool> _setTeamCallBack)
    {
        if (this.battleTeamBiz.HeroList.Count <= 0)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("PleaseSelectAHeroToCombat"), 200f, 1f);
            return;
        }

        // A team counts as full at the smaller of the slot limit and the number of owned heroes.
        // Example: with 3 slots and 2 owned heroes, a 2-hero team is full and skips the prompt,
        // while a 1-hero team gets it.
        if (this.battleTeamBiz.HeroList.Count < Mathf.Min(this.battleTeamBiz.MaxHeroCount, Singleton<BattleTeamMgr>.Instance.AllHeroList.Count))
        {
            string content = RefLanguage.GetLanguage("TeamNotFullTips").Content;
            string cancel = GameMessage.GetLang("Cancel");
            string confirm = GameMessage.GetLang("Confirm");
            // The empty action is created once and kept static; it is the box's other callback and
            // does not launch.
            if (ConfirmAction == null)
            {
                ConfirmAction = () => { };
            }
            // Only this lambda goes on to launch; isStar and the click block are set inside it, so
            // closing the box the other way leaves the window usable.
            GameMessage.ConfirmCancelBox(content, cancel, confirm, ConfirmAction, () =>
            {
                isStar = true;
                // Stops a second tap on Start from sending a second request.
                UGUITool.IgnoreRaycast(btnStart.gameObject);
                mTeamEditBiz.BlockOperation();
                if (_type == EDungeonType.UGCMode)
                {
                    IUGCMapInterface model = Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>();
                    UGCSceneOpponentInfo opponentInfo = model.GetCurUGCSceneOpponentInfo();
                    model.AttackOpponent(opponentInfo.mPosId, () =>
                    {
                        Singleton<BattleTeamMgr>.Instance.SetDungeonTeam(_type, EDungeonTeamType.Attacker, _setTeamCallBack);
                    });
                }
                else
                {
                    Singleton<BattleTeamMgr>.Instance.SetDungeonTeam(_type, EDungeonTeamType.Attacker, _setTeamCallBack);
                }
            }, string.Empty, false);

        }
        else
        {
            // Same launch steps as the confirmed branch above; both copies must be kept alike.
            isStar = true;
            UGUITool.IgnoreRaycast(btnStart.gameObject);
            mTeamEditBiz.BlockOperation();
            if (_type == EDungeonType.UGCMode)
            {
                UGCMapModel model = Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>();
                UGCSceneOpponentInfo opponentInfo = model.GetCurUGCSceneOpponentInfo();
                model.AttackOpponent(opponentInfo.mPosId, () =>
                {
                    Singleton<BattleTeamMgr>.Instance.SetDungeonTeam(_type, EDungeonTeamType.Attacker, _setTeamCallBack);
                });
            }
            else
            {
                Singleton<BattleTeamMgr>.Instance.SetDungeonTeam(_type, EDungeonTeamType.Attacker, _setTeamCallBack);
            }
        }

    }

    /// <summary>
    /// On success, asks StageInfoMgr to start the current stage with the saved attacker hero list.
    /// Only a failure clears isStar here.
    /// </summary>
    private void SetLevelChallengeTeamCallBack(bool _ok)
    {
        if (_ok)
        {
            List<int> Team = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(EDungeonType.LevelChallenge, EDungeonTeamType.Attacker)).HeroList;
            Singleton<StageInfoMgr>.Instance.SenPassFight(Singleton<StageInfoMgr>.Instance.StageID, Team);
        }
        else
        {
            // Re-enables Back after a failed set; the raycast block set on Start is not lifted in
            // this method.
            isStar = false;
        }
    }

    /// <summary>
    /// Unlike the level-challenge callback, this and the following mode callbacks clear isStar on
    /// success as well as on failure.
    /// </summary>
    private void SetAsyncBattleDefenseTeamCallBack(bool _ok)
    {
        if (_ok)
        {
            IAsyncArenaData asyncArenaData = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncArenaData>();
            asyncArenaData.RequestOpponentList();
        }
        isStar = false;
    }

    private void SetAsyncAttackTeamCallBack(bool _ok)
    {
        if (_ok)
        {
            IAsyncBattleHeroData battleData = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncBattleHeroData>();
            battleData.RequestChallengerInformation();
        }
        isStar = false;
    }

    /// <summary>
    /// Ignores the result and branches on the UGC stage mode: during a player battle it resumes the
    /// current fight and closes, otherwise it loads the UGC dungeon.
    /// </summary>
    private void SetUGCModeTeamBack(bool _ok)
    {
        // The cast with as gives null if the current dungeon stage is not a NewUGCDungeonStage,
        // and the call on it would then throw.
        if (NewUGCDungeonStage.Mode == NewUGCDungeonStage.EMode.PlayerBattle)
        {
            (Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NewUGCDungeonStage).ContinueFight();
            Singleton<UIWindowController>.Instance.CloseWindow(typeof(TeamEditWin).Name);
        }
        else
        {

            DungeonStage.LoadDungeon((int)EDungeonType.UGCMode);
        }
        isStar = false;
    }

    private void SetDueListTeamCallBack(bool _ok)
    {
        if (_ok)
        {
            IDuelistModel _model = Singleton<PersistentMgr>.Instance.GetInterface<IDuelistModel>();
            _model.JoinFightQueue();
        }
        isStar = false;
    }

    private void SetTowerTeamCallBack(bool _ok)
    {
        if (_ok)
        {
            ITowerModel _model = Singleton<PersistentMgr>.Instance.GetInterface<ITowerModel>();
            _model.TowerBeginFight((byte)TowerBiz.CurrentTowerId);
        }
        isStar = false;
    }

    private void SetTrailTeamCallBack(bool _ok)
    {
        if (_ok)
        {
            ITrialModel _model = Singleton<PersistentMgr>.Instance.GetInterface<ITrialModel>();
            _model.RequestTrialBeginFight();
        }
        isStar = false;
    }

    public static CatBizBase tempBiz;

    /// <summary>
    /// The team the next launch sends; set by the Start, test and defend-save handlers just before
    /// they use it.
    /// </summary>
    BattleTeamBiz battleTeamBiz = null;

    /// <summary>
    /// After a session rebuild in async-arena mode, closes this window and rebuilds the arena
    /// screen from scratch. Any other mode, or no biz yet, returns at once.
    /// </summary>
    private void OnSessionRebulit()
    {
        if (mTeamEditBiz == null || mTeamEditBiz.mWinType != TeamEditType.AsyncArena)
        {
            return;
        }

        Singleton<UIWindowController>.Instance.CloseWindow(typeof(TeamEditWin).Name);
        // The arena background opens only if it is not already open, so a rebuild does not stack a
        // second copy.
        if (!Singleton<UIWindowController>.Instance.IsWindowOpened(typeof(ArenaBgWin).Name))
        {
            Singleton<UIWindowController>.Instance.OpenWindow(typeof(ArenaBgWin).Name);
        }
        Singleton<DungeonMgr>.Instance.EDungeonType = EDungeonType.AsyncBattle;
        IAsyncArenaData asyncArenaData = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncArenaData>();
        ICurrencyData _currencyData = Singleton<CurrencyMgr>.Instance.Data;
        ICharacterCombatPower charData = Singleton<CharacterMgr>.Instance;
        AsyncArenaPvpBiz arenaPvpBiz = new AsyncArenaPvpBiz(asyncArenaData, _currencyData, charData);
        Singleton<UIWindowController>.Instance.OpenWindow(typeof(AsyncArenaWin).Name, arenaPvpBiz);
    }

    /// <summary>
    /// Static, so these delegates are shared by every instance of the window and outlive it.
    /// </summary>
    private static Action TeamEditBackAction;
    private static Action ConfirmAction;

    #region IEscapeClickHandler interface

    /// <summary>
    /// Escape acts as Back only while the window is fully open; returning true marks the key as
    /// handled, and false lets it pass on.
    /// </summary>
    public bool OnEscapeClick()
    {
        if (this.windowState == WindowState.Opened)
        {
            this.BtnBack_OnClick();
            return true;
        }
        return false;
    }

    #endregion
}
