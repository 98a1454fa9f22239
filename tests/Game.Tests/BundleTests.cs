using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The game started as on a device, reading its assets from the bundles the asset server lists.
[Collection("World")]
public class BundleTests
{
    // Started as a device whose saved settings read assets from bundles, with downloads on: the
    // game shows the unpacking screen with the server's resource version while it asks the web
    // server for the asset versions, downloads and unpacks the bundles it lists, and reads the
    // tables, texts, scripts and windows from them; the login's notice opens and the player signs
    // in and enters the world, whose main window shows the team's name, and nothing throws.
    [Fact]
    public void StartedOnBundlesTheGameDownloadsThemAndLogsIn()
    {
        TextWriter console = Console.Out;
        TextWriter errors = Console.Error;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        Console.SetError(log);
        GameRun.Start();
        int download = PlayerPrefs.GetInt("Use_DownloadAsset");
        PlayerPrefs.SetInt("Load_LocalAsset", 0);
        PlayerPrefs.SetInt("Use_DownloadAsset", 1);
        try
        {
            string tables = LocalSave.GetLocalPath() + "refdata_ver1.unity3d";
            LocalSave.DeleteFile(tables);
            GameRun.Frames(300, () => GameRun.IsOpen("UncompressWin"));
            Text resourceVersion = GameRun.Find("UncompressWin", "Go_ResourceLoad/Go_Version1/Txt_Num").GetComponent<Text>();
            GameRun.Frames(300, () => resourceVersion.text == "2");
            Assert.Equal("2", resourceVersion.text);
            GameRun.EnterWorld("tester");
            Assert.True(File.Exists(tables));
            GameRun.Frames(900, () => GameRun.IsOpen("MainWin"));
            Assert.Equal("Aria", GameRun.Find("MainWin", "Go_TeamInfo/Go_PlayerName/Txt_PlayerName").GetComponent<Text>().text);
            Assert.DoesNotContain("Exception", log.ToString());
        }
        finally
        {
            Console.SetOut(console);
            Console.SetError(errors);
            GameRun.End();
            PlayerPrefs.SetInt("Use_DownloadAsset", download);
        }
    }
}
