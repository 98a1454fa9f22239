using System.Linq;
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
    // Into the world, until the main city's stage has started and made its UGC biz.
    internal static void EnterCity()
    {
        UGCBiz before = UGCBiz.Currunt;
        GameRun.EnterWorld("tester");
        GameRun.Frames(300, () => UGCBiz.Currunt != before && Singleton<StageMgr>.Instance.GameScene == GameStage.MainCity && !Singleton<StageMgr>.Instance.IsLoading);
        Assert.NotSame(before, UGCBiz.Currunt);
    }

    // In the world, the opponent on the UGC map is robbed as the attack window's rob button does, hero 1 is picked in
    // the team edit and its start asks for the attack, sets the team and loads the raid's dungeon.
    internal static NewUGCBattleManager EnterRaid()
    {
        EnterCity();
        UGCMapModel model = Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>();
        model.RequestUGCSceneOpponentList();
        GameRun.Frames(300, () => model.GetUGCSceneOpponentInfoList().Count > 0);
        UGCBattlePrepareBiz prepare = new UGCBattlePrepareBiz(UGCCampAttr.enemy, true, UGCBiz.Currunt, Assert.Single(model.GetUGCSceneOpponentInfoList()));
        bool robbed = false;
        prepare.RequestRob(_ok => robbed = _ok);
        GameRun.Frames(300, () => robbed);
        NewUGCDungeonStage.Mode = NewUGCDungeonStage.StageMode.Rob;
        Singleton<DungeonMgr>.Instance.EDungeonType = EDungeonType.UGCMode;
        TeamEditBiz team = new TeamEditBiz(true, EDungeonType.UGCMode, EDungeonTeamType.Attacker, TeamEditType.UGCMode);
        team.SelectedHero(HeroModule.BizHero.GetBoHeroInList(1));
        Assert.Equal(1, Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(EDungeonType.UGCMode, EDungeonTeamType.Attacker)).HeroList[0]);
        bool teamSet = false;
        model.AttackOpponent(model.GetCurUGCSceneOpponentInfo().mPosId, () => Singleton<BattleTeamMgr>.Instance.SetDungeonTeam(EDungeonType.UGCMode, EDungeonTeamType.Attacker, _ok => teamSet = _ok));
        GameRun.Frames(300, () => teamSet);
        Assert.Equal(11, model.GetUgcBattleInfoData().mSeedForAttackerCard);
        DungeonStage.LoadDungeon((int)EDungeonType.UGCMode);
        GameRun.Frames(900, () => Singleton<StageMgr>.Instance.Stage is NewUGCDungeonStage && !Singleton<StageMgr>.Instance.IsLoading);
        return (NewUGCBattleManager)((NewUGCDungeonStage)Singleton<StageMgr>.Instance.Stage).BattleMgr;
    }

    // The run ends out of the raid, so a later login in this process does not come back to the raid's team edit.
    internal static void EndRaid()
    {
        Singleton<DungeonMgr>.Instance.EDungeonType = EDungeonType.LevelChallenge;
        GameRun.End();
    }

    [Fact]
    public void AnOpponentsRaidIsEnteredAsTheAttackButtonDoesAndWon()
    {
        GameRun.Start();
        try
        {
            NewUGCBattleManager battle = EnterRaid();
            NewUGCDungeonStage stage = (NewUGCDungeonStage)Singleton<StageMgr>.Instance.Stage;
            // the raid is fought on the opponent's map: my hero at my stronghold on row 0, their trap on row 3
            Assert.Equal(NewUGCBattleManager.BattlePhase.Fight, battle.battlePhase);
            Assert.Equal(battle.attackStrongHold, Singleton<PlayerMgr>.Instance.GetMainHero().Position);
            Assert.Single(battle.defendHq.Traps);
            Assert.True(GameRun.IsOpen("UGCBattleWin"));
            GameRun.Frames(30, () => false);
            Assert.True(battle.fightCountDownTime.Value < 180f);

            // the battle window's auto button hands my hero to the raid's auto fight: it fights the trap on its way,
            // fells the barrack and then the stronghold; the raid is won, the win reported and its window shown
            GameRun.Click("BattleWin", "Btn_AutoBattle");
            Assert.True(Singleton<AutoFightMgr>.Instance.IsAutoFire);
            GameRun.Frames(1800, () => GameRun.IsOpen("UGCBattleWinWin"));
            Assert.Empty(battle.defendHq.Barracks);
            Assert.True(battle.defendHq.IsDead());
            Assert.True(battle.IsAttackerWin);
            Assert.True(stage.IsCompleted.Value);
            Assert.True(GameRun.IsOpen("UGCBattleWinWin"));
        }
        finally
        {
            EndRaid();
        }
    }

    // The opponent's class 1 trap on row 3, column 3 stands at (14, 0, 14) and hits what comes within its skill's
    // 4 metres, not what stays outside.
    [Fact]
    public void ATrapHitsOnlyAnAttackerWithinItsRange()
    {
        GameRun.Start();
        try
        {
            NewUGCBattleManager battle = EnterRaid();
            // the stronghold's own traps wake once its barrack on row 6 has fallen
            NewUGCBuilding barrack = battle.defendHq.Barracks.Peek();
            barrack.Hurt(int.MaxValue);
            GameRun.Frames(60, () => battle.defendHq.Barracks.Count == 0);
            Assert.Empty(battle.defendHq.Barracks);
            Actor hero = Singleton<PlayerMgr>.Instance.GetMainHero();
            int hp = hero.ActorData.Properties.Hp.Value;
            hero.Position = new Vector3(14, 0, 9.5f);
            GameRun.Frames(60, () => false);
            Assert.Equal(hp, hero.ActorData.Properties.Hp.Value);

            hero.Position = new Vector3(14, 0, 10.5f);
            GameRun.Frames(60, () => hero.ActorData.Properties.Hp.Value < hp);
            Assert.True(hero.ActorData.Properties.Hp.Value < hp);
        }
        finally
        {
            EndRaid();
        }
    }

    // My castle's deploy window's view button opens my map 1 (float island level 1) in the UGC dungeon's view mode
    // and its edit window; a trap is taken from the trap bar and set and moved, my hero stationed on the barrack, the
    // trap upgraded, and the return button saves the layout to the server.
    [Fact]
    public void MyMapIsEditedAndItsLayoutSavedOnReturn()
    {
        GameRun.Start();
        try
        {
            EnterCity();
            UGCMapModel model = Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>();
            UGCSceneOpponentInfo mine = new UGCSceneOpponentInfo { mMapId = 1, mMapLevel = 1, mName = Singleton<CharacterMgr>.Instance.TeamName.Value };
            new UGCBattlePrepareBiz(UGCCampAttr.owner, true, UGCBiz.Currunt, mine).RequestView();
            GameRun.Frames(900, () => GameRun.IsOpen("UGCPlayerEditWin"));
            Assert.True(GameRun.IsOpen("UGCPlayerEditWin"));
            Assert.IsType<NewUGCDungeonStage>(Singleton<StageMgr>.Instance.Stage);
            // the trap bar holds my three unlocked traps
            Assert.Equal(3, GameRun.Find("UGCPlayerEditWin", "Go_Win/Go_Arrangement/Go_ScrollRect/Go_TrapItemList").childCount);

            // trap 1 dragged from the bar and let go over row 3, column 2: it is set there and its cost shown
            UGCCastleEditMgr editMgr = Singleton<UGCCastleEditMgr>.Instance;
            Assert.True(editMgr.EnterTrapTileMode(1));
            UGCBuilding trap = editMgr.GetUGCEditBuilding(-1, UGC_BUILDING_TYPE.TYPE_TRAP, 1);
            trap.transform.localPosition = UGCMapInfoManager.Instance.GetLocalPosition(3, 2);
            trap.AddMissingComponent<UGCEditTrapMove>().Init(trap, UGC_BUILDING_TYPE.TYPE_TRAP, 1, null);
            GameRun.Frames(2, () => false);
            Assert.Equal(101, model.GetMyBattleMapInfo().GetAllBuildingDict()[26].id);
            Assert.Equal("3/10", GameRun.Find("UGCPlayerEditWin", "Go_Tip/Txt_Limit").GetComponent<Text>().text);

            // pressed and let go over row 3, column 4, it moves there
            ((UGCEditTrap)trap).OnPointerDown(null);
            trap.transform.localPosition = UGCMapInfoManager.Instance.GetLocalPosition(3, 4);
            GameRun.Frames(2, () => false);
            Assert.Equal(0, model.GetMyBattleMapInfo().GetAllBuildingDict()[26].id);
            Assert.Equal(101, model.GetMyBattleMapInfo().GetAllBuildingDict()[28].id);

            // the barrack on row 6 tapped offers my heroes; hero 1 tapped defends from it
            editMgr.GetBuildingByIndex(51).OnPointerClick(null);
            GameRun.Frames(60, () => GameRun.IsOpen("NewUGCCandidateWin"));
            Transform heroes = GameRun.Find("NewUGCCandidateWin", "Panel_HeroList/Hero_Container");
            Assert.Equal(2, heroes.childCount);
            heroes.GetChild(0).GetComponent<NewUGCCandidateHeroInfoCtrl>().OnPointerClick(null);
            Assert.Equal(1, model.GetMyBattleMapInfo().GetAllBuildingDict()[51].stationHeroId);
            GameRun.Frames(60, () => !GameRun.IsOpen("NewUGCCandidateWin"));
            Assert.False(GameRun.IsOpen("NewUGCCandidateWin"));

            // trap 1 is upgraded by the server, its cost paid
            UGCItemTrap item = model.GetBoUGCItem().GetTrapById(1);
            Assert.True(item.CanUpgrade());
            item.Upgrade();
            GameRun.Frames(300, () => item.GetItemLevel() == 2);
            Assert.Equal(2, item.GetItemLevel());

            // the return button saves the layout to the server and leaves the map
            Assert.True(model.IsDefFormDirty());
            GameRun.Click("UGCPlayerEditWin", "Go_Return/Btn_Return");
            GameRun.Frames(300, () => !model.IsDefFormDirty());
            Assert.False(model.IsDefFormDirty());
            Assert.Equal(1, model.GetMyBattleMapInfo().GetAllBuildingDict()[51].stationHeroId);
            Assert.False(Singleton<UIWindowController>.Instance.IsWindowOpened("UGCPlayerEditWin"));
        }
        finally
        {
            EndRaid();
        }
    }

    // The opponent's castle tapped opens its attack window, whose view button shows its map in the UGC dungeon's view
    // mode: its stronghold, barrack and the trap it set, and the window to attack from.
    [Fact]
    public void AnOpponentsMapIsViewed()
    {
        GameRun.Start();
        try
        {
            EnterCity();
            UGCMapModel model = Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>();
            model.RequestUGCSceneOpponentList();
            GameRun.Frames(300, () => model.GetUGCSceneOpponentInfoList().Count > 0);
            UGCSceneOpponentInfo bran = Assert.Single(model.GetUGCSceneOpponentInfoList());
            bool detailed = false;
            model.RequestUGCOpponentDetail(bran.mPosId, () => detailed = true);
            GameRun.Frames(300, () => detailed);
            new UGCBattlePrepareBiz(UGCCampAttr.enemy, true, UGCBiz.Currunt, bran).RequestView();
            GameRun.Frames(900, () => GameRun.IsOpen("UGCViewOpponentWin"));
            Assert.True(GameRun.IsOpen("UGCViewOpponentWin"));

            NewUGCBattleManager map = (NewUGCBattleManager)((NewUGCDungeonStage)Singleton<StageMgr>.Instance.Stage).BattleMgr;
            Assert.Equal(NewUGCBattleManager.BattlePhase.Ready, map.battlePhase);
            Assert.Equal(new Vector3(30, 0, 14), map.defendStrongHold);
            Assert.Single(map.defendHq.Barracks);
            Assert.Single(map.defendHq.Traps);
            Assert.Equal(UGCCampAttr.enemy, Singleton<UGCCastleEditMgr>.Instance.UgcCampAttr);
        }
        finally
        {
            EndRaid();
        }
    }

    // The float island's card tab opens the cards window on my cards: card 1 from the login, active at level 1.
    [Fact]
    public void MyCardsAreViewedInTheFloatIslandsCardsWindow()
    {
        GameRun.Start();
        try
        {
            EnterCity();
            Singleton<UIWindowController>.Instance.OpenWindow("UGCBuildingCardWin", new UGCBuildingCardBiz());
            GameRun.Frames(60, () => GameRun.IsOpen("UGCBuildingCardWin"));
            Assert.True(GameRun.IsOpen("UGCBuildingCardWin"));
            Transform card = Assert.Single(GameRun.Find("UGCBuildingCardWin", "Go_info/Go_ScrollList/Go_Container/Go_CardList").Cast<Transform>(), _card => _card.gameObject.activeSelf);
            Assert.EndsWith("1", card.Find("Go_CardItem/Img_Levelbase/Txt_Level").GetComponent<Text>().text);
            Assert.False(card.Find("Go_CardItem/Img_IconMask").gameObject.activeSelf);
        }
        finally
        {
            GameRun.End();
        }
    }

    // The chest a won raid left, its countdown over when the login lists it, is tapped: the server opens it, its
    // items are shown, and once that window is tapped away the cards window shows card 1's two shards, which my card
    // has gained.
    [Fact]
    public void AChestsCardsAreReceivedAndShown()
    {
        GameRun.Start();
        try
        {
            EnterCity();
            UGCMapModel model = Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>();
            UGCChestControl chest = Assert.Single(model.GetUGCChestList());
            Assert.Equal(UGCChestState.Opened, chest.state.Value);
            int shards = model.GetBoUGCItem().GetCardById(1).GetFragmentNum();

            chest.Send_GetReward();
            GameRun.Frames(300, () => GameRun.IsOpen("AwardReceiveWin"));
            Assert.Equal(shards + 2, model.GetBoUGCItem().GetCardById(1).GetFragmentNum());
            Assert.Empty(model.GetUGCChestList());
            GameRun.Frames(90, () => false);
            GameRun.Click("AwardReceiveWin", "Btn_Bg");
            GameRun.Frames(300, () => GameRun.IsOpen("UGCCardReceiveWin"));
            Assert.True(GameRun.IsOpen("UGCCardReceiveWin"));
            Transform card = Assert.Single(GameRun.Find("UGCCardReceiveWin", "Go_BuildingItemDrop/Go_Scroll/Go_Item").Cast<Transform>());
            Assert.Equal("x2", card.Find("Go_Card/Txt_Num").GetComponent<Text>().text);
        }
        finally
        {
            GameRun.End();
        }
    }
}

// The records, from the main window of a first login in its process: the main window opens once the login's guide
// has run, which a later start in the same process does not run again.
[Collection("PlayerLoop")]
public class UGCRecordsTests
{
    // The main window's record button asks for the raids on my map and lists them in the records window.
    [Fact]
    public void TheRaidsOnMyMapAreListedInTheRecordsWindow()
    {
        GameRun.Start();
        try
        {
            UGCJobTests.EnterCity();
            GameRun.Frames(300, () => GameRun.IsOpen("MainWin"));
            GameRun.Click("MainWin", "Go_UGCFunction/Btn_UGCRecord");
            GameRun.Frames(300, () => GameRun.IsOpen("ArenaRecordWin"));
            Assert.True(GameRun.IsOpen("ArenaRecordWin"));
            UgcFightRecords record = Assert.Single(Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>().GetRecordsList());
            Assert.Equal("Bran", record.attackername);

            // one row: Bran, level 10, whose raid my map held off
            Transform row = Assert.Single(GameRun.Find("ArenaRecordWin", "ScrollRect/Content").Cast<Transform>(), _row => _row.gameObject.activeSelf);
            Assert.Equal("Bran", row.Find("Go_OpponentInfo/Txt_Name").GetComponent<Text>().text);
            Assert.Equal("10", row.Find("Go_OpponentInfo/Go_Lvl/Txt_Lvl").GetComponent<Text>().text);
            Assert.True(row.Find("Go_Win").gameObject.activeSelf);
            Assert.False(row.Find("Go_UGCRecord").gameObject.activeSelf);
        }
        finally
        {
            GameRun.End();
        }
    }
}
