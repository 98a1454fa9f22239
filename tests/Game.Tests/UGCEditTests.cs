using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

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
        GameRun.Frames(600, () => IslandShown() && bubbles.Find("UGCCasteInfoBubbleEnemy") != null);
        Assert.Equal(MainStageAreaType.UGCOverLook, MainStageAreaConverter.CurrentMainStageArea);
        return bubbles;
    }

    // The main window and the resource bar show the island's buttons and bars.
    static bool IslandShown()
    {
        return Singleton<StageMgr>.Instance.Stage is MainStage && GameRun.IsOpen("UGCResourceWin") && GameRun.IsOpen("MainWin")
            && GameRun.Find("MainWin", "Go_UGCChest").gameObject.activeInHierarchy;
    }

    // Bran's castle tapped opens the window to attack it.
    static void OpenBransCastle(Transform _bubbles)
    {
        GameRun.Tap(_bubbles.Find("UGCCasteInfoBubbleEnemy").gameObject);
        GameRun.Frames(300, () => GameRun.IsOpen("UGCAttackDeployWin"));
        Assert.Equal("Bran", GameRun.Find("UGCAttackDeployWin", "Go_UGCAttack/Go_CardEdit/Go_EnemyName/Go_Name/Txt_Name").GetComponent<Text>().text);
    }

    // My castle's bubble opens its defence window, whose view button opens my map 1 in the UGC dungeon and its edit
    // window, whose trap bar lists my three traps; the camera comes to rest over the map.
    internal static Transform OpenMyMap()
    {
        GameRun.Tap(EnterIsland().Find("UGCCasteInfoBubbleSelf").gameObject);
        GameRun.Frames(60, () => GameRun.IsOpen("UGCDefenseDeployWin"));
        Assert.Equal("Aria", GameRun.Find("UGCDefenseDeployWin", "Go_UGCDefense/Go_CardEdit/Go_PlayerName/Go_Name/Txt_Name").GetComponent<Text>().text);
        GameRun.Click("UGCDefenseDeployWin", "Go_UGCDefense/Go_MapPreview/Go_BtnList/Btn_Check");
        GameRun.Frames(900, () => GameRun.IsOpen("UGCPlayerEditWin"));
        Assert.True(GameRun.IsOpen("UGCPlayerEditWin"));
        Assert.IsType<NewUGCDungeonStage>(Singleton<StageMgr>.Instance.Stage);
        Assert.Equal("0/10", TrapCost());
        Transform traps = GameRun.Find("UGCPlayerEditWin", "Go_Win/Go_Arrangement/Go_ScrollRect/Go_TrapItemList");
        Assert.Equal(3, traps.childCount);
        Vector3 seen = Vector3.zero;
        GameRun.Frames(300, () => { Vector3 now = CameraManager.UGCCloseUpCamera.transform.position; bool still = now == seen; seen = now; return still; });
        return traps;
    }

    // The edit window's count of the traps' cost against the island's limit.
    internal static string TrapCost()
    {
        return GameRun.Find("UGCPlayerEditWin", "Go_Tip/Txt_Limit").GetComponent<Text>().text;
    }

    // Where the close-up camera shows the tile of my map's _index (row by 8 columns).
    internal static Vector2 TileOnScreen(int _index)
    {
        Vector3 local = UGCMapInfoManager.Instance.GetLocalPosition(_index / 8, _index % 8);
        Vector3 world = Singleton<UGCCastleEditMgr>.Instance.GetCurTerrain().transform.TransformPoint(local);
        return CameraManager.UGCCloseUpCamera.WorldToScreenPoint(world);
    }

    // A finger goes down on _pressed at _from, slides up off it, on to _to and lifts; the game sees each step a frame
    // later, and the event system hands _pressed the press, the finger's leaving and its lifting.
    internal static void Drag(GameObject _pressed, Vector2 _from, Vector2 _to)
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
        GameRun.Frames(1, () => false);
        ExecuteEvents.Execute(_pressed, new PointerEventData(EventSystem.current), ExecuteEvents.pointerUpHandler);
        GameRun.Frames(10, () => false);
    }

    // On my map a trap's info button shows it; trap 1 dragged from the bar onto row 3, column 2 is set there and its
    // cost counted, a second one dragged onto that taken tile is refused; the one set is dragged on to row 3, column
    // 4; the barrack tapped offers my heroes and hero 1 defends from it; the return button saves the layout and takes
    // me back to the island, and a later login finds it.
    [Fact]
    public void MyMapIsEditedFromItsCastleAndItsLayoutSavedOnReturn()
    {
        GameRun.Start();
        try
        {
            GameObject trap1 = OpenMyMap().GetChild(0).gameObject;
            UGCMapModel model = Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>();

            // the tapped card is picked and shows its info button, which opens the trap's info
            GameRun.Tap(trap1);
            GameRun.Click("UGCPlayerEditWin", "Go_Win/Go_Arrangement/Go_ScrollRect/Go_TrapItemList/" + trap1.name + "/Go_Info/Btn_Info");
            GameRun.Frames(30, () => GameRun.IsOpen("UGCTrapInfoWin"));
            Assert.Equal("Spike Trap", GameRun.Find("UGCTrapInfoWin", "Go_Info/Go_LayoutList/Go_ItemInfo/Go_Info/Txt_Name").GetComponent<Text>().text);
            GameRun.Click("UGCTrapInfoWin", "EmptyCloseResponser");
            GameRun.Frames(30, () => !GameRun.IsOpen("UGCTrapInfoWin"));
            GameRun.Tap(trap1);
            Assert.Equal(UGCEditState.None, Singleton<UGCCastleEditMgr>.Instance.EditState);

            Drag(trap1, new Vector2(640, 60), TileOnScreen(26));
            Assert.Equal(101, model.GetMyBattleMapInfo().GetAllBuildingDict()[26].id);
            Assert.Equal("3/10", TrapCost());
            Drag(trap1, new Vector2(640, 60), TileOnScreen(26));
            Assert.Single(Object.FindObjectsOfType<UGCEditTrap>());
            Assert.Equal("3/10", TrapCost());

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
            GameRun.Frames(900, () => !model.IsDefFormDirty() && IslandShown());
            Assert.False(model.IsDefFormDirty());
            Assert.False(GameRun.IsOpen("UGCPlayerEditWin"));
            Assert.True(GameRun.IsOpen("UGCResourceWin"));

            // the server keeps the layout: back on the airship, logged out and in again, my map has it back
            GameRun.Click("MainWin", "Go_ConvertButtonLeft/Btn_ToAirShip");
            GameRun.Frames(600, () => GameRun.Find("MainWin", "Go_TeamInfo").gameObject.activeInHierarchy);
            LoginTests.LogOut();
            GameRun.EnterWorld("tester");
            Assert.Equal(101, model.GetMyBattleMapInfo().GetAllBuildingDict()[28].id);
            Assert.Equal(1, model.GetMyBattleMapInfo().GetAllBuildingDict()[51].stationHeroId);
        }
        finally
        {
            GameRun.End();
        }
    }

    // On the island Bran's castle's attack window's rob button warns that my front row has no card; going on anyway
    // opens the team edit, where my heroes are picked and the start asks for the attack, sets the team and loads the
    // raid.
    internal static NewUGCBattleManager EnterRaid()
    {
        OpenBransCastle(EnterIsland());
        GameRun.Click("UGCAttackDeployWin", "Go_UGCAttack/Go_MapPreview/Go_BtnList/Btn_Rob");
        GameRun.Frames(60, () => GameRun.IsOpen("ConfirmCancelWin"));
        Assert.Equal("The front row has no card. Go on anyway?", GameRun.Find("ConfirmCancelWin", "Go_MessageBox/Txt_Content").GetComponent<Text>().text);
        GameRun.Click("ConfirmCancelWin", "Go_MessageBox/Go_ButtonGrid/Btn_Ensure");
        GameRun.Frames(300, () => GameRun.IsOpen("TeamEditWin") && GameRun.Find("TeamEditWin", "Go_List/Go_ScrollList/Go_HeroList").childCount > 1);
        // an earlier raid of this run left its team picked
        if (Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(EDungeonType.UGCMode, EDungeonTeamType.Attacker)).HeroList.Count == 0)
        {
            Transform heroes = GameRun.Find("TeamEditWin", "Go_List/Go_ScrollList/Go_HeroList");
            GameRun.Tap(heroes.GetChild(0).gameObject);
            GameRun.Tap(heroes.GetChild(1).gameObject);
        }
        GameRun.Click("TeamEditWin", "Btn_Start");
        GameRun.Frames(900, () => Singleton<StageMgr>.Instance.Stage is NewUGCDungeonStage && !Singleton<StageMgr>.Instance.IsLoading && GameRun.IsOpen("UGCBattleWin"));
        Assert.Equal(11, Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>().GetUgcBattleInfoData().mSeedForAttackerCard);
        return (NewUGCBattleManager)((NewUGCDungeonStage)Singleton<StageMgr>.Instance.Stage).BattleMgr;
    }

    // The raid is fought on Bran's map, its minimap shown: my hero at my stronghold on row 0, the level 1 trap 1 his
    // defence form sets on row 3, column 3; his barrack tapped offers no heroes, the map not being mine. The battle
    // window's auto button hands my hero to the raid's auto fight: it fells the barrack and then the stronghold; the
    // raid is won, its window shown, and its quit button takes me back to the island.
    [Fact]
    public void AnOpponentsCastleIsRobbedFromItsAttackWindowThroughTheTeamEdit()
    {
        GameRun.Start();
        try
        {
            NewUGCBattleManager battle = EnterRaid();
            NewUGCDungeonStage stage = (NewUGCDungeonStage)Singleton<StageMgr>.Instance.Stage;
            Assert.Equal(NewUGCBattleManager.BattlePhase.Fight, battle.battlePhase);
            Assert.Equal(battle.attackStrongHold, Singleton<PlayerMgr>.Instance.GetMainHero().Position);
            NewUGCBuilding trap = Assert.Single(battle.defendHq.Traps);
            Assert.Equal(101, trap.BuildingId);
            Assert.Equal(new Vector3(14, 0, 14), trap.Position);
            Assert.True(GameRun.IsOpen("UGCBattleMiniMapWin"));
            GameRun.Tap(battle.defendHq.Barracks.Peek().ActorCache.gameObject);
            GameRun.Frames(30, () => GameRun.IsOpen("NewUGCCandidateWin"));
            Assert.False(GameRun.IsOpen("NewUGCCandidateWin"));

            GameRun.Click("BattleWin", "Btn_AutoBattle");
            Assert.True(Singleton<AutoFightMgr>.Instance.IsAutoFire);
            GameRun.Frames(1800, () => GameRun.IsOpen("UGCBattleWinWin"));
            Assert.Empty(battle.defendHq.Barracks);
            Assert.True(battle.defendHq.IsDead());
            Assert.True(battle.IsAttackerWin);
            Assert.True(stage.IsCompleted.Value);
            Assert.True(GameRun.IsOpen("UGCBattleWinWin"));

            GameRun.Click("UGCBattleWinWin", "Btn_Quit");
            GameRun.Frames(900, () => IslandShown());
            Assert.True(GameRun.IsOpen("UGCResourceWin"));
            Assert.Equal(MainStageAreaType.UGCOverLook, MainStageAreaConverter.CurrentMainStageArea);
        }
        finally
        {
            GameRun.End();
        }
    }

    // Into the world, where the float island tapped in the city opens its view.
    static void OpenFloatIsland()
    {
        GameRun.EnterCity();
        GameObject labels = SingletonMonoBehaviour<UIRootTwoD>.Instance.buildingNameContainer;
        GameRun.Tap(labels.transform.Find(RefBuildingInfo.GetRefData((int)BuildingType.FloatIsland).Name).gameObject);
        GameRun.Frames(60, () => GameRun.IsOpen("FloatIslandViewWin"));
    }

    // The float island's trap tab lists my three traps; trap 1 tapped opens its upgrade: a next level is in the table,
    // so it shows the gold asked and the island level its next level needs, not the top level's tip; the upgrade
    // button has the server raise it to level 2 and take the gold. Level 2 is the most the island at level 1 allows:
    // the island's level 2 shows in red, and the upgrade button asks for the island first and takes nothing.
    [Fact]
    public void ATrapIsUpgradedInTheFloatIslandsTrapTab()
    {
        GameRun.Start();
        try
        {
            OpenFloatIsland();
            GameRun.Tap(GameRun.Find("FloatIslandViewWin", "Go_ToggleList/Toggle_3").gameObject);
            GameRun.Frames(30, () => GameRun.IsOpen("UGCBuildingTrapWin"));
            Transform traps = GameRun.Find("UGCBuildingTrapWin", "Go_info/Go_ScrollList/Go_Container/Go_CardList");
            Assert.Equal(3, traps.childCount);
            GameRun.Tap(traps.GetChild(0).gameObject);
            GameRun.Frames(30, () => GameRun.IsOpen("UGCUpgradeWin"));
            Assert.Equal("Lv.1", GameRun.Find("UGCUpgradeWin", "Go_UGCUpgrade/Go_LayoutList/Go_ItemInfo/Go_Info/Txt_Level").GetComponent<Text>().text);
            Assert.Equal("100", GameRun.Find("UGCUpgradeWin", "Go_UGCUpgrade/Go_Cost/Go_Coin0/Txt_CoinNum").GetComponent<Text>().text);
            Text island = GameRun.Find("UGCUpgradeWin", "Go_UGCUpgrade/Go_Cost/Go_Building/Txt_BuildingLevel").GetComponent<Text>();
            Assert.Equal("Lv.1", island.text);
            Assert.False(GameRun.Find("UGCUpgradeWin", "Go_UGCUpgrade/Txt_MaxTip").gameObject.activeSelf);

            UGCItemTrap trap = Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>().GetBoUGCItem().GetTrapById(1);
            GameRun.Click("UGCUpgradeWin", "Go_UGCUpgrade/Btn_Upgrade");
            GameRun.Frames(300, () => trap.GetItemLevel() == 2 && Singleton<CurrencyMgr>.Instance.GoldCount.Value == 24900);
            Assert.Equal(2, trap.GetItemLevel());
            Assert.Equal(24900, Singleton<CurrencyMgr>.Instance.GoldCount.Value);
            GameRun.Frames(90, () => GameRun.Find("UGCUpgradeWin", "Go_UGCUpgrade/Go_LayoutList/Go_ItemInfo/Go_Info/Txt_Level").GetComponent<Text>().text == "Lv.2");
            Assert.Equal("Lv.2", GameRun.Find("UGCUpgradeWin", "Go_UGCUpgrade/Go_LayoutList/Go_ItemInfo/Go_Info/Txt_Level").GetComponent<Text>().text);
            Assert.Equal("Lv.2", island.text);
            Assert.Equal(Color.red, island.color);

            GameRun.Click("UGCUpgradeWin", "Go_UGCUpgrade/Btn_Upgrade");
            System.Func<bool> tipShown = () => GameRun.IsOpen("TipsMessageWin")
                && GameRun.Find("TipsMessageWin", "").GetComponentsInChildren<TipControl>().Any(_tip => _tip.GetComponentInChildren<Text>().text == "Upgrade the float island first.");
            GameRun.Frames(30, tipShown);
            Assert.True(tipShown());
            GameRun.Frames(60, () => trap.GetItemLevel() != 2);
            Assert.Equal(2, trap.GetItemLevel());
            Assert.Equal(24900, Singleton<CurrencyMgr>.Instance.GoldCount.Value);
        }
        finally
        {
            GameRun.End();
        }
    }

    // The float island's card tab lists card 1; tapped, its upgrade asks 100 diamonds and its one shard; the upgrade
    // button has the server raise it to level 2. The card score's upgrade button shows what its next grade adds.
    [Fact]
    public void ACardIsUpgradedInTheFloatIslandsCardTab()
    {
        GameRun.Start();
        try
        {
            OpenFloatIsland();
            GameRun.Tap(GameRun.Find("FloatIslandViewWin", "Go_ToggleList/Toggle_2").gameObject);
            GameRun.Frames(30, () => GameRun.IsOpen("UGCBuildingCardWin"));
            Transform card = GameRun.Find("UGCBuildingCardWin", "Go_info/Go_ScrollList/Go_Container/Go_CardList").Cast<Transform>().First(_card => _card.gameObject.activeSelf);
            Assert.Equal("1/1", card.Find("Go_CardItem/Pgb_Shard/Txt_Shard").GetComponent<Text>().text);
            GameRun.Tap(card.gameObject);
            GameRun.Frames(30, () => GameRun.IsOpen("UGCUpgradeWin"));
            Assert.Equal("100", GameRun.Find("UGCUpgradeWin", "Go_UGCUpgrade/Go_Cost/Go_Coin0/Txt_CoinNum").GetComponent<Text>().text);

            UGCItemCard item = Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>().GetBoUGCItem().GetCardById(1);
            GameRun.Click("UGCUpgradeWin", "Go_UGCUpgrade/Btn_Upgrade");
            GameRun.Frames(300, () => item.GetItemLevel() == 2 && Singleton<CurrencyMgr>.Instance.DiamondCount.Value == 200);
            Assert.Equal(2, item.GetItemLevel());
            Assert.Equal(0, item.GetFragmentNum());
            Assert.Equal(200, Singleton<CurrencyMgr>.Instance.DiamondCount.Value);

            GameRun.Click("UGCBuildingCardWin", "Go_info/Go_CardGrade/Btn_Up");
            GameRun.Frames(30, () => GameRun.IsOpen("UGCTotalScoreUpgradeWin"));
            Assert.Equal("Card score", GameRun.Find("UGCTotalScoreUpgradeWin", "Go_Bonus/Go_Title/Txt_Title").GetComponent<Text>().text);
            Assert.Equal("1.0%", GameRun.Find("UGCTotalScoreUpgradeWin", "Go_Bonus/Go_BounsList/Go_Attribute0/Txt_Next").GetComponent<Text>().text);
        }
        finally
        {
            GameRun.End();
        }
    }

    // On the island the main window's chest bar shows the chest a won raid left, its countdown over when the login
    // listed it, and a closed one. The first tapped: the server opens it, its items are shown, and once that window
    // is tapped away the cards window shows card 1's two shards, which my card has gained; its slot is empty now.
    // The closed one tapped shows its window, whose unlock button starts its countdown.
    [Fact]
    public void AChestIsOpenedFromTheIslandsChestBar()
    {
        GameRun.Start();
        try
        {
            EnterIsland();
            UGCItemCard card = Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>().GetBoUGCItem().GetCardById(1);
            Transform chests = GameRun.Find("MainWin", "Go_UGCChest");
            Assert.True(chests.Find("Go_UGCChest0/Go_Open").gameObject.activeSelf);
            Assert.True(chests.Find("Go_UGCChest1/Go_Unlock").gameObject.activeSelf);
            Assert.False(chests.Find("Go_UGCChest1/Go_Open").gameObject.activeSelf);
            Assert.True(chests.Find("Go_UGCChest2/Go_Null/Txt_Title").gameObject.activeSelf);

            GameRun.Tap(chests.Find("Go_UGCChest0").gameObject);
            GameRun.Frames(300, () => GameRun.IsOpen("AwardReceiveWin"));
            Assert.Equal(3, card.GetFragmentNum());
            GameRun.Frames(90, () => false);
            GameRun.Click("AwardReceiveWin", "Btn_Bg");
            GameRun.Frames(300, () => GameRun.IsOpen("UGCCardReceiveWin"));
            Transform shards = Assert.Single(GameRun.Find("UGCCardReceiveWin", "Go_BuildingItemDrop/Go_Scroll/Go_Item").Cast<Transform>());
            Assert.Equal("x2", shards.Find("Go_Card/Txt_Num").GetComponent<Text>().text);
            Assert.True(chests.Find("Go_UGCChest0/Go_Null/Txt_Title").gameObject.activeSelf);
            Assert.False(chests.Find("Go_UGCChest0/Go_Open").gameObject.activeSelf);

            GameRun.Tap(chests.Find("Go_UGCChest1").gameObject);
            GameRun.Frames(30, () => GameRun.IsOpen("UGCChestWin"));
            Assert.Equal("Wooden chest", GameRun.Find("UGCChestWin", "Txt_Name").GetComponent<Text>().text);
            GameRun.Click("UGCChestWin", "Btn_Unlock");
            GameRun.Frames(300, () => !GameRun.IsOpen("UGCChestWin"));
            Assert.True(chests.Find("Go_UGCChest1/Go_Opening").gameObject.activeSelf);
        }
        finally
        {
            GameRun.End();
        }
    }
}

// The records of the raids on my map, from the island's main window.
[Collection("PlayerLoop")]
public class UGCRecordsTests
{
    // The main window's record button asks for the raids on my map and lists them in the records window: one row,
    // Bran, level 10, whose raid my map held off.
    [Fact]
    public void TheRaidsOnMyMapAreListedInTheRecordsWindow()
    {
        GameRun.Start();
        try
        {
            UGCJobTests.EnterIsland();
            GameRun.Click("MainWin", "Go_UGCFunction/Btn_UGCRecord");
            GameRun.Frames(300, () => GameRun.IsOpen("ArenaRecordWin"));
            Assert.True(GameRun.IsOpen("ArenaRecordWin"));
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
