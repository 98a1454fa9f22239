extern alias gameserver;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("PlayerLoop")]
public class UGCEditTests
{
    // A raid on a map whose attacking stronghold is at row 0, column 1 and the defending one at row 10, column 1.
    static NewUGCBattleManager NewRaid(int _limitTime)
    {
        UGCBuildingMapInfo mapInfo = new UGCBuildingMapInfo();
        mapInfo.Initialize();
        mapInfo.attackHeadquarters.mapPosition = new Vector2(1, 0);
        mapInfo.defendHeadquarters.mapPosition = new Vector2(1, 10);
        NewUGCConfigs configs = new NewUGCConfigs();
        configs.limitTime = _limitTime;
        NewUGCBattleManager battle = new GameObject("UGCBattle").AddComponent<NewUGCBattleManager>();
        battle.InitUGCBattle(configs, mapInfo);
        return battle;
    }

    [Fact]
    public void TheRaidIsLostWhenTheClockRunsOut()
    {
        NewUGCBattleManager battle = NewRaid(1);
        Assert.Equal(new Vector3(2, 0, 6), battle.attackStrongHold);
        Assert.Equal(new Vector3(42, 0, 6), battle.defendStrongHold);
        int failures = 0;
        BroadcastCallBack onFail = _objs => failures++;
        MsgSender.RegisterMsg(SendType.DungeonFail, onFail);
        battle.StartFight();
        for (int i = 0; i < 120 && battle.battlePhase != NewUGCBattleManager.BattlePhase.Over; i++)
        {
            PlayerLoop.RunFrame();
        }
        // A few more frames: the loss is reported once.
        PlayerLoop.RunFrame();
        PlayerLoop.RunFrame();
        MsgSender.UnregisterMsg(SendType.DungeonFail, onFail);
        Assert.Equal(NewUGCBattleManager.BattlePhase.Over, battle.battlePhase);
        Assert.False(battle.IsAttackerWin);
        Assert.Equal(0f, battle.fightCountDownTime.Value);
        Assert.Equal(1, failures);
        UnityEngine.Object.Destroy(battle.gameObject);
    }

    [Fact]
    public void OnlyTheOwnersMapTakesTrapsAndNotWhileTearingDown()
    {
        UGCCastleEditMgr editMgr = Singleton<UGCCastleEditMgr>.Instance;
        editMgr.EnterUGCCastleEdit(1, 1, UGCCampAttr.enemy, null);
        Assert.False(editMgr.EnterTrapTileMode(101));
        Assert.Equal(UGCEditState.None, editMgr.EditState);

        editMgr.EnterUGCCastleEdit(1, 1, UGCCampAttr.owner, null);
        Assert.True(editMgr.EnterTrapTileMode(101));
        Assert.Equal(UGCEditState.Tile, editMgr.EditState);
        editMgr.ExitTrapTileMode();
        Assert.Equal(-1, editMgr.TileTrapId);

        editMgr.EnterTearDownMode();
        Assert.False(editMgr.EnterTrapTileMode(101));
        editMgr.ExitTearDownMode();
        // Outside tear-down mode a placed trap stays.
        Assert.False(editMgr.TearDownTrap(5));
        editMgr.ExitUGCCastleEdit();
        Assert.Equal(UGCEditState.None, editMgr.EditState);
    }
}

// The UGC jobs as the player does them once in the world.
[Collection("PlayerLoop")]
public class UGCJobTests
{
    [Fact]
    public void AnOpponentsRaidIsEnteredAsTheAttackButtonDoesAndWon()
    {
        GameRun.Start();
        try
        {
            GameRun.EnterWorld("tester");
            UGCMapModel model = Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>();
            model.RequestUGCSceneOpponentList();
            GameRun.Frames(300, () => model.GetUGCSceneOpponentInfoList().Count > 0);
            UGCSceneOpponentInfo opponent = Assert.Single(model.GetUGCSceneOpponentInfoList());
            bool viewed = false;
            model.RequestUGCOpponentDetail(opponent.mPosId, () => viewed = true);
            GameRun.Frames(300, () => viewed);
            Singleton<UGCCastleEditMgr>.Instance.EnterUGCCastleEdit(opponent.mMapId, opponent.mMapLevel, UGCCampAttr.enemy, UGCBiz.Currunt);

            // the team edit's start: the attack is asked for, the team set, then the raid's dungeon loads
            NewUGCDungeonStage.Mode = NewUGCDungeonStage.StageMode.Rob;
            Singleton<DungeonMgr>.Instance.EDungeonType = EDungeonType.UGCMode;
            // hero 1 picked in the team edit
            TeamEditBiz team = new TeamEditBiz(true, EDungeonType.UGCMode, EDungeonTeamType.Attacker, TeamEditType.UGCMode);
            Assert.True(team.SelectedHero(HeroModule.BizHero.GetBoHeroInList(1)));
            bool teamSet = false;
            model.AttackOpponent(opponent.mPosId, () => Singleton<BattleTeamMgr>.Instance.SetDungeonTeam(EDungeonType.UGCMode, EDungeonTeamType.Attacker, _ok => teamSet = _ok));
            GameRun.Frames(300, () => teamSet);
            Assert.True(teamSet);
            DungeonStage.LoadDungeon((int)EDungeonType.UGCMode);
            GameRun.Frames(900, () => Singleton<StageMgr>.Instance.Stage is NewUGCDungeonStage && !Singleton<StageMgr>.Instance.IsLoading);
            NewUGCDungeonStage stage = (NewUGCDungeonStage)Singleton<StageMgr>.Instance.Stage;
            NewUGCBattleManager battle = (NewUGCBattleManager)stage.BattleMgr;
            // the raid is fought on the opponent's map: my hero at my stronghold on row 0, their trap on row 3
            Assert.Equal(NewUGCBattleManager.BattlePhase.Fight, battle.battlePhase);
            Assert.Equal(battle.attackStrongHold, Singleton<PlayerMgr>.Instance.GetMainHero().Position);
            Assert.Single(battle.defendHq.Traps);
            GameRun.Frames(30, () => false);
            Assert.True(battle.fightCountDownTime.Value < 180f);

            // the defending stronghold falls: the raid is won, the win reported and its window shown
            battle.defendHq.Hurt(1000000);
            GameRun.Frames(300, () => GameRun.IsOpen("UGCBattleWinWin"));
            Assert.True(battle.IsAttackerWin);
            Assert.True(stage.IsCompleted.Value);
            Assert.True(GameRun.IsOpen("UGCBattleWinWin"));
        }
        finally
        {
            GameRun.End();
        }
    }
}
