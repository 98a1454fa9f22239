using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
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
    // Into the world and over to the island by the main window's island button: the island's resource bar opens and
    // the castles of the island's players stand there with their bubbles.
    internal static Transform EnterIsland()
    {
        GameRun.EnterWorld("tester");
        GameRun.Frames(900, () => GameRun.IsOpen("MainWin") && GameRun.Find("MainWin", "Go_ConvertButtonLeft/Btn_ToUGC").gameObject.activeInHierarchy);
        GameRun.Click("MainWin", "Go_ConvertButtonLeft/Btn_ToUGC");
        Transform bubbles = SingletonMonoBehaviour<UIRootTwoD>.Instance.ugcCastleBubbleContainer.transform;
        GameRun.Frames(600, () => GameRun.IsOpen("UGCResourceWin") && GameRun.IsOpen("MainWin") && bubbles.Find("UGCCasteInfoBubbleEnemy") != null);
        Assert.Equal(MainStageAreaType.UGCOverLook, MainStageAreaConverter.CurrentMainStageArea);
        return bubbles;
    }

    // Bran's castle tapped opens the window to attack it.
    static void OpenBransCastle(Transform _bubbles)
    {
        GameRun.Tap(_bubbles.Find("UGCCasteInfoBubbleEnemy").gameObject);
        GameRun.Frames(300, () => GameRun.IsOpen("UGCAttackDeployWin"));
        Assert.Equal("Bran", GameRun.Find("UGCAttackDeployWin", "Go_UGCAttack/Go_CardEdit/Go_EnemyName/Go_Name/Txt_Name").GetComponent<Text>().text);
    }

    // Where the close-up camera shows the tile of my map's _index (row by 8 columns).
    static Vector2 TileOnScreen(int _index)
    {
        Vector3 local = UGCMapInfoManager.Instance.GetLocalPosition(_index / 8, _index % 8);
        Vector3 world = Singleton<UGCCastleEditMgr>.Instance.GetCurTerrain().transform.TransformPoint(local);
        return CameraManager.UGCCloseUpCamera.WorldToScreenPoint(world);
    }

    // A finger goes down on _pressed at _from, slides up off it, on to _to and lifts; the game sees each step a frame
    // later, and the event system hands _pressed the press, the finger's leaving and its lifting.
    static void Drag(GameObject _pressed, Vector2 _from, Vector2 _to)
    {
        Input.PutDown(0, _from);
        GameRun.Frames(1, () => false);
        ExecuteEvents.Execute(_pressed, new PointerEventData(EventSystem.current), ExecuteEvents.pointerDownHandler);
        Input.Move(0, _from + new Vector2(0, 150));
        GameRun.Frames(1, () => false);
        ExecuteEvents.Execute(_pressed, new PointerEventData(EventSystem.current), ExecuteEvents.pointerExitHandler);
        Input.Move(0, _to);
        GameRun.Frames(3, () => false);
        Input.Lift(0);
        ExecuteEvents.Execute(_pressed, new PointerEventData(EventSystem.current), ExecuteEvents.pointerUpHandler);
        GameRun.Frames(10, () => false);
    }

    // My castle's bubble opens its defence window, whose view button opens my map 1 and its edit window. A trap's info
    // button shows it; trap 1 dragged from the bar onto row 3, column 2 is set there and its cost counted, a second
    // one dragged onto that taken tile is refused; the one set is dragged on to row 3, column 4; the barrack tapped
    // offers my heroes and hero 1 defends from it; the return button saves the layout and takes me back to the island.
    [Fact]
    public void MyMapIsEditedFromItsCastleAndItsLayoutSavedOnReturn()
    {
        GameRun.Start();
        try
        {
            Transform bubbles = EnterIsland();
            UGCMapModel model = Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>();
            GameRun.Tap(bubbles.Find("UGCCasteInfoBubbleSelf").gameObject);
            GameRun.Frames(60, () => GameRun.IsOpen("UGCDefenseDeployWin"));
            Assert.Equal("Aria", GameRun.Find("UGCDefenseDeployWin", "Go_UGCDefense/Go_CardEdit/Go_PlayerName/Go_Name/Txt_Name").GetComponent<Text>().text);
            GameRun.Click("UGCDefenseDeployWin", "Go_UGCDefense/Go_MapPreview/Go_BtnList/Btn_Check");
            GameRun.Frames(900, () => GameRun.IsOpen("UGCPlayerEditWin"));
            Assert.True(GameRun.IsOpen("UGCPlayerEditWin"));
            Assert.IsType<NewUGCDungeonStage>(Singleton<StageMgr>.Instance.Stage);
            Assert.Equal("0/10", GameRun.Find("UGCPlayerEditWin", "Go_Tip/Txt_Limit").GetComponent<Text>().text);
            Transform traps = GameRun.Find("UGCPlayerEditWin", "Go_Win/Go_Arrangement/Go_ScrollRect/Go_TrapItemList");
            Assert.Equal(3, traps.childCount);
            GameObject trap1 = traps.GetChild(0).gameObject;
            // the camera comes to rest over the map
            Vector3 seen = Vector3.zero;
            GameRun.Frames(300, () => { Vector3 now = CameraManager.UGCCloseUpCamera.transform.position; bool still = now == seen; seen = now; return still; });

            // the tapped card is picked and shows its info button, which opens the trap's info
            GameRun.Tap(trap1);
            GameRun.Click("UGCPlayerEditWin", "Go_Win/Go_Arrangement/Go_ScrollRect/Go_TrapItemList/" + trap1.name + "/Go_Info/Btn_Info");
            GameRun.Frames(30, () => GameRun.IsOpen("UGCTrapInfoWin"));
            Assert.Equal("Lv.1", GameRun.Find("UGCTrapInfoWin", "Go_Info/Go_LayoutList/Go_ItemInfo/Go_Info/Txt_Level").GetComponent<Text>().text);
            GameRun.Click("UGCTrapInfoWin", "EmptyCloseResponser");
            GameRun.Frames(30, () => !GameRun.IsOpen("UGCTrapInfoWin"));
            GameRun.Tap(trap1);
            Assert.Equal(UGCEditState.None, Singleton<UGCCastleEditMgr>.Instance.EditState);

            Drag(trap1, new Vector2(640, 60), TileOnScreen(26));
            Assert.Equal(101, model.GetMyBattleMapInfo().GetAllBuildingDict()[26].id);
            Assert.Equal("3/10", GameRun.Find("UGCPlayerEditWin", "Go_Tip/Txt_Limit").GetComponent<Text>().text);
            Drag(trap1, new Vector2(640, 60), TileOnScreen(26));
            Assert.Single(Object.FindObjectsOfType<UGCEditTrap>());
            Assert.Equal("3/10", GameRun.Find("UGCPlayerEditWin", "Go_Tip/Txt_Limit").GetComponent<Text>().text);

            Drag(Object.FindObjectsOfType<UGCEditTrap>().Single().gameObject, TileOnScreen(26), TileOnScreen(28));
            Assert.Equal(0, model.GetMyBattleMapInfo().GetAllBuildingDict()[26].id);
            Assert.Equal(101, model.GetMyBattleMapInfo().GetAllBuildingDict()[28].id);

            GameRun.Tap(Object.FindObjectsOfType<UGCEditBarrack>().Single().gameObject);
            GameRun.Frames(60, () => GameRun.IsOpen("NewUGCCandidateWin"));
            Transform heroes = GameRun.Find("NewUGCCandidateWin", "Panel_HeroList/Hero_Container");
            Assert.Equal(2, heroes.childCount);
            GameRun.Tap(heroes.GetChild(0).gameObject);
            GameRun.Frames(60, () => !GameRun.IsOpen("NewUGCCandidateWin"));
            Assert.Equal(1, model.GetMyBattleMapInfo().GetAllBuildingDict()[51].stationHeroId);

            Assert.True(model.IsDefFormDirty());
            GameRun.Click("UGCPlayerEditWin", "Go_Return/Btn_Return");
            GameRun.Frames(900, () => !model.IsDefFormDirty() && Singleton<StageMgr>.Instance.Stage is MainStage && GameRun.IsOpen("UGCResourceWin"));
            Assert.False(model.IsDefFormDirty());
            Assert.False(GameRun.IsOpen("UGCPlayerEditWin"));
            Assert.True(GameRun.IsOpen("UGCResourceWin"));
            Assert.Equal(101, model.GetMyBattleMapInfo().GetAllBuildingDict()[28].id);
        }
        finally
        {
            GameRun.End();
        }
    }
}
