/*
 * Drives the boss invasion info window: the boss list, the selected boss's model and base rewards,
 * summon cost and state, kill count, and a daily event countdown. OnInitGUI resolves the child
 * controls once. OnPreOpen, OnAfterOpen and OnPreClose attach and detach the background, the 3D
 * stage, the model-event hook and the button listeners. AddSubscribe binds the reactive BossIndex
 * to OnBossIndexChange, and every other refresh path goes through that index. Server replies
 * return through callbacks that update the shared biz data and then redraw the list, buttons and
 * reward slots. The countdown is seeded from a server time reply, ticked down in Update, and
 * requested again once it reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using System.Collections.Generic;
using System;
using UniRx;
using NetClient;

/// <summary>
/// Besides the window lifecycle, it answers Escape through IEscapeClickHandler and is handed to the
/// scroll view so list items can call ChangeSelectedBoss.
/// </summary>
public class BossInvadeInfoWin : UIBaseWindow, IEscapeClickHandler
{
    // 操作区
    private Button Btn_Back = null;         // 返回
    private Button Btn_Rank = null;         // 排行榜
    private Button Btn_BossShop = null;     // BOSS商店
    private Image Image_BG = null;          // BG
    private CPDHandler cpdHandler = null;   // 旋转Boss
    /// <summary>
    /// Five base reward slots, filled as Go_Reward0 to Go_Reward4; a boss with more than five base
    /// rewards shows only the first five.
    /// </summary>
    private GameObject[] Go_RewardList = new GameObject[5];

    private Image Img_RedPoint = null;      // 结算红点

    // 召唤区
    private Button Btn_Summon = null;       // 召唤按钮
    private Image Img_Summon = null;        // 召唤按钮背景
    private Text Txt_Summon = null;         // 召唤文字 
    private Text Txt_Num_SummonCost = null; // 文字 - 召唤消耗数量
    private Image Img_SummonCostIcon = null;// 图标 - 召唤消耗数量

    // 奖励区
    private Button Btn_Help = null;         // 奖励说明Button

    // 倒计时
    private Text Txt_AchievementNotYet = null;  // 活动未开始中
    private Text Txt_AchievementGoing = null;   // 活动开始中
    private Text Txt_CountDown = null;          // 活动倒计时
    /// <summary>
    /// Seconds left until the next event boundary, set in OnRecv_GetServerTime and lowered by one
    /// each second in Update.
    /// </summary>
    private int serverTimeCountDown = 0;        // 倒计时参数
    /// <summary>
    /// Stays false until a server time reply arrives, so Update does nothing before a countdown
    /// value exists.
    /// </summary>
    private bool startCountDown = false;        // 启动倒计时

    // BossInfo
    private Text Txt_Times_Kill = null;         // 击杀次数
    private GameObject Go_BossBtn = null;       // Boss按钮的父节点
    private Button Btn_Abandon = null;          // Boss放弃按钮
    private Button Btn_Reduce = null;           // Boss降低难度
    private BossInvadeInfoScrollView BossInvadeInfoScrollView = null;

    private Button Btn_LuckyHero = null;        // 幸运英雄
    private Button Btn_Add = null;              // 增加击杀次数
    private Button Btn_RandomReward = null;     // 随机奖励

    private BossInvadeInfoBiz biz = null;       // 业务层
    /// <summary>
    /// Index into biz.biDataList; because it is reactive, each new value redraws the window through
    /// OnBossIndexChange.
    /// </summary>
    private ReactiveProperty<int> BossIndex = new ReactiveProperty<int>(0);     // 选中的 Index
    /// <summary>
    /// Plain boss id without the level, used for the summon and downgrade requests and compared
    /// with the model's own boss id.
    /// </summary>
    public ReactiveProperty<int> curBossId = new ReactiveProperty<int>(0);      // 选中的 BossId

    /// <summary>
    /// Only one boss model exists at a time: SetBossMob and OnPreClose destroy it before it is
    /// replaced or the window closes.
    /// </summary>
    private GameObject BossGo = null;           // boss实例
    private Animator Boss_Animator = null;      // 动画组件
    private Transform hero_position = null;     // 英雄老板的自旋轴
    private Transform panel = null;             // 英雄老板的自旋轴 -> Dome父控件
    /// <summary>
    /// True between pointer down and pointer up, so drag deltas rotate the stage only during a
    /// press that started on the boss area.
    /// </summary>
    private bool isStartDrag = false;           // 是否可以拖拽

    #region >>>>>>>>>>>>>>>>>>>>>>>>> UIBaseWindow

    /// <summary>
    /// Runs once, before any open, and only caches references; every path is relative to this
    /// window except the two GameObject.Find lookups of the shared HeroExhibition scene object.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        Btn_Back = UGUITool.GetChildControl<Button>(gameObject, "Go_BossAttackInfo/Go_Back");
        Btn_Rank = UGUITool.GetChildControl<Button>(gameObject, "Go_BossAttackInfo/Go_BtnList/Btn_Rank");
        Btn_BossShop = UGUITool.GetChildControl<Button>(gameObject, "Go_BossAttackInfo/Go_BtnList/Btn_BossShop");
        Image_BG = UGUITool.GetChildControl<Image>(gameObject, "Image_BG");
        cpdHandler = UGUITool.GetChildControl<CPDHandler>(gameObject, "Image_BG_Boss");

        Img_RedPoint = UGUITool.GetChildControl<Image>(Btn_Rank.gameObject, "Img_RedPoint");

        Btn_Summon = UGUITool.GetChildControl<Button>(gameObject, "Go_BossAttackInfo/Btn_Summon");
        Img_Summon = UGUITool.GetChildControl<Image>(gameObject, "Go_BossAttackInfo/Btn_Summon/Img_Btn");
        Txt_Summon = UGUITool.GetChildControl<Text>(gameObject, "Go_BossAttackInfo/Btn_Summon/Text");
        Txt_Num_SummonCost = UGUITool.GetChildControl<Text>(gameObject, "Go_BossAttackInfo/Btn_Summon/Go_Cost/Txt_Num");
        Img_SummonCostIcon = UGUITool.GetChildControl<Image>(gameObject, "Go_BossAttackInfo/Btn_Summon/Go_Cost/Img_Icon");

        Btn_Help = UGUITool.GetChildControl<Button>(gameObject, "Go_BossAttackInfo/Go_RewardList/Btn_Help");

        Txt_AchievementNotYet = UGUITool.GetChildControl<Text>(gameObject, "Go_BossAttackInfo/Go_Achievement/Txt_AchievementNotYet");
        Txt_AchievementGoing = UGUITool.GetChildControl<Text>(gameObject, "Go_BossAttackInfo/Go_Achievement/Txt_AchievementGoing");
        Txt_CountDown = UGUITool.GetChildControl<Text>(gameObject, "Go_BossAttackInfo/Go_Achievement/Txt_CountDown");

        Txt_Times_Kill = UGUITool.GetChildControl<Text>(gameObject, "Go_BossAttackInfo/Go_BossInfoList/Go_KillTime/Txt_Time");
        Go_BossBtn = transform.Find("Go_BossAttackInfo/Go_BossBtn").gameObject;
        Btn_Abandon = UGUITool.GetChildControl<Button>(Go_BossBtn, "Btn_Abandon");
        Btn_Reduce = UGUITool.GetChildControl<Button>(Go_BossBtn, "Btn_Reduce");

        Btn_LuckyHero = UGUITool.GetChildControl<Button>(gameObject, "Go_BossAttackInfo/Go_BtnList/Btn_LuckyHero");
        Btn_Add = UGUITool.GetChildControl<Button>(gameObject, "Go_BossAttackInfo/Go_BossInfoList/Go_KillTime/Btn_Add");
        Btn_RandomReward = UGUITool.GetChildControl<Button>(gameObject, "Go_BossAttackInfo/Go_RewardList/Go_List/Btn_RandomReward");

        // These two transforms lie outside the window hierarchy, so later code finds them again
        // whenever the cached value is null.
        hero_position = GameObject.Find("HeroExhibition/Hero_Position").transform;
        panel = GameObject.Find("HeroExhibition").transform.Find("UI_Model_Stage");

        // The slot names are index based, so the loop bound and the child names must match: five
        // slots means Go_Reward0 through Go_Reward4.
        for (int i = 0; i < Go_RewardList.Length; i++)
        {
            Go_RewardList[i] = transform.Find(string.Format("Go_BossAttackInfo/Go_RewardList/Go_List/Go_BaseReward/Go_Reward{0}", i)).gameObject;
        }

        BossInvadeInfoScrollView = UGUITool.GetChildControl<BossInvadeInfoScrollView>(gameObject, "Go_BossAttackInfo/Go_BossInfoList/Go_ScrollRect");
    }

    /// <summary>
    /// Starts at 1 so the first frame with a live countdown already passes the one-second threshold
    /// and shows the text at once.
    /// </summary>
    float timeCounter = 1f;
    /// <summary>
    /// Ticks the countdown once per accumulated second; when it reaches zero, it stops the
    /// countdown and asks the server for the time again, which restarts it with the next window.
    /// </summary>
    protected override void Update()
    {
        // 倒计时
        if (serverTimeCountDown > 0 && startCountDown)
        {
            // Real frame time is accumulated so the tick rate does not depend on frame rate.
            timeCounter += Time.deltaTime;
            if (timeCounter > 1f)
            {
                // Subtracting 1 instead of resetting to 0 keeps the leftover; with 1.02
                // accumulated, 0.02 carries into the next second.
                timeCounter--;
                // The text is set before the decrement, so a value of 5 shows 5 seconds and leaves
                // 4 for the next tick.
                Txt_CountDown.text = TimeUtil.ConvertSecondsToFormatStringHMS(serverTimeCountDown);
                serverTimeCountDown--;
            }
        }
        // The countdown is switched off before the request is sent, so the request goes out once
        // and not on every frame while the reply is pending.
        if (startCountDown && serverTimeCountDown <= 0)
        {
            startCountDown = false;
            ProtoSender.Send_GetServerTime(OnRecv_GetServerTime);
        }
    }

    /// <summary>
    /// Prepares the shared 3D scene and the window data before the window is shown; OnPreClose
    /// undoes every step.
    /// </summary>
    protected override void OnPreOpen()
    {
        base.OnPreOpen();

        // 将window放在normalCanvas的最下层
        UGUITool.SetParentEx(SingletonMonoBehaviour<UIRootThreeD>.Instance.normalCanvas.transform, Image_BG.transform);
        // Stretches the background to cover the whole canvas once it has been moved out of this
        // window.
        Image_BG.rectTransform.anchorMin = Vector2.zero;
        Image_BG.rectTransform.anchorMax = Vector2.one;
        CameraManager.HeroExhibitiomCamera.enabled = true;

        // The stage may be missing when the window initialised, so it is looked up again before it
        // is shown.
        if (panel == null)
        {
            panel = GameObject.Find("HeroExhibition").transform.Find("UI_Model_Stage");
        }
        panel.gameObject.SetActive(true);

        // The main and resource windows are closed here and reopened by Btn_Back_OnClick according
        // to the current stage area.
        Singleton<UIWindowController>.Instance.CloseWindow("MainWin", true);
        Singleton<UIWindowController>.Instance.CloseWindow("ResourceWin", true);

        // Sets the selection back to the first boss on every open; if the index was already 0, the
        // reactive property emits nothing here.
        BossIndex.Value = 0;

        BossInvadeModel biModel = Singleton<PersistentMgr>.Instance.GetInterface<BossInvadeModel>();
        // Must be removed again in OnPreClose, or the model would keep calling into a closed
        // window.
        biModel.GetScoreRewardsEvent += GetScoreRewardsCallBack;
        CheckRedPoint();

        // Starts the countdown; the reply sets which label is shown and how many seconds remain.
        ProtoSender.Send_GetServerTime(OnRecv_GetServerTime);
    }

    /// <summary>
    /// Listeners are added here and removed in OnPreClose, so each open adds exactly one handler
    /// per button.
    /// </summary>
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        Btn_Back.onClick.AddListener(Btn_Back_OnClick);
        Btn_Rank.onClick.AddListener(Btn_Rank_OnClick);
        Btn_Summon.onClick.AddListener(Btn_Summon_OnClick);
        Btn_BossShop.onClick.AddListener(Btn_BossShop_OnClick);
        Btn_Help.onClick.AddListener(Btn_Help_OnClick);

        // The pointer handlers of the boss area drive the drag rotation in the drag region below.
        cpdHandler.PointDownHandler.Add(OnPointerDown);
        cpdHandler.PointDragHandler.Add(OnDrag);
        cpdHandler.PointUpHandler.Add(OnPointerUp);

        Btn_Abandon.onClick.AddListener(Btn_Abandon_OnClick);
        Btn_Reduce.onClick.AddListener(Btn_Reduce_OnClick);
        Btn_LuckyHero.onClick.AddListener(Btn_LuckyHero_OnClick);
        Btn_Add.onClick.AddListener(Btn_Add_OnClick);
        Btn_RandomReward.onClick.AddListener(Btn_RandomReward_OnClick);
    }

    /// <summary>
    /// Clears all listeners, returns the background to this window, hides the 3D stage and destroys
    /// the boss model, leaving the shared scene as it was before OnPreOpen.
    /// </summary>
    protected override void OnPreClose()
    {
        base.OnPreClose();

        Btn_Back.onClick.RemoveAllListeners();
        Btn_Rank.onClick.RemoveAllListeners();
        Btn_Summon.onClick.RemoveAllListeners();
        Btn_BossShop.onClick.RemoveAllListeners();
        Btn_Help.onClick.RemoveAllListeners();

        cpdHandler.PointDownHandler.Del(OnPointerDown);
        cpdHandler.PointDragHandler.Del(OnDrag);
        cpdHandler.PointUpHandler.Del(OnPointerUp);

        Btn_Abandon.onClick.RemoveAllListeners();
        Btn_Reduce.onClick.RemoveAllListeners();
        Btn_LuckyHero.onClick.RemoveAllListeners();
        Btn_Add.onClick.RemoveAllListeners();
        Btn_RandomReward.onClick.RemoveAllListeners();

        // The background is reparented back under this window so it is not left on the shared
        // canvas.
        UGUITool.SetParentEx(gameObject.transform, Image_BG.transform);
        CameraManager.HeroExhibitiomCamera.enabled = false;
        panel.gameObject.SetActive(false);

        BossInvadeModel biModel = Singleton<PersistentMgr>.Instance.GetInterface<BossInvadeModel>();
        biModel.GetScoreRewardsEvent -= GetScoreRewardsCallBack;

        // The boss model was instantiated outside the window hierarchy, so it is destroyed
        // explicitly.
        if (BossGo != null)
        {
            UnityEngineExtends.Destroy(BossGo.gameObject);

            BossGo = null;
        }
    }

    /// <summary>
    /// Binds the window's data: the biz object holds the boss progress list and kill counts that
    /// every handler below reads and changes.
    /// </summary>
    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        // Every other method reads biz and assumes this cast gives a BossInvadeInfoBiz.
        biz = windowBiz as BossInvadeInfoBiz;
        BossInvadeInfoScrollView.RefreshContent(biz.biDataList, this);

        // A UniRx ReactiveProperty pushes its current value on subscribe, so OnBossIndexChange
        // runs at once for the current index and again whenever the index changes.
        subscribe.Add(BossIndex.Subscribe(x => OnBossIndexChange(x)));

        // Shown as kills done over kills allowed, for example "2/5".
        Txt_Times_Kill.text = string.Format("{0}/{1}", biz.BossKillTimes, biz.BossCanKillTimes);
    }

    #endregion

    #region >>>>>>>>>>>>>>>>>>>>>>>>> IEscapeClickHandler

    /// <summary>
    /// 响应ESC按键
    /// </summary>
    /// <returns>是否响应</returns>
    public bool OnEscapeClick()
    {
        // Escape is handled only while the window is fully opened; in any other state it returns
        // false so another handler can take it.
        if (windowState == WindowState.Opened)
        {
            Btn_Back_OnClick();

            return true;
        }

        return false;
    }

    #endregion

    // 响应 - 按钮_关闭
    private void Btn_Back_OnClick()
    {
        // Closes this window first, then reopens the windows that OnPreOpen closed, chosen by the
        // stage area the player came from.
        Singleton<UIWindowController>.Instance.CloseWindow("BossInvadeInfoWin", true);

        // For an area not listed here, only this window is closed and nothing else is reopened.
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

        // Sent after any branch so other windows can refresh their red-point markers.
        WinMsg.SendMsg(WinMsgType.GamePlayerIsRedPoint);
    }

    // 响应 - 按钮_排行榜
    private void Btn_Rank_OnClick()
    {
        // The ranking window opens only after the rank query succeeds, in QueryPowerrankCallBack.
        IGeneralRank rank = Singleton<PersistentMgr>.Instance.GetInterface<IGeneralRank>();
        rank.QueryBossRank(QueryPowerrankCallBack);
    }

    /// <summary>
    /// On success, builds the ranking biz from the player's own rank and score just fetched and
    /// opens the general ranking window in boss-rank mode; on failure it does nothing.
    /// </summary>
    private void QueryPowerrankCallBack(bool _isOk)
    {
        if (_isOk)
        {
            IGeneralRank rank = Singleton<PersistentMgr>.Instance.GetInterface<IGeneralRank>();
            IAsyncArenaData asyncArenaData = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncArenaData>();
            GeneralRankBiz generalRankBiz = new GeneralRankBiz(rank, asyncArenaData, rank.GetmyRank(), rank.GetmyScore(), GeneralRankType.BossRank);

            Singleton<UIWindowController>.Instance.OpenWindow("GeneralRankWin", generalRankBiz);
        }
    }

    // 响应 - 按钮_BOSS商店
    private void Btn_BossShop_OnClick()
    {
    }

    // 响应 - 按钮_召唤
    private void Btn_Summon_OnClick()
    {
        MainStage ms = Singleton<StageMgr>.Instance.Stage as MainStage;

        // Checks are done in order and each shows its own tip: a boss already exists, the selected
        // boss is inactive at level 0 or below, no kills remain, and then material cost.
        if (Singleton<BossInvadeMsgProcessor>.Instance.HasBossInavde)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BossExist"), 200f, 1f);

            return;
        }

        // The entry for the selected index supplies the level and id used by the checks below.
        BIProgress data = biz.biDataList[BossIndex.Value];
        if (data.BossLevel <= 0)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BossInvadeInactive"), 200f, 1f);

            return;
        }
        // Kills used at or above kills allowed blocks summoning, for example 5 of 5.
        if (biz.BossKillTimes >= biz.BossCanKillTimes)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BossInvadeNoChance"), 200f, 1f);

            return;
        }

        // 检测提升材料是否充足
        if (!CheckCanSunmmonBoss(biz.biDataList[BossIndex.Value].BossId * 100 + biz.biDataList[BossIndex.Value].BossLevel))
        {
            return;
        }

        // The request carries the plain boss id from curBossId; the id with the level added is
        // used only for the cost lookup.
        ProtoSender.Send_BossSummon(curBossId.Value, OnRecv_BossSummon);
    }

    // 响应 - 按钮_说明
    private void Btn_Help_OnClick()
    {
        // The rule window reads this static id when it opens, so it must be set before OpenWindow.
        GeneralRuleDescriptionWin.ruleId = 102;
        Singleton<UIWindowController>.Instance.OpenWindow("GeneralRuleDescriptionWin");
    }

    #region Boss Info 控制器

    // 响应 - 按钮_取消
    private void Btn_Abandon_OnClick()
    {
        // Only the confirm action leaves the fight; the cancel action is empty.
        GameMessage.ConfirmCancelBox(
            GameMessage.GetLang("BossAbandonTip"),
            GameMessage.GetLang("Cancel"),
            GameMessage.GetLang("Confirm"),
            () => { },
            () =>
            {
                // The result arrives in RequestLeaveBossFightCallBack.
                BossInvadeModel biModel = Singleton<PersistentMgr>.Instance.GetInterface<BossInvadeModel>();
                biModel.RequestLeaveBossFight(RequestLeaveBossFightCallBack);
            },
            string.Empty,
            false);
    }

    /// <summary>
    /// After a successful leave, redraws the list, swaps the boss action buttons back to the summon
    /// button and recolours that button.
    /// </summary>
    private void RequestLeaveBossFightCallBack(bool _isOk)
    {
        if (_isOk)
        {
            // The list is redrawn from biz data, so it shows the current local state.
            BossInvadeInfoScrollView.RefreshContent(biz.biDataList, this);

            Go_BossBtn.SetActive(false);
            Btn_Summon.gameObject.SetActive(true);
            // Same four conditions as OnBossIndexChange: a boss already exists, materials are
            // short, the boss is inactive, or no kills remain. Any one of them makes the button
            // gray.
            if (Singleton<BossInvadeMsgProcessor>.Instance.HasBossInavde
                || !IsCanSummonBoss(biz.biDataList[BossIndex.Value].BossId * 100 + biz.biDataList[BossIndex.Value].BossLevel)
                || biz.biDataList[BossIndex.Value].BossLevel <= 0
                || biz.BossKillTimes >= biz.BossCanKillTimes)
            {
                RefIcon.SetSprite(Img_Summon, "Btn_02_Gray_H");
                Txt_Summon.color = Color.gray;
            }
            else
            {
                RefIcon.SetSprite(Img_Summon, "Btn_02_blue_H");
                Txt_Summon.color = Color.white;
            }
        }
    }

    // 响应 - 按钮_降低难度
    private void Btn_Reduce_OnClick()
    {
        // Downgrade needs two limits: weekly chances left, and a current level above 1.
        BossInvadeModel biModel = Singleton<PersistentMgr>.Instance.GetInterface<BossInvadeModel>();
        // Remaining chances are the configured weekly count minus the downgrades used, for example
        // 3 - 3 = 0, which blocks the action.
        if (RefGeneral.GetIntValue("BossWeeklyReduceLevelChance", 0) - biModel.bossDowngradeTimes <= 0)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BossLevelReduceLimitTip"), 200f, 1f);

            return;
        }
        // Level 1 is the lowest that can be reached, so levels at or below 1 are refused.
        if (biz.biDataList[BossIndex.Value].BossLevel <= 1)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BossLevelReduceLevelLimitTip"), 200f, 1f);

            return;
        }

        // The prompt shows the same remaining count that was checked above.
        GameMessage.ConfirmCancelBox(
          GameMessage.GetLang("BossLevelReduceTip", RefGeneral.GetIntValue("BossWeeklyReduceLevelChance", 0) - biModel.bossDowngradeTimes),
          GameMessage.GetLang("Cancel"),
          GameMessage.GetLang("Confirm"),
          () => { },
          () =>
          {
              // The request uses curBossId and the result arrives in RequestBossDownGradeCallBack.
              biModel.RequestBossDownGrade(curBossId.Value, RequestBossDownGradeCallBack);
          },
          string.Empty,
          false);
    }

    /// <summary>
    /// On success, lowers the selected boss level by one in the local list and redraws the list and
    /// the base rewards for the new level. It does this without going through BossIndex, whose
    /// value is unchanged.
    /// </summary>
    private void RequestBossDownGradeCallBack(bool _isOk)
    {
        if (_isOk)
        {
            // The index is checked before the element is replaced.
            if (biz.biDataList.Count > BossIndex.Value)
            {
                // A new entry with the level lowered by one replaces the old one, for example
                // level 4 becomes 3, and the id and availability are kept.
                BIProgress data = new BIProgress();
                data.BossId = biz.biDataList[BossIndex.Value].BossId;
                data.BossLevel = biz.biDataList[BossIndex.Value].BossLevel - 1;
                data.Available = biz.biDataList[BossIndex.Value].Available;

                biz.biDataList[BossIndex.Value] = data;
            }
            // The reward slots are filled the same way as in OnBossIndexChange, but the summon
            // button and cost are not refreshed here.
            BossInvadeInfoScrollView.RefreshContent(biz.biDataList, this);

            BIProgress Info = biz.biDataList[BossIndex.Value];
            // The boss reference data is looked up by id and the new level.
            RefbossRaid boss = RefbossRaid.GetRefData(Info.BossId, biz.biDataList[BossIndex.Value].BossLevel);
            if (boss != null)
            {
                for (int i = 0; i < Go_RewardList.Length; i++)
                {
                    if (i < boss.baseReward.Count)
                    {
                        Go_RewardList[i].SetActive(true);
                        SetReward(Go_RewardList[i], boss.baseReward[i], boss.baseRewardNum[i]);
                    }
                    else
                    {
                        Go_RewardList[i].SetActive(false);
                    }
                }
            }
        }
    }

    // 响应 - 按钮_幸运英雄
    private void Btn_LuckyHero_OnClick()
    {
        // The lucky hero window gets its list from biz, wrapped in its own biz object.
        List<BossInvadeLuckyHeroBiz.LuckyHeroInfo> infoList = biz.QueryLuckyHeroInfoList();
        BossInvadeLuckyHeroBiz luckyBiz = new BossInvadeLuckyHeroBiz(infoList);

        Singleton<UIWindowController>.Instance.OpenWindow("BossInvadeLuckyHeroWin", luckyBiz);
    }

    // 响应 - 按钮_增加次数
    private void Btn_Add_OnClick()
    {
        BossInvadeModel biModel = Singleton<PersistentMgr>.Instance.GetInterface<BossInvadeModel>();
        // The cost list is semicolon separated and indexed by how many times kills have been
        // bought; purchases past the end reuse the last price. With "10;20;50", buy count 1 costs
        // 20 and buy count 5 costs 50.
        string[] ary = RefGeneral.GetStringValue("bossRewardTimesCost", string.Empty).Split(';');

        int costValue = 0;
        // Clamping to the last entry keeps the index inside the array whatever the buy count is.
        if (biModel.bossBuyTimes >= ary.Length)
        {
            costValue = int.Parse(ary[ary.Length - 1]);
        }
        else
        {
            costValue = int.Parse(ary[biModel.bossBuyTimes]);
        }

        // Without VIP data for the current level, nothing happens.
        RefVip refVip = RefVip.GetRefData(Singleton<CharacterMgr>.Instance.VipLevel.Value);
        if (refVip == null)
        {
            return;
        }

        // The VIP level caps the purchases; the dialog shows the cap minus the purchases made.
        if (biModel.bossBuyTimes >= refVip.bossPurchaseTimes)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BossBuyKillTimesLimitTip"), 200f, 1f);
        }
        else
        {
            // Item 1 is the cost currency here: its amount is checked against costValue, and a
            // shortfall opens the diamond purchase tip instead of sending the request.
            GameMessage.CostConfirmCancelBox(
                GameMessage.GetLang("BossBuyKillTimesTip", refVip.bossPurchaseTimes - biModel.bossBuyTimes),
                () => { },
                () =>
                {
                    // The balance is checked when the player confirms, not when the dialog opens.
                    if (costValue > Singleton<ItemManager>.Instance.GetItemNum(1))
                    {
                        Singleton<ItemManager>.Instance.PopupGoodPurchaseTip(ItemType.Diamond);
                    }
                    else
                    {
                        biModel.RequestBuyRewardTimes(RequestBuyRewardTimesCallBack);
                    }
                },
                new List<int>() { 1 },
                new List<int>() { costValue }
                );
        }
    }

    /// <summary>
    /// After a successful purchase, recomputes the allowed kills, then refreshes the counter, the
    /// cost display and the summon button colour.
    /// </summary>
    private void RequestBuyRewardTimesCallBack(bool _isOk)
    {
        if (_isOk)
        {
            BossInvadeModel biModel = Singleton<PersistentMgr>.Instance.GetInterface<BossInvadeModel>();
            // The allowed kills are rebuilt from the configured daily amount plus all purchases,
            // for example 3 + 2 = 5, instead of adding one to the old value.
            biz.BossCanKillTimes = RefGeneral.GetIntValue("BossDailyKillChance", 0) + biModel.bossBuyTimes;

            Txt_Times_Kill.text = string.Format("{0}/{1}", biz.BossKillTimes, biz.BossCanKillTimes);

            // Boss id times 100 plus level forms the reference key, for example id 12 at level 3
            // gives 1203.
            SetSummonBossCost(biz.biDataList[BossIndex.Value].BossId * 100 + biz.biDataList[BossIndex.Value].BossLevel);

            // Same four gray conditions as in RequestLeaveBossFightCallBack and OnBossIndexChange.
            if (Singleton<BossInvadeMsgProcessor>.Instance.HasBossInavde
                || !IsCanSummonBoss(biz.biDataList[BossIndex.Value].BossId * 100 + biz.biDataList[BossIndex.Value].BossLevel)
                || biz.biDataList[BossIndex.Value].BossLevel <= 0
                || biz.BossKillTimes >= biz.BossCanKillTimes)
            {
                RefIcon.SetSprite(Img_Summon, "Btn_02_Gray_H");
                Txt_Summon.color = Color.gray;
            }
            else
            {
                RefIcon.SetSprite(Img_Summon, "Btn_02_blue_H");
                Txt_Summon.color = Color.white;
            }
        }
    }

    // 响应 - 查看随机奖励
    private void Btn_RandomReward_OnClick()
    {
        // Passes the selected boss id and level to the random reward window.
        BIProgress Info = new BIProgress();
        Info = biz.biDataList[BossIndex.Value];

        BossRandomRewardBiz randomBiz = new BossRandomRewardBiz(Info.BossId, Info.BossLevel);

        Singleton<UIWindowController>.Instance.OpenWindow("BossRandomRewardWin", randomBiz);
    }

    #endregion

    #region >>>>>>>>>>>>>>>>>>>>>>>>> OnRecv

    // 成功召唤Boss
    private void OnRecv_BossSummon(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        // OpNg shows the boss-exists tip; OpOk opens the confirm window; any other code does
        // nothing.
        switch (_protoRecv.InCode)
        {
            case InCodes.OpNg:
                GameMessage.TipsMessage(GameMessage.GetLang("BossExist"), 200f, 1f);

                break;
            case InCodes.OpOk:
                // The confirm window gets two actions: one creates the team through the message
                // processor, the other closes the window and switches this window to its
                // active-boss state.
                BossInvadeConfirmBiz confirmBiz = new BossInvadeConfirmBiz(() =>
                {
                    Singleton<BossInvadeMsgProcessor>.Instance.CreateTeam();
                }, () =>
                {
                    // In the active-boss state the summon button is hidden and the abandon and
                    // reduce buttons are shown.
                    Singleton<UIWindowController>.Instance.CloseWindow("BossInvadeConfirmWin", true);

                    BossInvadeInfoScrollView.RefreshContent(biz.biDataList, this);

                    Go_BossBtn.SetActive(true);
                    Btn_Summon.gameObject.SetActive(false);

                    SetSummonBossCost(biz.biDataList[BossIndex.Value].BossId * 100 + biz.biDataList[BossIndex.Value].BossLevel);
                });

                Singleton<UIWindowController>.Instance.OpenWindow("BossInvadeConfirmWin", confirmBiz);

                break;
        }
    }

    // 收到刷新时间的协议
    private void OnRecv_GetServerTime(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        // Works out the current event phase and the seconds to its next boundary, then starts the
        // countdown; OpNg leaves the countdown stopped.
        switch (_protoRecv.InCode)
        {
            case InCodes.OpNg:
                break;
            case InCodes.GetServerTimeOk:
                // The reply gives hours, minutes and seconds, which are folded into seconds since
                // midnight, for example 10:30:15 gives 37815.
                GetServerTimeOk msg = new GetServerTimeOk();
                _protoRecv.UnPack<GetServerTimeOk>(msg);
                // 转换成秒为单位的时间戳
                int clientTime = msg._hour * 3600 + msg._minute * 60 + msg._second;

                // The config holds bracketed groups split by semicolons, with comma-separated
                // minute values; brackets are removed and each value times 60 gives seconds.
                string arg = RefGeneral.GetStringValue("BossRewardFixEventTime", String.Empty);
                string[] subStr = arg.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                // Exactly four boundaries are expected: two start-end pairs. More than four values
                // would overrun the array, and fewer leave zeros in it.
                int[] intAry = new int[4];
                int counter = 0;
                for (int i = 0; i < subStr.Length; i++)
                {
                    subStr[i] = subStr[i].Replace("[", String.Empty);
                    subStr[i] = subStr[i].Replace("]", String.Empty);
                    string[] tents = subStr[i].Split(new char[] { ',' });

                    for (int j = 0; j < tents.Length; j++)
                    {
                        // Minutes become seconds here, for example 600 becomes 36000.
                        intAry[counter] = int.Parse(tents[j]) * 60;
                        counter++;
                    }
                }

                // Before the first start the "not yet" label shows; inside either window the
                // "going" label shows; between or after the windows "not yet" shows. For example,
                // with starts and ends at 36000 and 39600 seconds, a time of 37815 is in the first
                // window with 1785 seconds left.
                if (clientTime < intAry[0])
                {
                    Txt_AchievementNotYet.gameObject.SetActive(true);
                    Txt_AchievementGoing.gameObject.SetActive(false);

                    serverTimeCountDown = intAry[0] - clientTime;
                }
                else if (clientTime >= intAry[0] && clientTime < intAry[1])
                {
                    Txt_AchievementNotYet.gameObject.SetActive(false);
                    Txt_AchievementGoing.gameObject.SetActive(true);

                    serverTimeCountDown = intAry[1] - clientTime;
                }
                else if (clientTime >= intAry[1] && clientTime < intAry[2])
                {
                    Txt_AchievementNotYet.gameObject.SetActive(true);
                    Txt_AchievementGoing.gameObject.SetActive(false);

                    serverTimeCountDown = intAry[2] - clientTime;
                }
                else if (clientTime >= intAry[2] && clientTime < intAry[3])
                {
                    Txt_AchievementNotYet.gameObject.SetActive(false);
                    Txt_AchievementGoing.gameObject.SetActive(true);

                    serverTimeCountDown = intAry[3] - clientTime;
                }
                else if (clientTime >= intAry[3])
                {
                    Txt_AchievementNotYet.gameObject.SetActive(true);
                    Txt_AchievementGoing.gameObject.SetActive(false);

                    // After the last boundary, the countdown runs to the first start of the next
                    // day, which is 86400 seconds later.
                    serverTimeCountDown = intAry[0] + 86400 - clientTime;
                }

                // Set for every branch, so Update starts ticking from the new value.
                startCountDown = true;
                break;
        }
    }

    #endregion

    // 刷新数据
    private void OnBossIndexChange(int _index)
    {
        // Redraws everything that depends on the selected boss: cost, current id, 3D model, the
        // button group and the base rewards. Indexes outside the list are ignored.
        if (biz.biDataList.Count > _index)
        {
            BIProgress Info = biz.biDataList[_index];
            // Looked up by id and level; a missing reference leaves the window unchanged.
            RefbossRaid boss = RefbossRaid.GetRefData(Info.BossId, biz.biDataList[_index].BossLevel);
            if (boss != null)
            {
                // boss.id is passed as the composite key that SetSummonBossCost and
                // IsCanSummonBoss expect.
                SetSummonBossCost(boss.id);
                curBossId.Value = biz.biDataList[_index].BossId;

                // Replaces the displayed model on every selection change.
                SetBossMob(boss.actorId);

                MainStage ms = Singleton<StageMgr>.Instance.Stage as MainStage;
                BossInvadeModel biModel = Singleton<PersistentMgr>.Instance.GetInterface<BossInvadeModel>();
                // If the player already owns an active fight with this boss, the abandon and
                // reduce buttons replace the summon button.
                if (biModel.ownBIData.BossId == curBossId.Value)
                {
                    Btn_Summon.gameObject.SetActive(false);
                    Go_BossBtn.SetActive(true);
                }
                else
                {
                    Go_BossBtn.SetActive(false);
                    Btn_Summon.gameObject.SetActive(true);
                    if (Singleton<BossInvadeMsgProcessor>.Instance.HasBossInavde
                        || !IsCanSummonBoss(boss.id)
                        || biz.biDataList[_index].BossLevel <= 0
                        || biz.BossKillTimes >= biz.BossCanKillTimes)
                    {
                        RefIcon.SetSprite(Img_Summon, "Btn_02_Gray_H");
                        Txt_Summon.color = Color.gray;
                    }
                    else
                    {
                        RefIcon.SetSprite(Img_Summon, "Btn_02_blue_H");
                        Txt_Summon.color = Color.white;
                    }
                }

                // Slots beyond the boss's base reward count are hidden; baseRewardNum is read with
                // the same index as baseReward.
                for (int i = 0; i < Go_RewardList.Length; i++)
                {
                    if (i < boss.baseReward.Count)
                    {
                        Go_RewardList[i].SetActive(true);
                        SetReward(Go_RewardList[i], boss.baseReward[i], boss.baseRewardNum[i]);
                    }
                    else
                    {
                        Go_RewardList[i].SetActive(false);
                    }
                }
            }
        }
    }

    // 刷新二级面板：奖励列表
    private void SetReward(GameObject _go, int _itemId, int quantity)
    {
        // Fills one reward slot from item reference data: quality background and frame, icon,
        // count, and a press-and-hold tooltip.
        Image ImgItemBg = UGUITool.GetChildControl<Image>(_go, "Img_ItemBg");
        Image ImgItemIcon = UGUITool.GetChildControl<Image>(_go, "Img_ItemIcon");
        Image ImgItemFrame = UGUITool.GetChildControl<Image>(_go, "Img_ItemFrame");
        Text TxtItemNum = UGUITool.GetChildControl<Text>(_go, "Txt_ItemNum");

        // The quality value picks the sprite names, for example quality 3 gives equipQualityBG_3
        // and equipQualityFrame_3.
        RefUniformItem refItem = RefUniformItem.GetRefdata(_itemId);
        RefIcon.SetSprite(ImgItemBg, string.Format("equipQualityBG_{0}", refItem.Quality));
        RefIcon.SetSprite(ImgItemFrame, string.Format("equipQualityFrame_{0}", refItem.Quality));
        RefIcon.SetSprite(ImgItemIcon, refItem.Icon);

        TxtItemNum.text = quantity.ToString();

        // AddMissingComponent reuses an existing handler, so calling this again on the same slot
        // sets the press event again instead of stacking components.
        ImageAction itemToolTips = UGUITool.AddMissingComponent<ImageAction>(ImgItemFrame.gameObject);
        itemToolTips.SetPressEvent(0f, () =>
          {
              GameMessage.OpenPressTips(_itemId);
          }, () =>
          {
              GameMessage.ClosePressTips();
          });
    }

    // 设置Boss
    private void SetBossMob(int _actorId)
    {
        // Destroys any earlier model, then loads, places and scales the model for the given actor
        // under the shared hero position.
        if (BossGo != null)
        {
            UnityEngineExtends.Destroy(BossGo.gameObject);

            BossGo = null;
        }

        RefActor refActor = RefActor.GetRefData(_actorId);

        // The loaded asset is used as a template; the shown model is the instance created from it.
        GameObject go = Singleton<LocalAssetMgr>.Instance.Load_Actor(refActor.ModelId, false);

        // Spawned at the world origin and then moved under hero_position below.
        BossGo = (GameObject.Instantiate(go, Vector3.zero, Quaternion.identity) as GameObject);
        if (BossGo != null)
        {
            Actor actor = BossGo.GetComponent<Actor>();
            Boss_Animator = BossGo.GetComponent<Animator>();
            actor.Exhibition(true, refActor, ActorMatType.InGame);
            // 设定Boss播胜利动作
            actor.Animator.runtimeAnimatorController = (RuntimeAnimatorController)Singleton<LocalAssetMgr>.Instance.ChangeAnimation(
                   _actorId,
                   actor.Animator,
                   "NoneShow",
                   "Victory_1");
            // The model is activated and told to play "Show"; pointer up plays the same state
            // again.
            BossGo.SetActive(true);
            actor.Animator.Play("Show");

            // Found again if the cached transform was lost, so the model always gets a parent.
            if (hero_position == null)
            {
                hero_position = GameObject.Find("HeroExhibition/Hero_Position").transform;
            }
            BossGo.transform.SetParent(hero_position);
            BossGo.transform.localPosition = Vector3.zero;
            // Scale is the actor's configured value times 0.025, for example 40 gives 1.0.
            BossGo.transform.localScale = Vector3.one * (refActor.HeroInfoWinActorScale * 0.025f);
        }
    }

    // 获得积分奖励回调
    private void GetScoreRewardsCallBack(bool _isOK, List<OtherItem2> _itemList, int _bossId)
    {
        // Only a successful reward claim updates the ranking red point; the item list and boss id
        // are not used.
        if (_isOK)
        {
            CheckRedPoint();
        }
    }

    // 更新红点
    private void CheckRedPoint()
    {
        BossInvadeModel biModel = Singleton<PersistentMgr>.Instance.GetInterface<BossInvadeModel>();
        // The red point is shown only while the model's rank award flag is above zero.
        Img_RedPoint.gameObject.SetActive(biModel.bossRankAwardFlag > 0);
    }

    #region 拖拽部分处理

    public void OnPointerDown(PointerEventData eventData)
    {
        // Drag rotation works only after this flag is set.
        isStartDrag = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // Releasing the pointer plays the "Show" state again on the boss model.
        if (Boss_Animator != null)
        {
            Boss_Animator.Play("Show");
        }
        isStartDrag = false;
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Horizontal drag rotates the stage and the model mount around the Y axis by the negative
        // of the pointer delta, so moving 15 pixels right turns both by -15 degrees.
        if (isStartDrag)
        {
            // Stage and model mount are turned by the same amount so they stay aligned.
            panel.eulerAngles += new Vector3(0, -eventData.delta.x, 0);

            if (hero_position == null)
            {
                hero_position = GameObject.Find("HeroExhibition/Hero_Position").transform;
            }
            hero_position.eulerAngles += new Vector3(0, -eventData.delta.x, 0);
        }
    }

    #endregion

    // 处理由界面切换boss
    public void ChangeSelectedBoss(BIProgress _data)
    {
        // Called by the list items; looks for the entry with the same boss id and selects its
        // index. An id not in the list changes nothing.
        for (int i = 0; i < biz.biDataList.Count; i++)
        {
            if (biz.biDataList[i].BossId == _data.BossId)
            {
                curBossId.Value = _data.BossId;
                BossIndex.Value = i;
                break;
            }
        }
    }

    #region 召唤相关

    // 设置召唤Boss的消耗
    private void SetSummonBossCost(int _bossId)
    {
        // An id of 0 on the result means no entry was found, and the cost display is left as it
        // is.
        RefbossRaid boss = RefbossRaid.GetRefData(_bossId);
        if (boss.id != 0)
        {
            RefUniformItem refItem = RefUniformItem.GetRefdata(boss.summonCostItem);
            if (refItem.ItemID != 0)
            {
                RefIcon.SetSprite(Img_SummonCostIcon, refItem.Icon);
            }

            Txt_Num_SummonCost.text = boss.summonCostItemNum.ToString();
            // The count text turns red when the player holds fewer items than the summon cost.
            if (Singleton<ItemManager>.Instance.GetItemNum(refItem.ItemID) >= boss.summonCostItemNum)
            {
                Txt_Num_SummonCost.color = Color.white;
            }
            else
            {
                Txt_Num_SummonCost.color = Color.red;
            }
        }
    }

    // 是否可以召唤Boss
    private bool IsCanSummonBoss(int _bossId)
    {
        // Returns false when the reference is missing or the held items are fewer than the cost;
        // it shows no tip, so it is used to colour the button.
        RefbossRaid boss = RefbossRaid.GetRefData(_bossId);
        if (boss.id != 0)
        {
            if (Singleton<ItemManager>.Instance.GetItemNum(boss.summonCostItem) >= boss.summonCostItemNum)
            {
                return true;
            }
        }

        return false;
    }

    // 检测是否可以召唤Boss
    private bool CheckCanSunmmonBoss(int _bossId)
    {
        // Like IsCanSummonBoss, but on failure it tells the player what is missing.
        RefbossRaid boss = RefbossRaid.GetRefData(_bossId);
        if (boss.id != 0 && Singleton<ItemManager>.Instance.GetItemNum(boss.summonCostItem) >= boss.summonCostItemNum)
        {
            return true;
        }

        // The failure tip depends on what the cost item is.
        RefUniformItem refItem = RefUniformItem.GetRefdata(boss.summonCostItem);

        // A diamond cost opens the diamond purchase prompt.
        if (refItem.ItemType == ItemType.Diamond)
        {
            Singleton<ItemManager>.Instance.PopupGoodPurchaseTip(ItemType.Diamond);
        }
        else
        {
            // Other materials come from another boss, named by SummonCostSource, and the tip names
            // that boss's actor so the player knows where to get the material.
            RefbossRaid materialBoss = RefbossRaid.GetRefData(boss.SummonCostSource);
            RefActor materialActor = RefActor.GetRefData(materialBoss.actorId);
            GameMessage.TipsMessage(GameMessage.GetLang("BossSummonLackOfMaterial",
                                    GameMessage.GetLang(materialActor.Name)),
                                    200f, 1f);
        }

        return false;
    }

    #endregion
}
