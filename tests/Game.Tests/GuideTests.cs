using UnityEngine.UI;
using Xunit;

[Collection("PlayerLoop")]
public class GuideTests
{
    // A new role, named after the novice stage, has no guide saved: once the city's main window is
    // up, its first guide opens over it and the building labels take no touch. The player's tap on the guide's step ends
    // it: its step is saved and the city takes input again; logged out and in again, the server
    // hands the saved step back.
    [Fact]
    public void TheCitysFirstGuideEndsOnThePlayersTapAndItsStepIsSaved()
    {
        GameRun.Start();
        try
        {
            string account = "newcomer" + NetworkTests.FreePort();
            NoviceTests.PickAndConfirm(NoviceTests.LoginNewAccount(account));
            GameGuideManager guide = Singleton<GameGuideManager>.Instance;
            GameRun.Frames(900, () => GameRun.IsOpen("NewbieGuideWin"));
            Assert.True(GameRun.IsOpen("NewbieGuideWin"));
            Assert.True(GameRun.IsOpen("MainWin"));
            Assert.Equal(GuideType.level_1_1, guide.CurGuideStep);
            Assert.Equal("Tap where the guide points.", GameRun.Find("NewbieGuideWin", "Go_NewbieGuide/Txt_Content").GetComponent<Text>().text);
            Assert.False(RayCasterManager.UI2DOperationRaycaster.enabled);

            GameRun.Click("NewbieGuideWin", "Btn_Bg");
            GameRun.Frames(30, () => !GameRun.IsOpen("NewbieGuideWin"));
            Assert.False(GameRun.IsOpen("NewbieGuideWin"));
            Assert.True(guide.IsGuideStepFinished(GuideType.level_1_1));
            Assert.Equal(GuideType.None, guide.CurGuideStep);
            Assert.True(RayCasterManager.UI2DOperationRaycaster.enabled);
            Assert.True(BuildingController.IsAllBuildingAcceptInput);

            LoginTests.LogOut();
            Assert.False(guide.IsGuideStepFinished(GuideType.level_1_1));
            GameRun.EnterWorld(account);
            Assert.True(guide.IsGuideStepFinished(GuideType.level_1_1));
        }
        finally
        {
            GameRun.End();
        }
    }
}
