using Xunit;

// The game's music, as the login and the city play it.
[Collection("World")]
public class AssetTests
{
    // The login plays the title's music; the city, entered from the airship, stops it for the
    // airship's transition and the area's tracks.
    [Fact]
    public void TheLoginsMusicGivesWayToTheCitysOnEntry()
    {
        FMODBankManager sound = FMODBankManager.GetInstances();
        GameRun.Start();
        try
        {
            GameRun.Frames(600, () => GameRun.IsOpen("AnnouncementWin"));
            Assert.True(sound.IsPlaying("event:/Music/Title"));

            GameRun.EnterCity();
            Assert.False(sound.IsPlaying("event:/Music/Title"));
            Assert.True(sound.IsPlaying("event:/Music/Transition"));
            Assert.True(sound.IsPlaying("event:/Music/Ship"));
        }
        finally
        {
            GameRun.End();
        }
    }

    // _run with the device's asset settings: assets read from bundles, downloads on; the settings
    // and the version request's address come back after.
    internal static void OnBundles(System.Action _run)
    {
        string web = ThirdPlatformConfig.ThirdPlatform_VersionRequestPHPURL;
        bool localAsset = DebugAsset.Load_LocalAsset;
        bool downloadAsset = DebugAsset.Use_DownloadAsset;
        DebugAsset.Load_LocalAsset = false;
        DebugAsset.Use_DownloadAsset = true;
        try
        {
            _run();
        }
        finally
        {
            ThirdPlatformConfig.ThirdPlatform_VersionRequestPHPURL = web;
            DebugAsset.Load_LocalAsset = localAsset;
            DebugAsset.Use_DownloadAsset = downloadAsset;
        }
    }
}
