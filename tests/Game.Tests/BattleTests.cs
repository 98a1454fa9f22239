using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

[Collection("PlayerLoop")]
public class BattleTests
{
    static void RunUntil(Func<bool> _done, int _maxFrames)
    {
        for (int i = 0; i < _maxFrames && !_done(); i++)
        {
            PlayerLoop.RunFrame();
        }
        Assert.True(_done());
    }

    // Enters the shipped single-player dungeon as the stage manager does: its scene, then its stage
    // and battle manager, loaded with hero 1 in the attack team.
    static SinglePlayerDungeonStage EnterDungeon()
    {
        DebugAsset.Load_LocalAsset = true;
        if (!CatGame.IsValid())
        {
            // The game's root, without its start: the tables and the player's data are set here.
            new GameObject("CatGame").AddComponent<CatGame>().enabled = false;
            new GameObject("GameBase").AddComponent<GameBase>();
        }
        if (!SingletonMonoBehaviour<UIRootTwoD>.IsValid())
        {
            UnityEngine.Object.DontDestroyOnLoad(UnityEngine.Object.Instantiate(Resources.Load("Test/UIRootTwoD")));
        }
        if (!SingletonMonoBehaviour<UIRootThreeD>.IsValid())
        {
            UnityEngine.Object.DontDestroyOnLoad(UnityEngine.Object.Instantiate(Resources.Load("Test/UIRootThreeD")));
        }
        GameRun.RunToEnd(Singleton<LocalAssetMgr>.Instance.Init());
        Singleton<RefDataMgr>.Instance.InitLoadingBasic();
        GameRun.RunToEnd(Singleton<CatConfigDataMgr>.Instance.Init());
        GameRun.RunToEnd(Singleton<RefDataMgr>.Instance.Init());
        Singleton<RefDataMgr>.Instance.InitLanguage(true, true);
        Singleton<CharacterMgr>.Instance.Init();
        Singleton<PersistentMgr>.Instance.Init();
        HeroModule.BizHero.Initialize();
        HeroModule.BizHero.InitServerHero(new System.Collections.Generic.List<NetClient.HeroInfo>
        {
            new NetClient.HeroInfo { _hero_id = 1, _level = 1, _star = 10, _runes = string.Empty, _skills_level = "1,1,1,1,1,1" },
        });
        Singleton<GameGuideManager>.Instance.Init();

        Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(EDungeonType.LevelChallenge, EDungeonTeamType.Attacker)).AddHero(1);

        Singleton<DungeonMgr>.Instance.EDungeonType = EDungeonType.LevelChallenge;
        DungeonStage.stageData = StageData.GetRefData(1);
        DungeonStage.challenge = RefChallenge.GetRefdata(DungeonStage.stageData.Id_Server);
        Unity.LoadLevel(DungeonStage.stageData.sceneName, false);
        PlayerLoop.RunFrame();
        GameObject stageGo = new GameObject("Stage");
        stageGo.AddComponent<SinglePlayerBattleManager>();
        SinglePlayerDungeonStage stage = stageGo.AddComponent<SinglePlayerDungeonStage>();
        GameRun.RunToEnd(stage.StageLoad(_progress => { }));
        return stage;
    }

    // The stage goes with its battle window, closed first so its controls let go of the battle's
    // managers, which a later start keeps.
    static void Leave(DungeonStage _stage)
    {
        Singleton<UIWindowController>.Instance.CloseWindow("BattleWin");
        UnityEngine.Object.DestroyImmediate(_stage.gameObject);
    }

    // An actor of the tables on a side of the battle, with no entrance: it can fight at once.
    static ActorInfo Spawn(DungeonStage _stage, int _actorId, EFighterType _side)
    {
        ActorInfo actor = ActorInfo.CreateActor(_stage.GenerateActorInstId(), _actorId, true, false);
        _stage.BattleMgr.AddActor(actor, (int)_side, _side);
        actor.InitBattleProperties();
        return actor;
    }

    // An attack's clip starts its skill and, at its hit event, sweeps the caster's front: the enemy
    // there takes the phase's damage (its percent of the attack less half the defence) once the
    // event is reached, the one behind the caster none.
    [Fact]
    public void AnAttacksHitLandsAtItsClipsEventOnTheEnemyInFront()
    {
        SinglePlayerDungeonStage stage = EnterDungeon();
        ActorInfo caster = Spawn(stage, 2, EFighterType.Attacker);
        ActorInfo front = Spawn(stage, 2, EFighterType.Defencer);
        ActorInfo behind = Spawn(stage, 2, EFighterType.Defencer);
        caster.Actor.Position = new Vector3(20f, 0f, 20f);
        front.Actor.Position = new Vector3(20f, 0f, 22f);
        behind.Actor.Position = new Vector3(20f, 0f, 18f);
        PlayerLoop.RunFrame();

        Assert.True(caster.Actor.PushAct(ActionCmd.Attack(front.Actor, 0)));
        PlayerLoop.RunFrame();
        Assert.True(caster.Actor.IsAttacking);
        Assert.Equal(500, front.Properties.Hp.Value);

        // 500 hp - (100 attack - 80 defence / 2) * 100%
        RunUntil(() => front.Properties.Hp.Value == 440, 30);
        Assert.Equal(500, behind.Properties.Hp.Value);
        Leave(stage);
    }

    // A time limit star holds while the battle clock is under the limit and is lost once it passes.
    [Fact]
    public void TheTimeLimitStarIsLostWhenTheClockPassesTheLimit()
    {
        SinglePlayerDungeonStage stage = EnterDungeon();
        Singleton<BattleWinMgr>.Instance.StartTiming = true;
        StarRatingController_LimitTime star = new GameObject("Star").AddComponent<StarRatingController_LimitTime>();

        star.Init(stage, 2, 1);

        Assert.True(stage.starRatingIsFinish2);
        RunUntil(() => !stage.starRatingIsFinish2, 45);
        Leave(stage);
    }

    // A mob sent across the wall of the path finder's room walks round the wall's top along its
    // path to the destination.
    [Fact]
    public void AMobSentAcrossAWallWalksRoundItToTheDestination()
    {
        SinglePlayerDungeonStage stage = EnterDungeon();
        Singleton<PF.PathFinder>.Instance.Load_ScriptableObject(PathFinderTests.RoomData());
        // The stage's own mob comes first (the hero stands in its trigger); this one joins its side.
        RunUntil(() => stage.BattleMgr.GetGroupActorList((int)EFighterType.Defencer).Count == 1, 30);
        ActorInfo mob = Spawn(stage, 2, EFighterType.Defencer);
        mob.Actor.Position = new Vector3(2f, 0f, 2f);
        mob.Actor.UsePathFinding = true;
        PlayerLoop.RunFrame();

        Assert.True(mob.Actor.TrackingTargetPosition(new Vector3(8f, 0f, 2f)));
        float highest = 0f;
        RunUntil(() =>
        {
            highest = Mathf.Max(highest, mob.Position.z);
            return Vector3.Distance(mob.Position, new Vector3(8f, 0f, 2f)) < 0.1f;
        }, 300);
        Assert.True(highest > 7.5f);
        Leave(stage);
    }

    // The player in the main city, its show over.
    internal static void InTheCity()
    {
        GameRun.Start();
        GameRun.EnterCity();
    }

    // The main window's challenge entrance flies to the play modes' island, where the mode's
    // building (arena, boss, trial, rob, tower, duelist) is tapped.
    internal static void OpenPlayMode(string _building)
    {
        GameRun.Click("MainWin", "Go_Entrance/Btn_Challenge");
        GameRun.Frames(300, () => GameRun.IsOpen("ChapterMapWin") && GameObject.Find(_building) != null);
        GameRun.Tap(GameObject.Find(_building));
    }

    // The world map's button, then the chapter's island: the chapter's map opens with its stages'
    // buildings (_stage's among them).
    internal static void OpenChapter(int _chapter, int _stage)
    {
        GameRun.Click("MainWin", "Go_ConvertButtonRight/Btn_ToWord");
        GameRun.Frames(300, () => !SingletonMonoBehaviour<CrossFadeExample>.Instance.InProgress);
        GameRun.Tap(GameObject.Find("Island_" + _chapter));
        GameRun.Frames(300, () => GameRun.IsOpen("ChapterMapWin") && GameObject.Find("Challenge_" + _stage) != null);
        Assert.True(GameRun.IsOpen("ChapterMapWin"));
    }

    // ... and the stage's building on it: the stage's entry opens.
    static void OpenStage(int _chapter, int _stage)
    {
        OpenChapter(_chapter, _stage);
        GameRun.Tap(GameObject.Find("Challenge_" + _stage));
        GameRun.Frames(60, () => GameRun.IsOpen("StageInfoWin"));
        Assert.True(GameRun.IsOpen("StageInfoWin"));
    }

    // In the team edit the first hero of the list (Aria) joins the team, unless an earlier fight
    // of this run left her in it.
    internal static void ChooseTeam()
    {
        GameRun.Frames(60, () => GameRun.IsOpen("TeamEditWin"));
        Assert.True(GameRun.IsOpen("TeamEditWin"));
        Transform list = GameRun.Find("TeamEditWin", "Go_List/Go_ScrollList/Go_HeroList");
        GameRun.Frames(10, () => list.childCount > 0);
        Assert.Equal("Aria", list.GetChild(0).Find("Go_Name/Txt_HeroName").GetComponent<UnityEngine.UI.Text>().text);
        if (!list.GetChild(0).Find("Img_Adorn").gameObject.activeSelf)
        {
            GameRun.Tap(list.GetChild(0).gameObject);
        }
        Assert.True(list.GetChild(0).Find("Img_Adorn").gameObject.activeSelf);
    }

    // ... and the start is pressed; a team with a place left is confirmed.
    internal static void ChooseTeamAndStart()
    {
        ChooseTeam();
        GameRun.Click("TeamEditWin", "Btn_Start");
        if (GameRun.IsOpen("ConfirmCancelWin"))
        {
            GameRun.Click("ConfirmCancelWin", "Go_MessageBox/Go_ButtonGrid/Btn_Ensure");
        }
    }

    static SinglePlayerDungeonStage InTheStage()
    {
        GameRun.Frames(600, () => Singleton<StageMgr>.Instance.Stage is SinglePlayerDungeonStage && !Singleton<StageMgr>.Instance.IsLoading && GameRun.IsOpen("BattleWin"));
        Assert.True(GameRun.IsOpen("BattleWin"));
        return (SinglePlayerDungeonStage)Singleton<StageMgr>.Instance.Stage;
    }

    // Back in the city once the stage's window is quit, with the main window.
    static void BackInTheCity()
    {
        GameRun.Frames(900, () => !Singleton<StageMgr>.Instance.IsLoading && Singleton<StageMgr>.Instance.Stage is MainStage && GameRun.IsOpen("MainWin"));
        Assert.True(GameRun.IsOpen("MainWin"));
    }

    // From the start: in the world the player goes to the world map, taps chapter 1's island and
    // its first stage, starts it and chooses the team; the dungeon loads with its battle window.
    // A skill button held shows the skill and let go casts it, then the stage's auto battle hands
    // the hero to its AI: the hero enters the stage's trigger, the mob spawns, and the two fight
    // with their normal attacks, whose clips start the skills and land their hits (damage, and the
    // hero's buff), until the mob falls; the result goes to the server and the settlement window
    // shows the three stars won and the gold, the team's level-up the experience brings and the
    // hero's damage. Its quit brings the city back at the chapter map, where the stage is swept.
    [Fact]
    public void AStageIsEnteredThroughTheTeamEditAndWonToItsThreeStars()
    {
        InTheCity();
        try
        {
            // The main window shows the team's power, counting up to it.
            Assert.True(GameRun.IsOpen("PowerChangeWin"));
            Assert.True(GameRun.Find("PowerChangeWin", "Go_Power/Img_ArrowUp").gameObject.activeSelf);
            string power = Singleton<CharacterMgr>.Instance.CombatPower.Value.ToString();
            GameRun.Frames(90, () => GameRun.Find("PowerChangeWin", "Go_Power/Txt_Num").GetComponent<UnityEngine.UI.Text>().text == power);
            Assert.Equal(power, GameRun.Find("PowerChangeWin", "Go_Power/Txt_Num").GetComponent<UnityEngine.UI.Text>().text);

            OpenStage(1, 1);
            GameRun.Click("StageInfoWin", "Go_StageInfo/Go_Start/Btn_Start");
            ChooseTeamAndStart();
            SinglePlayerDungeonStage stage = InTheStage();
            ActorInfo hero = Singleton<PlayerMgr>.Instance.GetMainHero().ActorData;

            // Once the hero's entrance is over and the skill is ready, the first skill button is
            // held: the skill's box shows its name. Let go, the box goes and the button casts the
            // hero's first moba skill, which its clip starts and completes; the skill then cools
            // down again.
            ActorMobaSkillInfo moba = hero.SkillMgr.GetMobaSkillInfo(111);
            CooldownButton skill = GameRun.Find("BattleWin", "Go_HeroSkill/Btn_Skill01").GetComponent<CooldownButton>();
            GameRun.Frames(60, () => hero.Actor.IsInvincible());
            GameRun.Frames(300, () => !hero.Actor.IsInvincible() && moba.CheckMobaSkillCanUse(Time.time) && skill.interactable);
            PointerEventData finger = new PointerEventData(null);
            ExecuteEvents.Execute(skill.gameObject, finger, ExecuteEvents.pointerDownHandler);
            GameRun.Frames(90, () => GameRun.IsOpen("BattleSkillInfoWin"));
            Assert.Equal("First Skill", GameRun.Find("BattleSkillInfoWin", "Go_BattleSkillInfo/Go_Layout/Go_SkillName/Txt_SkillName").GetComponent<UnityEngine.UI.Text>().text);
            Assert.False(Singleton<MobaSkillManager>.Instance.IsCastingMobaSkill);
            ExecuteEvents.Execute(skill.gameObject, finger, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.Execute(skill.gameObject, finger, ExecuteEvents.pointerClickHandler);
            Assert.False(GameRun.IsOpen("BattleSkillInfoWin"));
            GameRun.Frames(90, () => Singleton<MobaSkillManager>.Instance.IsCastingMobaSkill);
            Assert.True(Singleton<MobaSkillManager>.Instance.IsCastingMobaSkill);
            GameRun.Frames(60, () => !Singleton<MobaSkillManager>.Instance.IsCastingMobaSkill);
            Assert.False(Singleton<MobaSkillManager>.Instance.IsCastingMobaSkill);
            Assert.False(moba.CheckMobaSkillCanUse(Time.time));

            // The player has done the auto battle's guide: the stage goes on auto battle by itself
            // a while after its start.
            GameRun.Frames(90, () => Singleton<AutoFightMgr>.Instance.IsAutoFire);
            Assert.True(Singleton<AutoFightMgr>.Instance.IsAutoFire);
            GameRun.Frames(60, () => stage.BattleMgr.GetGroupActorList((int)EFighterType.Defencer).Count == 1);
            ActorInfo mob = stage.BattleMgr.GetGroupActorList((int)EFighterType.Defencer)[0];
            // Each of the hero's hits that leaves the mob standing raises its attack a while (its
            // phase's caster buff).
            int attack = hero.Properties.PhysAtk;
            GameRun.Frames(300, () => hero.Properties.PhysAtk > attack);
            Assert.True(mob.Properties.Hp.Value < mob.Properties.MaxHp.Value);
            Assert.True(hero.Properties.PhysAtk > attack);
            GameRun.Frames(900, () => GameRun.IsOpen("BattleSettlementWin"));

            Assert.True(mob.IsDead());
            // The mob's hits landed too.
            Assert.True(hero.Properties.Hp.Value < hero.Properties.MaxHp.Value);
            Assert.True(GameRun.IsOpen("BattleSettlementWin"));
            Assert.False(GameRun.IsOpen("BattleWin"));
            Assert.True(GameRun.Find("BattleSettlementWin", "Img_Bg/Go_Vic/Img_Star3/Img_Star3").gameObject.activeSelf);
            Assert.True(GameRun.Find("BattleSettlementWin", "Img_Bg/Go_Tips/Go_tip3/Img_star/Img_star_light").gameObject.activeSelf);
            Assert.Equal("+150", GameRun.Find("BattleSettlementWin", "Img_Bg/Img_Info/Txt_GLOD").GetComponent<UnityEngine.UI.Text>().text);

            // The stage's experience fills the team's level 30: the server raises it to 31, the
            // level-up window shows the level before and after, and taps on the screen skip its
            // show and close it; the settlement marks the level-up.
            Assert.True(GameRun.IsOpen("TeamLevelUPWin"));
            Assert.True(GameRun.Find("BattleSettlementWin", "Img_Bg/Img_Info/Img_LevelUP").gameObject.activeSelf);
            string level = "Go_Win/Go_LevelUPInfo/Go_TeamLevelUpInfo0/";
            Assert.Equal("30", GameRun.Find("TeamLevelUPWin", level + "Txt_Num_Old").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal("31", GameRun.Find("TeamLevelUPWin", level + "Txt_Num_New").GetComponent<UnityEngine.UI.Text>().text);
            GameRun.Frames(600, () =>
            {
                if (GameRun.IsOpen("TeamLevelUPWin"))
                {
                    GameRun.Click("TeamLevelUPWin", "Go_Win/Btn_Click");
                }
                return !GameRun.IsOpen("TeamLevelUPWin");
            });
            Assert.False(GameRun.IsOpen("TeamLevelUPWin"));
            Assert.Equal(31, Singleton<CharacterMgr>.Instance.TeamLevel.Value);

            // The numbers button shows the hero's damage, the whole of the team's.
            GameRun.Click("BattleSettlementWin", "Img_Bg/Btn_DataStatistics");
            GameRun.Frames(30, () => GameRun.IsOpen("PVEBattleDateInfoWin"));
            string aria = "Go_DateInfo/Go_PlayerHero/Go_PlayerHero1/";
            Assert.True(GameRun.Find("PVEBattleDateInfoWin", aria.TrimEnd('/')).gameObject.activeSelf);
            Assert.True(int.Parse(GameRun.Find("PVEBattleDateInfoWin", aria + "Txt_damage").GetComponent<UnityEngine.UI.Text>().text) >= mob.Properties.MaxHp.Value);
            Assert.Equal(1f, GameRun.Find("PVEBattleDateInfoWin", aria + "Pgb_CurExp").GetComponent<UnityEngine.UI.Slider>().value);
            GameRun.Click("PVEBattleDateInfoWin", "Go_DateInfo/Btn_close");
            Assert.False(GameRun.IsOpen("PVEBattleDateInfoWin"));

            GameRun.Click("BattleSettlementWin", "Img_Bg/Go_Btn/Btn_Quit");
            BackInTheCity();
            Assert.True(GameRun.IsOpen("ChapterMapWin"));

            // The stage won to its three stars is swept from its entry: the run's row shows its
            // experience, gold and items, and the gold comes to the player.
            int gold = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Gold);
            GameRun.Tap(GameObject.Find("Challenge_1"));
            GameRun.Frames(60, () => GameRun.IsOpen("StageInfoWin"));
            GameRun.Click("StageInfoWin", "Go_StageInfo/Go_Start/Btn_Vanquish");
            GameRun.Frames(120, () => GameRun.IsOpen("StageRushResultWin"));
            Assert.True(GameRun.IsOpen("StageRushResultWin"));
            GameRun.Tap(Singleton<UIWindowController>.Instance.GetWindowGameObject("StageRushResultWin"));
            string run = "Go_StageRushResult/Go_RushResult/Go_ScrollList/Go_RushResultList/Go_Result0/";
            GameRun.Frames(60, () => GameRun.Find("StageRushResultWin", run + "Go_RewardList/Go_List/Go_Reward0").gameObject.activeSelf);
            Assert.Equal("Battle 1", GameRun.Find("StageRushResultWin", run + "Go_RushResult/Txt_Time").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal("150", GameRun.Find("StageRushResultWin", run + "Go_RushResult/Go_List/Go_Coin/Txt_Num").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal("30", GameRun.Find("StageRushResultWin", run + "Go_RushResult/Go_List/Go_TeamExp/Txt_Num").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal("2", GameRun.Find("StageRushResultWin", run + "Go_RewardList/Go_List/Go_Reward0/Txt_ItemNum").GetComponent<UnityEngine.UI.Text>().text);
            Assert.False(GameRun.Find("StageRushResultWin", "Go_StageRushResult/Go_RushResult/Go_ScrollList/Go_RushResultList/Go_Result1").gameObject.activeSelf);
            Assert.Equal(gold + 150, Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Gold));
            GameRun.Frames(60, () => GameRun.Find("StageRushResultWin", "Go_StageRushResult/Btn_Confirm").gameObject.activeSelf);
            Assert.Equal("Swept 1 times", GameRun.Find("StageRushResultWin", "Go_StageRushResult/Btn_Rush/Text").GetComponent<UnityEngine.UI.Text>().text);
            GameRun.Click("StageRushResultWin", "Go_StageRushResult/Btn_Confirm");
            Assert.False(GameRun.IsOpen("StageRushResultWin"));
        }
        finally
        {
            GameRun.End();
        }
    }

    // Stage 2's mob is twenty times as strong: the paused battle goes on, the hero falls and the
    // failure window shows the stage's time; its quit brings the city back.
    [Fact]
    public void AStageIsLostAndTheFailureQuitsToTheCity()
    {
        InTheCity();
        try
        {
            OpenStage(1, 2);
            GameRun.Click("StageInfoWin", "Go_StageInfo/Go_Start/Btn_Start");
            ChooseTeamAndStart();
            SinglePlayerDungeonStage stage = InTheStage();

            GameRun.Click("BattleWin", "Btn_Pause");
            GameRun.Frames(30, () => GameRun.IsOpen("BattlePauseWin"));
            Assert.True(GameRun.IsOpen("BattlePauseWin"));
            Assert.Equal(0f, CatGame.CurrentTimeScale);
            GameRun.Click("BattlePauseWin", "Go_MainFrame/Go_ButtonGrid/Btn_ContinueLevel");
            Assert.False(GameRun.IsOpen("BattlePauseWin"));
            Assert.Equal(1f, CatGame.CurrentTimeScale);

            GameRun.Click("BattleWin", "Btn_AutoBattle");
            GameRun.Frames(1500, () => GameRun.IsOpen("BattleFailureWin"));
            Assert.True(GameRun.IsOpen("BattleFailureWin"));
            Assert.True(stage.IsFailure.Value);
            Assert.True(Singleton<PlayerMgr>.Instance.PlayerInfo.IsAllDead());
            Assert.True(GameRun.Find("BattleFailureWin", "Go_Time").gameObject.activeSelf);
            GameRun.Frames(60, () => false);
            Assert.False(GameRun.IsOpen("BattleSettlementWin"));

            GameRun.Click("BattleFailureWin", "Go_BtnList/Btn_Quit");
            BackInTheCity();
        }
        finally
        {
            GameRun.End();
        }
    }

    // Stage 4's three tries of the day are spent: its start opens the purchase of more, with the
    // price and the purchases left; bought, the window closes, the tries show again and the
    // diamonds are paid.
    [Fact]
    public void AStagesSpentTriesAreBoughtBackForDiamonds()
    {
        InTheCity();
        try
        {
            int diamonds = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Diamond);
            OpenStage(2, 4);
            Assert.Equal("0 tries left today", GameRun.Find("StageInfoWin", "Go_StageInfo/Go_Start/Txt_FreeVanquish").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal("Buy more tries", GameRun.Find("StageInfoWin", "Go_StageInfo/Go_Start/Btn_Start/Text").GetComponent<UnityEngine.UI.Text>().text);
            GameRun.Click("StageInfoWin", "Go_StageInfo/Go_Start/Btn_Start");
            GameRun.Frames(60, () => GameRun.IsOpen("GeneralResetTimesWin"));
            Assert.True(GameRun.IsOpen("GeneralResetTimesWin"));
            string buy = "Go_GeneralResetTimes/Go_ButtonGrid/Btn_Ensure";
            Assert.Equal("20", GameRun.Find("GeneralResetTimesWin", "Go_GeneralResetTimes/Go_Content/Txt_Num").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal("3 left", GameRun.Find("GeneralResetTimesWin", buy + "/Go_TimeLeft/Txt_TimeLeftTimes").GetComponent<UnityEngine.UI.Text>().text);

            GameRun.Click("GeneralResetTimesWin", buy);
            Assert.False(GameRun.IsOpen("GeneralResetTimesWin"));
            UnityEngine.UI.Text tries = GameRun.Find("StageInfoWin", "Go_StageInfo/Go_Start/Txt_FreeVanquish").GetComponent<UnityEngine.UI.Text>();
            GameRun.Frames(120, () => tries.text == "3 tries left today");
            Assert.Equal("3 tries left today", tries.text);
            Assert.Equal("Start", GameRun.Find("StageInfoWin", "Go_StageInfo/Go_Start/Btn_Start/Text").GetComponent<UnityEngine.UI.Text>().text);
            GameRun.Frames(60, () => Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Diamond) == diamonds - 20);
            Assert.Equal(diamonds - 20, Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Diamond));
        }
        finally
        {
            GameRun.End();
        }
    }

    // The player's card's power-up button lists the ways to grow stronger: the level-up tab the
    // stages and the heroes' levels, the equipment tab the recommended equipment; the stages'
    // go button takes the player to the newest chapter's map.
    [Fact]
    public void TheWaysToGrowStrongerLeadToTheStages()
    {
        InTheCity();
        try
        {
            GameRun.Click("MainWin", "Go_TeamInfo/Btn_HeadIcon");
            GameRun.Frames(60, () => GameRun.IsOpen("CharacterInfoWin"));
            GameRun.Click("CharacterInfoWin", "Go_BtnList/Btn_PowerUp");
            GameRun.Frames(60, () => GameRun.IsOpen("PowerUpWin"));
            Assert.True(GameRun.IsOpen("PowerUpWin"));
            string rows = "Go_PowerUp/Go_Layout/Go_ScrollRect/Go_List/Go_PowerUpItem";
            Assert.Equal("Fight stages", GameRun.Find("PowerUpWin", rows + "0/Go_LevelUp/Txt_Name").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal("Level up heroes", GameRun.Find("PowerUpWin", rows + "1/Go_LevelUp/Txt_Name").GetComponent<UnityEngine.UI.Text>().text);
            Assert.False(GameRun.Find("PowerUpWin", rows + "2").gameObject.activeSelf);

            GameRun.Click("PowerUpWin", "Go_PowerUp/Go_ToggleList/Tog_Toggle1");
            Assert.True(GameRun.Find("PowerUpWin", "Go_PowerUp/Go_EquipLayout").gameObject.activeSelf);
            string equips = "Go_PowerUp/Go_EquipLayout/Go_ScrollRect/Go_List/Go_PowerUpItem";
            Assert.Equal("Iron Sword", GameRun.Find("PowerUpWin", equips + "0/Go_Equip/Txt_Name").GetComponent<UnityEngine.UI.Text>().text);
            Assert.False(GameRun.Find("PowerUpWin", equips + "1").gameObject.activeSelf);

            GameRun.Click("PowerUpWin", "Go_PowerUp/Go_ToggleList/Tog_Toggle0");
            GameRun.Click("PowerUpWin", rows + "0/Btn_Go");
            GameRun.Frames(300, () => GameRun.IsOpen("ChapterMapWin"));
            Assert.True(GameRun.IsOpen("ChapterMapWin"));
        }
        finally
        {
            GameRun.End();
        }
    }
}
