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

public class UGCWorld : IDisposable
{
    static Stopwatch s_clock;
    static int s_frame;
    string m_assets;
    int m_localAsset;

    // Frames at the device's pace, so the server's answers come in the frames they would.
    public static void Frames(int _count, Func<bool> _until)
    {
        for (int i = 0; i < _count && !_until(); i++)
        {
            PlayerLoop.RunFrame();
            s_frame++;
            Thread.Sleep(Math.Max(0, (int)(s_frame * PlayerLoop.FrameTime * 1000 - s_clock.ElapsedMilliseconds)));
        }
        Assert.True(_until());
    }

    public static void Click(string _window, string _path)
    {
        Singleton<UIWindowController>.Instance.GetWindowGameObject(_window).transform.Find(_path).GetComponent<Button>().onClick.Invoke();
    }

    public static bool IsOpen(string _window)
    {
        GameObject window = Singleton<UIWindowController>.Instance.GetWindowGameObject(_window);
        return Singleton<UIWindowController>.Instance.IsWindowOpened(_window) && window != null && window.activeInHierarchy;
    }

    // The game from its start against the server stand-in, logged in as the player does, until the login's player
    // data has made the player's UGC map; the jobs' tests run in that world, which goes when they are done.
    public UGCWorld()
    {
        s_clock = Stopwatch.StartNew();
        s_frame = 0;
        string root = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "src", "Game.csproj")))
        {
            root = Path.GetDirectoryName(root);
        }
        int serverPort = NetworkTests.FreePort();
        m_assets = Environment.GetEnvironmentVariable("UNITY_ASSETS_PATH");
        Environment.SetEnvironmentVariable("UNITY_ASSETS_PATH", Path.Combine(root, "Assets"));
        Environment.SetEnvironmentVariable("GAME_WEB_URL", string.Format("http://127.0.0.1:{0}/", serverPort + 1));
        gameserver::GameServer.Server.Start(serverPort, Path.Combine(AppContext.BaseDirectory, "GameServer", "player.json"));
        m_localAsset = PlayerPrefs.GetInt("Load_LocalAsset");
        PlayerPrefs.SetInt("Load_LocalAsset", 1);
        LocalSave.SetString("RecentLoginServer", string.Empty);
        try
        {
            new GameObject("Launch").AddComponent<Launch>();
            Frames(600, () => IsOpen("AnnouncementWin"));
            Click("AnnouncementWin", "Go_Announcement/Btn_Confirm");
            Frames(60, () => IsOpen("ServerShowWin"));
            Click("ServerShowWin", "Go_ChooseServer/Btn_ChooseServer");
            Frames(60, () => IsOpen("ServerSelectedWin"));
            Click("ServerSelectedWin", "Go_ServerSelected/Go_ScrollRect/Go_ServerList/Go_ServerSelected_0");
            AccountKit.SignIn("tester");
            Click("WelComeWin", "GO_StartGame/Btn_StartGame");
            UGCMapModel model = Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>();
            model.SetUGCScore(0);
            // the player's UGC score, 100, comes with the login's player data; once the world is entered the main city loads
            Frames(900, () => model.GetUGCScore() == 100 && Singleton<StageMgr>.Instance.GameScene == GameStage.MainCity && !Singleton<StageMgr>.Instance.IsLoading);
        }
        catch
        {
            Dispose();
            throw;
        }
    }

    public void Dispose()
    {
        // the session goes with the game, so a later start logs in anew; the effects' pools go with the objects, and
        // neither the player's items, the raid's stage nor a chosen dungeon are left
        NetClient.LogicSession.Instance.Destroy();
        Singleton<ItemManager>.Instance.UnInit();
        Singleton<LocalAssetMgr>.Instance.ClearAllEffect();
        Singleton<DungeonMgr>.Instance.EDungeonType = EDungeonType.LevelChallenge;
        Singleton<StageMgr>.Instance.Stage = null;
        foreach (Transform node in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            if (node != null && node.parent == null)
            {
                UnityEngine.Object.DestroyImmediate(node.gameObject);
            }
        }
        Environment.SetEnvironmentVariable("UNITY_ASSETS_PATH", m_assets);
        PlayerPrefs.SetInt("Load_LocalAsset", m_localAsset);
    }
}

// The UGC jobs as the player does them once in the world.
[Collection("PlayerLoop")]
public class UGCJobTests : IClassFixture<UGCWorld>
{
    [Fact]
    public void MyMapFromTheLoginTakesATrapAndADefenderTheLayoutIsSavedAndTheTrapUpgraded()
    {
        UGCMapModel model = Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>();
        // map 1 at float island level 1: the player's three traps are unlocked
        UGCBuildingMapInfo layout = UGCMapInfoManager.Instance.Load(1);
        Assert.Equal(8, layout.mapColumns);
        Assert.Equal(UGC_BUILDING_TYPE.TYPE_TRAP, layout.GetAllBuildingDict()[27].type);
        Assert.True(model.GetBoUGCItem().GetTrapById(1).IsActive());

        Assert.True(model.Tile(27, 1));
        // the tile is taken; the long trap may not start on row 3 above it either
        Assert.False(model.Tile(27, 3));
        Assert.False(model.CanTileId(19, 2));
        Assert.True(model.IsDefFormDirty());
        // my hero 1 defends from the barrack on row 6
        Assert.True(model.StationHero(51, 1, null));

        bool saved = false;
        model.SetMyDefenderFormToServer(() => saved = true);
        UGCWorld.Frames(300, () => saved);
        Assert.False(model.IsDefFormDirty());
        Assert.Equal(101, model.GetMyBattleMapInfo().GetAllBuildingDict()[27].id);
        Assert.Equal(1, model.GetMyBattleMapInfo().GetAllBuildingDict()[51].stationHeroId);

        // the server upgrades the trap to level 2, the island's limit at level 1
        UGCItemTrap trap = model.GetBoUGCItem().GetTrapById(1);
        trap.Upgrade();
        UGCWorld.Frames(300, () => trap.GetItemLevel() == 2);
        Assert.False(trap.CanAddItemLevel());
    }

    [Fact]
    public void AnOpponentOnTheMapIsViewedAndAttackedAndTheFightRecordsListed()
    {
        UGCMapModel model = Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>();
        model.RequestUGCSceneOpponentList();
        UGCWorld.Frames(300, () => model.GetUGCSceneOpponentInfoList().Count > 0);
        UGCSceneOpponentInfo opponent = Assert.Single(model.GetUGCSceneOpponentInfoList());
        Assert.Equal("Bran", opponent.mName);

        bool viewed = false;
        model.RequestUGCOpponentDetail(opponent.mPosId, () => viewed = true);
        UGCWorld.Frames(300, () => viewed);
        // the opponent's map 1 with its class 1 trap on row 3, column 3, and its card 1 defending
        UGCBuildingMapInfo map = model.GetCurOpponentBattleMapInfo();
        Assert.Equal(101, map.GetAllBuildingDict()[27].id);
        Assert.Equal(101, map.defMonsterCard[0]);

        bool attacked = false;
        model.AttackOpponent(opponent.mPosId, () => attacked = true);
        UGCWorld.Frames(300, () => attacked);
        Assert.Equal(11, model.GetUgcBattleInfoData().mSeedForAttackerCard);

        // the raid on the opponent's map, set up as the UGC dungeon stage is: the stage and its battle manager on one object
        NewUGCConfigs configs = new NewUGCConfigs();
        configs.limitTime = 60;
        GameObject stageGo = new GameObject("UGCStage");
        // the dungeon scene's team skill manager and settings, and the dungeon's camera
        stageGo.AddComponent<NewTeamSkillMgr>();
        stageGo.AddComponent<DungeonDefine>();
        UnityEngine.Object.Instantiate(Resources.Load("Camera/OrbitCameraCtrl"));
        NewUGCBattleManager battle = stageGo.AddComponent<NewUGCBattleManager>();
        NewUGCDungeonStage stage = stageGo.AddComponent<NewUGCDungeonStage>();
        stage.BattleMgr = battle;
        battle.InitUGCBattle(configs, map);
        battle.CreateBuildings();
        // from my stronghold on row 0 to theirs on row 7, which guards its trap
        Assert.Equal(new Vector3(2, 0, 14), battle.attackStrongHold);
        Assert.Equal(new Vector3(30, 0, 14), battle.defendStrongHold);
        Assert.Single(battle.defendHq.Traps);
        battle.StartFight();

        // the defending stronghold falls: the raid is won and the win reported to the server
        battle.defendHq.Hurt(1000000);
        Assert.True(battle.defendHq.IsDead());
        UGCWorld.Frames(60, () => battle.battlePhase == NewUGCBattleManager.BattlePhase.Over);
        Assert.True(battle.IsAttackerWin);
        Assert.True(stage.IsCompleted.Value);
        UGCWorld.Frames(300, () => Singleton<UIWindowController>.Instance.IsWindowOpened("UGCBattleWinWin"));

        bool listed = false;
        model.UgcQueryFightRecords(_ok => listed = _ok);
        UGCWorld.Frames(300, () => listed);
        UgcFightRecords record = Assert.Single(model.GetRecordsList());
        Assert.Equal("Bran", record.attackername);
        Assert.True(record.defenderwin);
    }
}
