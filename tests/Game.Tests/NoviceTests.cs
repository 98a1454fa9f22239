using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("PlayerLoop")]
public class NoviceTests
{
    // A new account logs in through the login's windows: it has no role, so the game loads the
    // novice stage, whose script opens the battle window.
    static NoviceStage LoginNewAccount()
    {
        GameRun.Frames(600, () => GameRun.IsOpen("AnnouncementWin"));
        GameRun.Click("AnnouncementWin", "Go_Announcement/Btn_Confirm");
        GameRun.Frames(60, () => GameRun.IsOpen("ServerShowWin"));
        GameRun.Click("WelComeWin", "GO_StartGame/Btn_StartGame");
        AccountKit.SignIn("newcomer" + NetworkTests.FreePort());
        GameRun.Click("WelComeWin", "GO_StartGame/Btn_StartGame");
        GameRun.Frames(900, () => Singleton<StageMgr>.Instance.Stage is NoviceStage && !Singleton<StageMgr>.Instance.IsLoading && GameRun.IsOpen("BattleWin"));
        Assert.True(GameRun.IsOpen("BattleWin"));
        return Assert.IsType<NoviceStage>(Singleton<StageMgr>.Instance.Stage);
    }

    // The name typed is sent: the role is made and the world entered under that name.
    static void ConfirmName(InputField _name)
    {
        string name = _name.text;
        GameRun.Click("NewbieGuideNameWin", "Go_NameChild/Btn_Cancel");
        GameRun.Frames(900, () => Singleton<StageMgr>.Instance.Stage is MainStage && !Singleton<StageMgr>.Instance.IsLoading);
        Assert.IsType<MainStage>(Singleton<StageMgr>.Instance.Stage);
        Assert.Equal(name, Singleton<CharacterMgr>.Instance.TeamName.Value);
        Assert.False(GameRun.IsOpen("NewbieGuideNameWin"));
    }

    // The name typed is refused: the newest tip says why, and the naming stays in the stage.
    static string RefusedName()
    {
        GameObject tips = Singleton<UIWindowController>.Instance.GetWindowGameObject("TipsMessageWin");
        int before = tips == null ? 0 : tips.GetComponentsInChildren<TipControl>().Length;
        GameRun.Click("NewbieGuideNameWin", "Go_NameChild/Btn_Cancel");
        tips = Singleton<UIWindowController>.Instance.GetWindowGameObject("TipsMessageWin");
        GameRun.Frames(30, () => tips.GetComponentsInChildren<TipControl>().Length > before);
        TipControl[] shown = tips.GetComponentsInChildren<TipControl>();
        GameRun.Frames(30, () => false);
        Assert.True(GameRun.IsOpen("NewbieGuideNameWin"));
        Assert.IsType<NoviceStage>(Singleton<StageMgr>.Instance.Stage);
        return shown[shown.Length - 1].GetComponentInChildren<Text>().text;
    }

    // The new account plays the stage with the attack button: two waves of mobs fall, the stage is
    // won and the naming opens with a random name. The player taps a hero of the three to pick it,
    // an empty and a too long name are refused with their tips, the dice gives another random name
    // and the role is made with it.
    [Fact]
    public void ANewAccountPlaysTheNoviceStagePicksItsHeroAndNamesItsRole()
    {
        GameRun.Start();
        try
        {
            NoviceStage stage = LoginNewAccount();
            for (int i = 0; i < 200 && !GameRun.IsOpen("NewbieGuideNameWin"); i++)
            {
                GameRun.Click("BattleWin", "Go_HeroSkill/Btn_CommonAttack");
                GameRun.Frames(10, () => GameRun.IsOpen("NewbieGuideNameWin"));
            }
            Assert.True(GameRun.IsOpen("NewbieGuideNameWin"));
            Assert.True(stage.BattleMgr.GetGroupActorList((int)EFighterType.Defencer).TrueForAll(_mob => _mob.IsDead()));
            InputField name = GameRun.Find("NewbieGuideNameWin", "Go_NameChild/Ipf_Account").GetComponent<InputField>();
            GameRun.Frames(60, () => name.text != string.Empty);
            Assert.NotEqual(string.Empty, name.text);

            GameRun.Tap(GameObject.Find("SelectHero/Race_120"));
            Assert.Equal(120, stage.GetSelectHeroId());

            name.text = string.Empty;
            Assert.Equal("A name has at least 2 characters.", RefusedName());
            name.text = "Bartholomew Oakenshield";
            Assert.Equal("A name has at most 12 characters.", RefusedName());

            GameRun.Click("NewbieGuideNameWin", "Go_NameChild/Btn_Random");
            GameRun.Frames(60, () => name.text != "Bartholomew Oakenshield");
            Assert.InRange(name.text.Length, 2, 12);
            ConfirmName(name);
        }
        finally
        {
            GameRun.End();
        }
    }

    // A finger held in the screen's upper right quarter for the skip's time opens the box that
    // offers to skip the guides; its confirm leaves the stage for the naming, where the role is made
    // with the name the player types, and the guides are saved as done.
    [Fact]
    public void AHoldInTheUpperRightSkipsTheNoviceStageToTheNaming()
    {
        GameRun.Start();
        try
        {
            LoginNewAccount();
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
            ConfirmName(name);
            Assert.True(Singleton<GameGuideManager>.Instance.IsGuideStepFinished(GuideType.FirstStory));
        }
        finally
        {
            GameRun.End();
        }
    }
}
