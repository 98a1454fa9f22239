using UnityEngine;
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
        Object.Destroy(battle.gameObject);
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
