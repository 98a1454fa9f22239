using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("PlayerLoop")]
public class CityTests
{
    // The first tip line that shows _text in the tips window within a second.
    static TipControl WaitForTip(string _text)
    {
        Transform win = Singleton<UIWindowController>.Instance.GetWindowGameObject("TipsMessageWin").transform;
        Func<TipControl> find = () => Array.Find(win.GetComponentsInChildren<TipControl>(), _tip => _tip.GetComponentInChildren<Text>().text == _text);
        GameRun.Frames(30, () => find() != null);
        Assert.NotNull(find());
        return find();
    }

    // The start as the host runs it, the notice confirmed, the account signed in and the game
    // started against the server stand-in: the main city's scene loads, its buildings stand on
    // the airship at the levels the server gave, and after the camera's show the main window
    // shows the team's name and level and the resource bar its gold.
    [Fact]
    public void LoggingInLandsInTheMainCityWithItsMainWindowAndBuildings()
    {
        try
        {
            MainStage stage = InTheCity();
            Assert.Equal(GameStage.MainCity, Singleton<StageMgr>.Instance.GameScene);
            Assert.Equal("Aria", GameRun.Label("MainWin", "Go_TeamInfo/Go_PlayerName/Txt_PlayerName"));
            Assert.Equal("30", GameRun.Label("MainWin", "Go_TeamInfo/Go_PlayerLevel/Txt_PlayerLevel"));
            Assert.Equal("25000", GameRun.Label("ResourceWin", "Go_Resource/Go_Gold/Txt_GoldCount"));
            Assert.False(GameRun.IsOpen("WelComeWin"));

            // The smelter the server built stands on the airship at its level, and so does the
            // float island; the administration hall, not built, is there locked.
            BuildingController smelter = stage.MainCityPresent.GetBuilding(BuildingType.Smelter);
            Assert.Same(SingletonMonoBehaviour<AirShipController>.Instance.transform, smelter.transform.parent);
            Assert.Equal(1, stage.MainCityBiz.Smelter.buildingData.level.Value);
            Assert.Equal(0, stage.MainCityBiz.AdminstrationHall.buildingData.level.Value);
            Assert.Equal(1, stage.MainCityBiz.Wharf.buildingData.level.Value);
        }
        finally
        {
            LeaveTheCity();
        }
    }

    // A new run of the game, in the world once the camera's show is over, the main window up and
    // the buildings' names shown.
    static MainStage InTheCity()
    {
        GameRun.Start();
        GameRun.EnterCity();
        return Assert.IsType<MainStage>(Singleton<StageMgr>.Instance.Stage);
    }

    // The run ends as the player ends it, logged out from the profile (so the next run's login
    // shows the city again), and the city's windows go with the game.
    static void LeaveTheCity()
    {
        try
        {
            if (GameRun.IsOpen("MainWin"))
            {
                SettingsTests.LogOut();
            }
        }
        finally
        {
            foreach (string window in new[] { "MainWin", "ResourceWin", "TipsMessageWin", "BuildingUnlockWin", "BuildingUnlockSuccessWin", "BuildingViewWin",
                "GeneralBuildingUpgradeWin", "CostConfirmCancelWin", "AwardReceiveWin", "FloatIslandViewWin", "FloatIslandUpgradeWin", "FloatIslandInfoWin",
                "BuildingInfoWin", "BuildingStationWin", "StationCandidateListWin", "BuildingStationRandomRewardWin" })
            {
                Singleton<UIWindowController>.Instance.DestroyWin(window);
            }
            GameRun.End();
        }
    }

    // The player taps the building's name label in the city; a building takes one tap a second.
    static void TapBuilding(BuildingType _type)
    {
        string name = RefBuildingInfo.GetRefData((int)_type).Name;
        GameRun.Frames(31, () => false);
        GameRun.Tap(SingletonMonoBehaviour<UIRootTwoD>.Instance.buildingNameContainer.transform.Find(name).gameObject);
    }

    // A tapped building runs its own answer: the tavern, not open yet, says so in a tip over the
    // city, and the main window stays. So does the guild hall once unlocked: the guild is entered
    // from the main window's guild button.
    [Fact]
    public void ATappedTavernOrGuildHallAnswersThatItIsComingSoon()
    {
        try
        {
            InTheCity();
            TapBuilding(BuildingType.Tavern);
            TipControl tip = WaitForTip("Coming soon");
            Assert.True(GameRun.IsOpen("MainWin"));

            TapBuilding(BuildingType.Union);
            GameRun.Frames(30, () => GameRun.IsOpen("BuildingUnlockWin"));
            GameRun.Click("BuildingUnlockWin", "Go_Win/Btn_UnLock");
            GameRun.Frames(120, () => GameRun.IsOpen("BuildingUnlockSuccessWin"));
            GameRun.Click("BuildingUnlockSuccessWin", "Txt_txt");
            GameRun.Frames(60, () => !tip.gameObject.activeInHierarchy);
            Assert.False(tip.gameObject.activeInHierarchy);
            TapBuilding(BuildingType.Union);
            WaitForTip("Coming soon");
            Assert.True(GameRun.IsOpen("MainWin"));
            Assert.False(GameRun.IsOpen("GuildSceneWin"));
        }
        finally
        {
            LeaveTheCity();
        }
    }

    // The locked administration hall is tapped: its unlock box asks team level 10, which the
    // player has, and a tap beside it closes it. Tapped again, unlocking it shows the unlocked
    // card in its place under the mask. Tapped again it opens its view on the upgrade page, which
    // asks 1000 gold for three seconds; upgrading it starts the countdown, the page shows the
    // upgrading panel, and when the time is up the hall is at level 2. Level 3 is bought at once;
    // level 4 asks team level 40, so its upgrade is refused with a tip, and the return button
    // brings the main window back.
    [Fact]
    public void ABuildingIsUnlockedAndUpgradedOnItsTimerThenAtOnceThroughTheConfirmBoxAndRefusedBelowItsTeamLevel()
    {
        try
        {
            MainStage stage = InTheCity();
            BuildingData hall = stage.MainCityBiz.AdminstrationHall.buildingData;
            Assert.Equal(0, hall.level.Value);

            TapBuilding(BuildingType.AdministrationHall);
            GameRun.Frames(30, () => GameRun.IsOpen("BuildingUnlockWin"));
            Assert.True(GameRun.IsOpen("BuildingUnlockWin"));
            Assert.Contains("10", GameRun.Label("BuildingUnlockWin", "Go_Win/Go_Info/Go_UnlockLevel/Txt_Level"));
            // The boxes are modal: the window mask lies under the one on top.
            GameObject mask = GameObject.Find("WindowMask");
            Assert.Same(Singleton<UIWindowController>.Instance.GetWindowGameObject("BuildingUnlockWin").transform, mask.transform.parent);
            GameRun.Frames(30, () => Singleton<UIWindowController>.Instance.GetWindowGameObject("BuildingUnlockWin").GetComponent<UIBaseWindow>().windowState == UIBaseWindow.WindowState.Opened);
            GameRun.Click("BuildingUnlockWin", "EmptyCloseResponser");
            GameRun.Frames(30, () => !GameRun.IsOpen("BuildingUnlockWin"));
            Assert.False(GameRun.IsOpen("BuildingUnlockWin"));
            Assert.False(mask.activeSelf);
            Assert.Equal(0, hall.level.Value);

            TapBuilding(BuildingType.AdministrationHall);
            GameRun.Frames(30, () => GameRun.IsOpen("BuildingUnlockWin"));
            GameRun.Click("BuildingUnlockWin", "Go_Win/Btn_UnLock");
            GameRun.Frames(120, () => GameRun.IsOpen("BuildingUnlockSuccessWin"));
            Assert.Equal(1, hall.level.Value);
            Assert.False(GameRun.IsOpen("BuildingUnlockWin"));
            Assert.Same(Singleton<UIWindowController>.Instance.GetWindowGameObject("BuildingUnlockSuccessWin").transform, mask.transform.parent);
            GameRun.Click("BuildingUnlockSuccessWin", "Txt_txt");
            Assert.False(GameRun.IsOpen("BuildingUnlockSuccessWin"));
            Assert.False(mask.activeSelf);

            TapBuilding(BuildingType.AdministrationHall);
            GameRun.Frames(30, () => GameRun.IsOpen("GeneralBuildingUpgradeWin"));
            Assert.True(GameRun.IsOpen("BuildingViewWin"));
            Assert.False(GameRun.IsOpen("MainWin"));
            Assert.True(GameRun.IsOpen("GeneralBuildingUpgradeWin"));
            Assert.Equal("1000", GameRun.Label("GeneralBuildingUpgradeWin", "Go_info/Go_UpGradeRequirement/Go_RequirementGrid/Go_Gold/Txt_Count"));
            Assert.Equal("2", GameRun.Label("GeneralBuildingUpgradeWin", "Go_BG/Go_Title/Text_NextLevel"));

            GameRun.Click("GeneralBuildingUpgradeWin", "Go_info/Go_UpGradeBtn/Btn_UpGrade");
            GameRun.Frames(120, () => hall.isUpgrading.Value);
            Assert.Equal(3, hall.upGradeTotalTime);
            Assert.True(GameRun.Find("GeneralBuildingUpgradeWin", "Go_info/Go_Upgrading").gameObject.activeSelf);

            GameRun.Frames(300, () => hall.level.Value == 2);
            Assert.Equal(2, hall.level.Value);
            Assert.False(hall.isUpgrading.Value);
            Assert.Equal("Lv.2", GameRun.Label("BuildingViewWin", "Go_BuildingView/Go_BuildingInfo/Text_BuildingLevel"));
            Assert.False(GameRun.Find("GeneralBuildingUpgradeWin", "Go_info/Go_Upgrading").gameObject.activeSelf);

            // Level 3 takes ten minutes: the fast button's confirm box asks 4 diamonds for them,
            // and its ensure has the server finish the upgrade at once.
            GameRun.Frames(45, () => false);
            GameRun.Click("GeneralBuildingUpgradeWin", "Go_info/Go_UpGradeBtn/Btn_UpGrade");
            GameRun.Frames(120, () => hall.isUpgrading.Value);
            Assert.Equal(600, hall.upGradeTotalTime);
            GameRun.Frames(45, () => false);
            GameRun.Click("GeneralBuildingUpgradeWin", "Go_info/Go_UpGradeBtn/Btn_FlashUpGrade");
            Assert.True(GameRun.IsOpen("CostConfirmCancelWin"));
            Assert.Equal("Finish the Administration Hall upgrade now?", GameRun.Label("CostConfirmCancelWin", "Go_MessageBox/Txt_Content"));
            Assert.Equal("4", GameRun.Label("CostConfirmCancelWin", "Go_MessageBox/Go_CostList/Go_Cost_1/Txt_Num"));
            GameRun.Frames(1, () => false);
            GameRun.Click("CostConfirmCancelWin", "Go_MessageBox/Go_ButtonGrid/Btn_Ensure");
            Assert.False(GameRun.IsOpen("CostConfirmCancelWin"));
            GameRun.Frames(120, () => hall.level.Value == 3);
            Assert.Equal(3, hall.level.Value);
            Assert.Equal(296, Singleton<CurrencyMgr>.Instance.DiamondCount.Value);
            Assert.False(hall.isUpgrading.Value);
            Assert.Equal("Lv.3", GameRun.Label("BuildingViewWin", "Go_BuildingView/Go_BuildingInfo/Text_BuildingLevel"));
            WaitForTip("Administration Hall is now level 3.");

            GameRun.Frames(45, () => false);
            GameRun.Click("GeneralBuildingUpgradeWin", "Go_info/Go_UpGradeBtn/Btn_UpGrade");
            WaitForTip("Needs team level 40.");
            GameRun.Frames(30, () => hall.isUpgrading.Value);
            Assert.False(hall.isUpgrading.Value);
            Assert.Equal(3, hall.level.Value);

            GameRun.Click("BuildingViewWin", "Go_Return/Btn_Return");
            GameRun.Frames(120, () => GameRun.IsOpen("MainWin"));
            Assert.False(GameRun.IsOpen("GeneralBuildingUpgradeWin"));
        }
        finally
        {
            LeaveTheCity();
        }
    }

    // The garrisons the login gave the crystal collector, the life spring and the energy spring
    // end within a second: each shows its reward bubble, and tapping it collects: the rewards
    // window shows what the server gave, the building is vacant again and its bubble goes.
    // The collector, vacant, then opens its view on the garrison page; its info page tells what
    // it does and the bonus its points bring. A free slot lists the heroes that may garrison;
    // the one chosen takes the slot, the random rewards show what the garrison may bring, and
    // the garrison starts.
    [Fact]
    public void ResourcesAreCollectedAndAHeroIsGarrisonedInTheCollector()
    {
        try
        {
            MainStage stage = InTheCity();
            Transform bubbles = SingletonMonoBehaviour<UIRootTwoD>.Instance.mainCityBubbleContainer.transform;
            foreach (BuildingType type in new[] { BuildingType.CrystalCollector, BuildingType.LifeSpring, BuildingType.EnergySpring })
            {
                BuildingData data = stage.MainCityBiz.GetBuildingBiz(type).buildingData;
                string name = StringUtil.StringBuild(BuildingBubble.StationReward, "_", type);
                GameRun.Frames(120, () => bubbles.Find(name) != null && bubbles.Find(name).gameObject.activeInHierarchy);
                Assert.Equal(BuildingStationState.Award, data.stationState);

                int gold = Singleton<CurrencyMgr>.Instance.GoldCount.Value;
                GameRun.Tap(bubbles.Find(name).gameObject);
                GameRun.Frames(120, () => GameRun.IsOpen("AwardReceiveWin") && GameRun.Find("AwardReceiveWin", "Txt_Continue").gameObject.activeSelf);
                Assert.Equal(gold + 120, Singleton<CurrencyMgr>.Instance.GoldCount.Value);
                Assert.Equal(BuildingStationState.Vacant, data.stationState);
                Assert.Equal("Garrison rewards", GameRun.Label("AwardReceiveWin", "Go_BuildingItemDrop/Txt_DropItem"));
                Assert.Equal("120", GameRun.Find("AwardReceiveWin", "Go_BuildingItemDrop/Go_Scroll/Go_Item").GetComponentInChildren<ItemSlotCtrl>().txtCount.text);
                GameRun.Click("AwardReceiveWin", "Btn_Bg");
                Assert.False(GameRun.IsOpen("AwardReceiveWin"));
                GameRun.Frames(2, () => false);
                Assert.True(bubbles.Find(name) == null);
            }

            BuildingData collector = stage.MainCityBiz.CrystalCollector.buildingData;
            TapBuilding(BuildingType.CrystalCollector);
            GameRun.Frames(30, () => GameRun.IsOpen("BuildingStationWin"));
            Assert.Equal("Crystal Collector", GameRun.Label("BuildingViewWin", "Go_BuildingView/Go_BuildingInfo/Text_BuildingName"));
            Assert.Equal("Lv.Max", GameRun.Label("BuildingViewWin", "Go_BuildingView/Go_BuildingInfo/Text_BuildingLevel"));
            Assert.True(GameRun.IsOpen("BuildingStationWin"));
            string garrison = "Go_GarrisonInfo/";
            Assert.True(GameRun.Find("BuildingStationWin", garrison + "Go_Btn/Btn_Garrison").gameObject.activeSelf);
            Assert.Equal("01:00:00", GameRun.Label("BuildingStationWin", garrison + "Go_CostTime/Text_CostTime"));
            // Two slots at this level, the third locked.
            Assert.True(GameRun.Find("BuildingStationWin", garrison + "GroupHero/GroupHero/Go_GarrisonSlot_3/Go_Lock").gameObject.activeSelf);
            Assert.False(GameRun.Find("BuildingStationWin", garrison + "GroupHero/GroupHero/Go_GarrisonSlot_1/Go_Lock").gameObject.activeSelf);

            GameRun.Click("BuildingViewWin", "Go_ToggleList/Toggle_0");
            GameRun.Frames(30, () => GameRun.IsOpen("BuildingInfoWin"));
            Assert.False(GameRun.IsOpen("BuildingStationWin"));
            Assert.Equal("Heroes garrisoned here gather crystal.", GameRun.Label("BuildingInfoWin", "Go_info/Go_Info/Text_Info"));
            Assert.Equal("Max HP", GameRun.Label("BuildingInfoWin", "Go_info/Go_Bonus/Go_Bonus_1/Text_Name"));
            Assert.Equal("50", GameRun.Label("BuildingInfoWin", "Go_info/Go_Bonus/Go_Bonus_1/Text_Num"));
            Assert.Equal("1.00%", GameRun.Label("BuildingInfoWin", "Go_info/Go_Bonus/Go_Bonus_2/Text_Num"));

            GameRun.Click("BuildingViewWin", "Go_ToggleList/Toggle_1");
            GameRun.Frames(30, () => GameRun.IsOpen("BuildingStationWin"));
            GameRun.Click("BuildingStationWin", garrison + "GroupHero/GroupHero/Go_GarrisonSlot_1");
            GameRun.Frames(30, () => GameRun.IsOpen("StationCandidateListWin"));
            Transform candidates = GameRun.Find("StationCandidateListWin", "Go_Panel/Panel_HeroList/Hero_Container");
            Assert.Equal(2, candidates.childCount);
            Assert.Equal("0/2", GameRun.Label("StationCandidateListWin", "Go_Info/Go_Hero/Txt_Num"));
            GameRun.Tap(candidates.GetChild(0).gameObject);
            Assert.True(candidates.GetChild(0).Find("Img_Selected").gameObject.activeSelf);
            Assert.Equal("1/2", GameRun.Label("StationCandidateListWin", "Go_Info/Go_Hero/Txt_Num"));
            GameRun.Click("StationCandidateListWin", "Btn_Garrison");
            GameRun.Frames(30, () => !GameRun.IsOpen("StationCandidateListWin"));
            Assert.True(GameRun.Find("BuildingStationWin", garrison + "GroupHero/GroupHero/Go_GarrisonSlot_1/Go_HeroPortrait/Img_Icon").gameObject.activeSelf);
            Assert.Equal("0~1", GameRun.Label("BuildingStationWin", garrison + "Go_RandomReward/Go_Reward_1/Text_Num"));

            GameRun.Click("BuildingStationWin", garrison + "Go_RandomReward/Btn_Help");
            GameRun.Frames(30, () => GameRun.IsOpen("BuildingStationRandomRewardWin"));
            Transform pool = GameRun.Find("BuildingStationRandomRewardWin", "Go_RandomRewardInfo/Panel_RandomReward/Go_Container");
            Assert.Equal(2, pool.childCount);
            Assert.False(pool.GetChild(0).Find("Go_UnLock").gameObject.activeSelf);
            Assert.True(pool.GetChild(1).Find("Go_UnLock").gameObject.activeSelf);
            GameRun.Frames(15, () => false);
            GameRun.Click("BuildingStationRandomRewardWin", "Go_RandomRewardInfo/Btn_Close");
            GameRun.Frames(30, () => !GameRun.IsOpen("BuildingStationRandomRewardWin"));

            GameRun.Click("BuildingStationWin", garrison + "Go_Btn/Btn_Garrison");
            GameRun.Frames(120, () => collector.stationState == BuildingStationState.Stationing);
            Assert.Equal(BuildingStationState.Stationing, collector.stationState);
            Assert.NotEqual(0, collector.hero01);
            Assert.True(GameRun.Find("BuildingStationWin", garrison + "Go_Btn/Text_Garrisoning").gameObject.activeSelf);
            Assert.False(GameRun.Find("BuildingStationWin", garrison + "Go_Btn/Btn_Garrison").gameObject.activeSelf);

            GameRun.Click("BuildingViewWin", "Go_Return/Btn_Return");
            GameRun.Frames(120, () => GameRun.IsOpen("MainWin"));
        }
        finally
        {
            LeaveTheCity();
        }
    }

    // The float island is tapped: the camera goes to it and its view opens with its name and
    // level in place of the main window. Its upgrade tab, red-dotted as the player can afford it,
    // shows what level 2 brings (card cost limit 10 rising by 5) and asks 500 gold; the upgrade
    // runs its two seconds and the view then shows level 2, the top one, on its info page. The
    // return button takes the camera back and the main window and the resource bar open again.
    [Fact]
    public void TheFloatIslandIsViewedAndUpgraded()
    {
        try
        {
            MainStage stage = InTheCity();
            BuildingData island = stage.MainCityBiz.Wharf.buildingData;
            TapBuilding(BuildingType.FloatIsland);
            GameRun.Frames(30, () => GameRun.IsOpen("FloatIslandViewWin"));
            Assert.Equal("Float Island", GameRun.Label("FloatIslandViewWin", "Go_BuildingView/Go_BuildingInfo/Text_BuildingName"));
            Assert.Equal("Lv.1", GameRun.Label("FloatIslandViewWin", "Go_BuildingView/Go_BuildingInfo/Text_BuildingLevel"));
            Assert.False(GameRun.IsOpen("MainWin"));
            Assert.False(GameRun.IsOpen("ResourceWin"));
            Assert.False(BuildingController.IsAllBuildingAcceptInput);
            Toggle upgrade = GameRun.Find("FloatIslandViewWin", "Go_ToggleList/Toggle_1").GetComponent<Toggle>();
            Assert.True(upgrade.gameObject.activeSelf);
            Assert.True(upgrade.transform.Find("Img_RedPoint").gameObject.activeSelf);
            GameRun.Tap(upgrade.gameObject);
            Assert.True(GameRun.IsOpen("FloatIslandUpgradeWin"));
            Assert.Equal("10", GameRun.Label("FloatIslandUpgradeWin", "Go_info/Go_InfoList/Go_Info0/Go_Num/Txt_BaseNum"));
            Assert.Equal("+5", GameRun.Label("FloatIslandUpgradeWin", "Go_info/Go_InfoList/Go_Info0/Go_Num/Txt_AddNum"));
            Assert.Equal("500", GameRun.Label("FloatIslandUpgradeWin", "Go_info/Go_UpGradeRequirement/Go_RequirementGrid/Go_Gold/Txt_Count"));

            GameRun.Click("FloatIslandUpgradeWin", "Go_info/Go_UpGradeBtn/Btn_UpGrade");
            GameRun.Frames(120, () => island.isUpgrading.Value);
            Assert.True(island.isUpgrading.Value);
            GameRun.Frames(300, () => island.level.Value == 2);
            Assert.Equal(2, island.level.Value);
            Assert.Equal("Lv.Max", GameRun.Label("FloatIslandViewWin", "Go_BuildingView/Go_BuildingInfo/Text_BuildingLevel"));
            Assert.False(upgrade.gameObject.activeSelf);
            Assert.False(GameRun.IsOpen("FloatIslandUpgradeWin"));
            Assert.True(GameRun.IsOpen("FloatIslandInfoWin"));
            Assert.Equal("15", GameRun.Label("FloatIslandInfoWin", "Go_info/Go_InfoList/Go_Info0/Txt_Num"));

            GameRun.Click("FloatIslandViewWin", "Go_Return/Btn_Return");
            Assert.False(GameRun.IsOpen("FloatIslandViewWin"));
            GameRun.Frames(120, () => GameRun.IsOpen("MainWin") && GameRun.IsOpen("ResourceWin"));
            Assert.True(GameRun.IsOpen("MainWin"));
            Assert.True(GameRun.IsOpen("ResourceWin"));
            Assert.True(BuildingController.IsAllBuildingAcceptInput);
        }
        finally
        {
            LeaveTheCity();
        }
    }
}
