using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The battle modes' fights from the start: the player enters the world through the login, the
// fight is asked of the server stand-in, its dungeon is loaded, fought and its result reported.
[Collection("World")]
public class ModeFightTests
{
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
            Assert.Equal(301, trial.GetCurTrialdataList()[0].refData.id);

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
            GameRun.Frames(300, () => trial.GetTrialClientList()[0]._times < 3);
            Assert.True(stage.IsCompleted.Value);
            Assert.Equal(2, trial.GetTrialClientList()[0]._times);
            Assert.Equal(3, trial.GetCurTrialdataList()[0].star);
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
            RobBiz rob = new RobBiz();
            bool? owned = null;
            rob.GetShardOwnerListReq(_ok => owned = _ok);
            GameRun.Frames(120, () => owned != null);
            rob.selCurrentID = 5001;
            rob.selCurrentFragmentID = 5102;
            rob.ChangePlayerOrOpenPlayerWin(true);
            GameRun.Frames(120, () => rob.playerFragmentList != null);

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
}
