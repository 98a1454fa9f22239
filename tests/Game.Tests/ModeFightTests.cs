using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The battle modes' fights from the start: the player enters the world through the login, the
// fight is asked of the server stand-in, its dungeon is loaded, fought and its result reported.
[Collection("World")]
public class ModeFightTests
{
    static bool InTheCity()
    {
        return !Singleton<StageMgr>.Instance.IsLoading && Singleton<StageMgr>.Instance.Stage is MainStage;
    }

    static DungeonStage Loaded()
    {
        return Singleton<StageMgr>.Instance.IsLoading ? null : Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage();
    }

    // The main hero's skill 201 hits each monster on the map, a hit a frame, until all have fallen.
    static void KillTheMonsters(DungeonStage _stage)
    {
        KillTheDefenders(_stage, EActorType.Mob);
    }

    // ... or each actor of that type on the defending side.
    static void KillTheDefenders(DungeonStage _stage, EActorType _type)
    {
        List<ActorInfo> actors = new List<ActorInfo>();
        ActorInfo hero = Singleton<PlayerMgr>.Instance.GetMainHero().ActorData;
        GameRun.Frames(600, () =>
        {
            _stage.BattleMgr.GetAllActorList(actors);
            List<ActorInfo> mobs = actors.FindAll(_a => _a.ActorType == _type && _a.FighterType == EFighterType.Defencer && !_a.IsDead());
            foreach (ActorInfo mob in mobs)
            {
                AttackInfo hit = AttackInfo.Spawn();
                hit.casterActor = hero.Actor;
                hit.casterActorInfo = hero;
                hit.hitData = new HitData();
                hit.skillInfo = RefSkill.GetRefData(201);
                hit.skillPhaseInfo = RefSkillPhase.GetRefData(10101);
                mob.Actor.AttackedDeal.PushAttacked(hit);
            }
            return mobs.Count == 0 && actors.Count > 1;
        });
    }

    // A tower floor: its fight is asked of the server, its tower stage loads with the tower's
    // team, its wave is killed and the win's stars go to the server, which keeps them.
    [Fact]
    public void ATowerFloorIsFoughtAndItsWinReportedToTheServer()
    {
        GameRun.Start();
        try
        {
            GameRun.EnterWorld("tester");
            ITowerModel tower = Singleton<PersistentMgr>.Instance.GetInterface<ITowerModel>();
            Singleton<DungeonMgr>.Instance.EDungeonType = EDungeonType.Tower;
            Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(EDungeonType.Tower, EDungeonTeamType.Attacker)).AddHero(1);
            bool? saved = null;
            Singleton<BattleTeamMgr>.Instance.SetDungeonTeam(EDungeonType.Tower, EDungeonTeamType.Attacker, _ok => saved = _ok);
            GameRun.Frames(120, () => saved != null);
            Assert.True(saved);
            tower.TowerBeginFight(3);
            GameRun.Frames(600, () => Loaded() is TowerDungeonStage);
            Assert.IsType<TowerDungeonStage>(Loaded());
            DungeonStage stage = Loaded();
            KillTheMonsters(stage);
            GameRun.Frames(300, () => stage.IsCompleted.Value);
            Assert.True(stage.IsCompleted.Value);
            GameRun.Frames(300, () => false);

            // Opened again, the tower asks the server anew: the floor keeps the stars won.
            bool? asked = null;
            tower.RequestTowerInfo(_ok => asked = _ok);
            GameRun.Frames(120, () => asked != null);
            Assert.Equal(3, tower.GetTowerTierInfos()[3].star);
            Assert.Equal(3, tower.GetTowerTierInfos()[3].historystar);
        }
        finally
        {
            GameRun.End();
        }
    }

    // A poison trial: its attempts and difficulties come from the server, its stage is fought to
    // the last kill, and the win's stars are reported: the trial keeps them and one attempt less.
    [Fact]
    public void ATrialIsFoughtAndItsStarsReportedToTheServer()
    {
        GameRun.Start();
        try
        {
            GameRun.EnterWorld("tester");
            ITrialModel trial = Singleton<PersistentMgr>.Instance.GetInterface<ITrialModel>();
            bool? shown = null;
            trial.RequestTrialDailyActivity(_ok => shown = _ok);
            GameRun.Frames(120, () => shown != null);
            shown = null;
            trial.RequestTrialQueryDifficultyInfo((byte)ETrialType.poison, _ok => shown = _ok);
            GameRun.Frames(120, () => shown != null);
            TrialData first = trial.GetCurTrialdataList().Find(_t => _t.refData.id == 301);
            int attempts = trial.GetTrialClientList().Find(_t => _t._type == (byte)ETrialType.poison)._times;

            trial.SetCurTrialId(301);
            Singleton<DungeonMgr>.Instance.EDungeonType = EDungeonType.Trial;
            Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(EDungeonType.Trial, EDungeonTeamType.Attacker)).AddHero(1);
            bool? saved = null;
            Singleton<BattleTeamMgr>.Instance.SetDungeonTeam(EDungeonType.Trial, EDungeonTeamType.Attacker, _ok => saved = _ok);
            GameRun.Frames(120, () => saved != null);
            trial.RequestTrialBeginFight();
            GameRun.Frames(600, () => Loaded() is TrialDungeonStage);
            DungeonStage stage = Loaded();
            Assert.IsType<TrialDungeonStage>(stage);

            KillTheMonsters(stage);
            GameRun.Frames(300, () => trial.GetTrialClientList().Find(_t => _t._type == (byte)ETrialType.poison)._times < attempts);
            Assert.True(stage.IsCompleted.Value);
            Assert.Equal(attempts - 1, trial.GetTrialClientList().Find(_t => _t._type == (byte)ETrialType.poison)._times);
            Assert.Equal(3, first.star);
        }
        finally
        {
            GameRun.End();
        }
    }

    // An arena opponent is challenged: the server matches the fight, the opponent's team stands
    // in the arena stage and falls, and the win settled with the server gives the opponent's rank.
    [Fact]
    public void AnArenaFightIsWonAndTheNewRankSettledWithTheServer()
    {
        GameRun.Start();
        try
        {
            GameRun.EnterWorld("tester");
            AsyncArenaModel arena = (AsyncArenaModel)Singleton<PersistentMgr>.Instance.GetInterface<IAsyncArenaData>();
            AsyncArenaPvpBiz.RequestOpponentInfo();
            GameRun.Frames(120, () => arena.GetOpponentList().Count > 0);
            Assert.Equal(12, arena.GetMyRank());
            OpponentInfo bram = arena.GetOpponentList().Find(_o => _o.name == "Bram");
            Singleton<PersistentMgr>.Instance.GetInterface<IAsyncBattleHeroData>().SetChallengerRank(bram.rank, bram.TeamViewID, bram.Periodnumber);

            Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(EDungeonType.AsyncBattle, EDungeonTeamType.Attacker)).AddHero(1);
            Singleton<BattleTeamMgr>.Instance.SetDungeonTeam(EDungeonType.AsyncBattle, EDungeonTeamType.Attacker, _ok => Singleton<PersistentMgr>.Instance.GetInterface<IAsyncBattleHeroData>().RequestChallengerInformation());
            GameRun.Frames(600, () => Loaded() is AsyncBattleDungeonStage);
            AsyncBattleDungeonStage stage = (AsyncBattleDungeonStage)Loaded();
            Assert.Single(stage.DefencerTeam);

            KillTheDefenders(stage, EActorType.Player);
            GameRun.Frames(300, () => arena.GetMyRank() != 12);
            Assert.Equal(PVPCompleteType.AttackerWin, stage.CompleteType.Value);
            Assert.Equal(5, arena.GetMyRank());
        }
        finally
        {
            GameRun.End();
        }
    }

    // A shard is robbed from the start: the duel is played, the winner's blow lands on the other,
    // and at the end of its attack the won rob's window shows the gold the server gave; its button
    // ends the rob.
    [Fact]
    public void ARobDuelIsFoughtAndTheWonRobSettled()
    {
        GameRun.Start();
        try
        {
            GameRun.EnterWorld("tester");
            RobBiz rob = ModesTests.ShardChosenToRob();

            rob.QuickRobReq(62, 5001, 1, 5102, 1);
            GameRun.Frames(120, () => GameRun.IsOpen("RobBattleWin"));
            Assert.True(GameRun.IsOpen("RobBattleWin"));
            Assert.Equal("Cora", GameRun.Find("RobBattleWin", "Go_RobBattle/Go_EnemyInfo/Go_Name/Txt_Name").GetComponent<UnityEngine.UI.Text>().text);
            GameRun.Frames(120, () => GameRun.IsOpen("RobVictoryWin"));
            Assert.True(GameRun.IsOpen("RobVictoryWin"));
            Assert.Equal("120", GameRun.Find("RobVictoryWin", "Go_Gold/Txt_Num").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal(1, rob.GetRobFragmentModelWithItemId(5001).GetFragmenRewardWithFragmentId(5102).Count);

            GameRun.Click("RobVictoryWin", "Btn_Confirm");
            Assert.False(GameRun.IsOpen("RobBattleWin"));
            Assert.False(GameRun.IsOpen("RobVictoryWin"));
            rob.Clear();
        }
        finally
        {
            GameRun.End();
        }
    }

    // A boss raid: the leader's team is made and its heroes set, the fight begun goes to the fight
    // server, whose session loads the boss's stage; the boss walks as the fight server moves it,
    // takes the hurt of the leader's hits, falls, and the won raid's rewards come.
    [Fact]
    public void ABossRaidIsPreparedAndFought()
    {
        // The raid's notifies are taken by a processor the main window makes once a run: a new
        // run of the game makes its own, on its own session.
        typeof(Singleton<BossInvadeMsgProcessor>).GetField("_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        GameRun.Start();
        try
        {
            GameRun.EnterWorld("tester");
            // The raid is begun from the main city once it stands; its main window takes the
            // raid's processor, as here.
            GameRun.Frames(600, () => InTheCity());
            Assert.NotNull(Singleton<BossInvadeMsgProcessor>.Instance);
            BossInvadeModel boss = Singleton<PersistentMgr>.Instance.GetInterface<BossInvadeModel>();
            bool? done = null;
            boss.RequestCreateTeam(_ok => done = _ok);
            GameRun.Frames(120, () => done != null);
            done = null;
            boss.RequestSetForm(new List<int> { 1 }, 0, (_ok, _power) => done = _ok);
            GameRun.Frames(120, () => done != null);
            Assert.True(done);

            Singleton<DungeonMgr>.Instance.EDungeonType = EDungeonType.BossInvade;
            done = null;
            boss.RequestBeginFight(_ok => done = _ok);
            GameRun.Frames(600, () => Loaded() is MultiDungeonStage);
            Assert.IsType<MultiDungeonStage>(Loaded());
            NetBattleMgr fight = Singleton<NetBattleMgr>.Instance;
            GameRun.Frames(300, () => fight.IsStage_GameBegin);
            Assert.True(fight.IsStage_GameBegin);

            // The leader moves: the fight server sets the boss walking to him, and the boss walks.
            ActorInfo bossActor = fight.GetNetHero(2).ActorInfo;
            Vector3 start = fight.GetNetHero(1).ActorInfo.Actor.Position;
            Vector3 bossStart = bossActor.Actor.Position;
            ProtoSender.Send_FSMove(1, start.x, start.z, 90f, 90f, 5f, 0, fight.DungeonDurationMs, (_send, _recv) => { });
            GameRun.Frames(30, () => false);
            Assert.True(Vector3.Distance(bossActor.Actor.Position, start) < Vector3.Distance(bossStart, start) - 0.5f);

            // Two hits on the boss, as the leader's skill reports them: the fight server's hurt
            // takes its health, the second fells it and the raid is won.
            for (int i = 0; i < 2; i++)
            {
                List<NetClient.FSSkillHitTarget> targets = new List<NetClient.FSSkillHitTarget> { new NetClient.FSSkillHitTarget { _hero_inst_id = 2, _x = 0f, _z = 5f } };
                ProtoSender.Send_FSSkillHit(1, start.x, start.z, 90f, 201, 1, targets, fight.DungeonDurationMs, (_send, _recv) =>
                {
                    NetClient.FSSkillHitOk hit = new NetClient.FSSkillHitOk();
                    _recv.UnPack(hit);
                    fight.DealHitRess(201, 1, 1, hit._hit_results);
                });
                GameRun.Frames(30, () => false);
                if (i == 0)
                {
                    Assert.Equal(250, bossActor.Properties.Hp.Value);
                }
            }
            GameRun.Frames(600, () => boss.bossRewardTimes == 2);
            Assert.Equal(2, boss.bossRewardTimes);
        }
        finally
        {
            GameRun.End();
        }
    }

    // A duel is joined over the fight session: the queue's match sends the player to the fight
    // server, the opponent's hero walks as the fight server moves it, and the player's hit takes
    // the fight server's hurt from it.
    [Fact]
    public void AMultiplayerFightIsJoinedAndItsMovesAndHitsApplied()
    {
        GameRun.Start();
        try
        {
            GameRun.EnterWorld("tester");
            GameRun.Frames(600, () => InTheCity());
            Singleton<DungeonMgr>.Instance.EDungeonType = EDungeonType.Duelist;
            Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(EDungeonType.Duelist, EDungeonTeamType.Attacker)).AddHero(1);
            Singleton<BattleTeamMgr>.Instance.SetDungeonTeam(EDungeonType.Duelist, EDungeonTeamType.Attacker, _ok => Singleton<PersistentMgr>.Instance.GetInterface<IDuelistModel>().JoinFightQueue());
            NetBattleMgr fight = Singleton<NetBattleMgr>.Instance;
            GameRun.Frames(600, () => Loaded() is MultiDungeonStage && fight.IsStage_GameBegin);
            Assert.True(fight.IsStage_GameBegin);

            ActorInfo opponent = fight.GetNetHero(2).ActorInfo;
            Vector3 start = fight.GetNetHero(1).ActorInfo.Actor.Position;
            Vector3 opponentStart = opponent.Actor.Position;
            ProtoSender.Send_FSMove(1, start.x, start.z, 90f, 90f, 5f, 0, fight.DungeonDurationMs, (_send, _recv) => { });
            GameRun.Frames(30, () => false);
            Assert.True(Vector3.Distance(opponent.Actor.Position, start) < Vector3.Distance(opponentStart, start) - 0.5f);

            List<NetClient.FSSkillHitTarget> targets = new List<NetClient.FSSkillHitTarget> { new NetClient.FSSkillHitTarget { _hero_inst_id = 2, _x = 0f, _z = 5f } };
            ProtoSender.Send_FSSkillHit(1, start.x, start.z, 90f, 201, 1, targets, fight.DungeonDurationMs, (_send, _recv) =>
            {
                NetClient.FSSkillHitOk hit = new NetClient.FSSkillHitOk();
                _recv.UnPack(hit);
                fight.DealHitRess(201, 1, 1, hit._hit_results);
            });
            GameRun.Frames(30, () => opponent.Properties.Hp.Value < 900);
            Assert.Equal(650, opponent.Properties.Hp.Value);
        }
        finally
        {
            GameRun.End();
        }
    }
}
