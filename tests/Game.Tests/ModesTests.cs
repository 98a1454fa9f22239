using System;
using System.Collections.Generic;
using System.Reflection;
using NetClient;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("PlayerLoop")]
public class ModesTests
{
    // The shipped tables: chapter 1 (stages 1 and 2) and chapter 2 (stages 3 and 4, after chapter 1),
    // and a tower of three floors.
    static void LoadTables()
    {
        DebugAsset.Load_LocalAsset = true;
        GameRun.RunToEnd(Singleton<CatConfigDataMgr>.Instance.Init());
    }

    // The chapters as the login reply sets them: the newest chapter and the stars of each stage sent.
    static ChapterModel Chapters(int _newestChapter, params int[] _stars)
    {
        ChapterModel chapters = new ChapterModel();
        chapters.Init();
        chapters.SetNewChapterId(_newestChapter);
        List<CustomPassPart1> sent = new List<CustomPassPart1>();
        for (int i = 0; i < _stars.Length; i++)
        {
            sent.Add(new CustomPassPart1 { _custom_pass_id = i + 1, _star = _stars[i] });
        }
        chapters.InitChapterStarDict(sent);
        return chapters;
    }

    // A chapter opens once every stage of the chapter it requires has a star; the star sum counts
    // every stage.
    [Fact]
    public void AChapterUnlocksOnceEveryStageOfTheChapterBeforeHasAStar()
    {
        LoadTables();
        ChapterModel passed = Chapters(2, 3, 2, 1, 0);
        Assert.True(passed.CheckNormalChapterIsUnlock(1));
        Assert.True(passed.CheckNormalChapterIsUnlock(2));
        Assert.Equal(6, passed.GetAllChallengeStarCount());

        ChapterModel stuck = Chapters(2, 3, 0, 0, 0);
        Assert.True(stuck.CheckNormalChapterIsUnlock(1));
        Assert.False(stuck.CheckNormalChapterIsUnlock(2));
        Assert.Equal(3, stuck.GetAllChallengeStarCount());
    }

    // A stage the server did not send counts three stars up to the newest chapter and none after it.
    [Fact]
    public void AnUnsentStageCountsThreeStarsUpToTheNewestChapter()
    {
        LoadTables();
        ChapterModel chapters = Chapters(1, 2);
        Assert.Equal(3, chapters.GetChallengeStarData(2));
        Assert.Equal(0, chapters.GetChallengeStarData(3));
        Assert.Equal(5, chapters.GetAllChallengeStarCount());
    }

    // In a chapter the stages up to the first one without stars are open; the ones after it are not.
    // A story stage (the second chapter's first) needs no stars and is stepped over.
    [Fact]
    public void TheFirstStageWithoutStarsIsTheLastOneOpen()
    {
        LoadTables();
        ChapterModel chapters = Chapters(2, 3, 3, 0, 0);
        chapters.SetChapterPassChanllenge(2, NormalOrElite.Normal);
        Assert.True(chapters.CheckChallengeUnlock(3));
        Assert.True(chapters.CheckChallengeUnlock(4));
        Assert.Equal(4, chapters.GetChapterPassChanllengeId(2));

        ChapterModel fresh = Chapters(1, 0, 0);
        fresh.SetChapterPassChanllenge(1, NormalOrElite.Normal);
        Assert.True(fresh.CheckChallengeUnlock(1));
        Assert.False(fresh.CheckChallengeUnlock(2));
    }

    // A floor's stars of this run below its best let the tower be swept; the sweep flag follows.
    [Fact]
    public void TheTowerCanBeSweptOnlyWhenAFloorIsBelowItsBest()
    {
        LoadTables();
        TowerModel tower = new TowerModel();
        tower.Init();
        TowerTierInfo[] floors = tower.GetTowerTierInfos();
        Assert.Equal(5, floors.Length);
        Assert.Equal(1, floors[1].refTower.stageLv);

        // The biz finds the tower among the player's models.
        FieldInfo models = typeof(PersistentMgr).GetField("interfaceList", BindingFlags.NonPublic | BindingFlags.Instance);
        object before = models.GetValue(Singleton<PersistentMgr>.Instance);
        models.SetValue(Singleton<PersistentMgr>.Instance, new List<IPersistent> { tower });
        try
        {
            TowerBiz biz = new TowerBiz();
            floors[1].historystar = 3;
            floors[1].star = 3;
            Assert.False(biz.IsCanSweep());
            Assert.False(tower.TowerSweepFlag.Value);

            floors[2].historystar = 2;
            Assert.True(biz.IsCanSweep());
            Assert.True(tower.TowerSweepFlag.Value);
        }
        finally
        {
            models.SetValue(Singleton<PersistentMgr>.Instance, before);
        }
    }

    // Without a first pass the line to the next stage is not drawn: the chapter's machine goes
    // back to waiting at once, and leaves it again only on the next trigger.
    [Fact]
    public void AChaptersPassTriggerMovesItsMachineOnceAndWithoutAFirstPassTheLineEndsAtOnce()
    {
        GameObject island = new GameObject("Island");
        try
        {
            WorldMapChapter chapter = island.AddComponent<WorldMapChapter>();
            fsm.Machine machine = new fsm.Machine();
            NoneState none = new NoneState(chapter, ChapterState.NONE, machine);
            DrawLineState line = new DrawLineState(chapter, ChapterState.DRAWLINE, machine);
            line.to(none).when(chapter.IsShowLineEnd);
            machine.initState = none;
            machine.Start();

            machine.Update();
            Assert.Same(none, machine.CurrentStates[0]);
            none.to(line).trigger = true;
            machine.Update();
            Assert.Same(line, machine.CurrentStates[0]);
            machine.Update();
            Assert.Same(none, machine.CurrentStates[0]);
            machine.Update();
            Assert.Same(none, machine.CurrentStates[0]);
            Assert.Single(none.transitionList);
        }
        finally
        {
            UnityEngine.Object.DestroyImmediate(island);
        }
    }

    // Clearing the arena's challenge cooldown costs five diamonds for each minute begun.
    [Fact]
    public void ClearingTheArenaCooldownCostsFiveForEachMinuteBegun()
    {
        AsyncArenaModel arena = new AsyncArenaModel();
        Assert.Equal(0, arena.GetRefreshCost(0));
        Assert.Equal(5, arena.GetRefreshCost(1));
        Assert.Equal(10, arena.GetRefreshCost(120));
        Assert.Equal(15, arena.GetRefreshCost(125));
    }

    // A robot is robbed at the compose item's NPC chance, a player at the player chance.
    [Fact]
    public void ARobotIsRobbedAtTheNpcChanceAndAPlayerAtThePlayerChance()
    {
        // The shipped compose item 5001: players 20, robots 60.
        LoadTables();

        RobPlayerListModel robot = new RobPlayerListModel { GetIsRobot = true };
        robot.SetProbability(5001);
        Assert.Equal(60, robot.GetProbability);
        RobPlayerListModel player = new RobPlayerListModel { GetIsRobot = false };
        player.SetProbability(5001);
        Assert.Equal(20, player.GetProbability);
    }

    // The game's root, without its start, and its UI roots.
    static void GameRoot()
    {
        DebugAsset.Load_LocalAsset = true;
        if (!CatGame.IsValid())
        {
            new GameObject("CatGame").AddComponent<CatGame>().enabled = false;
            new GameObject("GameBase").AddComponent<GameBase>();
        }
        if (!SingletonMonoBehaviour<UIRootTwoD>.IsValid())
        {
            UnityEngine.Object.DontDestroyOnLoad(UnityEngine.Object.Instantiate(Resources.Load("Test/UIRootTwoD")));
        }
    }

    // Enters the shipped single-player dungeon as the stage manager does (its scene, then its stage
    // and battle manager, hero 1 in the attack team), with the stage row set to a mode.
    static SinglePlayerDungeonStage EnterMode(CompleteType _mode, float _overTime)
    {
        GameRoot();
        GameRun.RunToEnd(Singleton<LocalAssetMgr>.Instance.Init());
        Singleton<RefDataMgr>.Instance.InitLoadingBasic();
        GameRun.RunToEnd(Singleton<CatConfigDataMgr>.Instance.Init());
        GameRun.RunToEnd(Singleton<RefDataMgr>.Instance.Init());
        Singleton<RefDataMgr>.Instance.InitLanguage(true, true);
        Singleton<CharacterMgr>.Instance.Init();
        HeroModule.BizHero.Initialize();
        Singleton<GameGuideManager>.Instance.Init();
        Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(EDungeonType.LevelChallenge, EDungeonTeamType.Attacker)).AddHero(1);

        // A copy of the row, so the table's own row keeps its mode.
        StageData row = StageData.GetRefData(1);
        DungeonStage.stageData = (StageData)typeof(object).GetMethod("MemberwiseClone", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(row, null);
        DungeonStage.challenge = RefChallenge.GetRefdata(DungeonStage.stageData.Id_Server);
        Unity.LoadLevel(DungeonStage.stageData.sceneName, false);
        PlayerLoop.RunFrame();
        GameObject stageGo = new GameObject("Stage");
        stageGo.AddComponent<SinglePlayerBattleManager>();
        SinglePlayerDungeonStage stage = stageGo.AddComponent<SinglePlayerDungeonStage>();
        GameRun.RunToEnd(stage.StageLoad(_progress => { }));
        // The last hit slows the time with the camera rig's post effect and turns the 3D UI camera off.
        UnityEngine.Object.Instantiate(Resources.Load("Test/UIRootThreeD"));
        // The mode's controller is set up by the test, once its targets are on the map.
        DungeonStage.stageData.completeType = _mode;
        DungeonStage.stageData.OverTime = _overTime;
        return stage;
    }

    static ActorInfo Spawn(DungeonStage _stage, int _actorId, EFighterType _side)
    {
        ActorInfo actor = ActorInfo.CreateActor(_stage.GenerateActorInstId(), _actorId, true, false);
        _stage.BattleMgr.AddActor(actor, (int)_side, _side);
        actor.InitBattleProperties();
        return actor;
    }

    // A unit on the player's side at full health (500).
    static ActorInfo Ally(DungeonStage _stage)
    {
        ActorInfo ally = Spawn(_stage, 2, EFighterType.Attacker);
        ally.Properties.MaxHp.Value = 500;
        ally.Properties.Hp.Value = 500;
        return ally;
    }

    // The stage and the game's objects go, so later tests (and a later start) run without them.
    static void LeaveDungeon(DungeonStage _stage)
    {
        UnityEngine.Object.DestroyImmediate(_stage.gameObject);
        LeaveGame();
    }

    static void LeaveGame()
    {
        foreach (Transform node in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            if (node != null && node.parent == null)
            {
                UnityEngine.Object.DestroyImmediate(node.gameObject);
            }
        }
    }

    // Runs frames and counts the passes and fails the mode controller sends.
    class Outcome
    {
        public int passes;
        public int fails;
        void OnPass(params object[] _objs) { passes++; }
        void OnFail(params object[] _objs) { fails++; }
        public Outcome()
        {
            MsgSender.RegisterMsg(SendType.DungeonPass, OnPass);
            MsgSender.RegisterMsg(SendType.DungeonFail, OnFail);
        }
        public void Run(int _frames)
        {
            for (int i = 0; i < _frames; i++)
            {
                PlayerLoop.RunFrame();
            }
        }
        public void End(DungeonStage _stage)
        {
            MsgSender.UnregisterMsg(SendType.DungeonPass, OnPass);
            MsgSender.UnregisterMsg(SendType.DungeonFail, OnFail);
            LeaveDungeon(_stage);
        }
    }

    // Survival passes once its time is up, and only once.
    [Fact]
    public void ASurvivalStagePassesWhenItsTimeIsUp()
    {
        SinglePlayerDungeonStage stage = EnterMode(CompleteType.SurvivalMode, 2f);
        Outcome outcome = new Outcome();
        try
        {
            stage.InitModeController();
            outcome.Run(50);
            Assert.Equal(0, outcome.passes);
            outcome.Run(20);
            Assert.Equal(1, outcome.passes);
            Assert.Equal(0, outcome.fails);
            Assert.True(stage.IsCompleted.Value);
        }
        finally
        {
            outcome.End(stage);
        }
    }

    // A defence holds while one target stands; once every target is down it fails two seconds later.
    [Fact]
    public void ADefenceFailsTwoSecondsAfterItsLastTargetFalls()
    {
        SinglePlayerDungeonStage stage = EnterMode(CompleteType.DefenceMode, 0f);
        Outcome outcome = new Outcome();
        try
        {
            ActorInfo tower1 = Ally(stage);
            ActorInfo tower2 = Ally(stage);
            stage.DefendMode_targetList.Add(tower1);
            stage.DefendMode_targetList.Add(tower2);
            stage.InitModeController();

            tower1.Properties.Hp.Value = 0;
            outcome.Run(90);
            Assert.Equal(0, outcome.fails);

            tower2.Properties.Hp.Value = 0;
            outcome.Run(50);
            Assert.Equal(0, outcome.fails);
            outcome.Run(20);
            Assert.Equal(1, outcome.fails);
            outcome.Run(30);
            Assert.Equal(1, outcome.fails);
        }
        finally
        {
            outcome.End(stage);
        }
    }

    // An escape passes when the main hero reaches the destination, and fails when its time runs out first.
    [Fact]
    public void AnEscapePassesAtTheDestinationAndFailsWhenTimeRunsOut()
    {
        SinglePlayerDungeonStage stage = EnterMode(CompleteType.EscapeMode, 0f);
        Outcome outcome = new Outcome();
        try
        {
            Player hero = Singleton<PlayerMgr>.Instance.GetMainHero();
            DungeonStage.stageData.Destination = hero.Position + new Vector3(30f, 0f, 0f);
            stage.InitModeController();
            outcome.Run(30);
            Assert.Equal(0, outcome.passes);

            hero.ActorData.Actor.transform.position = DungeonStage.stageData.Destination;
            outcome.Run(2);
            Assert.Equal(1, outcome.passes);
            Assert.Equal(0, outcome.fails);
        }
        finally
        {
            outcome.End(stage);
        }

        stage = EnterMode(CompleteType.EscapeMode, 1f);
        outcome = new Outcome();
        try
        {
            Player hero = Singleton<PlayerMgr>.Instance.GetMainHero();
            DungeonStage.stageData.Destination = hero.Position + new Vector3(30f, 0f, 0f);
            stage.InitModeController();
            outcome.Run(40);
            Assert.Equal(1, outcome.fails);
            Assert.Equal(0, outcome.passes);
        }
        finally
        {
            outcome.End(stage);
        }
    }

    // An intercepted target that dies completes the stage; one that reaches its destination fails it.
    [Fact]
    public void AnInterceptIsWonByKillingTheTargetAndLostWhenItGetsAway()
    {
        SinglePlayerDungeonStage stage = EnterMode(CompleteType.InterceptMode, 0f);
        Outcome outcome = new Outcome();
        try
        {
            stage.Intercept_target = Spawn(stage, 2, EFighterType.Defencer);
            DungeonStage.stageData.Destination = stage.Intercept_target.Position + new Vector3(0f, 0f, 50f);
            stage.InitModeController();
            // The entrance shot lasts four seconds.
            outcome.Run(125);
            stage.Intercept_target.Properties.Hp.Value = 0;
            for (int i = 0; i < 150 && !stage.IsCompleted.Value; i++)
            {
                PlayerLoop.RunFrame();
            }
            Assert.True(stage.IsCompleted.Value);
            Assert.Equal(0, outcome.fails);
        }
        finally
        {
            outcome.End(stage);
        }

        stage = EnterMode(CompleteType.InterceptMode, 0f);
        outcome = new Outcome();
        try
        {
            stage.Intercept_target = Spawn(stage, 2, EFighterType.Defencer);
            DungeonStage.stageData.Destination = stage.Intercept_target.Position;
            stage.InitModeController();
            outcome.Run(125);
            Assert.Equal(0, outcome.fails);
            outcome.Run(65);
            Assert.Equal(1, outcome.fails);
            Assert.False(stage.IsCompleted.Value);
        }
        finally
        {
            outcome.End(stage);
        }
    }

    // A listed kill goal needs each listed count; kills of others do not count. A goal of id 0 counts any kill.
    [Fact]
    public void AKillGoalNeedsEachListedCountOrAnyKillsForIdZero()
    {
        SinglePlayerDungeonStage stage = EnterMode(CompleteType.KillSpecifiedMonster, 0f);
        try
        {
            DungeonStage.stageData.arguments = "2,2";
            stage.InitModeController();
            Assert.False(stage.killsm_ctrl.DealWithMobDeath(2));
            Assert.False(stage.killsm_ctrl.DealWithMobDeath(1));
            Assert.True(stage.killsm_ctrl.DealWithMobDeath(2));

            DungeonStage.stageData.arguments = "0,2";
            stage.InitModeController();
            Assert.False(stage.killsm_ctrl.DealWithMobDeath(1));
            Assert.True(stage.killsm_ctrl.DealWithMobDeath(2));
        }
        finally
        {
            LeaveDungeon(stage);
        }
    }

    // An escort passes once its target stands at the destination with no monster left; it fails
    // two seconds after the target dies.
    [Fact]
    public void AnEscortPassesAtTheDestinationAndFailsWhenItsTargetDies()
    {
        SinglePlayerDungeonStage stage = EnterMode(CompleteType.ProtectMode, 0f);
        Outcome outcome = new Outcome();
        try
        {
            stage.protect_npc = Ally(stage);
            DungeonStage.stageData.IsCanAttack = false;
            DungeonStage.stageData.Destination = stage.protect_npc.Position;
            // A cleared wave: a fight trigger without monsters left.
            stage.ProgressMgrDic.Add(1, new DungeonProgress(1, stage, new TriggerData(), new int[0]));
            stage.OpenDungeonProgress(1);
            stage.InitModeController();
            // Nothing is checked in the first three seconds.
            outcome.Run(85);
            Assert.Equal(0, outcome.passes);
            outcome.Run(10);
            Assert.Equal(1, outcome.passes);
        }
        finally
        {
            outcome.End(stage);
        }

        stage = EnterMode(CompleteType.ProtectMode, 0f);
        outcome = new Outcome();
        try
        {
            stage.protect_npc = Ally(stage);
            DungeonStage.stageData.IsCanAttack = false;
            DungeonStage.stageData.Destination = stage.protect_npc.Position + new Vector3(0f, 0f, 50f);
            stage.InitModeController();
            stage.protect_npc.Properties.Hp.Value = 0;
            outcome.Run(140);
            Assert.Equal(0, outcome.fails);
            outcome.Run(20);
            Assert.Equal(1, outcome.fails);
            Assert.Equal(0, outcome.passes);
        }
        finally
        {
            outcome.End(stage);
        }
    }

    // A rescue ends only when its time runs out, as a failure; without a limit it never ends.
    [Fact]
    public void ARescueFailsOnlyWhenItsTimeRunsOut()
    {
        SinglePlayerDungeonStage stage = EnterMode(CompleteType.RescueMode, 1f);
        Outcome outcome = new Outcome();
        try
        {
            ActorInfo captive = Ally(stage);
            RescueModeController limited = stage.gameObject.AddComponent<RescueModeController>();
            limited.Init(captive, null, null, null, DungeonStage.stageData);
            captive.Properties.Hp.Value = 0;
            outcome.Run(25);
            Assert.Equal(0, outcome.fails);
            outcome.Run(10);
            Assert.Equal(1, outcome.fails);

            DungeonStage.stageData.OverTime = 0f;
            RescueModeController unlimited = new GameObject("Rescue").AddComponent<RescueModeController>();
            unlimited.Init(captive, null, null, null, DungeonStage.stageData);
            outcome.Run(60);
            Assert.Equal(1, outcome.fails);
            UnityEngine.Object.DestroyImmediate(unlimited.gameObject);
        }
        finally
        {
            outcome.End(stage);
        }
    }

    // The game started and the player in the city, its main window open: the play modes are
    // reached from its challenge entrance.
    static void InTheWorld()
    {
        BattleTests.InTheCity();
        Answered();
    }

    // Runs frames until every request sent has its answer, as the player waits behind the
    // game's waiting window.
    static void Answered()
    {
        FieldInfo waiting = typeof(Session).GetField("d_protoSendWaitingResp", BindingFlags.NonPublic | BindingFlags.Instance);
        GameRun.Frames(300, () => ((System.Collections.IDictionary)waiting.GetValue(LogicSession.Instance)).Count == 0);
    }

    // The rules button of a mode's window opens the general rules window at the mode's rules: its
    // first line is _first, and its close button closes it.
    internal static void ReadRules(string _window, string _button, string _first, int _lines)
    {
        GameRun.Click(_window, _button);
        GameRun.Frames(30, () => GameRun.IsOpen("GeneralRuleDescriptionWin"));
        string rules = "Go_RuleDescription/Go_RuleDescription/Go_ScrollRect/Go_Layout/Go_RuleList/Go_Rule";
        Assert.Equal(_first, GameRun.Find("GeneralRuleDescriptionWin", rules + "1/Txt_Rule").GetComponent<Text>().text);
        Assert.True(GameRun.Find("GeneralRuleDescriptionWin", rules + _lines).gameObject.activeSelf);
        Assert.False(GameRun.Find("GeneralRuleDescriptionWin", rules + (_lines + 1)).gameObject.activeSelf);
        GameRun.Click("GeneralRuleDescriptionWin", "Go_RuleDescription/Btn_Close");
        Assert.False(GameRun.IsOpen("GeneralRuleDescriptionWin"));
    }

    static string Label(string _window, string _path)
    {
        return GameRun.Find(_window, _path).GetComponent<Text>().text;
    }

    // The text of the tip the tips window shows next.
    static string NextTip()
    {
        Transform tips = Singleton<UIWindowController>.Instance.GetWindowGameObject("TipsMessageWin").transform;
        TipControl tip = null;
        GameRun.Frames(30, () => (tip = tips.GetComponentInChildren<TipControl>()) != null);
        return tip.GetComponentInChildren<Text>().text;
    }

    // The tower building opens the tower at the server's progress. While a floor is below its
    // best the reset is refused; the sweep brings the floor back to its best, and then the reset
    // is confirmed at its diamond cost and uses one reset. The full-star rewards show the
    // milestone the stars reach.
    [Fact]
    public void TheTowerIsSweptBeforeItIsResetFromItsWindow()
    {
        InTheWorld();
        try
        {
            BattleTests.OpenPlayMode("tower");
            GameRun.Frames(120, () => GameRun.IsOpen("TowerWin"));
            Assert.True(GameRun.IsOpen("TowerWin"));
            string front = "Go_Bable/Front/";
            Assert.Equal("2/3", Label("TowerWin", front + "Go_Btn/Go_Reset/Txt_Times"));
            Assert.Equal("3", Label("TowerWin", front + "Go_Btn/Go_FastPass/Txt_Level"));
            Assert.True(GameRun.Find("TowerWin", front + "Go_Btn/Go_FastPass/Btn_FastPass/Img_RedPoint").gameObject.activeSelf);

            GameRun.Click("TowerWin", front + "Go_Btn/Go_Reset/Btn_Reset");
            Assert.Equal("Sweep the tower before resetting it", NextTip());
            Assert.False(Singleton<UIWindowController>.Instance.IsWindowOpened("CostConfirmCancelWin"));

            GameRun.Click("TowerWin", front + "Go_Btn/Go_FastPass/Btn_FastPass");
            GameRun.Frames(120, () => GameRun.IsOpen("TowerRushResultWin"));
            string row = "Go_TowerRushResult/Go_RushResult/Go_ScrollList/Content/Go_Result0/";
            Assert.Equal("Floor 2", Label("TowerRushResultWin", row + "Go_LevelInfoResult/Txt_Time"));
            Assert.True(GameRun.Find("TowerRushResultWin", row + "Go_LevelInfoResult/Go_Star/Img_Star1/Img_Star").gameObject.activeSelf);
            Assert.False(GameRun.Find("TowerRushResultWin", row + "Go_LevelInfoResult/Go_Star/Img_Star2/Img_Star").gameObject.activeSelf);
            GameRun.Click("TowerRushResultWin", "Go_TowerRushResult/Btn_Confirm");
            Assert.False(GameRun.Find("TowerWin", front + "Go_Btn/Go_FastPass/Btn_FastPass/Img_RedPoint").gameObject.activeSelf);

            // One reset used of three: the second costs 20 diamonds.
            GameRun.Click("TowerWin", front + "Go_Btn/Go_Reset/Btn_Reset");
            Assert.True(GameRun.IsOpen("CostConfirmCancelWin"));
            Assert.Equal("20", Label("CostConfirmCancelWin", "Go_MessageBox/Go_CostList/Go_Cost_1/Txt_Num"));
            GameRun.Click("CostConfirmCancelWin", "Go_MessageBox/Go_ButtonGrid/Btn_Ensure");
            GameRun.Frames(120, () => Label("TowerWin", front + "Go_Btn/Go_Reset/Txt_Times") == "1/3");
            Assert.Equal("1/3", Label("TowerWin", front + "Go_Btn/Go_Reset/Txt_Times"));

            GameRun.Click("TowerWin", front + "Go_StarResources/Btn_ClearReward");
            GameRun.Frames(120, () => GameRun.Find("TowerWin", front + "Go_FullStarReward").gameObject.activeSelf);
            string milestone = front + "Go_FullStarReward/Go_RewardList/Go_ScrollRect/Content/Go_StarReward0/";
            Assert.Equal("3", Label("TowerWin", milestone + "Go_StarNum/Txt_Num"));
            Assert.True(GameRun.Find("TowerWin", milestone + "Btn_Receive").gameObject.activeSelf);
        }
        finally
        {
            GameRun.End();
        }
    }

    // The duelist building opens the duelist's arena with the server's score, rank and title,
    // a star for each three points above the title's score; the rules button shows the duel's
    // rules. The title button lists the titles, those the highest score has not reached dimmed;
    // the rank button lists the server's duelists by rank.
    [Fact]
    public void TheDuelistsRanksAndRewardsShow()
    {
        InTheWorld();
        try
        {
            BattleTests.OpenPlayMode("duelist");
            GameRun.Frames(120, () => GameRun.IsOpen("DuelistMainWin"));
            Assert.True(GameRun.IsOpen("DuelistMainWin"));
            string main = "Go_DuelistMain/";
            Assert.Equal("1006", Label("DuelistMainWin", main + "Go_PlayerInfo/Go_MyScore/Txt_Num"));
            Assert.Equal("3", Label("DuelistMainWin", main + "Go_PlayerInfo/Go_MyRank/Txt_Num"));
            Assert.Equal("20", Label("DuelistMainWin", main + "Go_PlayerInfo/Go_DailyReward/Txt_Num"));
            Assert.True(GameRun.Find("DuelistMainWin", main + "Go_TitleAndStar/Go_Star/Img_Star1/Img_Star1").GetComponent<Image>().enabled);
            Assert.False(GameRun.Find("DuelistMainWin", main + "Go_TitleAndStar/Go_Star/Img_Star2/Img_Star2").GetComponent<Image>().enabled);
            ReadRules("DuelistMainWin", main + "Btn_RuleDescription", "A duel matches you against a player of a similar score; a win raises your score, a loss lowers it.", 2);

            GameRun.Click("DuelistMainWin", main + "Go_TitleAndStar/Btn_Title");
            GameRun.Frames(60, () => GameRun.IsOpen("DuelistRewardWin"));
            Assert.Equal("1100", Label("DuelistRewardWin", "Go_HighestScore/Txt_Num"));
            string titles = "Go_RewardList/Content/Go_Title";
            Assert.Equal("Duelist", Label("DuelistRewardWin", titles + "1/Txt_Name"));
            Assert.Equal("100", Label("DuelistRewardWin", titles + "1/Go_Reward/Txt_Num0"));
            Assert.False(GameRun.Find("DuelistRewardWin", titles + "1/Go_Bg_Unactivated").gameObject.activeSelf);
            Assert.Equal("2000", Label("DuelistRewardWin", titles + "2/Go_ScoreRequired/Txt_Num"));
            Assert.True(GameRun.Find("DuelistRewardWin", titles + "2/Go_Bg_Unactivated").gameObject.activeSelf);
            Assert.False(GameRun.Find("DuelistRewardWin", titles + "3").gameObject.activeSelf);
            GameRun.Click("DuelistRewardWin", "Btn_Close");

            // The duelists' ranking: the server's duelists by rank with their scores.
            GameRun.Click("DuelistMainWin", main + "Go_BtnList/Go_Rank/Btn_Rank");
            GameRun.Frames(120, () => GameRun.IsOpen("GeneralRankWin"));
            Assert.Equal("3", Label("GeneralRankWin", "Go_AsyncArenaInfo/Go_Layout/Go_MyRank/Txt_MyRankNum"));
            string rows = "Go_RankList/Content/Go_Rank";
            Assert.Equal("Bram", Label("GeneralRankWin", rows + "0/Go_Group/Txt_Name"));
            Assert.Equal("1200", Label("GeneralRankWin", rows + "1/Go_Group/Go_Layout/Txt_Score"));
            Assert.Equal("Aria", Label("GeneralRankWin", rows + "2/Go_Group/Txt_Name"));
            Assert.False(GameRun.Find("GeneralRankWin", rows + "3").gameObject.activeSelf);
        }
        finally
        {
            GameRun.End();
        }
    }

    // The world map's chapter island takes the player to the chapter map, which shows the stars earned;
    // the star rewards offer the chest the stars reach and claim it from the server, the next
    // chest then asking for more. A stage building tapped opens the stage's entry with its
    // stars and goals, and its start goes on to the team edit.
    [Fact]
    public void AChaptersStagesStarsAndStarRewardsShowAndAStageIsEntered()
    {
        InTheWorld();
        try
        {
            // Chapter 1's island tapped on the world map.
            BattleTests.OpenChapter(1, 2);
            ChapterBiz chapters = SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.mChapterBiz;
            // Chapter 1 is the newest: its two stages count three stars each.
            Assert.Equal("6", Label("ChapterMapWin", "Btn_StarReward/Txt_Num"));

            GameRun.Click("ChapterMapWin", "Btn_StarReward");
            GameRun.Frames(60, () => GameRun.IsOpen("StageStarRewardWin"));
            string chest = "Go_StageStarReward/Go_Reward/";
            Assert.Equal("6/3", Label("StageStarRewardWin", chest + "Go_Star/Txt_Num"));
            GameRun.Click("StageStarRewardWin", chest + "Btn_Receive");
            GameRun.Frames(120, () => Label("StageStarRewardWin", chest + "Go_Star/Txt_Num") == "6/6");
            Assert.Equal("6/6", Label("StageStarRewardWin", chest + "Go_Star/Txt_Num"));
            GameRun.Click("StageStarRewardWin", "Go_StageStarReward/Btn_Back");
            Assert.True(GameRun.IsOpen("ChapterMapWin"));

            // The chapter's stages stand on its island with their stars.
            GameObject building = GameObject.Find("Challenge_2");
            Assert.True(building.transform.Find("Stars/Star_3").gameObject.activeSelf);
            GameRun.Tap(building);
            GameRun.Frames(60, () => GameRun.IsOpen("StageInfoWin"));
            string info = "Go_StageInfo/Go_Stageinfo/";
            Assert.Equal("The Second Gate", Label("StageInfoWin", info + "Img_title/Txt_stagename"));
            Assert.True(GameRun.Find("StageInfoWin", info + "Img_Star3/Img_").gameObject.activeSelf);
            Assert.Equal("Clear within 60 seconds", Label("StageInfoWin", info + "Go_Condition2/Txt_Condition"));
            Assert.Equal(2, chapters.mChapterData.GetCurChallengeId().Value);

            // Energy, level and unlock allow the stage: the windows close for the team edit.
            GameRun.Click("StageInfoWin", "Go_StageInfo/Go_Start/Btn_Start");
            Assert.False(GameRun.IsOpen("StageInfoWin"));
            Assert.False(GameRun.IsOpen("ChapterMapWin"));
            Assert.False(Singleton<UIWindowController>.Instance.IsWindowOpened("TipsMessageWin"));
        }
        finally
        {
            GameRun.End();
        }
    }

    // The arena building opens the arena with the server's opponents, the higher grade first
    // and shown only by its grade, the player's rank and today's rank reward, and the fights
    // left today; its rules button shows its rules, its rank button lists the arena's ranking and
    // its record button the fights; an opponent's portrait shows the opponent's team, the
    // fights' add button buys a fight and the vigor's add button vigor.
    [Fact]
    public void TheArenaOpensWithItsOpponentsRankRecordsAndTeamsAndAFightAndVigorAreBought()
    {
        InTheWorld();
        try
        {
            BattleTests.OpenPlayMode("asyncArena");
            GameRun.Frames(120, () => GameRun.IsOpen("AsyncArenaWin"));
            Assert.True(GameRun.IsOpen("ArenaBgWin"));
            Assert.True(GameRun.IsOpen("AsyncArenaWin"));
            string player = "Go_Content/Go_PlayerInfo/";
            Assert.Equal("12", Label("AsyncArenaWin", player + "Go_RankInfo/Go_Rank/Go_RankNum/Txt_PlayRankNum"));
            Assert.Equal("40", Label("AsyncArenaWin", player + "Go_RankReward/Go_Reward_1/Txt_Num"));
            string opponents = "Go_Content/Go_TargetInfo/OpponentInfoRect/Go_OpponentInfoRoot/Go_Target_Win_AsyncArena_";
            // Cora is a grade above the player: her grade shows in place of her name and rank.
            Assert.Equal("Silver", Label("AsyncArenaWin", opponents + "0/Txt_Name"));
            Assert.False(GameRun.Find("AsyncArenaWin", opponents + "0/Go_Rank").gameObject.activeSelf);
            Assert.Equal("Rank up first", Label("AsyncArenaWin", opponents + "0/Btn_Fight/Text_Fight"));
            Assert.Equal("Dain", Label("AsyncArenaWin", opponents + "1/Txt_Name"));
            Assert.Equal("5", Label("AsyncArenaWin", opponents + "2/Go_Rank/Txt_RankNum"));
            Assert.Equal("Fight", Label("AsyncArenaWin", opponents + "2/Btn_Fight/Text_Fight"));
            Assert.Equal(Singleton<CharacterMgr>.Instance.PvpRefreshNum.Value.ToString(), Label("AsyncArenaWin", "Go_Content/Go_Limit/Go_Times/Txt_LimitNum"));
            ReadRules("AsyncArenaWin", "Btn_RuleDescription", "Fight an opponent ranked above you to take their rank when you win.", 3);

            // The rank button lists the arena's ranking from the server, the player's rank with it.
            GameRun.Click("AsyncArenaWin", player + "Go_Function/Go_Rank/Btn_Rank");
            GameRun.Frames(120, () => GameRun.IsOpen("GeneralRankWin"));
            Assert.Equal("12", Label("GeneralRankWin", "Go_AsyncArenaInfo/Go_Layout/Go_MyRank/Txt_MyRankNum"));
            Assert.Equal("Bronze", Label("GeneralRankWin", "Go_AsyncArenaInfo/Go_Layout/Go_Score/Txt_CurOwnNum"));
            Assert.Equal("Cora", Label("GeneralRankWin", "Go_RankList/Content/Go_Rank0/Go_Group/Txt_Name"));
            Assert.Equal("5", Label("GeneralRankWin", "Go_RankList/Content/Go_Rank1/Go_Group/Txt_Rank"));
            // The back key closes it.
            Input.PressKey(KeyCode.Escape);
            GameRun.Frames(30, () => !GameRun.IsOpen("GeneralRankWin"));
            Assert.False(GameRun.IsOpen("GeneralRankWin"));

            // The record button lists the server's fights, the newest first, each against the
            // other side: Dain's attack lost the player two places, the attack on Bram won three.
            GameRun.Click("AsyncArenaWin", player + "Go_Function/Go_Record/Btn_Record");
            GameRun.Frames(120, () => GameRun.IsOpen("ArenaRecordWin"));
            Transform records = GameRun.Find("ArenaRecordWin", "ScrollRect/Content");
            Assert.Equal(3, records.childCount);
            Assert.Equal("Dain", records.GetChild(1).Find("Go_OpponentInfo/Txt_Name").GetComponent<Text>().text);
            Assert.Equal("-2", records.GetChild(1).Find("Go_RankingChange/Txt_RankingChange").GetComponent<Text>().text);
            Assert.Equal("Bram", records.GetChild(2).Find("Go_OpponentInfo/Txt_Name").GetComponent<Text>().text);
            Assert.True(records.GetChild(2).Find("Go_Win").gameObject.activeSelf);

            GameRun.Click("ArenaRecordWin", "Btn_Close");

            // Bram's portrait shows his defence team: his level, rank and power, and his hero.
            string bram = "Go_Content/Go_TargetInfo/OpponentInfoRect/Go_OpponentInfoRoot/Go_Target_Win_AsyncArena_2/";
            GameRun.Click("AsyncArenaWin", bram + "Go_TeamIcon/Img_TeamFrame");
            GameRun.Frames(30, () => GameRun.IsOpen("AsyncArenaTeamInfoWin"));
            string team = "Go_TeamInfo/";
            Assert.Equal("Bram", Label("AsyncArenaTeamInfoWin", team + "Go_Player/Txt_Name"));
            Assert.Equal("10", Label("AsyncArenaTeamInfoWin", team + "Go_Player/Go_TeamLevel/Txt_TeamLevel"));
            Assert.Equal("5", Label("AsyncArenaTeamInfoWin", team + "Go_Player/Go_Rank/Txt_RankNum"));
            Assert.Equal("900", Label("AsyncArenaTeamInfoWin", team + "Go_Player/Go_Power/Txt_PowerNum"));
            Assert.True(GameRun.Find("AsyncArenaTeamInfoWin", team + "Go_HeroList/Go_Hero0").gameObject.activeSelf);
            Assert.Equal("10", Label("AsyncArenaTeamInfoWin", team + "Go_HeroList/Go_Hero0/HeroHeadPortraitCtrl/Go_Level/Txt_Level"));
            Assert.False(GameRun.Find("AsyncArenaTeamInfoWin", team + "Go_HeroList/Go_Hero1").gameObject.activeSelf);
            GameRun.Click("AsyncArenaTeamInfoWin", team + "Btn_Close");
            Assert.False(GameRun.IsOpen("AsyncArenaTeamInfoWin"));

            // The fights' add button buys one more fight for its diamonds, as many times a day as
            // the VIP level allows.
            int fights = Singleton<CharacterMgr>.Instance.PvpRefreshNum.Value;
            int diamonds = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Diamond);
            GameRun.Click("AsyncArenaWin", "Go_Content/Go_Limit/Go_Times/Btn_LimitAdd");
            GameRun.Frames(30, () => GameRun.IsOpen("AsyncArenaPurchaseWin"));
            string purchase = "Go_AsyncArenaPurchase/";
            Assert.Equal("20", Label("AsyncArenaPurchaseWin", purchase + "Go_Content/Txt_Num"));
            Assert.Equal("5 left", Label("AsyncArenaPurchaseWin", purchase + "Go_ButtonGrid/Btn_Ensure/Go_TimeLeft/Txt_TimeLeftTimes"));
            GameRun.Click("AsyncArenaPurchaseWin", purchase + "Go_ButtonGrid/Btn_Ensure");
            GameRun.Frames(120, () => !GameRun.IsOpen("AsyncArenaPurchaseWin"));
            Assert.False(GameRun.IsOpen("AsyncArenaPurchaseWin"));
            GameRun.Frames(60, () => Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Diamond) == diamonds - 20);
            Assert.Equal(fights + 1, Singleton<CharacterMgr>.Instance.PvpRefreshNum.Value);
            Assert.Equal((fights + 1).ToString(), Label("AsyncArenaWin", "Go_Content/Go_Limit/Go_Times/Txt_LimitNum"));
            Assert.Equal(diamonds - 20, Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Diamond));

            // The vigor's add button buys the convenient shop's vigor: its price, what it gives and
            // the purchases made show, and the vigor and diamonds on top change as the server answers.
            int vigor = Singleton<CurrencyMgr>.Instance.Vigor.Value;
            GameRun.Click("AsyncArenaWin", "Go_Top/Go_Vigor/Img_Base");
            GameRun.Frames(30, () => GameRun.IsOpen("PurchaseWin"));
            Assert.Equal("Spend 20 diamonds for 10 vigor?", Label("PurchaseWin", "Go_Buy/Txt_Buy"));
            Assert.Equal("0/5", Label("PurchaseWin", "Go_Buy/Go_Limit/Txt_Num"));
            GameRun.Click("PurchaseWin", "Go_Buy/Btn_Confirm");
            GameRun.Frames(120, () => !GameRun.IsOpen("PurchaseWin") && Singleton<CurrencyMgr>.Instance.Vigor.Value == vigor + 10);
            Assert.False(GameRun.IsOpen("PurchaseWin"));
            Assert.Equal((vigor + 10) + "/" + Singleton<CurrencyMgr>.Instance.VigorUpperLimit.Value, Label("AsyncArenaWin", "Go_Top/Go_Vigor/Txt_Num"));
            GameRun.Frames(60, () => Label("AsyncArenaWin", "Go_Top/Go_Diamond/Txt_Num") == (diamonds - 40).ToString());
            Assert.Equal((diamonds - 40).ToString(), Label("AsyncArenaWin", "Go_Top/Go_Diamond/Txt_Num"));
        }
        finally
        {
            GameRun.End();
        }
    }

    // The rob building opens the rob window with the pyx whose shards the server says the
    // player holds; its avoid-war button lists the shields with their hours and prices, and a
    // shield used is answered with the seconds the player is protected, which the rob window
    // then counts down; a rob under the shield asks first and drops it.
    [Fact]
    public void AnAvoidWarShieldIsBoughtFromTheRobWindow()
    {
        InTheWorld();
        RobBiz.avoidWarTime = 0;
        try
        {
            BattleTests.OpenPlayMode("rob");
            GameRun.Frames(120, () => GameRun.IsOpen("RobWin"));
            GameRun.Frames(2, () => false);
            Assert.True(GameRun.IsOpen("RobWin"));
            Assert.True(GameRun.Find("RobWin", "Go_Rob/Go_Shard/Go_Quality_2").gameObject.activeSelf);
            Assert.False(GameRun.Find("RobWin", "Go_Rob/Go_TimeLeft").gameObject.activeSelf);

            GameRun.Click("RobWin", "Go_Rob/Btn_Warfree");
            GameRun.Frames(60, () => GameRun.IsOpen("RobAvoidWarWin"));
            string shield = "Go_RobWarFree/Go_WarFreeType/Go_Type1/";
            Assert.Contains("Shield of Four Hours", Label("RobAvoidWarWin", shield + "Txt_Name"));
            Assert.Equal("4", Label("RobAvoidWarWin", shield + "Txt_Time"));
            Assert.Equal("30", Label("RobAvoidWarWin", shield + "Go_Price/Txt_Num"));

            GameRun.Click("RobAvoidWarWin", shield + "Btn_Use");
            GameRun.Frames(120, () => RobBiz.avoidWarTime > 0);
            GameRun.Frames(2, () => false);
            Assert.True(GameRun.Find("RobAvoidWarWin", "Go_RobWarFree/Go_TimeLeft").gameObject.activeSelf);
            GameRun.Click("RobAvoidWarWin", "Btn_Close");
            GameRun.Frames(2, () => false);
            Assert.True(GameRun.Find("RobWin", "Go_Rob/Go_TimeLeft").gameObject.activeSelf);
            Assert.StartsWith("00:59:", Label("RobWin", "Go_Rob/Go_TimeLeft/Txt_Num"));

            // Under the shield a rob of the pyx's missing shard from the opponents' list waits for
            // the player's confirmation; once confirmed it goes out and drops the shield.
            GameRun.Tap(GameRun.Find("RobWin", "Go_Rob/Go_TreasureList/Go_Layout").GetChild(0).gameObject);
            GameRun.Tap(GameRun.Find("RobWin", "Go_Rob/Go_Shard/Go_Quality_2/Go_Shard_2").gameObject);
            GameRun.Frames(120, () => GameRun.IsOpen("RobPlayerListWin"));
            GameRun.Click("RobPlayerListWin", "Go_RobPlayerList/Go_PlayerList/Go_Player1/Btn_Rob");
            Assert.True(GameRun.IsOpen("ConfirmCancelWin"));
            Assert.True(RobBiz.avoidWarTime > 0);
            GameRun.Click("ConfirmCancelWin", "Go_MessageBox/Go_ButtonGrid/Btn_Ensure");
            GameRun.Frames(120, () => GameRun.IsOpen("RobBattleWin"));
            Assert.True(GameRun.IsOpen("RobBattleWin"));
            Assert.Equal(0f, RobBiz.avoidWarTime);
        }
        finally
        {
            RobBiz.avoidWarTime = 0;
            GameRun.End();
        }
    }
}
