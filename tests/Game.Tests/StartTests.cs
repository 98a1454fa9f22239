extern alias gameserver;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

[Collection("PlayerLoop")]
public class StartTests
{
    // What the host does: Launch wakes with the server stand-in up, and the frames run until the
    // login stage has opened its window.
    [Fact]
    public void LaunchRunsThroughTheFirstScreenAndCatGameToTheLoginWindow()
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
        try
        {
            new GameObject("Launch").AddComponent<Launch>();
            Assert.True(Launch.isInited);
            Assert.True(SingletonMonoBehaviour<CatGame>.IsValid());

            // Frames at the device's pace, so the web server's answers come in the frames they would.
            Stopwatch clock = Stopwatch.StartNew();
            // Until the login stage has finished loading too, so no load is left running for a later start.
            for (int i = 0; i < 600 && !(Singleton<UIWindowController>.Instance.IsWindowOpened("WelComeWin") && !Singleton<StageMgr>.Instance.IsLoading); i++)
            {
                PlayerLoop.RunFrame();
                Thread.Sleep(Math.Max(0, (int)((i + 1) * PlayerLoop.FrameTime * 1000 - clock.ElapsedMilliseconds)));
            }

            Assert.True(Singleton<UIWindowController>.Instance.IsWindowOpened("WelComeWin"));
            Assert.IsType<LoginStage>(Singleton<StageMgr>.Instance.Stage);
            Assert.Equal(GameStage.Login, Singleton<StageMgr>.Instance.GameScene);
            Assert.Null(GameObject.Find("FirstScreen(Clone)"));
            // The Lua framework started with the game: its state is up.
            Assert.NotNull(LuaFramework.LuaHelper.GetLuaManager().State);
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
