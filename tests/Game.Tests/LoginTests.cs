extern alias gameserver;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("PlayerLoop")]
public class LoginTests
{
    static Stopwatch s_clock;
    static int s_frame;

    // Frames at the device's pace, so the web server's answers come in the frames they would.
    static void Frames(int _count, Func<bool> _until)
    {
        for (int i = 0; i < _count && !_until(); i++)
        {
            PlayerLoop.RunFrame();
            s_frame++;
            Thread.Sleep(Math.Max(0, (int)(s_frame * PlayerLoop.FrameTime * 1000 - s_clock.ElapsedMilliseconds)));
        }
    }

    // Open and alive: a window of an earlier start in this process may still be listed.
    static bool IsOpen(string _window)
    {
        GameObject window = Singleton<UIWindowController>.Instance.GetWindowGameObject(_window);
        return Singleton<UIWindowController>.Instance.IsWindowOpened(_window) && window != null && window.activeInHierarchy;
    }

    static Transform Find(string _window, string _path)
    {
        return Singleton<UIWindowController>.Instance.GetWindowGameObject(_window).transform.Find(_path);
    }

    static void Click(string _window, string _path)
    {
        Find(_window, _path).GetComponent<Button>().onClick.Invoke();
    }

    // The login as the player goes through it: the notice, the server list, the account kit's
    // sign-in and the start button, against the server stand-in.
    [Fact]
    public void TheNoticeTheServerChoiceAndTheAccountKitLeadToTheServerLogin()
    {
        string root = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "src", "Game.csproj")))
        {
            root = Path.GetDirectoryName(root);
        }
        int serverPort = NetworkTests.FreePort();
        string assets = Environment.GetEnvironmentVariable("UNITY_ASSETS_PATH");
        Environment.SetEnvironmentVariable("UNITY_ASSETS_PATH", Path.Combine(root, "Assets"));
        Environment.SetEnvironmentVariable("GAME_WEB_URL", string.Format("http://127.0.0.1:{0}/", serverPort + 1));
        gameserver::GameServer.Server.Start(serverPort, Path.Combine(AppContext.BaseDirectory, "GameServer", "player.json"));
        int localAsset = PlayerPrefs.GetInt("Load_LocalAsset");
        PlayerPrefs.SetInt("Load_LocalAsset", 1);
        LocalSave.SetString("RecentLoginServer", string.Empty);
        s_clock = Stopwatch.StartNew();
        s_frame = 0;
        try
        {
            new GameObject("Launch").AddComponent<Launch>();

            // The notice comes from the web server and is confirmed; the server list follows.
            Frames(600, () => IsOpen("AnnouncementWin"));
            Assert.True(IsOpen("AnnouncementWin"));
            Assert.Equal("Welcome to the local server.", Find("AnnouncementWin", "Go_Announcement/Go_ScrollRect/Txt_Content").GetComponent<Text>().text);
            Click("AnnouncementWin", "Go_Announcement/Btn_Confirm");
            Frames(60, () => IsOpen("ServerShowWin"));
            Assert.True(IsOpen("ServerShowWin"));

            // The list shows the stand-in's one server; choosing it closes the list.
            Click("ServerShowWin", "Go_ChooseServer/Btn_ChooseServer");
            Frames(60, () => IsOpen("ServerSelectedWin"));
            Assert.Equal("Local", Find("ServerSelectedWin", "Go_ServerSelected/Go_ScrollRect/Go_ServerList/Go_ServerSelected_0/Txt_Name").GetComponent<Text>().text);
            Click("ServerSelectedWin", "Go_ServerSelected/Go_ScrollRect/Go_ServerList/Go_ServerSelected_0");
            Frames(30, () => !IsOpen("ServerSelectedWin"));
            Assert.False(IsOpen("ServerSelectedWin"));
            Assert.Equal("1", Singleton<LoginMgr>.Instance.selectedServer.id);

            // Starting without an account opens the kit's sign-in; an empty account is refused
            // and the kit asks again.
            Click("WelComeWin", "GO_StartGame/Btn_StartGame");
            Assert.True(AccountKit.formOpen);
            AccountKit.SignIn(string.Empty);
            Assert.True(IsOpen("DownloadPromptWin"));
            Assert.Equal("Signing in failed. Please sign in again.", Find("DownloadPromptWin", "Go_DownloadPrompt/Txt_Content").GetComponent<Text>().text);
            Assert.True(AccountKit.formOpen);
            Assert.Equal(0, Singleton<LoginMgr>.Instance.accountId);

            // A signed-in account logs in to the chosen server when the game is started, which
            // keeps that server as the last one logged in to.
            AccountKit.SignIn("tester");
            Assert.False(AccountKit.formOpen);
            Assert.NotEqual(0, Singleton<LoginMgr>.Instance.accountId);
            Click("WelComeWin", "GO_StartGame/Btn_StartGame");
            Frames(300, () => LocalSave.GetString("RecentLoginServer").StartsWith("1"));
            Assert.StartsWith("1", LocalSave.GetString("RecentLoginServer"));
            Frames(300, () => !Singleton<StageMgr>.Instance.IsLoading);
        }
        finally
        {
            // The game's objects outlive scene loads: they go, so later tests run without the game.
            foreach (Transform node in UnityEngine.Object.FindObjectsOfType<Transform>())
            {
                if (node != null && node.parent == null)
                {
                    UnityEngine.Object.DestroyImmediate(node.gameObject);
                }
            }
            Environment.SetEnvironmentVariable("UNITY_ASSETS_PATH", assets);
            PlayerPrefs.SetInt("Load_LocalAsset", localAsset);
        }
    }
}
