extern alias gameserver;
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The engine stand-in holds one scene in static state, as Unity's main thread does, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// What the host and the player do for a test: the game starts against a server stand-in of its
/// own, frames run at the device's pace (so the web server's answers come in the frames they
/// would), windows' buttons are pressed, and at the end the game's objects go.
/// </summary>
static class GameRun
{
    static Stopwatch s_clock;
    static int s_frame;
    static string s_assets;
    static int s_localAsset;

    public static void Start(bool _agreementAccepted = true)
    {
        string root = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "src", "Game.csproj")))
        {
            root = Path.GetDirectoryName(root);
        }
        int serverPort = NetworkTests.FreePort();
        s_assets = Environment.GetEnvironmentVariable("UNITY_ASSETS_PATH");
        Environment.SetEnvironmentVariable("UNITY_ASSETS_PATH", Path.Combine(root, "Assets"));
        Environment.SetEnvironmentVariable("GAME_WEB_URL", string.Format("http://127.0.0.1:{0}/", serverPort + 1));
        gameserver::GameServer.Server.Start(serverPort, Path.Combine(AppContext.BaseDirectory, "GameServer", "player.json"));
        s_localAsset = PlayerPrefs.GetInt("Load_LocalAsset");
        PlayerPrefs.SetInt("Load_LocalAsset", 1);
        // Unless a test says otherwise, the player accepted the user agreement on an earlier run:
        // the login begins at the notice.
        LocalSave.SetBool("CopyRightReadMark", _agreementAccepted);
        s_clock = Stopwatch.StartNew();
        s_frame = 0;
        // Objects an earlier test left (a game of its own) go first, so this start is the only one.
        DestroyAll();
        new GameObject("Launch").AddComponent<Launch>();
    }

    // A coroutine of the game run on plain frames to its end, within 300 of them.
    public static void RunToEnd(IEnumerator _routine)
    {
        bool done = false;
        CoDelegator.Coroutine(GameRun.Then(_routine, () => done = true));
        for (int i = 0; i < 300 && !done; i++)
        {
            PlayerLoop.RunFrame();
        }
        Assert.True(done);
    }

    public static IEnumerator Then(IEnumerator _routine, Action _end)
    {
        yield return CoDelegator.Coroutine(_routine);
        _end();
    }

    public static void Frames(int _count, Func<bool> _until)
    {
        for (int i = 0; i < _count && !_until(); i++)
        {
            PlayerLoop.RunFrame();
            s_frame++;
            Thread.Sleep(Math.Max(0, (int)(s_frame * PlayerLoop.FrameTime * 1000 - s_clock.ElapsedMilliseconds)));
        }
    }

    // Open and alive: a window of an earlier start in this process may still be listed.
    public static bool IsOpen(string _window)
    {
        GameObject window = Singleton<UIWindowController>.Instance.GetWindowGameObject(_window);
        return Singleton<UIWindowController>.Instance.IsWindowOpened(_window) && window != null && window.activeInHierarchy;
    }

    public static Transform Find(string _window, string _path)
    {
        return Singleton<UIWindowController>.Instance.GetWindowGameObject(_window).transform.Find(_path);
    }

    // The text a window's label shows.
    public static string Label(string _window, string _path)
    {
        return GameRun.Find(_window, _path).GetComponent<Text>().text;
    }

    public static void Click(string _window, string _path)
    {
        Tap(Find(_window, _path).gameObject);
    }

    // A finger put down on the object and lifted at once, through the event system: an inactive or
    // greyed-out control takes no press.
    public static void Tap(GameObject _target)
    {
        PointerEventData finger = new PointerEventData(EventSystem.current);
        ExecuteEvents.Execute(_target, finger, ExecuteEvents.pointerDownHandler);
        ExecuteEvents.Execute(_target, finger, ExecuteEvents.pointerUpHandler);
        ExecuteEvents.Execute(_target, finger, ExecuteEvents.pointerClickHandler);
    }

    /// <summary>
    /// The notice is confirmed, _account signs in through the account kit and the game is started:
    /// the login runs until the player's quests have come, which the game asks for once it is in
    /// the world.
    /// </summary>
    public static void EnterWorld(string _account)
    {
        Frames(600, () => IsOpen("AnnouncementWin"));
        Click("AnnouncementWin", "Go_Announcement/Btn_Confirm");
        Frames(60, () => IsOpen("ServerShowWin"));
        Click("WelComeWin", "GO_StartGame/Btn_StartGame");
        AccountKit.SignIn(_account);
        Click("WelComeWin", "GO_StartGame/Btn_StartGame");
        QuestModel quests = Singleton<PersistentMgr>.Instance.GetInterface<QuestModel>();
        Frames(600, () => quests.GetQuestList(QuestType.achievement).Count > 0);
    }

    /// <summary>
    /// _account enters the world and the main city is shown: its show is over, the main window with
    /// its menu, the resource bar and the buildings' names are up. The login keeps the area the
    /// player was in last: from the world map or the island the player goes back to the airship
    /// with the main window's button.
    /// </summary>
    public static void EnterCity(string _account = "tester")
    {
        EnterWorld(_account);
        Func<bool> entered = () => !Singleton<StageMgr>.Instance.IsLoading && Singleton<StageMgr>.Instance.Stage is MainStage _city && _city.IsMainCityShowEnd
            && !_city.AreaConverter.isInTransitioning && IsOpen("MainWin") && Find("MainWin", "Go_Menu").gameObject.activeInHierarchy;
        Frames(900, entered);
        string toAirShip = MainStageAreaConverter.CurrentMainStageArea == MainStageAreaType.WorldMap ? "Go_ConvertButtonRight/Btn_ToAirShip" : "Go_ConvertButtonLeft/Btn_ToAirShip";
        if (MainStageAreaConverter.CurrentMainStageArea != MainStageAreaType.AirShip)
        {
            Frames(60, () => Find("MainWin", toAirShip).gameObject.activeInHierarchy);
            Click("MainWin", toAirShip);
        }
        Func<bool> shown = () => MainStageAreaConverter.CurrentMainStageArea == MainStageAreaType.AirShip && entered() && IsOpen("ResourceWin")
            && SingletonMonoBehaviour<UIRootTwoD>.Instance.buildingNameContainer.activeInHierarchy;
        Frames(900, shown);
        Assert.True(shown());
    }

    // The game's objects outlive scene loads: they go, so later tests run without the game.
    public static void End()
    {
        Frames(300, () => !Singleton<StageMgr>.Instance.IsLoading);
        // As a run of the game ends: the session to the server closes and the pooled effects go.
        NetClient.LogicSession.Instance.Destroy();
        Singleton<LocalAssetMgr>.Instance.ClearAllEffect();
        DestroyAll();
        Environment.SetEnvironmentVariable("UNITY_ASSETS_PATH", s_assets);
        PlayerPrefs.SetInt("Load_LocalAsset", s_localAsset);
    }

    static void DestroyAll()
    {
        foreach (Transform node in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            if (node != null && node.parent == null)
            {
                UnityEngine.Object.DestroyImmediate(node.gameObject);
            }
        }
    }
}
