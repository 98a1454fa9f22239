using System;
using System.Collections.Generic;
using NetClient;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

[Collection("PlayerLoop")]
public class CityTests
{
    // The windows come from the shipped prefab descriptions, under the 2D UI root's canvases.
    static void WithWindows(Action<UIWindowController> _run)
    {
        bool local = DebugAsset.Load_LocalAsset;
        DebugAsset.Load_LocalAsset = true;
        if (!SingletonMonoBehaviour<UIRootTwoD>.IsValid())
        {
            UnityEngine.Object.DontDestroyOnLoad(UnityEngine.Object.Instantiate(Resources.Load("Test/UIRootTwoD")));
        }
        UIWindowController controller = Singleton<UIWindowController>.Instance;
        try
        {
            _run(controller);
        }
        finally
        {
            controller.CloseAllWindow();
            controller.DestroyWin("ConfirmCancelWin");
            controller.DestroyWin("CostConfirmCancelWin");
            PlayerLoop.RunFrame();
            DebugAsset.Load_LocalAsset = local;
        }
    }

    static void Press(GameObject _button)
    {
        ExecuteEvents.Execute(_button, new PointerEventData(null), ExecuteEvents.pointerClickHandler);
    }

    // Masked windows stack: the mask lies under the topmost one, goes back down when it closes,
    // and is put away when the last closes; opening an open window gives the same one again.
    [Fact]
    public void TheMaskFollowsTheTopmostMaskedWindowAndIsPutAwayWithTheLast()
    {
        WithWindows(controller =>
        {
            UIBaseWindow confirm = controller.OpenWindowSync("ConfirmCancelWin");
            Assert.True(controller.IsWindowOpened("ConfirmCancelWin"));
            Assert.Same(confirm.transform, SingletonMonoBehaviour<UIRootTwoD>.Instance.modalCanvas.transform.Find("ConfirmCancelWin"));
            GameObject mask = GameObject.Find("WindowMask");
            Assert.True(mask.activeSelf);
            Assert.Same(confirm.transform, mask.transform.parent);

            UIBaseWindow cost = controller.OpenWindowSync("CostConfirmCancelWin");
            Assert.Same(cost.transform, mask.transform.parent);
            Assert.Same(cost, controller.OpenWindowSync("CostConfirmCancelWin"));

            controller.CloseWindow("CostConfirmCancelWin", false);
            Assert.False(controller.IsWindowOpened("CostConfirmCancelWin"));
            Assert.False(cost.gameObject.activeSelf);
            Assert.Same(confirm.transform, mask.transform.parent);

            controller.CloseWindow("ConfirmCancelWin", false);
            Assert.False(mask.activeSelf);
            Assert.Null(mask.transform.parent);

            // A closed window is kept and opens again as the same object.
            Assert.Same(confirm, controller.OpenWindowSync("ConfirmCancelWin"));
            Assert.Same(confirm.transform, mask.transform.parent);
        });
    }

    // The confirm box shows the question and answers with the callback of the button pressed,
    // then closes.
    [Fact]
    public void AConfirmBoxShowsItsQuestionAndAnswersWithThePressedButton()
    {
        WithWindows(controller =>
        {
            string answer = null;
            GameMessage.ConfirmCancelBox("Upgrade the hall?", "No", "Yes", () => answer = "cancel", () => answer = "ensure", "Hall");

            Assert.True(controller.IsWindowOpened("ConfirmCancelWin"));
            GameObject win = controller.GetWindowGameObject("ConfirmCancelWin");
            Assert.Equal("Upgrade the hall?", win.transform.Find("Go_MessageBox/Txt_Content").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal("Hall", win.transform.Find("Go_MessageBox/Txt_Title").GetComponent<UnityEngine.UI.Text>().text);
            Transform ensure = win.transform.Find("Go_MessageBox/Go_ButtonGrid/Btn_Ensure");
            Assert.Equal("Yes", ensure.Find("Txt_ButtonTitle").GetComponent<UnityEngine.UI.Text>().text);

            PlayerLoop.RunFrame();
            Press(ensure.gameObject);
            Assert.Equal("ensure", answer);
            Assert.False(controller.IsWindowOpened("ConfirmCancelWin"));

            // Asked again, the other button gives the other answer.
            GameMessage.ConfirmCancelBox("Leave?", "No", "Yes", () => answer = "cancel", () => answer = "ensure", "Hall");
            PlayerLoop.RunFrame();
            Press(win.transform.Find("Go_MessageBox/Go_ButtonGrid/Btn_Cancel").gameObject);
            Assert.Equal("cancel", answer);
            Assert.False(controller.IsWindowOpened("ConfirmCancelWin"));
        });
    }

    // A pulse grows the counter to its peak at half time and puts it back at the end.
    [Fact]
    public void ACounterPulseGrowsToItsPeakAndReturnsToItsSize()
    {
        GameObject counter = new GameObject("Txt_GoldCount");
        try
        {
            HeartBeatScale beat = counter.AddComponent<HeartBeatScale>();
            beat.Trigger(1.5f, 4 * PlayerLoop.FrameTime);
            PlayerLoop.RunFrame();
            PlayerLoop.RunFrame();
            Assert.Equal(1.5f, counter.transform.localScale.x, 3);
            PlayerLoop.RunFrame();
            Assert.True(counter.transform.localScale.x > 1f && counter.transform.localScale.x < 1.5f);
            PlayerLoop.RunFrame();
            PlayerLoop.RunFrame();
            Assert.Equal(Vector3.one, counter.transform.localScale);
        }
        finally
        {
            UnityEngine.Object.DestroyImmediate(counter);
        }
    }

    // The login's timers start a building's upgrade countdown and settle the garrisons: time left
    // means stationing, none left means vacant; a building the city does not hold is passed over.
    [Fact]
    public void TheLoginsTimersStartAnUpgradeCountdownAndSettleTheGarrisons()
    {
        MainCityModel model = new MainCityModel();
        model.Init();
        BuildingData upgrading;
        Assert.False(model.TryGetUpgradingBuilding(out upgrading));
        // Every building the city shows is held from the start, locked until the server says.
        Assert.Equal(0, model.GetBuildingData(BuildingType.FloatIsland).level.Value);
        Assert.Equal(0, model.GetBuildingData(BuildingType.CrystalCollector).level.Value);

        model.SetBuildingTimerData(new List<MsgRemainTime>
        {
            new MsgRemainTime { _etype = (byte)PlayerTimerType.Upgrade, _id = (int)BuildingType.Smelter, _remain_tm = 90 },
            new MsgRemainTime { _etype = (byte)PlayerTimerType.Station, _id = (int)BuildingType.HeroHall, _remain_tm = 600 },
            new MsgRemainTime { _etype = (byte)PlayerTimerType.Upgrade, _id = 99, _remain_tm = 30 },
        });

        Assert.True(model.TryGetUpgradingBuilding(out upgrading));
        Assert.Equal((int)BuildingType.Smelter, upgrading.buildingId);
        Assert.Equal(90, upgrading.upGradeRemainTime.Value);
        BuildingData hall = model.GetBuildingData(BuildingType.HeroHall);
        Assert.Equal(BuildingStationState.Stationing, hall.stationState);
        Assert.Equal(600, hall.stationReduceTime);
        model.SetBuildingTimerData(new List<MsgRemainTime>
        {
            new MsgRemainTime { _etype = (byte)PlayerTimerType.Station, _id = (int)BuildingType.HeroHall, _remain_tm = 0 },
        });
        Assert.Equal(BuildingStationState.Vacant, hall.stationState);

        // The countdown's end puts the building out of the upgrading set.
        upgrading.upGradeRemainTime.Value = 0;
        Assert.False(model.TryGetUpgradingBuilding(out upgrading));
    }

    // A tip rises into the tips window shortly after it is given, shows its text, and goes back
    // to the pool when its time is up.
    [Fact]
    public void ATipShowsItsTextInTheTipsWindowThenGoes()
    {
        WithWindows(controller =>
        {
            GameRun.RunToEnd(Singleton<RefDataMgr>.Instance.Init());
            try
            {
                GameMessage.TipsMessage("The hall is upgraded");
                Assert.True(controller.IsWindowOpened("TipsMessageWin"));
                Transform win = controller.GetWindowGameObject("TipsMessageWin").transform;
                Assert.Same(SingletonMonoBehaviour<UIRootTwoD>.Instance.tipsCanvas.transform, win.parent);

                TipControl tip = null;
                for (int i = 0; i < 30 && tip == null; i++)
                {
                    PlayerLoop.RunFrame();
                    tip = win.GetComponentInChildren<TipControl>();
                }
                Assert.NotNull(tip);
                Assert.Equal("The hall is upgraded", tip.GetComponentInChildren<UnityEngine.UI.Text>().text);

                for (int i = 0; i < 90 && tip.gameObject.activeInHierarchy && tip.transform.IsChildOf(win); i++)
                {
                    PlayerLoop.RunFrame();
                }
                Assert.False(tip.gameObject.activeInHierarchy && tip.transform.IsChildOf(win));
            }
            finally
            {
                controller.CloseWindow("TipsMessageWin", false);
                controller.DestroyWin("TipsMessageWin");
            }
        });
    }

    // A fade from the city to the island runs its start at once, keeps InProgress up while both
    // cameras show, and hands over to the island camera before its end runs.
    [Fact]
    public void AFadeFromTheCityToTheIslandHandsOverTheCameras()
    {
        GameObject rig = new GameObject("CrossFade");
        GameObject city = new GameObject("CityCamera");
        GameObject world = new GameObject("WorldCamera");
        GameObject island = new GameObject("UGCCamera");
        try
        {
            CrossFadeExample fade = rig.AddComponent<CrossFadeExample>();
            fade.cityCamera = city.AddComponent<Camera>();
            fade.worldCamera = world.AddComponent<Camera>();
            fade.ugcCamera = island.AddComponent<Camera>();
            fade.fadeTime = 3 * PlayerLoop.FrameTime;
            fade.SwitchCameraGo(MainStageAreaType.AirShip);
            Assert.True(city.activeSelf);
            Assert.False(world.activeSelf);
            Assert.False(island.activeSelf);

            int started = 0;
            int ended = 0;
            fade.DoMainCityToUGCFade(() => started++, () =>
            {
                Assert.False(SingletonMonoBehaviour<CrossFadeExample>.Instance.InProgress);
                ended++;
            });
            Assert.Equal(1, started);
            Assert.True(fade.InProgress);
            Assert.True(city.activeSelf);
            Assert.True(island.activeSelf);

            for (int i = 0; i < 10 && ended == 0; i++)
            {
                PlayerLoop.RunFrame();
            }
            Assert.Equal(1, ended);
            Assert.False(city.activeSelf);
            Assert.True(island.activeSelf);
            Assert.True(fade.ugcCamera.enabled);
            Assert.False(fade.cityCamera.enabled);
            Assert.False(fade.worldCamera.enabled);

            // The chapter map shares the world map's camera.
            fade.SwitchCameraGo(MainStageAreaType.ChapterMap);
            Assert.True(world.activeSelf);
            Assert.False(island.activeSelf);
        }
        finally
        {
            UnityEngine.Object.DestroyImmediate(rig);
            UnityEngine.Object.DestroyImmediate(city);
            UnityEngine.Object.DestroyImmediate(world);
            UnityEngine.Object.DestroyImmediate(island);
        }
    }

    // The player's models over the shipped tables, as the game makes them after the login.
    static void WithCity(Action<MainCityModel> _run)
    {
        bool local = DebugAsset.Load_LocalAsset;
        DebugAsset.Load_LocalAsset = true;
        try
        {
            GameRun.RunToEnd(Singleton<CatConfigDataMgr>.Instance.Init());
            Singleton<CharacterMgr>.Instance.Init();
            Singleton<PersistentMgr>.Instance.Init();
            Singleton<CurrencyMgr>.Instance.Init();
            _run(Singleton<PersistentMgr>.Instance.GetInterface<MainCityModel>());
        }
        finally
        {
            Singleton<CurrencyMgr>.Instance.UnInit();
            Singleton<PersistentMgr>.Instance.UnInit();
            Singleton<CharacterMgr>.Instance.UnInit();
            DebugAsset.Load_LocalAsset = local;
        }
    }

    // An upgrade's conditions are read from the current level's row in order (team level, then
    // gold), and finishing it at once costs by the time left: free in the last five minutes.
    [Fact]
    public void AnUpgradeNeedsItsLevelsRowAndFinishingItCostsByTheTimeLeft()
    {
        WithCity(model =>
        {
            BuildingData smelter = model.GetBuildingData(BuildingType.Smelter);
            smelter.level.Value = 1;
            BuildingUpgradeBiz biz = new BuildingUpgradeBiz(smelter);
            int error;
            Singleton<CurrencyMgr>.Instance.GoldCount.Value = 99;
            Assert.False(biz.CheckUpgradable(out error));
            Assert.Equal(3, error);
            Singleton<CurrencyMgr>.Instance.GoldCount.Value = 100;
            Assert.True(biz.CheckUpgradable(out error));
            Assert.Equal(0, error);

            // The next level's row asks a team level the player has not reached.
            smelter.level.Value = 2;
            Assert.False(biz.CheckUpgradable(out error));
            Assert.Equal(1, error);
            Assert.Equal(3, biz.NextLevel);

            smelter.upGradeRemainTime.Value = 300;
            Assert.Equal(0, biz.CalCulateFastUpGradeCost(smelter.buildingId));
            smelter.upGradeRemainTime.Value = 1800;
            Assert.Equal(11, biz.CalCulateFastUpGradeCost(smelter.buildingId));
            smelter.upGradeRemainTime.Value = 7200;
            Assert.Equal(30, biz.CalCulateFastUpGradeCost(smelter.buildingId));
            smelter.upGradeRemainTime.Value = 2 * 86400;
            Assert.Equal(380, biz.CalCulateFastUpGradeCost(smelter.buildingId));
        });
    }

    // The building timer takes the seconds that pass off an upgrade, and when none are left the
    // building goes up one level and the completion is sent.
    [Fact]
    public void TheBuildingTimerRunsAnUpgradeOutAndRaisesTheLevel()
    {
        WithCity(model =>
        {
            GameObject gameBase = SingletonMonoBehaviour<GameBase>.IsValid() ? null : new GameObject("GameBase");
            if (gameBase != null)
            {
                gameBase.AddComponent<GameBase>();
            }
            BuildingData smelter = model.GetBuildingData(BuildingType.Smelter);
            smelter.level.Value = 1;
            smelter.upGradeRemainTime.Value = 2;
            List<int> completed = new List<int>();
            BroadcastCallBack onComplete = _objs => completed.Add((int)_objs[0]);
            MsgSender.RegisterMsg(SendType.BuildingUpgradeComplete, onComplete);
            Singleton<BuildingTimer>.Instance.Init();
            try
            {
                System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
                for (int i = 0; i < 150 && completed.Count == 0; i++)
                {
                    PlayerLoop.RunFrame();
                    System.Threading.Thread.Sleep(Math.Max(0, (int)((i + 1) * PlayerLoop.FrameTime * 1000 - clock.ElapsedMilliseconds)));
                }
                Assert.Equal(new List<int> { (int)BuildingType.Smelter }, completed);
                Assert.Equal(2, smelter.level.Value);
                Assert.False(smelter.isUpgrading.Value);
                Assert.True(clock.Elapsed.TotalSeconds >= 1.5);
            }
            finally
            {
                Singleton<BuildingTimer>.Instance.UnInit();
                MsgSender.UnregisterMsg(SendType.BuildingUpgradeComplete, onComplete);
                if (gameBase != null)
                {
                    UnityEngine.Object.DestroyImmediate(gameBase);
                }
            }
        });
    }

    // The first tip line the tips window shows within a second.
    static TipControl WaitForTip(UIWindowController _controller)
    {
        Transform win = _controller.GetWindowGameObject("TipsMessageWin").transform;
        TipControl tip = null;
        for (int i = 0; i < 30 && tip == null; i++)
        {
            PlayerLoop.RunFrame();
            tip = win.GetComponentInChildren<TipControl>();
        }
        Assert.NotNull(tip);
        return tip;
    }

    // A tapped building runs its own answer: the tavern, not open yet, says so in a tip over the
    // city, and the main window stays.
    [Fact]
    public void ATappedTavernAnswersThatItIsComingSoon()
    {
        GameRun.Start();
        try
        {
            InTheCity();
            TapBuilding(BuildingType.Tavern);
            Assert.True(GameRun.IsOpen("TipsMessageWin"));
            Assert.Equal("Coming soon", WaitForTip(Singleton<UIWindowController>.Instance).GetComponentInChildren<Text>().text);
            Assert.True(GameRun.IsOpen("MainWin"));
        }
        finally
        {
            LeaveTheCity();
        }
    }

    // The login's building string sets each building's level, held to its table's top level, its
    // garrison mode, points and heroes, and the upgrade time of the level it is at; an empty mode
    // reads as repair and an empty point level as 1.
    [Fact]
    public void TheLoginsBuildingStringSetsTheBuildingsHeldToTheirTopLevel()
    {
        WithCity(model =>
        {
            model.SetBuildingBaseData("1.10,5,2,30,,7,0,0,0;24,1,,0,1,0,0,0,0");

            BuildingData smelter = model.GetBuildingData(BuildingType.Smelter);
            Assert.Equal(3, smelter.level.Value);
            Assert.Equal(StationType.Medium, smelter.stationType);
            Assert.Equal(30, smelter.point);
            Assert.Equal(1, smelter.pointLevel);
            Assert.Equal(7, smelter.hero01);
            Assert.Equal(3600, smelter.upGradeTotalTime);

            BuildingData tavern = model.GetBuildingData(BuildingType.Tavern);
            Assert.Equal(1, tavern.level.Value);
            Assert.Equal(StationType.Repair, tavern.stationType);
            Assert.Equal(0, model.GetBuildingData(BuildingType.Mail).level.Value);
        });
    }

    // The island cannot be entered before the float island is built: the switch says so in a tip
    // and does not start.
    [Fact]
    public void TheIslandStaysShutUntilTheFloatIslandIsBuilt()
    {
        WithCity(model => WithWindows(controller =>
        {
            GameRun.RunToEnd(Singleton<RefDataMgr>.Instance.Init());
            Singleton<RefDataMgr>.Instance.InitLanguage(true, true);
            try
            {
                MainStageAreaConverter converter = new MainStageAreaConverter();
                converter.ConvertAirShipToUGCOverLook();
                Assert.False(converter.isInTransitioning);
                Assert.Equal("Build the float island first", WaitForTip(controller).GetComponentInChildren<UnityEngine.UI.Text>().text);
            }
            finally
            {
                controller.CloseWindow("TipsMessageWin", false);
                controller.DestroyWin("TipsMessageWin");
            }
        }));
    }

    // The start as the host runs it, the notice confirmed, the account signed in and the game
    // started against the server stand-in: the main city's scene loads, its buildings stand on
    // the airship at the levels the server gave, and after the camera's show the main window
    // shows the team's name and level and the resource bar its gold.
    [Fact]
    public void LoggingInLandsInTheMainCityWithItsMainWindowAndBuildings()
    {
        GameRun.Start();
        try
        {
            MainStage stage = InTheCity();
            Assert.Equal(GameStage.MainCity, Singleton<StageMgr>.Instance.GameScene);
            Assert.Equal("Aria", GameRun.Find("MainWin", "Go_TeamInfo/Go_PlayerName/Txt_PlayerName").GetComponent<Text>().text);
            Assert.Equal("12", GameRun.Find("MainWin", "Go_TeamInfo/Go_PlayerLevel/Txt_PlayerLevel").GetComponent<Text>().text);
            Assert.Equal("25000", GameRun.Find("ResourceWin", "Go_Resource/Go_Gold/Txt_GoldCount").GetComponent<Text>().text);
            Assert.False(GameRun.IsOpen("WelComeWin"));

            // The smelter the server built stands on the airship at its level, and so does the
            // float island; the administration hall, not built, is there locked.
            BuildingController smelter = stage.MainCityPresent.GetBuilding(BuildingType.Smelter);
            Assert.Same(SingletonMonoBehaviour<AirShipController>.Instance.transform, smelter.transform.parent);
            Assert.Equal(BuildingType.Smelter, smelter.buildingType);
            Assert.Equal(1, stage.MainCityBiz.Smelter.buildingData.level.Value);
            Assert.NotNull(stage.MainCityPresent.GetBuilding(BuildingType.AdministrationHall));
            Assert.Equal(0, stage.MainCityBiz.AdminstrationHall.buildingData.level.Value);
            Assert.NotNull(stage.MainCityPresent.GetBuilding(BuildingType.FloatIsland));
            Assert.Equal(1, stage.MainCityBiz.Wharf.buildingData.level.Value);
            Assert.NotNull(stage.MainCityPresent.GetBuilding(BuildingType.HeroHall));
        }
        finally
        {
            LeaveTheCity();
        }
    }

    // In the world, once the camera's show is over, the main window up and the buildings' names
    // shown.
    static MainStage InTheCity()
    {
        // A new start: the city's first entry of the process plays the airship show.
        MainStage.isFirstCreat = true;
        GameRun.EnterWorld("tester");
        GameRun.Frames(900, () => GameRun.IsOpen("MainWin") && GameRun.IsOpen("ResourceWin") && Singleton<StageMgr>.Instance.Stage is MainStage && ((MainStage)Singleton<StageMgr>.Instance.Stage).IsMainCityShowEnd
            && SingletonMonoBehaviour<UIRootTwoD>.Instance.buildingNameContainer.activeInHierarchy);
        return Assert.IsType<MainStage>(Singleton<StageMgr>.Instance.Stage);
    }

    // The run ends; the city's windows go with the game, so a later start opens its own.
    static void LeaveTheCity()
    {
        foreach (string window in new[] { "MainWin", "ResourceWin", "TipsMessageWin", "BuildingUnlockWin", "BuildingUnlockSuccessWin", "BuildingViewWin",
            "GeneralBuildingUpgradeWin", "CostConfirmCancelWin", "AwardReceiveWin", "FloatIslandViewWin", "FloatIslandUpgradeWin", "FloatIslandInfoWin" })
        {
            Singleton<UIWindowController>.Instance.DestroyWin(window);
        }
        GameRun.End();
    }

    // The player taps the building's name label in the city.
    static void TapBuilding(BuildingType _type)
    {
        string name = RefBuildingInfo.GetRefData((int)_type).Name;
        Transform label = SingletonMonoBehaviour<UIRootTwoD>.Instance.buildingNameContainer.transform.Find(name);
        Press(label.gameObject);
    }

    // The locked administration hall is tapped: its unlock box asks team level 10, which the
    // player has; unlocking it shows the unlocked card in its place under the mask. Tapped again
    // it opens its view on the upgrade page, which asks 1000 gold for three seconds; upgrading it
    // starts the countdown, the page shows the upgrading panel, and when the time is up the hall
    // is at level 2.
    [Fact]
    public void ABuildingIsUnlockedAndUpgradedOnItsTimerThenAtOnceThroughTheConfirmBox()
    {
        GameRun.Start();
        try
        {
            MainStage stage = InTheCity();
            BuildingData hall = stage.MainCityBiz.AdminstrationHall.buildingData;
            Assert.Equal(0, hall.level.Value);

            TapBuilding(BuildingType.AdministrationHall);
            GameRun.Frames(30, () => GameRun.IsOpen("BuildingUnlockWin"));
            Assert.True(GameRun.IsOpen("BuildingUnlockWin"));
            Assert.Contains("10", GameRun.Find("BuildingUnlockWin", "Go_Win/Go_Info/Go_UnlockLevel/Txt_Level").GetComponent<Text>().text);
            // The boxes are modal: the window mask lies under the one on top.
            GameObject mask = GameObject.Find("WindowMask");
            Assert.Same(Singleton<UIWindowController>.Instance.GetWindowGameObject("BuildingUnlockWin").transform, mask.transform.parent);
            GameRun.Click("BuildingUnlockWin", "Go_Win/Btn_UnLock");
            GameRun.Frames(120, () => GameRun.IsOpen("BuildingUnlockSuccessWin"));
            Assert.Equal(1, hall.level.Value);
            Assert.False(GameRun.IsOpen("BuildingUnlockWin"));
            Assert.Same(Singleton<UIWindowController>.Instance.GetWindowGameObject("BuildingUnlockSuccessWin").transform, mask.transform.parent);
            GameRun.Click("BuildingUnlockSuccessWin", "Txt_txt");
            Assert.False(GameRun.IsOpen("BuildingUnlockSuccessWin"));
            Assert.False(mask.activeSelf);

            // A building takes one tap a second.
            GameRun.Frames(40, () => false);
            TapBuilding(BuildingType.AdministrationHall);
            GameRun.Frames(30, () => GameRun.IsOpen("GeneralBuildingUpgradeWin"));
            Assert.True(GameRun.IsOpen("BuildingViewWin"));
            Assert.False(GameRun.IsOpen("MainWin"));
            Assert.True(GameRun.IsOpen("GeneralBuildingUpgradeWin"));
            Assert.Equal("1000", GameRun.Find("GeneralBuildingUpgradeWin", "Go_info/Go_UpGradeRequirement/Go_RequirementGrid/Go_Gold/Txt_Count").GetComponent<Text>().text);
            Assert.Equal("2", GameRun.Find("GeneralBuildingUpgradeWin", "Go_BG/Go_Title/Text_NextLevel").GetComponent<Text>().text);

            GameRun.Click("GeneralBuildingUpgradeWin", "Go_info/Go_UpGradeBtn/Btn_UpGrade");
            GameRun.Frames(120, () => hall.isUpgrading.Value);
            Assert.Equal(3, hall.upGradeTotalTime);
            Assert.True(GameRun.Find("GeneralBuildingUpgradeWin", "Go_info/Go_Upgrading").gameObject.activeSelf);

            GameRun.Frames(300, () => hall.level.Value == 2);
            Assert.Equal(2, hall.level.Value);
            Assert.False(hall.isUpgrading.Value);
            Assert.Equal("Lv.2", GameRun.Find("BuildingViewWin", "Go_BuildingView/Go_BuildingInfo/Text_BuildingLevel").GetComponent<Text>().text);
            Assert.False(GameRun.Find("GeneralBuildingUpgradeWin", "Go_info/Go_Upgrading").gameObject.activeSelf);

            // Level 3 takes ten minutes: the fast button's confirm box asks 4 diamonds for them,
            // and its ensure has the server finish the upgrade at once.
            GameRun.Click("GeneralBuildingUpgradeWin", "Go_info/Go_UpGradeBtn/Btn_UpGrade");
            GameRun.Frames(120, () => hall.isUpgrading.Value);
            Assert.Equal(600, hall.upGradeTotalTime);
            GameRun.Click("GeneralBuildingUpgradeWin", "Go_info/Go_UpGradeBtn/Btn_FlashUpGrade");
            Assert.True(GameRun.IsOpen("CostConfirmCancelWin"));
            Assert.Equal("Finish the Administration Hall upgrade now?", GameRun.Find("CostConfirmCancelWin", "Go_MessageBox/Txt_Content").GetComponent<Text>().text);
            Assert.Equal("4", GameRun.Find("CostConfirmCancelWin", "Go_MessageBox/Go_CostList/Go_Cost_1/Txt_Num").GetComponent<Text>().text);
            GameRun.Frames(1, () => false);
            Press(GameRun.Find("CostConfirmCancelWin", "Go_MessageBox/Go_ButtonGrid/Btn_Ensure").gameObject);
            Assert.False(GameRun.IsOpen("CostConfirmCancelWin"));
            GameRun.Frames(120, () => hall.level.Value == 3);
            Assert.Equal(3, hall.level.Value);
            Assert.False(hall.isUpgrading.Value);
            Assert.Equal("Lv.3", GameRun.Find("BuildingViewWin", "Go_BuildingView/Go_BuildingInfo/Text_BuildingLevel").GetComponent<Text>().text);
            Assert.Equal("Administration Hall is now level 3.", WaitForTip(Singleton<UIWindowController>.Instance).GetComponentInChildren<Text>().text);
        }
        finally
        {
            LeaveTheCity();
        }
    }

    // The garrisons the login gave the crystal collector, the life spring and the energy spring
    // end within a second: each shows its reward bubble, and tapping it collects: the rewards
    // window shows what the server gave, the building is vacant again and its bubble goes.
    [Fact]
    public void ResourcesAreCollectedFromTheCollectorAndTheSprings()
    {
        GameRun.Start();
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

                Press(bubbles.Find(name).gameObject);
                GameRun.Frames(120, () => GameRun.IsOpen("AwardReceiveWin") && GameRun.Find("AwardReceiveWin", "Txt_Continue").gameObject.activeSelf);
                Assert.Equal(BuildingStationState.Vacant, data.stationState);
                Assert.Equal("Garrison rewards", GameRun.Find("AwardReceiveWin", "Go_BuildingItemDrop/Txt_DropItem").GetComponent<Text>().text);
                Assert.Equal("120", GameRun.Find("AwardReceiveWin", "Go_BuildingItemDrop/Go_Scroll/Go_Item").GetComponentInChildren<ItemSlotCtrl>().txtCount.text);
                GameRun.Click("AwardReceiveWin", "Btn_Bg");
                Assert.False(GameRun.IsOpen("AwardReceiveWin"));
                GameRun.Frames(2, () => false);
                Assert.True(bubbles.Find(name) == null);
            }
        }
        finally
        {
            LeaveTheCity();
        }
    }

    // The float island is tapped: the camera goes to it and its view opens with its name and
    // level in place of the main window; the return button takes the camera back and the main
    // window and the resource bar open again.
    [Fact]
    public void ATappedBuildingOpensItsViewAndItsReturnBringsBackTheMainWindow()
    {
        GameRun.Start();
        try
        {
            InTheCity();
            TapBuilding(BuildingType.FloatIsland);
            GameRun.Frames(30, () => GameRun.IsOpen("FloatIslandViewWin"));
            Assert.True(GameRun.IsOpen("FloatIslandViewWin"));
            Assert.Equal("Float Island", GameRun.Find("FloatIslandViewWin", "Go_BuildingView/Go_BuildingInfo/Text_BuildingName").GetComponent<Text>().text);
            Assert.Equal("Lv.1", GameRun.Find("FloatIslandViewWin", "Go_BuildingView/Go_BuildingInfo/Text_BuildingLevel").GetComponent<Text>().text);
            Assert.False(GameRun.IsOpen("MainWin"));
            Assert.False(GameRun.IsOpen("ResourceWin"));
            Assert.False(BuildingController.IsAllBuildingAcceptInput);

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

    // In the float island's view the upgrade tab shows what level 2 brings (card cost limit 10
    // rising by 5) and asks 500 gold; the upgrade runs its two seconds and the view then shows
    // level 2, the top one, on its info page.
    [Fact]
    public void TheFloatIslandIsViewedAndUpgraded()
    {
        GameRun.Start();
        try
        {
            MainStage stage = InTheCity();
            BuildingData island = stage.MainCityBiz.Wharf.buildingData;
            TapBuilding(BuildingType.FloatIsland);
            GameRun.Frames(30, () => GameRun.IsOpen("FloatIslandViewWin"));
            Toggle upgrade = GameRun.Find("FloatIslandViewWin", "Go_ToggleList/Toggle_1").GetComponent<Toggle>();
            Assert.True(upgrade.gameObject.activeSelf);
            Press(upgrade.gameObject);
            Assert.True(GameRun.IsOpen("FloatIslandUpgradeWin"));
            Assert.Equal("10", GameRun.Find("FloatIslandUpgradeWin", "Go_info/Go_InfoList/Go_Info0/Go_Num/Txt_BaseNum").GetComponent<Text>().text);
            Assert.Equal("+5", GameRun.Find("FloatIslandUpgradeWin", "Go_info/Go_InfoList/Go_Info0/Go_Num/Txt_AddNum").GetComponent<Text>().text);
            Assert.Equal("500", GameRun.Find("FloatIslandUpgradeWin", "Go_info/Go_UpGradeRequirement/Go_RequirementGrid/Go_Gold/Txt_Count").GetComponent<Text>().text);

            GameRun.Click("FloatIslandUpgradeWin", "Go_info/Go_UpGradeBtn/Btn_UpGrade");
            GameRun.Frames(120, () => island.isUpgrading.Value);
            Assert.True(island.isUpgrading.Value);
            GameRun.Frames(300, () => island.level.Value == 2);
            Assert.Equal(2, island.level.Value);
            Assert.Equal("Lv.Max", GameRun.Find("FloatIslandViewWin", "Go_BuildingView/Go_BuildingInfo/Text_BuildingLevel").GetComponent<Text>().text);
            Assert.False(upgrade.gameObject.activeSelf);
            Assert.False(GameRun.IsOpen("FloatIslandUpgradeWin"));
            Assert.True(GameRun.IsOpen("FloatIslandInfoWin"));
            Assert.Equal("15", GameRun.Find("FloatIslandInfoWin", "Go_info/Go_InfoList/Go_Info0/Txt_Num").GetComponent<Text>().text);
        }
        finally
        {
            LeaveTheCity();
        }
    }
}
