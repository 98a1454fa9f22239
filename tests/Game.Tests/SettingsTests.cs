extern alias gameserver;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("PlayerLoop")]
public class SettingsTests
{
    const string Settings = "Go_TeamIconChange/";

    // A new run of the game, logged in: the city's first entry plays its show and opens the
    // main window.
    internal static void EnterGame()
    {
        GameRun.Start();
        GameRun.EnterCity();
    }

    // The profile opens from the team's head in the main window.
    static void OpenProfile()
    {
        GameRun.Frames(300, () => GameRun.IsOpen("MainWin"));
        GameRun.Click("MainWin", "Go_TeamInfo/Btn_HeadIcon");
        GameRun.Frames(60, () => GameRun.IsOpen("CharacterInfoWin"));
        Assert.True(GameRun.IsOpen("CharacterInfoWin"));
    }

    // The settings open from the profile.
    static void OpenSettings()
    {
        OpenProfile();
        GameRun.Click("CharacterInfoWin", "Btn_Setting");
        GameRun.Frames(60, () => GameRun.IsOpen("SystemSettingWin"));
        Assert.True(GameRun.IsOpen("SystemSettingWin"));
    }

    // Logged out as the player does: the profile's log-out button asks in a box, whose confirm
    // goes back to the login.
    internal static void LogOut()
    {
        OpenProfile();
        GameRun.Click("CharacterInfoWin", "Btn_Quit");
        GameRun.Frames(30, () => GameRun.IsOpen("ConfirmCancelWin"));
        GameRun.Click("ConfirmCancelWin", "Go_MessageBox/Go_ButtonGrid/Btn_Ensure");
        GameRun.Frames(300, () => GameRun.IsOpen("AnnouncementWin"));
    }

    // The run ends logged out, so the next run's login shows the city again.
    internal static void EndGame()
    {
        try
        {
            if (GameRun.IsOpen("MainWin"))
            {
                LogOut();
            }
        }
        finally
        {
            GameRun.End();
        }
    }

    // In the world the settings take a lower quality and a quieter music; the effects show on,
    // and their off is refused with a tip. Closed, and the game started again, the settings show
    // the quality and music as they were left and the game runs with them.
    [Fact]
    public void SettingsChangedInTheWorldAreKeptAcrossARestart()
    {
        try
        {
            EnterGame();
            OpenSettings();
            string effects = Settings + "Go_BtnGroup/Go_Effect/Go_Setting/";
            Assert.True(GameRun.Find("SystemSettingWin", effects + "Btn_ON/Img_CheckMark").gameObject.activeSelf);
            Assert.False(GameRun.Find("SystemSettingWin", effects + "Btn_OFF/Img_CheckMark").gameObject.activeSelf);
            GameRun.Click("SystemSettingWin", effects + "Btn_OFF");
            Assert.Equal("This setting is not available.", WaitForTip());
            Assert.False(GameRun.Find("SystemSettingWin", effects + "Btn_OFF/Img_CheckMark").gameObject.activeSelf);
            Assert.True(GameRun.Find("SystemSettingWin", Settings + "Go_Quality/Go_ToggleGroup/Tog_Quality2/Checkmark").gameObject.activeSelf);
            GameRun.Click("SystemSettingWin", Settings + "Go_Quality/Go_ToggleGroup/Tog_Quality0");
            Assert.True(GameRun.Find("SystemSettingWin", Settings + "Go_Quality/Go_ToggleGroup/Tog_Quality0/Checkmark").gameObject.activeSelf);
            Assert.False(GameRun.Find("SystemSettingWin", Settings + "Go_Quality/Go_ToggleGroup/Tog_Quality2/Checkmark").gameObject.activeSelf);
            GameRun.Find("SystemSettingWin", Settings + "Go_BtnGroup/Go_Music/Pgb_Volime").GetComponent<Slider>().value = 0.25f;
            GameRun.Click("SystemSettingWin", Settings + "Btn_Close");
            GameRun.Frames(30, () => !GameRun.IsOpen("SystemSettingWin"));
            Assert.False(GameRun.IsOpen("SystemSettingWin"));
            EndGame();

            EnterGame();
            Assert.Equal(QualityLevel.Low, Singleton<CatQualitySetting>.Instance.GetQualityLevel());
            OpenSettings();
            Assert.True(GameRun.Find("SystemSettingWin", Settings + "Go_Quality/Go_ToggleGroup/Tog_Quality0/Checkmark").gameObject.activeSelf);
            Assert.False(GameRun.Find("SystemSettingWin", Settings + "Go_Quality/Go_ToggleGroup/Tog_Quality2/Checkmark").gameObject.activeSelf);
            Assert.Equal(0.25f, GameRun.Find("SystemSettingWin", Settings + "Go_BtnGroup/Go_Music/Pgb_Volime").GetComponent<Slider>().value);
            GameRun.Click("SystemSettingWin", Settings + "Btn_Close");
            GameRun.Click("CharacterInfoWin", "Btn_Close");
        }
        finally
        {
            // The device's settings as a new one holds them.
            EndGame();
            LocalSave.SetInt("CatQualityLevel", (int)QualityLevel.High);
            LocalSave.SetFloat("Music_Volumn", 1f);
        }
    }

    // The settings' language button lists the languages of the table; choosing another one
    // reloads the texts in it and goes back to the login, and in the world again the settings
    // name the language chosen.
    [Fact]
    public void TheLanguageChosenInTheSettingsReloadsTheTextsThroughANewLogin()
    {
        try
        {
            EnterGame();
            OpenSettings();
            Assert.Equal("English", GameRun.Find("SystemSettingWin", Settings + "Go_Language/Btn_Language/Text").GetComponent<Text>().text);
            GameRun.Click("SystemSettingWin", Settings + "Go_Language/Btn_Language");
            GameRun.Frames(60, () => GameRun.IsOpen("LanguageSelectedWin"));
            Transform list = GameRun.Find("LanguageSelectedWin", "Go_LanguageSelected/Go_ScrollRect/Go_Layout");
            Assert.Equal(2, list.childCount);
            Transform french = list.GetChild(1);
            Assert.Equal("Français", french.Find("Txt_Language").GetComponent<Text>().text);

            GameRun.Tap(french.gameObject);
            Assert.Equal("FR", LanguageSelectedWin.currentLanguageType);
            Assert.Equal("Confirmer", GameMessage.GetLang("Confirm"));
            Assert.Equal("Bientôt disponible", GameMessage.GetLang("CoomingSoon"));
            GameRun.Frames(300, () => GameRun.IsOpen("AnnouncementWin"));
            Assert.True(GameRun.IsOpen("AnnouncementWin"));
            Assert.False(GameRun.IsOpen("MainWin"));

            // Back in the world the profile leads to the settings.
            GameRun.EnterWorld("tester");
            OpenSettings();
            Assert.Equal("Français", GameRun.Find("SystemSettingWin", Settings + "Go_Language/Btn_Language/Text").GetComponent<Text>().text);
            GameRun.Click("SystemSettingWin", Settings + "Btn_Close");
            GameRun.Click("CharacterInfoWin", "Btn_Close");
        }
        finally
        {
            EndGame();
            LanguageSelectedWin.currentLanguageType = string.Empty;
        }
    }

    // A system message the GM sends in the language of the player's choice scrolls across the
    // marquee, which closes when the message has gone by.
    [Fact]
    public void AGmMessageScrollsAcrossTheMarqueeAndItCloses()
    {
        try
        {
            EnterGame();
            Assert.False(GameRun.IsOpen("MarqueeWin"));
            gameserver::GameServer.Server.Notify(gameserver::NetClient.InCodes.GmScrollerMessageNotify, "{\"_message_content\":\"{\\\"en\\\":\\\"The server restarts at noon.\\\",\\\"fr\\\":\\\"Le serveur redémarre à midi.\\\"}\"}");
            GameRun.Frames(60, () => GameRun.IsOpen("MarqueeWin"));
            Assert.True(GameRun.IsOpen("MarqueeWin"));
            Text content = GameRun.Find("MarqueeWin", "Go_Mask/Img_Bg/Txt_Content").GetComponent<Text>();
            Assert.Equal("The server restarts at noon.", content.text);
            GameRun.Frames(30, () => false);
            float start = content.transform.localPosition.x;
            GameRun.Frames(30, () => false);
            Assert.True(content.transform.localPosition.x < start);
            GameRun.Frames(400, () => !GameRun.IsOpen("MarqueeWin"));
            Assert.False(GameRun.IsOpen("MarqueeWin"));
        }
        finally
        {
            EndGame();
        }
    }

    // On a device with the debug file, the debug button opens the developer panel in the world,
    // and its window panel opens from it and switches the forced HD art, which is kept.
    [Fact]
    public void TheDebugPanelsOpenFromTheDebugButton()
    {
        string debugFile = LocalSave.GetLocalPath() + "debug";
        File.WriteAllText(debugFile, "1");
        try
        {
            EnterGame();
            Assert.False(MJDebug.isOpen);
            GUI.Press("Debug");
            GameRun.Frames(1, () => false);
            Assert.True(MJDebug.isOpen);

            GUI.Press("DebugWindow");
            GameRun.Frames(1, () => false);
            Assert.True(DebugWindow.isOpen);
            Assert.False(MJDebug.isOpen);
            bool hd = LocalSave.GetBool("Force_HD");
            GUI.Press("Force_HD");
            GameRun.Frames(1, () => false);
            Assert.Equal(!hd, LocalSave.GetBool("Force_HD"));
            GUI.Press("Force_HD");
            GameRun.Frames(1, () => false);
            Assert.Equal(hd, LocalSave.GetBool("Force_HD"));
            GUI.Press("Close");
            GameRun.Frames(2, () => false);
            Assert.False(DebugWindow.isOpen);
            Assert.True(MJDebug.isOpen);
            GUI.Press("Close");
            GameRun.Frames(2, () => !MJDebug.isOpen);
            Assert.False(MJDebug.isOpen);
        }
        finally
        {
            EndGame();
            File.Delete(debugFile);
        }
    }

    // The profile's rename panel refuses an empty name with a tip, and takes a new one: the
    // server agrees, and the profile and the main window show the new name. The second rename
    // costs 100 diamonds.
    [Fact]
    public void TheTeamIsRenamedFromTheProfileAndAnEmptyNameIsRefused()
    {
        try
        {
            EnterGame();
            OpenProfile();
            Assert.Equal("Aria", GameRun.Find("CharacterInfoWin", "Go_CharacterInfo/Go_Name/Txt_Name").GetComponent<Text>().text);
            GameRun.Click("CharacterInfoWin", "Go_BtnList/Btn_ChangeName");
            Assert.True(GameRun.Find("CharacterInfoWin", "Go_Rename").gameObject.activeSelf);
            // The first rename is free.
            Assert.True(GameRun.Find("CharacterInfoWin", "Go_Rename/Go_Rename/Txt_Tips").gameObject.activeSelf);

            GameRun.Click("CharacterInfoWin", "Go_Rename/Go_Rename/Btn_Confirm");
            Assert.Equal("A name has at least 2 characters.", WaitForTip());
            Assert.True(GameRun.Find("CharacterInfoWin", "Go_Rename").gameObject.activeSelf);

            GameRun.Find("CharacterInfoWin", "Go_Rename/Go_Rename/Ipf_Account").GetComponent<InputField>().text = "Brook";
            GameRun.Click("CharacterInfoWin", "Go_Rename/Go_Rename/Btn_Confirm");
            Assert.False(GameRun.Find("CharacterInfoWin", "Go_Rename").gameObject.activeSelf);
            Text name = GameRun.Find("CharacterInfoWin", "Go_CharacterInfo/Go_Name/Txt_Name").GetComponent<Text>();
            GameRun.Frames(120, () => name.text == "Brook");
            Assert.Equal("Brook", name.text);
            Assert.Equal("Brook", GameRun.Find("MainWin", "Go_TeamInfo/Go_PlayerName/Txt_PlayerName").GetComponent<Text>().text);

            // The second asks the diamonds it shows, which the server takes.
            GameRun.Click("CharacterInfoWin", "Go_BtnList/Btn_ChangeName");
            Assert.False(GameRun.Find("CharacterInfoWin", "Go_Rename/Go_Rename/Txt_Tips").gameObject.activeSelf);
            Assert.Equal("100", GameRun.Find("CharacterInfoWin", "Go_Rename/Go_Rename/Img_Btn/Txt_DiamondCost").GetComponent<Text>().text);
            GameRun.Find("CharacterInfoWin", "Go_Rename/Go_Rename/Ipf_Account").GetComponent<InputField>().text = "Cleo";
            GameRun.Click("CharacterInfoWin", "Go_Rename/Go_Rename/Btn_Confirm");
            GameRun.Frames(120, () => name.text == "Cleo");
            Assert.Equal("Cleo", name.text);
            Assert.Equal(200, Singleton<CurrencyMgr>.Instance.DiamondCount.Value);
            GameRun.Click("CharacterInfoWin", "Btn_Close");
        }
        finally
        {
            EndGame();
        }
    }

    // The newest tip line of the tips window within a second.
    static string WaitForTip()
    {
        Transform win = Singleton<UIWindowController>.Instance.GetWindowGameObject("TipsMessageWin").transform;
        GameRun.Frames(30, () => win.GetComponentInChildren<TipControl>() != null);
        TipControl[] tips = win.GetComponentsInChildren<TipControl>();
        Assert.NotEmpty(tips);
        return tips[tips.Length - 1].GetComponentInChildren<Text>().text;
    }

    // At the login the back key asks in the network's box whether to quit; its cancel keeps the
    // game at the login.
    [Fact]
    public void TheBackKeyAtTheLoginAsksWhetherToQuit()
    {
        try
        {
            GameRun.Start();
            GameRun.Frames(600, () => GameRun.IsOpen("AnnouncementWin"));
            Input.PressKey(KeyCode.Escape);
            GameRun.Frames(30, () => GameRun.IsOpen("NetConfirmCancelWin"));
            Assert.True(GameRun.IsOpen("NetConfirmCancelWin"));
            string box = "Go_MessageBox/";
            Assert.Equal("Quit the game?", GameRun.Find("NetConfirmCancelWin", box + "Txt_Content").GetComponent<Text>().text);
            Assert.Equal("Confirm", GameRun.Find("NetConfirmCancelWin", box + "Txt_Title").GetComponent<Text>().text);
            Assert.Equal("Cancel", GameRun.Find("NetConfirmCancelWin", box + "Go_ButtonGrid/Btn_Cancel/Txt_ButtonTitle").GetComponent<Text>().text);
            GameRun.Click("NetConfirmCancelWin", box + "Go_ButtonGrid/Btn_Cancel");
            Assert.False(GameRun.IsOpen("NetConfirmCancelWin"));
            Assert.True(GameRun.IsOpen("AnnouncementWin"));
            Assert.Equal(GameStage.Login, Singleton<StageMgr>.Instance.GameScene);
        }
        finally
        {
            GameRun.End();
        }
    }

    // The main window's user center lists the account kit's services, and the one tapped opens
    // in the kit; a tap beside the list closes it.
    [Fact]
    public void TheUserCenterListsTheAccountKitsServicesAndOpensTheOneTapped()
    {
        try
        {
            EnterGame();
            GameRun.Frames(60, () => GameRun.Find("MainWin", "Go_UserCenter/Btn_UserCenter").gameObject.activeInHierarchy);
            GameRun.Click("MainWin", "Go_UserCenter/Btn_UserCenter");
            GameRun.Frames(30, () => GameRun.IsOpen("UserCenterWin"));
            Transform services = GameRun.Find("UserCenterWin", "Go_ServiceList/Go_ScrollRect/Go_List");
            Assert.Equal(2, services.childCount);
            Assert.Equal("Account", services.GetChild(0).GetComponentInChildren<Text>().text);
            Assert.Equal("Support", services.GetChild(1).GetComponentInChildren<Text>().text);
            GameRun.Tap(services.GetChild(1).gameObject);
            Assert.Equal(1, AccountKit.pageOpen);

            GameRun.Frames(15, () => false);
            GameRun.Click("UserCenterWin", "EmptyCloseResponser");
            GameRun.Frames(30, () => !GameRun.IsOpen("UserCenterWin"));
            Assert.False(GameRun.IsOpen("UserCenterWin"));
        }
        finally
        {
            EndGame();
        }
    }
}
