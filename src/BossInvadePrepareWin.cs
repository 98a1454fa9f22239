/*
 * Runs the pre-fight lobby window for a boss raid team with three seats: the leader's at slot 0
 * and two teammates' at slots 1 and 2. AddSubscribe reads the window's biz object to set the role.
 * Every later read branches on isLeader to fetch the same data from either BITeamLeaderBiz or
 * BITeammateBiz, because only the matching one is assigned. InitWindowInfo fills the panels,
 * OnAfterOpen wires clicks and drag rotation and spawns the boss model on the shared exhibition
 * stage, and OnPreClose undoes those steps. Biz events carry a slot index and are routed to the
 * nested TeammatePanel for that seat, while Update refreshes RewardPanel and TimerPanel about once
 * a second.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
/// <summary>
/// 讨伐BOSS Prepare 界面
/// </summary>
public class BossInvadePrepareWin : UIBaseWindow, IEscapeClickHandler
{
    /// <summary>
    /// Accumulates frame time so the timer and reward countdown refresh about once a second.
    /// InitWindowInfo seeds it to 0.99 so the first refresh comes almost immediately after opening.
    /// </summary>
    private float intervalTimer;
    // BOSS
    private Text txtBossName;
    private Text txtBossLevel;
    private Text txtRewardTimes;
    // 按钮
    private Button btnBack;
    private Button btnFight;
    private Button btnReady;
    private Button btnCancelReady;
    private Button btnLuckyHero;
    private Button btnBuyRewardTimes;
    private Button btnBossAbandon;
    // image
    private Image bgImage;
    // Boss model
    private Transform platform;
    /// <summary>
    /// Boss model spawned by ShowBoss. This window owns it, and DestroyBoss destroys it on close.
    /// </summary>
    private Actor boss;
    /// <summary>
    /// Kept so OnPointerUp can replay the "Show" state after the player drags the model.
    /// </summary>
    private Animator heroAnimator;
    /// <summary>
    /// Found under the scene's HeroExhibition object. The boss is parented here, and a drag rotates
    /// it together with the platform.
    /// </summary>
    private Transform heroContainer;
    private Image heroShowImage;
    /// <summary>
    /// Reports pointer down, drag and up on the boss display image. Handlers are added in
    /// OnAfterOpen and removed with Del in OnPreClose.
    /// </summary>
    private CPDHandler cpdHandler;
    // 伙伴子界面
    private TeammatePanel leaderPanel;
    private TeammatePanel teammatePanel01;
    private TeammatePanel teammatePanel02;
    // 奖励子界面
    private RewardPanel rewardPanel;
    // 剩余时间子界面
    private TimerPanel timerPanel;
    // Biz
    private BITeamLeaderBiz teamLeaderBiz;
    /// <summary>
    /// Only one of this field and teamLeaderBiz is assigned, chosen in AddSubscribe. Every access
    /// is guarded by isLeader so the unassigned one is never read.
    /// </summary>
    private BITeammateBiz teammateBiz;
    // Flag
    private bool isLeader;
    /// <summary>
    /// Set on pointer down and cleared on pointer up. OnDrag ignores movement unless it is set.
    /// </summary>
    private bool isStartDrag;

    /// <summary>
    /// Only resolves controls by fixed child paths and binds the nested panel helpers to their
    /// subtrees. No biz data is read here, so all role-dependent display is left to InitWindowInfo.
    /// A renamed child in the prefab breaks the matching lookup.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        // Init image
        bgImage = UGUITool.GetChildControl<Image>(gameObject, "Image_BG");
        heroShowImage = UGUITool.GetChildControl<Image>(gameObject, "Go_BossInvadePrepare/Go_BossShow/Image_BG");
        // The drag handler lives on the boss display image itself, so that image must carry a
        // CPDHandler component.
        cpdHandler = heroShowImage.GetComponent<CPDHandler>();

        // Init button
        btnBack = UGUITool.GetChildControl<Button>(gameObject, "Go_BossInvadePrepare/Go_Back");
        btnFight = UGUITool.GetChildControl<Button>(gameObject, "Go_BossInvadePrepare/Btn_Start");
        btnReady = UGUITool.GetChildControl<Button>(gameObject, "Go_BossInvadePrepare/Btn_Ready");
        btnCancelReady = UGUITool.GetChildControl<Button>(gameObject, "Go_BossInvadePrepare/Btn_CancelReady");
        btnLuckyHero = UGUITool.GetChildControl<Button>(gameObject, "Go_BossInvadePrepare/Btn_LuckyHero");
        btnBuyRewardTimes = UGUITool.GetChildControl<Button>(gameObject, "Go_BossInvadePrepare/Go_KillTime/Btn_Add");
        btnBossAbandon = UGUITool.GetChildControl<Button>(gameObject, "Go_BossInvadePrepare/Btn_Abandon");

        // Init Boss
        txtBossName = UGUITool.GetChildControl<Text>(gameObject, "Go_BossInvadePrepare/Go_BossName/Txt_Name");
        txtBossLevel = UGUITool.GetChildControl<Text>(gameObject, "Go_BossInvadePrepare/Go_BossName/Txt_Level");
        txtRewardTimes = UGUITool.GetChildControl<Text>(gameObject, "Go_BossInvadePrepare/Go_KillTime/Txt_Time");

        // Init leaderPanel
        leaderPanel = new TeammatePanel();
        // Seat 0 always belongs to the leader; seats 1 and 2 match the indices that the biz events
        // and DisplayTeammateBasicInfo use.
        leaderPanel.BindController(transform.Find("Go_BossInvadePrepare/Go_TeamList/Go_TeamInfo0").gameObject);

        // Init mate1Panel
        teammatePanel01 = new TeammatePanel();
        teammatePanel01.BindController(transform.Find("Go_BossInvadePrepare/Go_TeamList/Go_TeamInfo1").gameObject);

        // Init mate2Panel
        teammatePanel02 = new TeammatePanel();
        teammatePanel02.BindController(transform.Find("Go_BossInvadePrepare/Go_TeamList/Go_TeamInfo2").gameObject);

        // Init rewardPanel
        rewardPanel = new RewardPanel();
        rewardPanel.BindController(transform.Find("Go_BossInvadePrepare/Go_RewardList").gameObject);

        // Init timerPanel
        timerPanel = new TimerPanel();
        timerPanel.BindController(transform.Find("Go_BossInvadePrepare/Go_Time").gameObject);
    }

    /// <summary>
    /// Prepares the shared 3D exhibition scene before the window shows. OnPreClose reverses each of
    /// these steps.
    /// </summary>
    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        Singleton<UIWindowController>.Instance.LoadHeroExhibition();
        // Moves the background out of this window onto the 3D root's normal canvas. Anchors of 0
        // and 1 then stretch it over that whole canvas. OnPreClose moves it back under this
        // window's transform.
        UGUITool.SetParentEx(SingletonMonoBehaviour<UIRootThreeD>.Instance.normalCanvas.transform, bgImage.transform);
        bgImage.rectTransform.anchorMin = Vector2.zero;
        bgImage.rectTransform.anchorMax = Vector2.one;
        CameraManager.HeroExhibitiomCamera.enabled = true;
    }

    /// <summary>
    /// The type test on windowBiz picks the role, so windowBiz must be one of the two biz types.
    /// InitWindowInfo runs before RegEvent, so the panels show the current team state before any
    /// change events are handled.
    /// </summary>
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // Create local biz
        if (windowBiz is BITeamLeaderBiz)
        {
            teamLeaderBiz = windowBiz as BITeamLeaderBiz;
            isLeader = true;
        }
        else if (windowBiz is BITeammateBiz)
        {
            teammateBiz = windowBiz as BITeammateBiz;
            isLeader = false;
        }

        // Init window information
        InitWindowInfo();
        // Register notification
        RegEvent();
    }

    /// <summary>
    /// Relies on the role fields set in AddSubscribe, both for the biz used to look up the boss
    /// actor and for which buttons respond.
    /// </summary>
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        // Register click event
        btnBack.onClick.AddListener(BtnBack_OnClick);
        btnFight.onClick.AddListener(BtnFight_OnClick);
        btnReady.onClick.AddListener(BtnSetReady_OnClick);
        btnCancelReady.onClick.AddListener(BtnCancelReady_OnClick);
        btnLuckyHero.onClick.AddListener(BtnLuckyHero_OnClick);
        btnBuyRewardTimes.onClick.AddListener(BtnBuyRewardTimes_OnClick);
        btnBossAbandon.onClick.AddListener(BtnBossAbandon_OnClick);
        leaderPanel.AddClickEventLisenter();
        teammatePanel01.AddClickEventLisenter();
        teammatePanel02.AddClickEventLisenter();
        rewardPanel.AddClickEventLisenter();

        cpdHandler.PointDownHandler.Add(OnPointerDown, false);
        cpdHandler.PointDragHandler.Add(OnDrag, false);
        cpdHandler.PointUpHandler.Add(OnPointerUp, false);
	
        // Looks up the actor to display from the boss id and level of whichever biz matches the
        // role.
        int actorId = (isLeader) ? BossInvadeModel.QueryBossActorId(teamLeaderBiz.BossId, teamLeaderBiz.BossLevel)
		      : BossInvadeModel.QueryBossActorId(teammateBiz.BossId, teammateBiz.BossLevel);

        ShowBoss(actorId);
    }

    /// <summary>
    /// Mirrors the open path in reverse order. It removes button listeners and pointer handlers,
    /// tears down the panels, unsubscribes from biz events, returns the background, hides the
    /// stage, turns off the exhibition camera and destroys the boss. The base call comes last, so
    /// every member is still in place while cleanup runs.
    /// </summary>
    protected override void OnPreClose()
    {
        btnBack.onClick.RemoveAllListeners();
        btnFight.onClick.RemoveAllListeners();
        btnReady.onClick.RemoveAllListeners();
        btnCancelReady.onClick.RemoveAllListeners();
        btnLuckyHero.onClick.RemoveAllListeners();
        btnBuyRewardTimes.onClick.RemoveAllListeners();
        btnBossAbandon.onClick.RemoveAllListeners();
        
        cpdHandler.PointDownHandler.Del(OnPointerDown);
        cpdHandler.PointDragHandler.Del(OnDrag);
        cpdHandler.PointUpHandler.Del(OnPointerUp);  
        
        leaderPanel.UnInit();
        teammatePanel01.UnInit();
        teammatePanel02.UnInit();
        rewardPanel.UnInit();
        UnRegEvent();
        
        UGUITool.SetParentEx(transform, bgImage.transform);
        platform.gameObject.SetActive(false);
        CameraManager.HeroExhibitiomCamera.enabled = false;

        DestroyBoss();
        base.OnPreClose();
    }

    /// <summary>
    /// Example trace: the timer starts at 0.99, and a 0.02 s frame brings it to 1.01. That exceeds
    /// 1.0, so it resets to 0 and refreshes the remaining time from the biz's SecondLeft plus the
    /// activity countdown. It then climbs from 0 and fires again after about one more second.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        if (intervalTimer < 1.0f)
        {
            intervalTimer += Time.deltaTime;
            if (intervalTimer > 1.0f)
            {
                intervalTimer = 0;
                timerPanel.DisplayTimeLeft((!isLeader) ? teammateBiz.SecondLeft : teamLeaderBiz.SecondLeft);
                rewardPanel.DisplayActivityCountDown();
            }
        }
	}

    #region Subfunction

    /// <summary>
    /// The leader subscribes to four events. A teammate subscribes to six, adding DestroyTeamEvent
    /// and KickTeammateEvent, which only the teammate path handles.
    /// </summary>
    private void RegEvent()
    {
        if (isLeader)
        {
            teamLeaderBiz.ChangeReadyEvent += OnChangeReady;
            teamLeaderBiz.ChangeHeroesEvent += OnChangeHeroes;
            teamLeaderBiz.JoinTeamEvent += OnJoinTeam;
            teamLeaderBiz.LeaveTeamEvent += OnLeaveTeam;
        }
        else
        {
            teammateBiz.DestroyTeamEvent += OnDestroyTeam;
            teammateBiz.ChangeReadyEvent += OnChangeReady;
            teammateBiz.ChangeHeroesEvent += OnChangeHeroes;
            teammateBiz.JoinTeamEvent += OnJoinTeam;
            teammateBiz.LeaveTeamEvent += OnLeaveTeam;
            teammateBiz.KickTeammateEvent += OnKickTeam;
        }
    }

    /// <summary>
    /// Must list the same handlers as RegEvent. A handler left subscribed keeps this window
    /// referenced by the biz and would run against a closed window. The biz's own UnRegNotify is
    /// called first.
    /// </summary>
    private void UnRegEvent()
    {
        if (isLeader)
        {
            teamLeaderBiz.UnRegNotify();
            teamLeaderBiz.ChangeHeroesEvent -= OnChangeHeroes;
            teamLeaderBiz.ChangeReadyEvent -= OnChangeReady;
            teamLeaderBiz.JoinTeamEvent -= OnJoinTeam;
            teamLeaderBiz.LeaveTeamEvent -= OnLeaveTeam;
        }
        else
        {
            teammateBiz.UnRegNotify();
            teammateBiz.DestroyTeamEvent -= OnDestroyTeam;
            teammateBiz.ChangeReadyEvent -= OnChangeReady;
            teammateBiz.ChangeHeroesEvent -= OnChangeHeroes;
            teammateBiz.JoinTeamEvent -= OnJoinTeam;
            teammateBiz.LeaveTeamEvent -= OnLeaveTeam;
            teammateBiz.KickTeammateEvent -= OnKickTeam;
        }
    }

    /// <summary>
    /// A full backpack blocks the fight and shows a tip instead. Only the leader can start the
    /// fight, and the fight button is shown only to the leader in InitWindowInfo.
    /// </summary>
    private void BtnFight_OnClick()
    {
        if (Singleton<ItemManager>.Instance.IsMoreThanItemStackCountLimit())
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"));
            return;
        }

        if (isLeader)
        {
            teamLeaderBiz.BeginFight(FightCallBack);
        }
    }

    /// <summary>
    /// Both roles get a confirmation box whose cancel action does nothing. On confirm, the leader
    /// destroys the whole team and a teammate only leaves it. Either success reaches
    /// ProcessQuitRoom through its callback.
    /// </summary>
    private void BtnBack_OnClick()
    {
        if (isLeader)
        {
            GameMessage.ConfirmCancelBox(GameMessage.GetLang("BossInvadeTeamDestroyActionWarning"),
                GameMessage.GetLang("Cancel"), GameMessage.GetLang("Confirm"),
                () => { return; },
                () => { teamLeaderBiz.DestroyTeam(TeamDestroyCallBack); });
        }
        else
        {
            GameMessage.ConfirmCancelBox(GameMessage.GetLang("BossInvadeLeaveTeamActionWarning"),
                GameMessage.GetLang("Cancel"), GameMessage.GetLang("Confirm"),
                () => { return; },
                () => { teammateBiz.LeaveTeam(LeaveTeamCallBack); });
        }
    }

    /// <summary>
    /// Only teammates have a ready state; the leader never sends this request.
    /// </summary>
    private void BtnSetReady_OnClick()
    {
        if (!isLeader)
        {
            teammateBiz.SetReady(OnSetReadyCallBack);
        }
    }

    /// <summary>
    /// The ready and cancel buttons swap only after the biz reports success, so a failed request
    /// leaves both buttons as they were.
    /// </summary>
    private void OnSetReadyCallBack(bool _isOk)
    {
        if (_isOk)
        {
            btnReady.gameObject.SetActive(false);
            btnCancelReady.gameObject.SetActive(true);
        }
    }

    private void BtnCancelReady_OnClick()
    {
        if (!isLeader)
        {
            teammateBiz.CancelReady(OnCancelReadyCallBack);
        }
    }

    private void OnCancelReadyCallBack(bool _isOk)
    {
        if (_isOk)
        {
            btnReady.gameObject.SetActive(true);
            btnCancelReady.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Wraps the role's lucky hero list in a new biz and opens the lucky hero window with it.
    /// </summary>
    private void BtnLuckyHero_OnClick()
    {
        List<BossInvadeLuckyHeroBiz.LuckyHeroInfo> heroList = null;
        if (!isLeader)
        {
           heroList = teammateBiz.QueryLuckyHeroInfoList();
        }
        else
        {
           heroList = teamLeaderBiz.QueryLuckyHeroInfoList();
        }

        BossInvadeLuckyHeroBiz luckyBiz = new BossInvadeLuckyHeroBiz(heroList);
        Singleton<UIWindowController>.Instance.OpenWindow("BossInvadeLuckyHeroWin", luckyBiz);
    }

    /// <summary>
    /// Remaining purchases are the purchasable count minus those already bought. For example, 3
    /// purchasable and 1 bought leaves 2, which is passed into the prompt text. At 0 or less, only
    /// a limit tip is shown.
    /// </summary>
    private void BtnBuyRewardTimes_OnClick()
    {
        int errorId = 0;
        int currentTimes = (!isLeader) ? teammateBiz.bossRewardBuyTimes : teamLeaderBiz.bossRewardBuyTimes;
        int totalTimes = (!isLeader) ? teammateBiz.bossRewardCanBuyTimes : teamLeaderBiz.bossRewardCanBuyTimes;
        int leftTimes = totalTimes - currentTimes;

        if (leftTimes > 0)
        {
            string lang = GameMessage.GetLang("BossBuyKillTimesTip", leftTimes);
            Action cancelAction = () => { return; };
            Action ConfirmAction = () =>
            {
                // bossinvade or bossinvadeteam buy reward times
                if (isLeader)
                    teamLeaderBiz.RequestBuyRewardTimes(BuyRewardTimesCallBack, out errorId);
                else
                    teammateBiz.RequestBuyRewardTimes(BuyRewardTimesCallBack, out errorId);
            };

            // One cost entry is built: type id 1 in the first list, and in the same position of
            // the second list the price chosen below.
            List<int> costTypeIdList = new List<int>() { 1 };
            List<int> costValueList = new List<int>() { 0 };
            // The price is indexed by the number of purchases already made, clamped to the last
            // entry. With a 3-entry cost list and 5 purchases, Min(2, 5) = 2 picks the final
            // price, so every purchase past the list's end repeats the last price.
            costValueList[0] = Singleton<GeneralDefine>.Instance.BossInvadeRewardBuyCostList[Mathf.Min(Singleton<GeneralDefine>.Instance.BossInvadeRewardBuyCostList.Count - 1, currentTimes)];
            GameMessage.CostConfirmCancelBox(lang, cancelAction, ConfirmAction, costTypeIdList, costValueList);
        }
        else
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BossBuyKillTimesLimitTip"));
        }
    }

    /// <summary>
    /// Only the leader can abandon. The team is destroyed first, and the abandon request follows in
    /// BossAbandonCallBack.
    /// </summary>
    private void BtnBossAbandon_OnClick()
    {
        if (isLeader)
        {
            GameMessage.ConfirmCancelBox(GameMessage.GetLang("BossAbandonAndDestroyTeamTip"), 
                GameMessage.GetLang("Cancel"), GameMessage.GetLang("Confirm"),
                () => { return; },
                () => { teamLeaderBiz.DestroyTeam(BossAbandonCallBack); });
        }
    }

    /// <summary>
    /// After a successful purchase, re-reads the counts so the "has/total" text, the extra reward
    /// area and the random reward button reflect the new totals.
    /// </summary>
    private void BuyRewardTimesCallBack(bool _ok)
    {
        if (_ok)
        {
            RefreshRewardTimes();
            DisplayRewards();
        }
    }

    private void FightCallBack(bool _isOk)
    {
        if (_isOk)
        {
        }
    }

    /// <summary>
    /// Success means the team no longer exists, so the leader leaves the lobby UI.
    /// </summary>
    private void TeamDestroyCallBack(bool _isOk)
    {
        if (_isOk)
        {
            ProcessQuitRoom();
        }
    }

    /// <summary>
    /// Runs only after the team was destroyed. It leaves the lobby first and then requests the boss
    /// abandon. The reply lambda touches only GameMessage, so it does not depend on this window
    /// still being open when the reply arrives.
    /// </summary>
    private void BossAbandonCallBack(bool _ok)
    {
        if (_ok && isLeader)
        {
            ProcessQuitRoom();
            teamLeaderBiz.RequestBossAbandon((bool _isOk) =>
            {
                if (_isOk)
                {
                    GameMessage.TipsMessage(GameMessage.GetLang("BossAbandonAndDestroyTeamSucceedTip"));
                }
            });
        }
    }

    /// <summary>
    /// Success means this player is out of the team, so the lobby UI is left.
    /// </summary>
    private void LeaveTeamCallBack(bool _isOk)
    {
        if (_isOk)
        {
            ProcessQuitRoom();
        }
    }

    /// <summary>
    /// Teammate-only handler for the leader destroying the team. Only the confirm action leaves the
    /// team; the cancel action is null.
    /// </summary>
    private void OnDestroyTeam()
    {
        GameMessage.ConfirmCancelBox(GameMessage.GetLang("BossInvadeTeamDestroyNotify"),
            GameMessage.GetLang("Cancel"), GameMessage.GetLang("Confirm"),
            null, () => { teammateBiz.LeaveTeam(LeaveTeamCallBack); });
    }

    /// <summary>
    /// Turns on the joined seat's panel, then fills its info and ready flag and re-reads the reward
    /// ratio after the membership change. The name for the join tip is set only for seats 1 and 2,
    /// so a join at seat 0 shows the message with an empty name. Indices outside 0 to 2 update no
    /// panel but still refresh the ratio and show the tip.
    /// </summary>
    private void OnJoinTeam(int _index)
    {
        // Display teammate
        switch (_index)
        {
            case 0:
                leaderPanel.SetOperative(true);
                break;
            case 1:
                teammatePanel01.SetOperative(true);
                break;
            case 2:
                teammatePanel02.SetOperative(true);
                break;
        }
        DisplayTeammateBasicInfo(_index);
        DisplayReadyState(_index);
        rewardPanel.DisplayRewardRatio();

        // Send information
        string name = string.Empty;
        switch (_index)
        {
            case 1:
                name = (isLeader) ? teamLeaderBiz.Teammate01.Name : teammateBiz.Teammate01.Name;
                break;
            case 2:
                name = (isLeader) ? teamLeaderBiz.Teammate02.Name : teammateBiz.Teammate02.Name;
                break;
        }
        GameMessage.TipsMessage(string.Format(GameMessage.GetLang("BossInvadeTeammateEnterTeam"), name));
    }

    /// <summary>
    /// SetOperative(false) hides the seat's content and shows its invite button. The old text stays
    /// in the hidden panel until the next join overwrites it.
    /// </summary>
    private void OnLeaveTeam(int _index)
    {
        // Reset team info panel
        ResetTeammatePanel(_index);
        rewardPanel.DisplayRewardRatio();
    }

    /// <summary>
    /// Ignores a kick at this player's own seat and leaves that panel unchanged. Any other seat is
    /// cleared and the reward ratio re-read, as in OnLeaveTeam.
    /// </summary>
    private void OnKickTeam(int _index)
    {
        if (_index != teammateBiz.myIndex)
        {
            ResetTeammatePanel(_index);
            rewardPanel.DisplayRewardRatio();
        }
    }

    /// <summary>
    /// Re-reads the ready flag of that seat from the biz rather than taking it from the event.
    /// </summary>
    private void OnChangeReady(int _index)
    {
        DisplayReadyState(_index);
    }

    /// <summary>
    /// Re-reads the seat's hero lineup from the biz and redraws its portraits and power.
    /// </summary>
    private void OnChangeHeroes(int _index)
    {
        DisplayBattleTeam(_index);
    }

    /// <summary>
    /// Maps seat index to the matching BITeammate in the role's biz and draws it on that seat's
    /// panel. Unknown indices draw nothing.
    /// </summary>
    private void DisplayTeammateBasicInfo(int _index)
    {
        BITeammate mate = default(BITeammate);
        // Selected teammate index
        switch (_index)
        {
            case 0:
                mate = (!isLeader) ? teammateBiz.TeamLeader : teamLeaderBiz.TeamLeader;
                leaderPanel.DisplayTeammateInfo(mate);
                break;
            case 1:
                mate = (!isLeader) ? teammateBiz.Teammate01 : teamLeaderBiz.Teammate01;
                teammatePanel01.DisplayTeammateInfo(mate);
                break;
            case 2:
                mate = (!isLeader) ? teammateBiz.Teammate02 : teamLeaderBiz.Teammate02;
                teammatePanel02.DisplayTeammateInfo(mate);
                break;
        }
    }

    /// <summary>
    /// Empties a seat by switching its panel to the invite state. Unknown indices change nothing.
    /// </summary>
    private void ResetTeammatePanel(int _index)
    {
        switch (_index)
        {
            case 0:
                leaderPanel.SetOperative(false);
                break;
            case 1:
                teammatePanel01.SetOperative(false);
                break;
            case 2:
                teammatePanel02.SetOperative(false);
                break;
        }
    }

    /// <summary>
    /// Like DisplayTeammateBasicInfo, but draws only the lineup and power from the BIBattleTeam
    /// properties.
    /// </summary>
    private void DisplayBattleTeam(int _index)
    {
        BIBattleTeam team = default(BIBattleTeam);
        // Selected teammate index
        switch (_index)
        {
            case 0:
                team = (!isLeader) ? teammateBiz.TeamLeaderHeroes : teamLeaderBiz.TeamLeaderHeroes;
                leaderPanel.DisplayBattleTeamInfo(team);
                break;
            case 1:
                team = (!isLeader) ? teammateBiz.TeammateHeroes01 : teamLeaderBiz.TeammateHeroes01;
                teammatePanel01.DisplayBattleTeamInfo(team);
                break;
            case 2:
                team = (!isLeader) ? teammateBiz.TeammateHeroes02 : teamLeaderBiz.TeammateHeroes02;
                teammatePanel02.DisplayBattleTeamInfo(team);
                break;
        }
    }

    /// <summary>
    /// The random reward button shows only while reward times remain. For example, 2 of 3 used
    /// shows it, and 3 of 3 hides it.
    /// </summary>
    private void DisplayRewards()
    {
        Reward[] rewardItems = (!isLeader) ? teammateBiz.Rewards.ToArray() : teamLeaderBiz.Rewards.ToArray();
        int hasRewardTimes = (!isLeader) ? teammateBiz.GetHasRewardTimes() : teamLeaderBiz.GetHasRewardTimes();
        int totalRewardTimes = (!isLeader) ? teammateBiz.GetTotalRewardTimes() : teamLeaderBiz.GetTotalRewardTimes();
        bool isRandomRewardActive = hasRewardTimes < totalRewardTimes;

        rewardPanel.DisplayBaseRewards(rewardItems);
        rewardPanel.DisplayRewardRatio();
        rewardPanel.SetRandomRewardActive(isRandomRewardActive);
    }

    /// <summary>
    /// Writes "has/total", for example "2/3". The extra award area shows while has is below total;
    /// otherwise the no-chance area replaces it.
    /// </summary>
    private void RefreshRewardTimes()
    {
        int totalRewardTimes = (!isLeader) ? teammateBiz.GetTotalRewardTimes() : teamLeaderBiz.GetTotalRewardTimes();
        int hasRewardTimes = (!isLeader) ? teammateBiz.GetHasRewardTimes() : teamLeaderBiz.GetHasRewardTimes();

        txtRewardTimes.text = hasRewardTimes.ToString() + "/" + totalRewardTimes;
        rewardPanel.SwitchExtraAward(hasRewardTimes < totalRewardTimes);
    }

    /// <summary>
    /// Each of the six assignments keeps the previous value unless its role and index both match.
    /// At most one of them reads from a biz, and only from the biz of the current role. For
    /// example, a teammate viewing seat 2 reads only teammateBiz.Teammate02.Ready. An index outside
    /// 0 to 2 leaves false and updates no panel.
    /// </summary>
    private void DisplayReadyState(int _index)
    {
        bool isReady = false;
        isReady = (isLeader && _index == 0) ? teamLeaderBiz.TeamLeader.Ready : isReady;
        isReady = (isLeader && _index == 1) ? teamLeaderBiz.Teammate01.Ready : isReady;
        isReady = (isLeader && _index == 2) ? teamLeaderBiz.Teammate02.Ready : isReady;
        isReady = (!isLeader && _index == 0) ? teammateBiz.TeamLeader.Ready : isReady;
        isReady = (!isLeader && _index == 1) ? teammateBiz.Teammate01.Ready : isReady;
        isReady = (!isLeader && _index == 2) ? teammateBiz.Teammate02.Ready : isReady;

        switch (_index)
        {
            case 0:
                leaderPanel.SetReadyInfoActive(isReady);
                break;
            case 1:
                teammatePanel01.SetReadyInfoActive(isReady);
                break;
            case 2:
                teammatePanel02.SetReadyInfoActive(isReady);
                break;
        }
    }

    /// <summary>
    /// Instantiates the actor's model at the origin and switches it to exhibition mode. It swaps in
    /// an animator controller from LocalAssetMgr, plays "Show" and parents the model under
    /// heroContainer. The uniform scale is HeroInfoWinActorScale × 0.025, so a scale value of 40
    /// gives 1.0. The boss name in InitWindowInfo comes from a separate lookup through RefbossRaid.
    /// </summary>
    private void ShowBoss(int _actorId)
    {
        RefActor actor = RefActor.GetRefData(_actorId);
        GameObject go = Singleton<LocalAssetMgr>.Instance.Load_Actor(actor.ModelId, false);
        GameObject heroGo = Instantiate(go, Vector3.zero, Quaternion.identity) as GameObject;
        if (heroGo != null)
        {
            boss = heroGo.GetComponent<Actor>();
            boss.Exhibition(true, actor, ActorMatType.InGame);
			boss.Animator.runtimeAnimatorController = Singleton<LocalAssetMgr>.Instance.ChangeAnimation(_actorId, boss.Animator, "NoneShow", "Victory_1");
            boss.gameObject.SetActive(true);
            heroAnimator = boss.Animator;
            heroAnimator.Play("Show");
            boss.transform.SetParentEx(heroContainer, Vector3.zero, Quaternion.identity, Vector3.one * (actor.HeroInfoWinActorScale * 0.025f));
        }
    }

    /// <summary>
    /// Asks SFXPlay to stop what it plays on the boss object before that object is destroyed. The
    /// reference is then cleared.
    /// </summary>
    private void DestroyBoss()
    {
        Singleton<SFXPlay>.Instance.Stop(boss.gameObject);
        Destroy(boss.gameObject);
        boss = null;
    }

    /// <summary>
    /// Arms rotation; only drags that begin on the boss display image rotate the model.
    /// </summary>
    private void OnPointerDown(PointerEventData eventData)
    {
        isStartDrag = true;
    }

    /// <summary>
    /// Replays "Show" after a drag, guarded because the animator exists only once ShowBoss has
    /// succeeded.
    /// </summary>
    private void OnPointerUp(PointerEventData eventData)
    {
        if (heroAnimator != null)
        {
            heroAnimator.Play("Show");
        }
        isStartDrag = false;
    }

    /// <summary>
    /// Rotates around Y by the negative horizontal pointer delta, so a 10-pixel drag to the right
    /// turns −10 degrees. The platform and the container turn together so the boss stays aligned
    /// with its stage.
    /// </summary>
    private void OnDrag(PointerEventData eventData)
    {
        if (isStartDrag)
        {
            platform.eulerAngles += new Vector3(0, -eventData.delta.x, 0);
            heroContainer.eulerAngles += new Vector3(0, -eventData.delta.x, 0);
        }
    }

    #endregion // Subfunction

    #region Initial

    /// <summary>
    /// Fills the whole window from the role's biz. The stage lookup runs only while platform is
    /// null, so the found transforms are reused on later opens. The fight and abandon buttons show
    /// only to the leader, and ready only to teammates. Cancel-ready always starts hidden.
    /// </summary>
    private void InitWindowInfo()
    {
        intervalTimer = 0.99f;

        if (platform == null)
        {
            GameObject heroExhibitionModel = GameObject.Find("HeroExhibition");
            platform = heroExhibitionModel.transform.Find("UI_Model_Stage");
            heroContainer = heroExhibitionModel.transform.Find("Hero_Position");
            platform.gameObject.SetActive(true);
        }

        btnFight.gameObject.SetActive(isLeader);
        btnReady.gameObject.SetActive(!isLeader);
        btnCancelReady.gameObject.SetActive(false);
        btnBossAbandon.gameObject.SetActive(isLeader);

        // The leader always sits at seat 0, while a teammate's seat comes from the biz. Each
        // panel's isSelf flag is therefore true for exactly the viewer's seat.
        int myIndex = (!isLeader) ? teammateBiz.myIndex : 0;
        // Display leaderPanel
        leaderPanel.Init((isLeader) ? teamLeaderBiz : (CatBizBase)teammateBiz, 0, isLeader, myIndex == 0);
        leaderPanel.SetOperative(true);
        leaderPanel.DisplayTeammateInfo((!isLeader) ? teammateBiz.TeamLeader : teamLeaderBiz.TeamLeader);

        // Display mate1Panel
        teammatePanel01.Init((isLeader) ? teamLeaderBiz : (CatBizBase)teammateBiz, 1, isLeader, myIndex == 1);
        // A PlayerId above 0 marks an occupied seat. Otherwise the panel shows the invite button
        // instead of member details. Seat 0 is always treated as occupied.
        teammatePanel01.SetOperative(((!isLeader) ? teammateBiz.Teammate01.PlayerId : teamLeaderBiz.Teammate01.PlayerId) > 0);
        teammatePanel01.DisplayTeammateInfo((!isLeader) ? teammateBiz.Teammate01 : teamLeaderBiz.Teammate01);

        // Display 2
        teammatePanel02.Init((isLeader) ? teamLeaderBiz : (CatBizBase)teammateBiz, 2, isLeader, myIndex == 2);
        teammatePanel02.SetOperative(((!isLeader) ? teammateBiz.Teammate02.PlayerId : teamLeaderBiz.Teammate02.PlayerId) > 0);
        teammatePanel02.DisplayTeammateInfo((!isLeader) ? teammateBiz.Teammate02 : teamLeaderBiz.Teammate02);

        // Init rewardPanel
        rewardPanel.Init((isLeader) ? teamLeaderBiz : (CatBizBase)teammateBiz, isLeader);

        // Display boss
        int bossId = (!isLeader) ? teammateBiz.BossId : teamLeaderBiz.BossId;
        int bossLevel = (!isLeader) ? teammateBiz.BossLevel : teamLeaderBiz.BossLevel;
        RefbossRaid bossInfo = RefbossRaid.GetRefData(bossId, bossLevel);
        RefActor actor = RefActor.GetRefData(bossInfo.actorId);
        txtBossName.text = GameMessage.GetLang(actor.Name);
        // The level text is the localized "LvKey" string followed by the number, for example that
        // prefix plus 12.
        txtBossLevel.text = GameMessage.GetLang("LvKey") + bossLevel;
        RefreshRewardTimes();
        DisplayRewards();
    }

    /// <summary>
    /// Where the player goes depends on the current scene. In the main city it closes this window
    /// and opens MainWin, plus ResourceWin or ChapterMapWin for those areas. In a dungeon it first
    /// clears the network battle when online. A guild dungeon closes this window and opens the
    /// guild scene window; other dungeons only send a QuitStage message. Any other scene is only
    /// logged.
    /// </summary>
    private void ProcessQuitRoom()
    {
        // PopUI in main city mode
        if (Singleton<StageMgr>.Instance.GameScene == GameStage.MainCity)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, true);
            Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
            if (MainStageAreaConverter.CurrentMainStageArea == MainStageAreaType.Bank)
            {
                Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin");
            }
            if (MainStageAreaConverter.CurrentMainStageArea == MainStageAreaType.ChapterMap)
            {
                // If current area is ChapterMap, open a ChapterMapWin as well
                Singleton<UIWindowController>.Instance.OpenWindow("ChapterMapWin");
            }
        }
        else if (Singleton<StageMgr>.Instance.GameScene == GameStage.Dungeon)
        {
            // Disconnet battle mgr connect
            if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Online)
            {
                Singleton<NetBattleMgr>.Instance.Clear();
            }

            // PopUI in guild mode
            if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Guild)
            {
                Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, true);
                Singleton<UIWindowController>.Instance.OpenWindow("GuildSceneWin");
            }

            // Send message to quit room
            else
            {
                MsgSender.SendMsg(SendType.QuitStage);
            }
        }
        else
        {
            CatDebugger.Log("未知情况！");
        }
    }

    #endregion // Initial

    /// <summary>
    /// Escape acts like the back button only while the window is fully opened, returning true to
    /// report the key as handled. In any other window state it returns false.
    /// </summary>
    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            BtnBack_OnClick();
            return true;
        }

        return false;
    }

    /// <summary>
    /// 队员操作面板
    /// </summary>
    public class TeammatePanel
    {
        // Parent
        private GameObject parent;

        // Left side panel
        private GameObject goContent;
        private GameObject goReadyStatus;
        private Text txtLevel;
        private Text txtName;
        private Text txtPower;
        /// <summary>
        /// Exactly three portrait slots, bound to Go_HeroInfo0 through Go_HeroInfo2.
        /// </summary>
        private TeammatePortrait[] heroPortraits;
        private Button btnInvite;
        private Button btnTeamEdit;
        private Button btnKick;
        private Image imgFriend;
        private Image imgUnFriend;
        private Image imgGuild;
        private Image imgUnGuild;
        private Text txtReady;
        /// <summary>
        /// Exactly one of txtReady and txtUnReady is visible after SetReadyInfoActive.
        /// </summary>
        private Text txtUnReady;

        // Index
        private int index;

        // Flag
        private bool isLeader;
        /// <summary>
        /// Here isLeader describes the viewing player, not this seat; seat 0 is the leader's.
        /// isSelf marks the seat that belongs to the viewer. Together they decide which buttons
        /// SetOperative shows.
        /// </summary>
        private bool isSelf;

        // Biz
        private BITeamLeaderBiz teamLeaderBiz;
        /// <summary>
        /// Only the biz matching isLeader is assigned in Init. The click handlers check isLeader
        /// before using it.
        /// </summary>
        private BITeammateBiz teammateBiz;

        /// <summary>
        /// Resolves this seat's controls under the given root. Portrait child names are built from
        /// the "Go_HeroInfo" prefix and the loop index.
        /// </summary>
        public void BindController(GameObject _parent)
        {
            // Save parent
            parent = _parent;

            // Left side panel
            goContent = parent.transform.Find("Go_TeamEdit").gameObject;
            imgFriend = UGUITool.GetChildControl<Image>(parent, "Go_TeamEdit/Go_Friend/Img_Friend");
            imgUnFriend = UGUITool.GetChildControl<Image>(parent, "Go_TeamEdit/Go_Friend/Img_Friend_Unactivated");
            imgGuild = UGUITool.GetChildControl<Image>(parent, "Go_TeamEdit/Go_Union/Img_Union");
            imgUnGuild = UGUITool.GetChildControl<Image>(parent, "Go_TeamEdit/Go_Union/Img_Union_Unactivated");
            goReadyStatus = goContent.transform.Find("Go_BtnList/Go_Status").gameObject;
            txtLevel = UGUITool.GetChildControl<Text>(goContent, "Go_PlayerName/Txt_Level");
            txtName = UGUITool.GetChildControl<Text>(goContent, "Go_PlayerName/Txt_Name");
            txtPower = UGUITool.GetChildControl<Text>(goContent, "Go_TeamPower/Txt_PowerNum");
            heroPortraits = new TeammatePortrait[3];
            for (int i = 0; i < heroPortraits.Length; i++)
            {
                heroPortraits[i] = new TeammatePortrait();
                heroPortraits[i].BindController(goContent.transform.Find(StringUtil.StringBuild("Go_HeroInfoList/Go_HeroInfo", i)).gameObject);
            }
            btnTeamEdit = UGUITool.GetChildControl<Button>(goContent, "Go_BtnList/Btn_TeamEdit");
            btnKick = UGUITool.GetChildControl<Button>(goContent, "Go_BtnList/Btn_ForceQuit");

            // Right side panel
            btnInvite = UGUITool.GetChildControl<Button>(parent, "Btn_Invite");

            // State panel
            txtReady = UGUITool.GetChildControl<Text>(goContent, "Go_BtnList/Go_Status/Txt_Status_Ready");
            txtUnReady = UGUITool.GetChildControl<Text>(goContent, "Go_BtnList/Go_Status/Txt_Status_NotReady");
        }

        /// <summary>
        /// The biz is cast to the concrete type chosen by _isLeader. A mismatched object throws
        /// InvalidCastException.
        /// </summary>
        public void Init(CatBizBase _biz, int _index, bool _isLeader, bool _isSelf)
        {
            // Save index
            index = _index;
            // Is current teammate is team leader?
            isLeader = _isLeader;
            isSelf = _isSelf;
            // Save biz
            if (isLeader)
            {
                teamLeaderBiz = (BITeamLeaderBiz)_biz;
            }
            else
            {
                teammateBiz = (BITeammateBiz)_biz;
            }
        }

        /// <summary>
        /// Pairs with UnInit, which removes the same three listeners.
        /// </summary>
        public void AddClickEventLisenter()
        {
            btnTeamEdit.onClick.AddListener(BtnRequestEditTeam_OnClick);
            btnKick.onClick.AddListener(BtnKickTeammate_OnClick);
            btnInvite.onClick.AddListener(BtnInvite_OnClick);
        }

        public void UnInit()
        {
            btnTeamEdit.onClick.RemoveAllListeners();
            btnKick.onClick.RemoveAllListeners();
            btnInvite.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// For an occupied seat, content shows and invite hides. Team edit shows only on the
        /// viewer's own seat, and kick only when the viewer is leader and the seat is someone
        /// else's. The status group shows only when a leader views another seat. The ready texts
        /// reset to not-ready for teammate viewers and to both hidden for the leader. For example,
        /// a leader viewing occupied seat 1 sees kick and status but not edit. An empty seat only
        /// swaps content for the invite button.
        /// </summary>
        public void SetOperative(bool _operative)
        {
            goContent.SetActive(_operative);
            btnInvite.gameObject.SetActive(!_operative);
            if (_operative)
            {
                btnTeamEdit.gameObject.SetActive(isSelf);
                btnKick.gameObject.SetActive(isLeader && !isSelf);
                if (isLeader && isSelf)
                {
                    goReadyStatus.SetActive(false);
                }
                else
                {
                    goReadyStatus.SetActive(isLeader);
                }
                txtReady.gameObject.SetActive(false);
                txtUnReady.gameObject.SetActive(!isLeader);
            }
        }

        /// <summary>
        /// Relation 1 or 3 lights the friend icon and 2 or 3 the guild icon, so 3 lights both. Any
        /// other value shows both unactivated icons, and the viewer's own seat hides all four. Own
        /// seat names and levels are drawn green.
        /// </summary>
        public void DisplayTeammateInfo(BITeammate _mateInfo)
        {
            // Level or Name color result by which one is self is, green means is current player, white means is not
            txtLevel.color = txtName.color = isSelf ? Constant.CatColorGreen : Constant.CatColorWhite;
            txtLevel.text = GameMessage.GetLang("LvKey") + _mateInfo.Level;
            txtName.text = _mateInfo.Name;
            imgFriend.gameObject.SetActive(!isSelf && (_mateInfo.Relation == 1 || _mateInfo.Relation == 3));
            imgGuild.gameObject.SetActive(!isSelf && (_mateInfo.Relation == 2 || _mateInfo.Relation == 3));
            imgUnFriend.gameObject.SetActive(!isSelf && _mateInfo.Relation != 1 && _mateInfo.Relation != 3);
            imgUnGuild.gameObject.SetActive(!isSelf && _mateInfo.Relation != 2 && _mateInfo.Relation != 3);

            // Builds a BIBattleTeam from the member's own fields, so portraits and power go
            // through the same path as hero change events.
            DisplayBattleTeamInfo(new BIBattleTeam(_mateInfo.PlayerId, _mateInfo.Power, _mateInfo.HeroList));
            SetReadyInfoActive(_mateInfo.Ready);
        }

        /// <summary>
        /// Fills at most three portraits in order, and the rank passed is always 0. A null or
        /// shorter hero list leaves the rest at defaults. For example, two heroes fill slots 0 and
        /// 1 and reset slot 2. Heroes beyond the third are not shown.
        /// </summary>
        public void DisplayBattleTeamInfo(BIBattleTeam _battleTeam)
        {
            txtPower.text = _battleTeam.Power.ToString();

            for (int i = 0; i < heroPortraits.Length; i++)
            {
                if (_battleTeam.Heros != null && i < _battleTeam.Heros.Count)
                {
                    heroPortraits[i].DisplayHeroInfo(_battleTeam.Heros[i].heroId, 0, _battleTeam.Heros[i].level, _battleTeam.Heros[i].starLevel);
                }
                else
                {
                    heroPortraits[i].DisplayDefautInfo();
                }
            }
        }

        public void SetReadyInfoActive(bool _isReady)
        {
            txtReady.gameObject.SetActive(_isReady);
            txtUnReady.gameObject.SetActive(!_isReady);
        }

        #region Subfunction

        /// <summary>
        /// Both roles may edit their own lineup, but the edit button is visible only on the
        /// viewer's seat.
        /// </summary>
        private void BtnRequestEditTeam_OnClick()
        {
            if (isLeader)
            {
                teamLeaderBiz.BeginEditTeam(OnRequestEditTeamCallBack);
            }
            else
            {
                teammateBiz.BeginEditTeam(OnRequestEditTeamCallBack);
            }
        }

        /// <summary>
        /// On success it closes the outer window by the literal "BossInvadePrepareWin". That string
        /// must match the outer class name, which ProcessQuitRoom uses through GetType().Name. It
        /// then sets the dungeon type before opening TeamEditWin with a BossInvade edit biz.
        /// </summary>
        private void OnRequestEditTeamCallBack(bool _ok)
        {
            if (_ok)
            {
                Singleton<UIWindowController>.Instance.CloseWindow("BossInvadePrepareWin", true);

                // Set dungeon type
                Singleton<DungeonMgr>.Instance.EDungeonType = EDungeonType.BossInvade;

                TeamEditBiz editTeamBiz = new TeamEditBiz(true, EDungeonType.BossInvade, EDungeonTeamType.Attacker, TeamEditType.BossInvade, 0);
                Singleton<UIWindowController>.Instance.OpenWindow("TeamEditWin", editTeamBiz);
            }
            else
            {
                GameMessage.TipsMessage("Failed to Request editTeam !");
            }
        }

        /// <summary>
        /// Only a leader can kick, and the request names this panel's seat index.
        /// </summary>
        private void BtnKickTeammate_OnClick()
        {
            if (isLeader)
            {
                teamLeaderBiz.KickTeammate(index, OnKickTeammateCallBack);
            }
        }

        private void OnKickTeammateCallBack(bool _ok)
        {
            if (_ok)
            {
            }
        }

        /// <summary>
        /// The invite button shows on empty seats, but only a leader's click requests the invitee
        /// list.
        /// </summary>
        private void BtnInvite_OnClick()
        {
            if (isLeader)
            {
                teamLeaderBiz.QueryInviteeList(QueryInviteCallBack);
            }
        }

        /// <summary>
        /// Opens the invite window only when the query succeeds, handing it the returned list.
        /// </summary>
        private void QueryInviteCallBack(bool _ok, List<BIInviteeData> _inviteeList)
        {
            if (_ok)
            {
                BossInvadeInviteBiz teamInviteBiz = new BossInvadeInviteBiz(_inviteeList);
                Singleton<UIWindowController>.Instance.OpenWindow("BossInvadeInviteWin", teamInviteBiz);
            }
        }

        #endregion // Subfunction

        /// <summary>
        /// Thin wrapper around the HeroPortraitCtrl on each portrait object.
        /// </summary>
        public class TeammatePortrait
        {
            // Parent
            private GameObject parent;

            // Controller
            private HeroPortraitCtrl heroProtrait;

            public void BindController(GameObject _parent)
            {
                parent = _parent;               
                heroProtrait = _parent.GetComponent<HeroPortraitCtrl>();
            }

            public void DisplayHeroInfo(int _id, int _rank, int _level, int _starLevel)
            {
                heroProtrait.SetContent(_id, _rank, _level, _starLevel);
            }

            /// <summary>
            /// All zeros draw the empty portrait for a seat with fewer heroes.
            /// </summary>
            public void DisplayDefautInfo()
            {
                heroProtrait.SetContent(0, 0, 0, 0);
            }
        }
    }

    /// <summary>
    /// 伤害奖励子界面
    /// </summary>
    public class RewardPanel
    {
        // Biz
        private BITeamLeaderBiz teamLeaderBiz;
        /// <summary>
        /// Only the biz matching isLeader is assigned in Init.
        /// </summary>
        private BITeammateBiz teammateBiz;

        /// <summary>
        /// Disposed through UGUITool in UnInit.
        /// </summary>
        private List<IDisposable> subscribe = new List<IDisposable>();

        // Parent
        private GameObject parent;

        // BaseReward
        private ItemSlotCtrl[] itemSlotSet;

        // ExtraRewards
        private GameObject goBaseAward;
        private GameObject goExtraAward;
        private GameObject goNoChance;
        private GameObject goToolTip;
        private ImageAction imageActionTooltip;
        private Image imgPlusSign;
        private Button btnRandomReward;
        private Text txtAwardRatio;
        /// <summary>
        /// True only while the extra reward tooltip is pressed. It gates the once-a-second
        /// countdown refresh from the window's Update.
        /// </summary>
        private bool showActivityCountDown = false;
        private Text txtActivityCountDown;
        private Text txtActivityComing;
        private Text txtActivityDuring;

        // isLeader
        private bool isLeader;

        /// <summary>
        /// Binds five base reward slots, Go_Reward0 through Go_Reward4, plus the extra reward and
        /// tooltip controls.
        /// </summary>
        public void BindController(GameObject _parent)
        {
            parent = _parent;
            goBaseAward = parent.transform.Find("Go_List/Go_BaseReward").gameObject;
            goExtraAward = parent.transform.Find("Go_ExtraReward").gameObject;
            goNoChance = parent.transform.Find("Go_NoChance").gameObject;
            goToolTip = parent.transform.Find("Go_ExtraReward/Go_Tooltip").gameObject;

            itemSlotSet = new ItemSlotCtrl[5];
            for (int i = 0; i < itemSlotSet.Length; i++)
            {
                itemSlotSet[i] = UGUITool.GetChildControl<ItemSlotCtrl>(parent, StringUtil.StringBuild("Go_List/Go_BaseReward/Go_Reward", i));
            }

            imgPlusSign = UGUITool.GetChildControl<Image>(parent, "Go_List/Img_");
            btnRandomReward = UGUITool.GetChildControl<Button>(parent, "Go_List/Btn_RandomReward");
            imageActionTooltip = UGUITool.GetChildControl<ImageAction>(parent, "Go_ExtraReward");
            txtAwardRatio = UGUITool.GetChildControl<Text>(parent, "Go_ExtraReward/Text_Num");
            txtActivityCountDown = UGUITool.GetChildControl<Text>(parent, "Go_ExtraReward/Go_Tooltip/Go_Achievement/Txt_CountDown");
            txtActivityComing = UGUITool.GetChildControl<Text>(parent, "Go_ExtraReward/Go_Tooltip/Go_Achievement/Txt_AchievementNotYet");
            txtActivityDuring = UGUITool.GetChildControl<Text>(parent, "Go_ExtraReward/Go_Tooltip/Go_Achievement/Txt_AchievementGoing");
        }

        /// <summary>
        /// Also hides the tooltip and stops the countdown, so each open starts with the tooltip
        /// closed.
        /// </summary>
        public void Init(CatBizBase _biz, bool _isLeader)
        {
            // Is current teammate is team leader?
            isLeader = _isLeader;
            // Save biz
            if (isLeader)
            {
                teamLeaderBiz = (BITeamLeaderBiz)_biz;
            }
            else
            {
                teammateBiz = (BITeammateBiz)_biz;
            }

            goToolTip.SetActive(false);
            showActivityCountDown = false;
        }

        /// <summary>
        /// Clears the subscription list and removes the press and click handlers that
        /// AddClickEventLisenter added.
        /// </summary>
        public void UnInit()
        {
            UGUITool.DisposeSubscribeList(subscribe);
            RemoveClickEventLisenter();
        }

        /// <summary>
        /// Exactly one of the extra award area and the no-chance area is visible.
        /// </summary>
        public void SwitchExtraAward(bool _active)
        {
            goExtraAward.SetActive(_active);
            goNoChance.SetActive(!_active);
        }

        public void AddClickEventLisenter()
        {
            // Passes DisplayExtraRewardDetail and HideExtraRewardDetail as the two press
            // callbacks. The tooltip and its countdown live only between those two calls.
            imageActionTooltip.SetPressEvent(0, DisplayExtraRewardDetail, HideExtraRewardDetail);
            btnRandomReward.onClick.AddListener(BtnRandomReward_OnClick);
        }

        private void RemoveClickEventLisenter()
        {
            imageActionTooltip.RemovePressEvent();
            btnRandomReward.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// Shows one slot per reward and hides the rest. For example, three rewards show slots 0 to
        /// 2 and hide 3 and 4. Rewards beyond the fifth are not shown.
        /// </summary>
        public void DisplayBaseRewards(Reward[] _rewards)
        {
            for (int i = 0; i < itemSlotSet.Length; i++)
            {
                if (i < _rewards.Length)
                {
                    itemSlotSet[i].gameObject.SetActive(true);
                    itemSlotSet[i].Init(_rewards[i], true, true, false);
                }
                else
                {
                    itemSlotSet[i].gameObject.SetActive(false);
                }
            }
        }

        public void SetRandomRewardActive(bool _active)
        {
            imgPlusSign.gameObject.SetActive(_active);
            btnRandomReward.gameObject.SetActive(_active);
        }

        /// <summary>
        /// The rate is shown as a rounded percentage: 1.25 becomes "125%" and 0.333 becomes "33%".
        /// </summary>
        public void DisplayRewardRatio()
        {
            float rewardValue = (!isLeader) ? teammateBiz.GetRewardRate() : teamLeaderBiz.GetRewardRate();
            txtAwardRatio.text = Mathf.RoundToInt(rewardValue * 100) + "%";
        }

        /// <summary>
        /// Runs only while the tooltip is open. During an activity it shows the countdown with the
        /// "during" text, using the activity's remaining seconds. Otherwise it shows the countdown
        /// with the "coming" text, counts down to the next activity and re-reads the reward ratio
        /// on each refresh.
        /// </summary>
        public void DisplayActivityCountDown()
        {
            if (showActivityCountDown)
            {
                bool isDuringActivity = (!isLeader) ? teammateBiz.IsDuringActivity() : teamLeaderBiz.IsDuringActivity();
                int countDown = 0;
                if (isDuringActivity)
                {
                    countDown = (!isLeader) ? teammateBiz.GetActivityRemainderSeconds() : teamLeaderBiz.GetActivityRemainderSeconds();
                }
                else
                {
                    countDown = (!isLeader) ? teammateBiz.GetNextActivityRemainderSeconds() : teamLeaderBiz.GetNextActivityRemainderSeconds();
                }

                if (isDuringActivity)
                {
                    txtActivityComing.gameObject.SetActive(false);
                    txtActivityCountDown.gameObject.SetActive(true);
                    txtActivityDuring.gameObject.SetActive(true);
                }
                else
                {
                    txtActivityComing.gameObject.SetActive(true);
                    txtActivityCountDown.gameObject.SetActive(true);
                    txtActivityDuring.gameObject.SetActive(false);

                    DisplayRewardRatio();
                }

                txtActivityCountDown.text = TimeUtil.ConvertSecondsToFormatStringHMS(countDown);
            }
        }

        /// <summary>
        /// Opens the random reward window for the team's current boss id and level.
        /// </summary>
        private void BtnRandomReward_OnClick()
        {
            int bossId = (!isLeader) ? teammateBiz.BossId : teamLeaderBiz.BossId;
            int bossLevel = (!isLeader) ? teammateBiz.BossLevel : teamLeaderBiz.BossLevel;
            BossRandomRewardBiz randomRewardBiz = new BossRandomRewardBiz(bossId, bossLevel);
            Singleton<UIWindowController>.Instance.OpenWindow("BossRandomRewardWin", randomRewardBiz);
        }

        /// <summary>
        /// Sets the flag before refreshing, so the countdown is filled immediately instead of
        /// waiting for the next Update tick.
        /// </summary>
        private void DisplayExtraRewardDetail()
        {
            showActivityCountDown = true;
            DisplayActivityCountDown();
            goToolTip.SetActive(true);
        }

        /// <summary>
        /// Clears the flag so Update stops refreshing the hidden tooltip.
        /// </summary>
        private void HideExtraRewardDetail()
        {
            showActivityCountDown = false;
            goToolTip.SetActive(false);
        }
    }

    /// <summary>
    /// 剩余时间子界面
    /// </summary>
    public class TimerPanel
    {
        // Parent
        private GameObject parent;

        /// <summary>
        /// Bound to the "Txt_Time" child in BindController.
        /// </summary>
        private Text txtTimeLeft;

        public void BindController(GameObject _parent)
        {
            // Save parent
            parent = _parent;

            // Init panel
            txtTimeLeft = UGUITool.GetChildControl<Text>(parent, "Txt_Time");
        }

        /// <summary>
        /// A negative count displays as zero time. The color test uses the raw value, so anything
        /// below 180 seconds is red: 179 turns red, and 180 stays white.
        /// </summary>
        public void DisplayTimeLeft(int _secondLeft)
        {
            // Update timeLeft
            txtTimeLeft.text = TimeUtil.ConvertSecondsToFormatStringHMS(Mathf.Clamp(_secondLeft, 0, int.MaxValue));

            // If timeLeft less than 3 minutes, change text color,
            // Else back to default
            if (_secondLeft < 180)
            {
                txtTimeLeft.color = Constant.CatColorRed;
            }
            else
            {
                txtTimeLeft.color = Constant.CatColorWhite;
            }
        }

        public void ShowWarning()
        {
        }
    }
}
