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

    // An actor of the tables on a side of the battle, with no entrance: it can fight at once.
    static ActorInfo Spawn(DungeonStage _stage, int _actorId, EFighterType _side)
    {
        ActorInfo actor = ActorInfo.CreateActor(_stage.GenerateActorInstId(), _actorId, true, false);
        _stage.BattleMgr.AddActor(actor, (int)_side, _side);
        actor.InitBattleProperties();
        return actor;
    }

    // The caster's skill 201 hits the target until it falls (at most ten hits).
    static void HitUntilDead(ActorInfo _caster, ActorInfo _target)
    {
        for (int i = 0; i < 10 && !_target.IsDead(); i++)
        {
            AttackInfo hit = AttackInfo.Spawn();
            hit.casterActor = _caster.Actor;
            hit.casterActorInfo = _caster;
            hit.hitData = new HitData();
            hit.skillInfo = RefSkill.GetRefData(201);
            hit.skillPhaseInfo = RefSkillPhase.GetRefData(10101);
            _target.Actor.AttackedDeal.PushAttacked(hit);
        }
    }

    // A physical hit deals the phase's percent of attack less half the defence, plus its fixed damage.
    [Fact]
    public void AHitDealsItsPhaseDamageAfterHalfTheDefence()
    {
        SinglePlayerDungeonStage stage = EnterDungeon();
        ActorInfo caster = Spawn(stage, 2, EFighterType.Attacker);
        ActorInfo target = Spawn(stage, 2, EFighterType.Defencer);
        AttackInfo hit = AttackInfo.Spawn();
        hit.casterActor = caster.Actor;
        hit.casterActorInfo = caster;
        hit.hitData = new HitData();
        hit.skillInfo = RefSkill.GetRefData(201);
        hit.skillPhaseInfo = RefSkillPhase.GetRefData(10101);

        target.Actor.AttackedDeal.PushAttacked(hit);

        // 500 hp - ((100 attack - 80 defence / 2) * 150% + 10)
        Assert.Equal(400, target.Properties.Hp.Value);
    }

    // An attack's clip starts its skill and, at its hit event, sweeps the caster's front: the enemy
    // there takes the phase's damage once the event is reached, the one behind the caster none.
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
        UnityEngine.Object.DestroyImmediate(stage.gameObject);
    }

    // A buff changes its property while it lasts and gives it back when it runs out.
    [Fact]
    public void ABuffRaisesAttackUntilItRunsOut()
    {
        SinglePlayerDungeonStage stage = EnterDungeon();
        ActorInfo mob = Spawn(stage, 2, EFighterType.Defencer);

        mob.BuffMgr.AddBuff(1);

        Assert.Equal(150, mob.Properties.PhysAtk);
        RunUntil(() => mob.Properties.PhysAtk == 100, 90);
    }

    // The mob AI tree (the ai table's "Mob" row), here driving a fighter on the player's side,
    // attacks an enemy within reach and closes in on one out of it.
    [Fact]
    public void TheMobAIAttacksAnEnemyInReachAndClosesInOnOneOutOfIt()
    {
        SinglePlayerDungeonStage stage = EnterDungeon();
        ActorInfo enemy = Spawn(stage, 2, EFighterType.Defencer);
        ActorInfo fighter = Spawn(stage, 2, EFighterType.Attacker);
        ControledActorAI ai = (ControledActorAI)fighter.Actor.AI;
        ai.InitAICtrl();

        fighter.Actor.Position = enemy.Position + new Vector3(0f, 0f, 10f);
        PlayerLoop.RunFrame();
        ai.AiCtrl.ExecuteAction();
        Assert.Equal(enemy.Actor, fighter.Actor.TargetActor);
        Assert.Equal(ActionType.Tracking, fighter.Actor.LastCmd.Value.commandType);

        fighter.Actor.Position = enemy.Position + new Vector3(0f, 0f, 2f);
        PlayerLoop.RunFrame();
        ai.AiCtrl.ExecuteAction();
        Assert.Equal(ActionType.Attack, fighter.Actor.LastCmd.Value.commandType);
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
    }

    // A survival stage passes once it has lasted its time.
    [Fact]
    public void ASurvivalStagePassesOnceItsTimeIsUp()
    {
        SinglePlayerDungeonStage stage = EnterDungeon();
        SurvivalModeController mode = stage.gameObject.AddComponent<SurvivalModeController>();

        mode.Init(new StageData { OverTime = 1f });

        PlayerLoop.RunFrame();
        Assert.False(stage.IsCompleted.Value);
        RunUntil(() => stage.IsCompleted.Value, 45);
        UnityEngine.Object.DestroyImmediate(stage.gameObject);
    }

    // Defence is lost when its time runs out.
    [Fact]
    public void ADefenceIsLostWhenItsTimeRunsOut()
    {
        SinglePlayerDungeonStage stage = EnterDungeon();
        ActorInfo tower = Spawn(stage, 2, EFighterType.Attacker);
        DefendModeController mode = stage.gameObject.AddComponent<DefendModeController>();

        mode.Init(new System.Collections.Generic.List<ActorInfo> { tower }, new StageData { OverTime = 1f });

        PlayerLoop.RunFrame();
        Assert.False(stage.IsFailure.Value);
        RunUntil(() => stage.IsFailure.Value, 45);
        UnityEngine.Object.DestroyImmediate(stage.gameObject);
    }

    // Defence is lost two seconds after its last target falls.
    [Fact]
    public void ADefenceIsLostTwoSecondsAfterItsLastTargetFalls()
    {
        SinglePlayerDungeonStage stage = EnterDungeon();
        ActorInfo tower = Spawn(stage, 2, EFighterType.Attacker);
        ActorInfo mob = Spawn(stage, 2, EFighterType.Defencer);
        DefendModeController mode = stage.gameObject.AddComponent<DefendModeController>();
        mode.Init(new System.Collections.Generic.List<ActorInfo> { tower }, new StageData());

        HitUntilDead(mob, tower);
        Assert.Equal(0, tower.Properties.Hp.Value);
        for (int i = 0; i < 30; i++)
        {
            PlayerLoop.RunFrame();
        }
        Assert.False(stage.IsFailure.Value);
        RunUntil(() => stage.IsFailure.Value, 60);
        UnityEngine.Object.DestroyImmediate(stage.gameObject);
    }

    // A rescue is lost when its time runs out.
    [Fact]
    public void ARescueIsLostWhenItsTimeRunsOut()
    {
        SinglePlayerDungeonStage stage = EnterDungeon();
        RescueModeController mode = stage.gameObject.AddComponent<RescueModeController>();

        mode.Init(null, null, null, null, new StageData { OverTime = 1f });

        PlayerLoop.RunFrame();
        Assert.False(stage.IsFailure.Value);
        RunUntil(() => stage.IsFailure.Value, 45);
        UnityEngine.Object.DestroyImmediate(stage.gameObject);
    }

    // "2,2" asks for two kills of actor 2: other kills do not count, the second one completes.
    [Fact]
    public void KillingTheNamedMonstersCompletesTheStageAndOthersDoNotCount()
    {
        SinglePlayerDungeonStage stage = EnterDungeon();
        KillSpecifiedMonsterModeController mode = stage.gameObject.AddComponent<KillSpecifiedMonsterModeController>();
        mode.Init(new StageData { arguments = "2,2" });

        Assert.False(mode.DealWithMobDeath(2));
        Assert.False(mode.DealWithMobDeath(1));
        Assert.True(mode.DealWithMobDeath(2));

        // "0,3" counts any three kills.
        mode.Init(new StageData { arguments = "0,3" });
        Assert.False(mode.DealWithMobDeath(1));
        Assert.False(mode.DealWithMobDeath(2));
        Assert.True(mode.DealWithMobDeath(1));
        UnityEngine.Object.DestroyImmediate(stage.gameObject);
    }

    // An escape passes once the leader reaches the destination, and is lost when its time runs
    // out first.
    [Fact]
    public void AnEscapePassesAtTheDestinationAndIsLostWhenTimeRunsOut()
    {
        SinglePlayerDungeonStage stage = EnterDungeon();
        EscapeModeController mode = stage.gameObject.AddComponent<EscapeModeController>();
        mode.Init(new StageData { Destination = Singleton<PlayerMgr>.Instance.GetMainHero().Position + new Vector3(0f, 0f, 50f), OverTime = 1f });
        PlayerLoop.RunFrame();
        Assert.False(stage.IsFailure.Value);
        RunUntil(() => stage.IsFailure.Value, 45);
        Assert.False(stage.IsCompleted.Value);
        UnityEngine.Object.DestroyImmediate(stage.gameObject);

        stage = EnterDungeon();
        mode = stage.gameObject.AddComponent<EscapeModeController>();
        mode.Init(new StageData { Destination = Singleton<PlayerMgr>.Instance.GetMainHero().Position });
        RunUntil(() => stage.IsCompleted.Value, 2);
        UnityEngine.Object.DestroyImmediate(stage.gameObject);
    }

    // An escort is lost two seconds after its target falls (checked once the 3 s opening is over).
    [Fact]
    public void AnEscortIsLostWhenItsTargetFalls()
    {
        SinglePlayerDungeonStage stage = EnterDungeon();
        ActorInfo target = Spawn(stage, 2, EFighterType.Attacker);
        ActorInfo mob = Spawn(stage, 2, EFighterType.Defencer);
        ProtectModeController mode = stage.gameObject.AddComponent<ProtectModeController>();
        mode.Initialize(target, new StageData { Destination = target.Position + new Vector3(0f, 0f, 50f) });
        HitUntilDead(mob, target);
        Assert.True(target.IsDead());

        for (int i = 0; i < 120; i++)
        {
            PlayerLoop.RunFrame();
        }
        Assert.False(stage.IsFailure.Value);
        RunUntil(() => stage.IsFailure.Value, 60);
        UnityEngine.Object.DestroyImmediate(stage.gameObject);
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
        UnityEngine.Object.DestroyImmediate(stage.gameObject);
    }

    // The shipped dungeon from entry to settlement: the hero stands in the stage's trigger, which
    // spawns its mob; once the mob's entrance is over the hero fells it, the stage completes with
    // its three stars (cleared, in time, with the hero's life) and the result is sent.
    [Fact]
    public void TheDungeonIsFoughtFromItsTriggerToTheSettlement()
    {
        SinglePlayerDungeonStage stage = EnterDungeon();
        ActorInfo hero = Singleton<PlayerMgr>.Instance.GetMainHero().ActorData;
        RunUntil(() => stage.BattleMgr.GetGroupActorList((int)EFighterType.Defencer).Count == 1, 30);
        ActorInfo mob = stage.BattleMgr.GetGroupActorList((int)EFighterType.Defencer)[0];
        Assert.True(mob.Actor.IsInvincible());
        RunUntil(() => !mob.Actor.IsInvincible(), 60);

        HitUntilDead(hero, mob);

        Assert.True(mob.IsDead());
        RunUntil(() => stage.IsDungeonEnd, 60);
        Assert.True(stage.IsCompleted.Value);
        Assert.True(stage.starRatingIsFinish1 && stage.starRatingIsFinish2 && stage.starRatingIsFinish3);
        UnityEngine.Object.DestroyImmediate(stage.gameObject);
    }

    // From the start: in the world the player opens stage 1's challenge (what its building does),
    // starts it with hero 1 and the server lets the fight begin; the dungeon loads with its battle
    // window. A skill button casts the hero's skill, then the auto battle button hands the hero to
    // its AI: the hero enters the stage's trigger, the mob spawns, and the two fight with their
    // normal attacks, whose clips start the skills and land their hits (damage, and the hero's
    // buff), until the mob falls; the result goes to the server and the settlement window shows
    // the three stars won and the gold.
    [Fact]
    public void AStageIsEnteredFromTheWorldAndFoughtToItsSettlement()
    {
        GameRun.Start();
        try
        {
            GameRun.EnterWorld("tester");
            Singleton<StageInfoMgr>.Instance.Init(1);
            Assert.True(Singleton<StageInfoMgr>.Instance.IsCanEnterStage());
            BattleTeamBiz team = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(EDungeonType.LevelChallenge, EDungeonTeamType.Attacker));
            team.AddHero(1);
            // The team window's start: the team is saved, then the fight is asked for.
            Singleton<BattleTeamMgr>.Instance.SetDungeonTeam(EDungeonType.LevelChallenge, EDungeonTeamType.Attacker, _ok => Singleton<StageInfoMgr>.Instance.SenPassFight(Singleton<StageInfoMgr>.Instance.StageID, team.HeroList));
            GameRun.Frames(600, () => Singleton<StageMgr>.Instance.Stage is SinglePlayerDungeonStage && !Singleton<StageMgr>.Instance.IsLoading);
            SinglePlayerDungeonStage stage = (SinglePlayerDungeonStage)Singleton<StageMgr>.Instance.Stage;
            Assert.True(GameRun.IsOpen("BattleWin"));
            ActorInfo hero = Singleton<PlayerMgr>.Instance.GetMainHero().ActorData;

            // Once the hero's entrance is over and the skill is ready, the first skill button casts
            // the hero's first moba skill, which its clip starts and completes; the skill then
            // cools down again.
            ActorMobaSkillInfo moba = hero.SkillMgr.GetMobaSkillInfo(111);
            CooldownButton skill = GameRun.Find("BattleWin", "Go_HeroSkill/Btn_Skill01").GetComponent<CooldownButton>();
            GameRun.Frames(60, () => hero.Actor.IsInvincible());
            GameRun.Frames(300, () => !hero.Actor.IsInvincible() && moba.CheckMobaSkillCanUse(Time.time) && skill.interactable);
            ExecuteEvents.Execute(skill.gameObject, new PointerEventData(null), ExecuteEvents.pointerDownHandler);
            GameRun.Frames(10, () => Singleton<MobaSkillManager>.Instance.IsCastingMobaSkill);
            Assert.True(Singleton<MobaSkillManager>.Instance.IsCastingMobaSkill);
            GameRun.Frames(60, () => !Singleton<MobaSkillManager>.Instance.IsCastingMobaSkill);
            Assert.False(Singleton<MobaSkillManager>.Instance.IsCastingMobaSkill);
            Assert.False(moba.CheckMobaSkillCanUse(Time.time));

            GameRun.Click("BattleWin", "Btn_AutoBattle");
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
        }
        finally
        {
            GameRun.End();
        }
    }
}
