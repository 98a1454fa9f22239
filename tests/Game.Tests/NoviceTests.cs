using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("PlayerLoop")]
public class NoviceTests
{
    // A new account logs in through the login's windows: it has no role, so the game loads the
    // novice stage, whose script opens the battle window.
    internal static NoviceStage LoginNewAccount(string _account)
    {
        GameRun.Frames(600, () => GameRun.IsOpen("AnnouncementWin"));
        GameRun.Click("AnnouncementWin", "Go_Announcement/Btn_Confirm");
        GameRun.Frames(60, () => GameRun.IsOpen("ServerShowWin"));
        GameRun.Click("WelComeWin", "GO_StartGame/Btn_StartGame");
        AccountKit.SignIn(_account);
        GameRun.Click("WelComeWin", "GO_StartGame/Btn_StartGame");
        GameRun.Frames(900, () => Singleton<StageMgr>.Instance.Stage is NoviceStage && !Singleton<StageMgr>.Instance.IsLoading && GameRun.IsOpen("BattleWin"));
        Assert.True(GameRun.IsOpen("BattleWin"));
        return Assert.IsType<NoviceStage>(Singleton<StageMgr>.Instance.Stage);
    }

    const string RoleWin = "NoviceCreateRoleWin";

    // The stage is played with the attack button: the mobs seen in the fight, and whether the arrow
    // to one showed, are followed until the stage is won and the role window opens.
    internal static List<ActorInfo> PlayToTheRoleWindow(NoviceStage _stage, out bool _arrowShown)
    {
        List<ActorInfo> mobs = new List<ActorInfo>();
        _arrowShown = false;
        for (int i = 0; i < 200 && !GameRun.IsOpen(RoleWin); i++)
        {
            GameRun.Click("BattleWin", "Go_HeroSkill/Btn_CommonAttack");
            GameRun.Frames(10, () => GameRun.IsOpen(RoleWin));
            mobs.AddRange(_stage.BattleMgr.GetGroupActorList((int)EFighterType.Defencer).Except(mobs));
            _arrowShown |= UnityEngine.Object.FindObjectOfType<GuideArrow>() != null;
        }
        Assert.True(GameRun.IsOpen(RoleWin));
        return mobs;
    }

    // A tap on the hero in the scene picks it: the camera glides to it, the window's info comes
    // back once it is there.
    internal static void PickInTheScene(int _heroId)
    {
        GameRun.Tap(GameObject.Find("SelectHero/Race_" + _heroId));
        Transform confirm = GameRun.Find(RoleWin, "Go_NoviceCreateRoleInfo/Btn_Confirm");
        GameRun.Frames(300, () => confirm.gameObject.activeInHierarchy);
        Assert.True(confirm.gameObject.activeInHierarchy);
    }

    // The name typed is sent: the role is made and the world entered under that name.
    internal static void ConfirmName(InputField _name, string _window, string _confirm)
    {
        string name = _name.text;
        GameRun.Click(_window, _confirm);
        GameRun.Frames(900, () => Singleton<StageMgr>.Instance.Stage is MainStage && !Singleton<StageMgr>.Instance.IsLoading);
        Assert.IsType<MainStage>(Singleton<StageMgr>.Instance.Stage);
        Assert.Equal(name, Singleton<CharacterMgr>.Instance.TeamName.Value);
        Assert.False(GameRun.IsOpen(_window));
    }

    // The new role's hero is picked in the scene and the role made with its random name.
    internal static void PickAndConfirm(NoviceStage _stage)
    {
        PlayToTheRoleWindow(_stage, out _);
        PickInTheScene(111);
        InputField name = GameRun.Find(RoleWin, "Go_NoviceCreateRoleInfo/Go_NameChild/Ipf_Account").GetComponent<InputField>();
        ConfirmName(name, RoleWin, "Go_NoviceCreateRoleInfo/Btn_Confirm");
    }

    // The name typed is refused: the newest tip says why, and the role window stays in the stage.
    static string RefusedName()
    {
        GameObject tips = Singleton<UIWindowController>.Instance.GetWindowGameObject("TipsMessageWin");
        int before = tips == null ? 0 : tips.GetComponentsInChildren<TipControl>().Length;
        GameRun.Click(RoleWin, "Go_NoviceCreateRoleInfo/Btn_Confirm");
        tips = Singleton<UIWindowController>.Instance.GetWindowGameObject("TipsMessageWin");
        GameRun.Frames(30, () => tips.GetComponentsInChildren<TipControl>().Length > before);
        TipControl[] shown = tips.GetComponentsInChildren<TipControl>();
        GameRun.Frames(30, () => false);
        Assert.True(GameRun.IsOpen(RoleWin));
        Assert.IsType<NoviceStage>(Singleton<StageMgr>.Instance.Stage);
        return shown[shown.Length - 1].GetComponentInChildren<Text>().text;
    }

    // The new account is guided to the stick, then to the attack button, the only one the battle
    // shows; it fells the two waves of mobs, an arrow showing the way to the second, and the stage
    // is won: the role window opens with no hero picked, so no confirm to press. A tap on a hero in
    // the scene picks it and shows its info, the arrow steps to the next hero; an empty and a too
    // long name are refused, the dice gives another random name and the role is made with it.
    [Fact]
    public void ANewAccountPlaysTheNoviceStagePicksItsHeroAndNamesItsRole()
    {
        GameRun.Start();
        try
        {
            NoviceStage stage = LoginNewAccount("newcomer" + NetworkTests.FreePort());
            Text hint = GameRun.Find("NewbieGuideWin", "Go_NewbieGuide/Txt_Content").GetComponent<Text>();
            Assert.Equal("Drag the stick on the left to move.", hint.text);
            GameRun.Frames(150, () => hint.text != "Drag the stick on the left to move.");
            Assert.Equal("Tap the attack button to strike the foes.", hint.text);
            Assert.False(GameRun.Find("BattleWin", "Go_HeroSkill/Btn_Skill01").gameObject.activeSelf);

            List<ActorInfo> mobs = PlayToTheRoleWindow(stage, out bool arrowShown);
            Assert.True(mobs.Count > 1 && mobs.TrueForAll(_mob => _mob.IsDead()));
            Assert.True(arrowShown);
            Assert.Null(UnityEngine.Object.FindObjectOfType<GuideArrow>());
            Assert.False(GameRun.IsOpen("NewbieGuideWin"));
            Assert.True(ThirdPlatformConfig.isCreatePlayerSuccess);
            Assert.False(GameRun.Find(RoleWin, "Go_NoviceCreateRoleInfo/Btn_Confirm").gameObject.activeInHierarchy);

            PickInTheScene(120);
            NoviceStageCameraMgr camera = stage.GetNoviceStageCameraMgr();
            Assert.Equal(120, stage.GetSelectHeroId());
            Assert.InRange(Vector3.Distance(camera.CameraGo.transform.position, camera.Race_120_Pos), 0f, 0.1f);
            Text heroName = GameRun.Find(RoleWin, "Go_NoviceCreateRoleInfo/Go_HeroAttribute/Go_Name/Txt_Name").GetComponent<Text>();
            Assert.Equal("Lyra", heroName.text);
            Assert.Equal("Ranger", GameRun.Find(RoleWin, "Go_NoviceCreateRoleInfo/Go_HeroAttribute/Go_Type/Go_TypeInfo/Txt_Info1").GetComponent<Text>().text);
            Transform stars = GameRun.Find(RoleWin, "Go_NoviceCreateRoleInfo/Go_HeroAttribute/Go_BaseAttribute/Go_Attribute_1/Go_StarLevel");
            Assert.Single(stars.GetComponentsInChildren<Image>());
            Assert.False(GameRun.Find(RoleWin, "Go_NoviceCreateRoleInfo/Go_Arrow/Btn_ArrowL").gameObject.activeSelf);

            GameRun.Click(RoleWin, "Go_NoviceCreateRoleInfo/Go_Arrow/Btn_ArrowR");
            GameRun.Frames(300, () => heroName.text == "Roland" && heroName.gameObject.activeInHierarchy);
            Assert.Equal(111, stage.GetSelectHeroId());
            Assert.InRange(Vector3.Distance(camera.CameraGo.transform.position, camera.Race_111_Pos), 0f, 0.1f);
            Assert.True(GameRun.Find(RoleWin, "Go_NoviceCreateRoleInfo/Go_Arrow/Btn_ArrowL").gameObject.activeInHierarchy);

            InputField name = GameRun.Find(RoleWin, "Go_NoviceCreateRoleInfo/Go_NameChild/Ipf_Account").GetComponent<InputField>();
            GameRun.Frames(60, () => name.text != string.Empty);
            name.text = string.Empty;
            Assert.Equal("A name has at least 2 characters.", RefusedName());
            name.text = "Bartholomew Oakenshield";
            Assert.Equal("A name has at most 12 characters.", RefusedName());

            GameRun.Click(RoleWin, "Go_NoviceCreateRoleInfo/Go_NameChild/Btn_Random");
            GameRun.Frames(60, () => name.text != "Bartholomew Oakenshield");
            Assert.InRange(name.text.Length, 2, 12);
            ConfirmName(name, RoleWin, "Go_NoviceCreateRoleInfo/Btn_Confirm");
            Assert.False(ThirdPlatformConfig.isCreatePlayerSuccess);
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
            LoginNewAccount("newcomer" + NetworkTests.FreePort());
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
            ConfirmName(name, "NewbieGuideNameWin", "Go_NameChild/Btn_Cancel");
            Assert.True(Singleton<GameGuideManager>.Instance.IsGuideStepFinished(GuideType.FirstStory));
        }
        finally
        {
            GameRun.End();
        }
    }
}
