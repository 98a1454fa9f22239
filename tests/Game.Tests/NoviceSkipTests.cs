using UnityEngine;
using UnityEngine.UI;
using Xunit;

// In a class of its own: the game's Lua framework starts once a run, so each start of the novice
// stage that plays its script is the first of its process.
[Collection("PlayerLoop")]
public class NoviceSkipTests
{
    // A finger held in the screen's upper right quarter for the skip's time opens the box that
    // offers to skip the guides; its confirm leaves the stage for the naming, where the role is made
    // with the name the player types, and the guides are saved as done.
    [Fact]
    public void AHoldInTheUpperRightSkipsTheNoviceStageToTheNaming()
    {
        GameRun.Start();
        try
        {
            NoviceTests.LoginNewAccount();
            Input.PutDown(0, new Vector2(Screen.width * 0.75f, Screen.height * 0.75f));
            GameRun.Frames(900, () => NewGuideSkipConfirmBox.opening);
            Input.Lift(0);
            Assert.True(NewGuideSkipConfirmBox.opening);
            Assert.False(GameRun.IsOpen("NewbieGuideNameWin"));
            NewGuideSkipConfirmBox box = UnityEngine.Object.FindObjectOfType<NewGuideSkipConfirmBox>();
            Assert.Equal("Skip all the guides?", box.transform.Find("Go_MessageBox/Txt_Content").GetComponent<Text>().text);

            GameRun.Tap(box.transform.Find("Go_MessageBox/Go_ButtonGrid/Btn_Ensure").gameObject);
            GameRun.Frames(60, () => GameRun.IsOpen("NewbieGuideNameWin") && !NewGuideSkipConfirmBox.opening);
            Assert.True(GameRun.IsOpen("NewbieGuideNameWin"));
            Assert.False(GameRun.IsOpen("BattleWin"));
            Assert.False(NewGuideSkipConfirmBox.opening);
            InputField name = GameRun.Find("NewbieGuideNameWin", "Go_NameChild/Ipf_Account").GetComponent<InputField>();
            GameRun.Frames(60, () => name.text != string.Empty);
            name.text = "Wren";
            NoviceTests.ConfirmName(name);
            Assert.True(Singleton<GameGuideManager>.Instance.IsGuideStepFinished(GuideType.FirstStory));
        }
        finally
        {
            GameRun.End();
        }
    }
}
