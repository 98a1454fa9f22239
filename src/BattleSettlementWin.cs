/*
 * Runs the victory/settlement screen shown after a dungeon stage ends. OnInitGUI caches the
 * controls and loads the hero-icon and item prefabs. OnPreOpen sets which parts show, based on
 * gameplay type and dungeon type. AddSubscribe binds the biz values and, outside online play,
 * builds the hero and reward icons, the star-condition texts and the experience-bar animation.
 * OnAfterOpen wires the buttons and picks a pending guide step; OnPreClose undoes it. Quit, next
 * and restart first check for a pending boss invasion and may route through a confirmation window
 * instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using NetClient;
public class BattleSettlementWin : UIBaseWindow
{
    private Button Btn_Quit;
    private Button Btn_DataStatistics;
    private Button Btn_Restart;
    private Button Btn_NextLevel;
    private GameObject Img_Info;
    private Text Txt_TeamLv;
    private Text Txt_EXP;
    private Text Txt_Glod;
    private Image Img_Coin;
    private Image Img_Star1;
    private Image Img_Star2;
    private Image Img_Star3;
    private GameObject GroupBox_Item;
    private GameObject GroupBox_Hero;
    private Text Txt_tip1;
    private Text Txt_tip2;
    private Text Txt_tip3;
    private Image Img_star_light1;
    private Image Img_star_light2;
    private Image Img_star_light3;
    private Slider Sli_TeamExp;
    private Image Img_LevelUP;
    private GameObject Go_Vic;
    private GameObject Go_Wings;
    private GameObject Go_Info;
    private ScrollRect ScrollRect_Item;

    /// <summary>
    /// Set in AddSubscribe by casting windowBiz with "as", so it is null when the window was opened
    /// with another biz type. It feeds both the subscriptions and Co_ShowTeamExpUp.
    /// </summary>
    private BattleSettlementWinbiz biz;
    /// <summary>
    /// Loaded once in OnInitGUI; SetHeroInfo clones it once per hero.
    /// </summary>
    private GameObject prafab_heroIcon;
    /// <summary>
    /// Shared template for both equipment and item rewards; every clone ends up under
    /// GroupBox_Item.
    /// </summary>
    private GameObject prafab_item;
    /// <summary>
    /// Guide step waiting to be opened. None means nothing is pending. OpFight resets it, so a
    /// chosen step opens at most once.
    /// </summary>
    GuideType curGuideType = GuideType.None;
    private GameObject Go_Time;
    private Text Txt_Time;
    public BattleSettlementWin()
    {

    }

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        // Some lookups are relative to this Img_Bg root and others to the window transform with
        // the full "Img_Bg/..." path. Both resolve under the same background.
        GameObject root = transform.Find("Img_Bg").gameObject;
        Btn_Quit = UGUITool.GetChildControl<Button>(root, "Go_Btn/Btn_Quit");
        Btn_DataStatistics = UGUITool.GetChildControl<Button>(root, "Btn_DataStatistics");
        Btn_Restart = UGUITool.GetChildControl<Button>(root, "Go_Btn/Btn_Restart");
        Btn_NextLevel = UGUITool.GetChildControl<Button>(root, "Go_Btn/Btn_NextLevel");

        Go_Vic = transform.Find("Img_Bg/Go_Vic").gameObject;
        Img_Star1 = UGUITool.GetChildControl<Image>(Go_Vic, "Img_Star1/Img_Star1");
        Img_Star2 = UGUITool.GetChildControl<Image>(Go_Vic, "Img_Star2/Img_Star2");
        Img_Star3 = UGUITool.GetChildControl<Image>(Go_Vic, "Img_Star3/Img_Star3");

        Img_Info = transform.Find("Img_Bg/Img_Info").gameObject;
        Txt_TeamLv = UGUITool.GetChildControl<Text>(Img_Info, "Txt_TeamLv");
        Txt_EXP = UGUITool.GetChildControl<Text>(Img_Info, "Txt_EXP");
        Txt_Glod = UGUITool.GetChildControl<Text>(Img_Info, "Txt_GLOD");
        Img_Coin = UGUITool.GetChildControl<Image>(Img_Info, "Img_Coin");

        // Reward icons are parented to this inner GroupBox_Item. The ScrollRect below sits on the
        // outer GroupBox_Item found from root.
        GroupBox_Item = transform.Find("Img_Bg/GroupBox_Item/GroupBox_Item").gameObject;
        GroupBox_Hero = transform.Find("Img_Bg/GroupBox_Hero").gameObject;

        Txt_tip1 = UGUITool.GetChildControl<Text>(root, "Go_Tips/Go_tip1/Txt_tip");
        Txt_tip2 = UGUITool.GetChildControl<Text>(root, "Go_Tips/Go_tip2/Txt_tip");
        Txt_tip3 = UGUITool.GetChildControl<Text>(root, "Go_Tips/Go_tip3/Txt_tip");

        Img_star_light1 = UGUITool.GetChildControl<Image>(root, "Go_Tips/Go_tip1/Img_star/Img_star_light");
        Img_star_light2 = UGUITool.GetChildControl<Image>(root, "Go_Tips/Go_tip2/Img_star/Img_star_light");
        Img_star_light3 = UGUITool.GetChildControl<Image>(root, "Go_Tips/Go_tip3/Img_star/Img_star_light");

        Sli_TeamExp = UGUITool.GetChildControl<Slider>(Img_Info, "Pgb_Shards");
        Img_LevelUP = UGUITool.GetChildControl<Image>(Img_Info, "Img_LevelUP");
        Go_Wings = transform.Find("Img_Bg/Go_Vic/Go_Wings").gameObject;

        // Disabled on every open in OnPreOpen, so the reward row does not scroll.
        ScrollRect_Item = UGUITool.GetChildControl<ScrollRect>(root, "GroupBox_Item");

        // Hidden until AddSubscribe decides from biz.isLevelUp whether the level-up badge shows.
        Img_LevelUP.gameObject.SetActive(false);
        // Same path as Img_Info, so Go_Info and Img_Info are one object under two fields.
        Go_Info = transform.Find("Img_Bg/Img_Info").gameObject;

        prafab_heroIcon = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_HeroIcon_BattleSettlement", false, true);
        prafab_item = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Img_Item", false, true);

        Go_Time = transform.Find("Img_Bg/Go_Time").gameObject;
        Txt_Time = UGUITool.GetChildControl<Text>(Go_Time, "Text_Time");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        // Online play hides the stars and the info panel. AddSubscribe also skips all binding
        // online, so these controls would otherwise show stale or prefab values.
        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
        {
            Img_Star1.gameObject.SetActive(true);
            Img_Star2.gameObject.SetActive(true);
            Img_Star3.gameObject.SetActive(true);
            Img_Info.SetActive(true);
        }
        else
        {
            Img_Star1.gameObject.SetActive(false);
            Img_Star2.gameObject.SetActive(false);
            Img_Star3.gameObject.SetActive(false);
            Img_Info.SetActive(false);
        }

        // Because Go_Info is the same object as Img_Info, this runs after the online check and
        // hides the info panel in Tower even if the branch above showed it.
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Tower)
        {
            Go_Info.SetActive(false);
        }

        // Restart and next-level are offered only for LevelChallenge.
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.LevelChallenge)
        {
            Btn_Restart.gameObject.SetActive(true);
            Btn_NextLevel.gameObject.SetActive(true);
        }
        else
        {
            Btn_Restart.gameObject.SetActive(false);
            Btn_NextLevel.gameObject.SetActive(false);
        }

        // These three types need GetCurrentDungeonStage() to be non-null here. StageTime is
        // floored to whole seconds before formatting, e.g. 83.7 becomes 83.
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.LevelChallenge
            || Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Tower
            || Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Trial)
        {
            Go_Time.SetActive(true);
            Txt_Time.text = TimeUtil.ConvertSecondsToFormatStringHMS(Mathf.FloorToInt(Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().StageTime));
        }
        else
        {
            Go_Time.SetActive(false);
        }

        ScrollRect_Item.enabled = false;
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        // Listeners are added on every open. OnPreClose removes them all, so reopening does not
        // stack duplicate handlers.
        Btn_Quit.onClick.AddListener(BtnQuitBattle_OnClick);
        Btn_DataStatistics.onClick.AddListener(Btn_DataStatisticsOnClick);
        Btn_Restart.onClick.AddListener(Btn_Restart_OnClick);
        Btn_NextLevel.onClick.AddListener(Btn_NextLevel_OnClick);
        // Paired with the UnregisterMsg in OnPreClose. This lets a guide deferred by OpenGuide run
        // once the team level-up window closes.
        MsgSender.RegisterMsg(SendType.TeamLevelUpWinClose, TeamLevelUpWinClose);
        // The first unfinished checkpoint in this chain wins. For example, with level_1_1 finished
        // and level_2_2 not, the step becomes level_3_1. ShengXingStart is chosen only when all
        // six checkpoints are finished and IsOpenHeroStar returns true.
        curGuideType = GuideType.None;
        if (!Singleton<GameGuideManager>.Instance.IsGuideStepFinished(GuideType.level_1_1))
        {
            curGuideType = GuideType.level_1_2;
        }
        else if (!Singleton<GameGuideManager>.Instance.IsGuideStepFinished(GuideType.level_2_2))
        {
            curGuideType = GuideType.level_3_1;
        }
        else if (!Singleton<GameGuideManager>.Instance.IsGuideStepFinished(GuideType.level_3_3_1))
        {
            curGuideType = GuideType.level_4_1;
        }
        else if (!Singleton<GameGuideManager>.Instance.IsGuideStepFinished(GuideType.level_4_2))
        {
            curGuideType = GuideType.level_4_3;
        }
        else if (!Singleton<GameGuideManager>.Instance.IsGuideStepFinished(GuideType.level_5_1_3))
        {
            curGuideType = GuideType.level_5_2;
        }
        else if (!Singleton<GameGuideManager>.Instance.IsGuideStepFinished(GuideType.level_6_1_2))
        {
            curGuideType = GuideType.level_6_2;
        }
        else if (Singleton<GameGuideManager>.Instance.IsOpenHeroStar())
        {
            curGuideType = GuideType.ShengXingStart;
        }
        if (curGuideType != GuideType.None)
        {
            OpenGuide();
        }

    }

    /// <summary>
    /// Receives the team level-up window's close message. It acts only if OpenGuide deferred a
    /// step; if OpFight already ran, curGuideType is None and nothing happens.
    /// </summary>
    void TeamLevelUpWinClose(params object[] objs)
    {
        if (curGuideType != GuideType.None)
        {
            OpFight();
        }
    }
    /// <summary>
    /// Switches off NewGuideMgr responses and enables the tip raycaster first. If TeamLevelUPWin is
    /// open, the step waits for TeamLevelUpWinClose; otherwise it opens at once.
    /// </summary>
    void OpenGuide()
    {
        Singleton<NewGuideMgr>.Instance.RespondSwitch(false);
        RayCasterManager.SetTipRaycaster(true);
        bool _isShow = Singleton<UIWindowController>.Instance.IsWindowOpened("TeamLevelUPWin");
        if (!_isShow)
        {
            OpFight();
        }
    }
    /// <summary>
    /// Records the step as the next function guide, then opens it. The reset to None keeps a later
    /// TeamLevelUpWinClose from opening it again.
    /// </summary>
    void OpFight()
    {
        Singleton<GameGuideManager>.Instance.SetNextFuncGuideStep(curGuideType);
        Singleton<GameGuideManager>.Instance.OpenGuide(curGuideType, 0, true);
        curGuideType = GuideType.None;
    }
    protected override void OnPreClose()
    {
        base.OnPreClose();
        // The child count is captured before the loop and each pass takes the first child. This
        // clears the reward icons that AddSubscribe appended, so the next open starts empty.
        int childcount = GroupBox_Item.transform.childCount;
        for (int i = 0; i < childcount; i++)
        {
            GameObject go = GroupBox_Item.transform.GetChild(0).gameObject;
            UnityEngineExtends.Destroy(go);
        }
        Btn_Quit.onClick.RemoveAllListeners();
        Btn_DataStatistics.onClick.RemoveAllListeners();
        Btn_Restart.onClick.RemoveAllListeners();
        Btn_NextLevel.onClick.RemoveAllListeners();
        GameMessage.ClosePressTips();
        MsgSender.UnregisterMsg(SendType.TeamLevelUpWinClose, TeamLevelUpWinClose);
    }

    protected override void AddSubscribe()
    {
        // Must run before anything reads biz. Co_ShowTeamExpUp also reads biz.EXP later.
        biz = this.windowBiz as BattleSettlementWinbiz;

        // Each subscription is kept in the base class's subscribe collection. The four bindings
        // push star count, experience text, gold and old team level into the controls.
        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
        {
            subscribe.Add(biz.starLevel.Subscribe(x =>
            {
                SetStarLevel(x);
            }));
            subscribe.Add(biz.EXP.Subscribe(x =>
            {
                // Produces the localized label, a plus sign and the amount, e.g. label+120.
                Txt_EXP.text = string.Format("{0}+{1}", GameMessage.GetLang("$Win_HeroAttributeExpbookPurchase_01"), x.ToString());
            }));
            subscribe.Add(biz.Glod.Subscribe(x =>
            {
                OnGlodChange(x);
            }));
            subscribe.Add(biz.OldTeamLevel.Subscribe(x =>
            {
                Txt_TeamLv.text = string.Format("{0}{1}", GameMessage.GetLang("LvKey"), x);
            }));
        }
        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
        {
            // The order fixes the sibling order in GroupBox_Item, because SetParent appends.
            // Extra-drop items come first, then extra-drop equipment, then normal equipment, then
            // normal items. Only the extra ones pass true.
            SetHeroInfo(biz.rewardHeroIDs);
            SetRewardItemInfo(biz.extraRewardItemIDs, true);
            SetRewardEquipInfo(biz.extraRewardEquiIDs, true);
            SetRewardEquipInfo(biz.rewardEquiIDs);
            SetRewardItemInfo(biz.rewardItemIDs);
            SetConditionString();
            // Started by name, so renaming Co_ShowTeamExpUp without changing this string stops the
            // bar animation without a compile error.
            StartCoroutine("Co_ShowTeamExpUp");

            // The effect is stopped before replaying so it does not stack. The else branch also
            // stops it, clearing an effect left from a previous open.
            Img_LevelUP.gameObject.SetActive(biz.isLevelUp);
            if (biz.isLevelUp)
            {
                Singleton<SFXPlay>.Instance.Stop(Img_LevelUP.gameObject);
                Singleton<SFXPlay>.Instance.PlayUIEffect(Img_LevelUP.gameObject, "E_UI_Upgrade", 1f, true, WindowType.Normal, 0);
            }
            else
            {
                Singleton<SFXPlay>.Instance.Stop(Img_LevelUP.gameObject);
            }
        }
    }

    void Btn_DataStatisticsOnClick()
    {
        UGUITool.IgnoreRaycast(Btn_DataStatistics.gameObject, 1f);
        Singleton<UIWindowController>.Instance.OpenWindow("PVEBattleDateInfoWin", null, null);
    }

    void BtnQuitBattle_OnClick()
    {
        // When a new boss invasion is pending, this window closes and a confirmation opens. OK
        // goes to ProcessBossInvadeConfirm and cancel goes to ProcessQuit. The flag is cleared so
        // the next press goes straight through.
        var model = Singleton<BossInvadeObserver>.Instance.Model;
        if (model.hasNewBossInvade)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name, true);
            var biz = new BossInvadeConfirmBiz(
                okBtnFunc: ProcessBossInvadeConfirm,
                cancelBtnFunc: ProcessQuit
            );
            Singleton<UIWindowController>.Instance.OpenWindow("BossInvadeConfirmWin", biz);
            model.hasNewBossInvade = false;
        }
        else
        {
            // Quit clears this flag and next-level sets it; the boss-invasion branch above leaves
            // it unchanged.
            WorldMapChapter.mNextChallenge = false;
            ProcessQuit();
        }
    }

    void Btn_NextLevel_OnClick()
    {
        UGUITool.IgnoreRaycast(Btn_NextLevel.gameObject, 1f);

        var model = Singleton<BossInvadeObserver>.Instance.Model;
        if (model.hasNewBossInvade)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name, true);
            var biz = new BossInvadeConfirmBiz(
                okBtnFunc: ProcessBossInvadeConfirm,
                cancelBtnFunc: ProcessNextLevel
            );
            Singleton<UIWindowController>.Instance.OpenWindow("BossInvadeConfirmWin", biz);
            model.hasNewBossInvade = false;
        }
        else
        {
            WorldMapChapter.mNextChallenge = true;
            ProcessNextLevel();
        }
    }

    void Btn_Restart_OnClick()
    {
        UGUITool.IgnoreRaycast(Btn_Restart.gameObject, 1f);

        var model = Singleton<BossInvadeObserver>.Instance.Model;
        if (model.hasNewBossInvade)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name, true);
            // Cancel re-enters this handler. Since hasNewBossInvade is cleared below before the
            // user can answer, the re-entry takes the else branch and does the restart check.
            var biz = new BossInvadeConfirmBiz(
                okBtnFunc: ProcessBossInvadeConfirm,
                cancelBtnFunc: Btn_Restart_OnClick
            );
            Singleton<UIWindowController>.Instance.OpenWindow("BossInvadeConfirmWin", biz);
            model.hasNewBossInvade = false;
        }
        else
        {
            // An enterTimes of 0 skips the daily limit. Otherwise one attempt must be left, e.g.
            // with 3 allowed and 2 used, 3 - 2 = 1 > 0 restarts; with 3 used, 0 shows the no-times
            // tip instead.
            bool isChallengeLeft = true;
            var chapterMdl = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
            RefChallenge refChallenge = RefChallenge.GetRefdata(chapterMdl.GetCurChallengeId().Value);
            if (refChallenge.enterTimes != 0)
                isChallengeLeft = refChallenge.enterTimes - chapterMdl.GetDailyChallengeTimes(refChallenge.id) > 0;

            if (isChallengeLeft)
                ProcessRestart();
            else
                GameMessage.TipsMessage(GameMessage.GetLang("Elite_Challenges_NoTimes"), 200f, 1f);
        }
    }

    /// <summary>
    /// Sets the suppress and boss-invade flags, clears the online battle if needed, then chains two
    /// requests: create a team, then set its formation. Only when both succeed is the suppress flag
    /// cleared, every window closed and the preparation window opened. On a failed request nothing
    /// further happens and confirmSuppressNewBoss stays true.
    /// </summary>
    void ProcessBossInvadeConfirm()
    {
        Singleton<BossInvadeObserver>.Instance.Model.confirmSuppressNewBoss = true;
        WorldMapChapter.isBossInvade = true;

        {
            if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Online)
                Singleton<NetBattleMgr>.Instance.Clear();
        }

        {
            var curStage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
            // Unity's bool conversion on the "as" result is false when the stage is not a
            // DungeonStage or has been destroyed; then no request is sent.
            if (curStage)
            {
                var model = Singleton<PersistentMgr>.Instance.GetInterface<BossInvadeModel>();
                model.RequestCreateTeam(x =>
                {
                    if (x)
                    {
                        // The formation always comes from the LevelChallenge attacker team,
                        // whatever the current dungeon type.
                        int teamId = DungeonTeamIds.Get(EDungeonType.LevelChallenge, EDungeonTeamType.Attacker);
                        List<int> heros = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(teamId).HeroList;
                        model.RequestSetForm(heros, 0, (setFormOk, power) =>
                        {
                            if (setFormOk)
                            {
                                Singleton<BossInvadeObserver>.Instance.Model.confirmSuppressNewBoss = false;

                                Singleton<UIWindowController>.Instance.CloseAllWindow();

                                var biz = new BITeamLeaderBiz(model);
                                Singleton<UIWindowController>.Instance.OpenWindow("BossInvadePrepareWin", biz);
                            }
                        });
                    }
                });
            }
        }
    }

    /// <summary>
    /// Only broadcasts ReStartBattle; the battle restart itself is done by whatever handles that
    /// message.
    /// </summary>
    void ProcessRestart()
    {
        MsgSender.SendMsg(SendType.ReStartBattle);
    }

    /// <summary>
    /// Two checks apply only to LevelChallenge with a current stage. A posChallenge of 0 shows a
    /// tip and stays on this window. The last challenge of a chapter sends QuitStage instead. Every
    /// other case, and every other dungeon type, sends EnterNextStage.
    /// </summary>
    void ProcessNextLevel()
    {
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.LevelChallenge
            && Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() != null)
        {
            RefChallenge challengeData = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().Challenge;
            if (challengeData.posChallenge == 0)
            {
                GameMessage.TipsMessage(RefLanguage.GetLanguage("NoNextStage").Content, 200f, 1f);
                return;
            }

            var chapterMdl = Singleton<PersistentMgr>.Instance.GetInterface<ChapterModel>();
            if (chapterMdl.IsLastChallengeOfChapter(challengeData.id))
            {
                MsgSender.SendMsg(SendType.QuitStage);
                return;
            }
        }
        MsgSender.SendMsg(SendType.EnterNextStage);
    }

    /// <summary>
    /// Online play clears the network battle before leaving. Tower leaves through ProcessTowerQuit;
    /// every other type sends QuitStage.
    /// </summary>
    void ProcessQuit()
    {
        {
            if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Online)
                Singleton<NetBattleMgr>.Instance.Clear();
        }

        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Tower)
            ProcessTowerQuit();
        else
            MsgSender.SendMsg(SendType.QuitStage);
    }

    /// <summary>
    /// Quits the stage with -1, then requests tower info. On success it closes the listed windows
    /// and opens the tower window. __cb is called whether or not the request succeeded, so the quit
    /// completes either way. If the stage is not a DungeonStage, nothing happens.
    /// </summary>
    void ProcessTowerQuit()
    {
        var curStage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
        if (curStage)
        {
            curStage.QuitStage(-1, __cb =>
            {
                var model = Singleton<PersistentMgr>.Instance.GetInterface<ITowerModel>();
                model.RequestTowerInfo(_ok =>
                {
                    if (_ok)
                    {
                        Singleton<UIWindowController>.Instance.CloseWindow("HeroInfoWin", true);
                        Singleton<UIWindowController>.Instance.CloseWindow("RuneOperationWin", true);
                        Singleton<UIWindowController>.Instance.CloseWindow("StageInfoWin", true);
                        Singleton<UIWindowController>.Instance.CloseWindow("ResourceWin", true);
                        Singleton<UIWindowController>.Instance.CloseWindow("MainWin", true);
                        Singleton<UIWindowController>.Instance.CloseWindow("HeroListWin", true);

                        {
                            var biz = new TowerBiz();
                            Singleton<UIWindowController>.Instance.OpenWindow(TowerWin.towerWinName, biz);
                        }
                    }

                    __cb();
                });
            });
        }
    }

    /// <summary>
    /// Unlike the reward row, which is cleared in OnPreClose, the hero row is cleared here at the
    /// start of each fill. Tower passes false to Init and every other type passes true.
    /// </summary>
    void SetHeroInfo(List<HeroInfo1> _heroIDs)
    {
        int childcount = GroupBox_Hero.transform.childCount;
        for (int i = 0; i < childcount; i++)
        {
            GameObject go = GroupBox_Hero.transform.GetChild(0).gameObject;
            UnityEngineExtends.Destroy(go);
        }

        for (int i = 0; i < _heroIDs.Count; i++)
        {
            GameObject go = UnityEngine.Object.Instantiate(prafab_heroIcon) as GameObject;
            go.SetActive(true);
            Img_HeroIconControl heroInfo = UGUITool.AddMissingComponent<Img_HeroIconControl>(go);
            if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Tower)
            {
                heroInfo.Init(_heroIDs[i], false);
            }
            else
            {
                heroInfo.Init(_heroIDs[i], true);
            }

            // SetParent keeps world position by default, so scale and local z are reset afterwards
            // to sit flat in the layout.
            go.transform.SetParent(GroupBox_Hero.transform);
            go.transform.localScale = new Vector3(1, 1, 1);
            go.transform.localPosition = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, 0);
        }
    }

    /// <summary>
    /// Equipment always shows a quantity of 1; only the item id is taken from each entry.
    /// </summary>
    void SetRewardEquipInfo(List<EquipInfo1> _rewardEquipIDs, bool _isShowExtraDrop = false)
    {
        for (int i = 0; i < _rewardEquipIDs.Count; i++)
        {
            GameObject go = UnityEngine.Object.Instantiate(prafab_item) as GameObject;
            go.SetActive(true);
            Img_ItemControl itemInfo = UGUITool.AddMissingComponent<Img_ItemControl>(go);
            itemInfo.Init(_rewardEquipIDs[i]._item_id, 1, _isShowExtraDrop);
            go.transform.SetParent(GroupBox_Item.transform);
            go.transform.localScale = new Vector3(1, 1, 1);
            go.transform.localPosition = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, 0);
        }
    }

    void SetRewardItemInfo(List<OtherItem2> _rewardItemIDs, bool _isShowExtraDrop = false)
    {
        for (int i = 0; i < _rewardItemIDs.Count; i++)
        {
            GameObject go = UnityEngine.Object.Instantiate(prafab_item) as GameObject;
            go.SetActive(true);
            Img_ItemControl itemInfo = UGUITool.AddMissingComponent<Img_ItemControl>(go);
            // The quantity is cast to int for display.
            itemInfo.Init(_rewardItemIDs[i]._item_id, (int)_rewardItemIDs[i]._quantity, _isShowExtraDrop);
            go.transform.SetParent(GroupBox_Item.transform);
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, 0);
        }
    }

    /// <summary>
    /// Each star shows when the level reaches its index. For example, 2 shows stars one and two and
    /// hides three; 0 hides all; values above 3 look like 3.
    /// </summary>
    void SetStarLevel(int _starLevel)
    {
        Img_Star1.gameObject.SetActive(_starLevel >= 1);
        Img_Star2.gameObject.SetActive(_starLevel >= 2);
        Img_Star3.gameObject.SetActive(_starLevel >= 3);
    }

    /// <summary>
    /// The light images and text colors follow the stage's three starRatingIsFinish flags, green
    /// when met and white otherwise. Condition texts come from the tower table for Tower, the trial
    /// table for Trial, and StageInfoMgr's challenge data for everything else.
    /// </summary>
    void SetConditionString()
    {
        Img_star_light1.gameObject.SetActive(Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().starRatingIsFinish1);
        Img_star_light2.gameObject.SetActive(Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().starRatingIsFinish2);
        Img_star_light3.gameObject.SetActive(Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().starRatingIsFinish3);
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Tower)
        {
            var model = Singleton<PersistentMgr>.Instance.GetInterface<ITowerModel>();
            RefTower refData = RefTower.GetRefdata(model.GetCurrentFightTowerId());
            Txt_tip1.text = GameMessage.GetConditionString(refData.Star_1_Type, refData.Star_1_Condition);
            Txt_tip2.text = GameMessage.GetConditionString(refData.Star_2_Type, refData.Star_2_Condition);
            Txt_tip3.text = GameMessage.GetConditionString(refData.Star_3_Type, refData.Star_3_Condition);
        }
        else if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Trial)
        {
            var model = Singleton<PersistentMgr>.Instance.GetInterface<ITrialModel>();
            RefTrial refData = RefTrial.GetRefdata(model.GetCurTrialId());
            Txt_tip1.text = GameMessage.GetConditionString(refData.Star_1_Type, refData.Star_1_Condition);
            Txt_tip2.text = GameMessage.GetConditionString(refData.Star_2_Type, refData.Star_2_Condition);
            Txt_tip3.text = GameMessage.GetConditionString(refData.Star_3_Type, refData.Star_3_Condition);
        }
        else
        {
            Txt_tip1.text = GameMessage.GetConditionString(Singleton<StageInfoMgr>.Instance.chanllengeData.Value.Star_1_Type, Singleton<StageInfoMgr>.Instance.chanllengeData.Value.Star_1_Condition);
            Txt_tip2.text = GameMessage.GetConditionString(Singleton<StageInfoMgr>.Instance.chanllengeData.Value.Star_2_Type, Singleton<StageInfoMgr>.Instance.chanllengeData.Value.Star_2_Condition);
            Txt_tip3.text = GameMessage.GetConditionString(Singleton<StageInfoMgr>.Instance.chanllengeData.Value.Star_3_Type, Singleton<StageInfoMgr>.Instance.chanllengeData.Value.Star_3_Condition);
        }

        if (Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().starRatingIsFinish1)
        {
            Txt_tip1.color = Color.green;
        }
        else
        {
            Txt_tip1.color = Color.white;
        }
        if (Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().starRatingIsFinish2)
        {
            Txt_tip2.color = Color.green;
        }
        else
        {
            Txt_tip2.color = Color.white;
        }
        if (Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().starRatingIsFinish3)
        {
            Txt_tip3.color = Color.green;
        }
        else
        {
            Txt_tip3.color = Color.white;
        }
    }
    /// <summary>
    /// Plays the star effect on the star matching _index; any value other than 1 to 3 plays
    /// nothing.
    /// </summary>
    void PlayStarEffect(int _index)
    {
        switch (_index)
        {
            case 1:
                Singleton<SFXPlay>.Instance.PlayUIEffect(Img_Star1.gameObject, "E_UI_BattleSettlement_Star", 1f, true, this.winInfo.windowType, 0);
                break;
            case 2:
                Singleton<SFXPlay>.Instance.PlayUIEffect(Img_Star2.gameObject, "E_UI_BattleSettlement_Star", 1f, true, this.winInfo.windowType, 0);
                break;
            case 3:
                Singleton<SFXPlay>.Instance.PlayUIEffect(Img_Star3.gameObject, "E_UI_BattleSettlement_Star", 1f, true, this.winInfo.windowType, 0);
                break;
        }
    }
    /// <summary>
    /// Clears earlier effects on Go_Vic and always plays the first burst. Any index other than 1
    /// adds the second burst.
    /// </summary>
    void PlayBoomEffect(int _index)
    {
        Singleton<SFXPlay>.Instance.Stop(Go_Vic);
        Singleton<SFXPlay>.Instance.PlayUIEffect(Go_Vic, "E_UI_BattleSettlement_1", 1f, true, this.winInfo.windowType, 0);
        if (_index != 1)
        {
            Singleton<SFXPlay>.Instance.PlayUIEffect(Go_Vic, "E_UI_BattleSettlement_2", 1f, true, this.winInfo.windowType, 0);
        }
    }
    void PlayWingEffect()
    {
        Singleton<SFXPlay>.Instance.PlayUIEffect(Go_Wings, "E_UI_BattleSettlement_Wing", 1f, true, this.winInfo.windowType, 0);
    }
    /// <summary>
    /// Zero hides both the amount and the coin icon; otherwise the text shows, e.g. 250 becomes
    /// "+250".
    /// </summary>
    void OnGlodChange(int _value)
    {
        if (_value == 0)
        {
            Txt_Glod.gameObject.SetActive(false);
            Img_Coin.gameObject.SetActive(false);
        }
        else
        {
            Txt_Glod.gameObject.SetActive(true);
            Img_Coin.gameObject.SetActive(true);
            Txt_Glod.text = "+" + _value;
        }
    }

    /// <summary>
    /// After a 2-second delay, moves the bar over about one second from the pre-battle ratio to the
    /// current ratio, both measured against the current team level's PlayerExp. For example, with
    /// PlayerExp 1000, Exp 600 and a gain of 200, it moves from 0.4 to 0.6. After a level-up the
    /// start is clamped to 0, e.g. Exp 100 with a gain of 300 moves from 0 to 0.1.
    /// </summary>
    private IEnumerator Co_ShowTeamExpUp()
    {
        yield return new WaitForSeconds(2f);
        float time = 1f;
        float addValue = (float)biz.EXP.Value / RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).PlayerExp;
        float value = (float)Singleton<CharacterMgr>.Instance.Exp.Value / RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value).PlayerExp;
        while (time > 0f)
        {
            Sli_TeamExp.value = Mathf.Lerp(value, Mathf.Max(value - addValue, 0), time);
            time -= Time.deltaTime;
            yield return null;
        }
    }
}
