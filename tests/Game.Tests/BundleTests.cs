using System.IO;
using UnityEngine.UI;
using Xunit;

// The game started as on a device, reading its assets from the bundles the asset server lists.
[Collection("World")]
public class BundleTests
{
    // Started as a device that reads its assets from bundles, with downloads on: the game asks
    // the web server for the asset versions, downloads and unpacks the bundles it lists and reads
    // the tables, texts, scripts and windows from them; the login's notice opens and the player
    // signs in and enters the world, whose main window shows the team's name.
    [Fact]
    public void StartedOnBundlesTheGameDownloadsThemAndLogsIn()
    {
        GameRun.Start();
        try
        {
            AssetTests.OnBundles(() =>
            {
                string tables = LocalSave.GetLocalPath() + "refdata_ver1.unity3d";
                LocalSave.DeleteFile(tables);
                GameRun.EnterWorld("tester");
                Assert.True(File.Exists(tables));
                GameRun.Frames(900, () => GameRun.IsOpen("MainWin"));
                Assert.Equal("Aria", GameRun.Find("MainWin", "Go_TeamInfo/Go_PlayerName/Txt_PlayerName").GetComponent<Text>().text);
            });
        }
        finally
        {
            GameRun.End();
        }
    }
}
