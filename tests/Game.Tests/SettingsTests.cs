extern alias gameserver;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

[Collection("PlayerLoop")]
public class SettingsTests
{
    const string Settings = "Go_TeamIconChange/";

    // A new run of the game: the city's first entry plays its show and opens the main window.
    static void StartGame()
    {
        MainStage.isFirstCreat = true;
        GameRun.Start();
    }

    // The settings open from the profile, which the team's head in the main window opens.
    static void OpenSettings()
    {
        GameRun.Frames(300, () => GameRun.IsOpen("MainWin"));
        GameRun.Click("MainWin", "Go_TeamInfo/Btn_HeadIcon");
        GameRun.Frames(60, () => GameRun.IsOpen("CharacterInfoWin"));
        GameRun.Click("CharacterInfoWin", "Btn_Setting");
        GameRun.Frames(60, () => GameRun.IsOpen("SystemSettingWin"));
        Assert.True(GameRun.IsOpen("SystemSettingWin"));
    }

    // The quality chosen in the settings is saved, and the next start of the game reads it back
    // (with its grass distance); a device with nothing saved starts on High.
    [Fact]
    public void TheQualityChosenInTheSettingsIsKeptForTheNextStart()
    {
        CatQualitySetting now = new CatQualitySetting();
        now.Init();
        QualityLevel chosen = now.GetQualityLevel();
        try
        {
            now.SetQualityLevel(QualityLevel.Low);

            CatQualitySetting next = new CatQualitySetting();
            next.Init();
            Assert.Equal(QualityLevel.Low, next.GetQualityLevel());
            Assert.Equal(0f, next.GetGrassDetailDistance());

            next.SetQualityLevel(QualityLevel.Med);
            CatQualitySetting after = new CatQualitySetting();
            after.Init();
            Assert.Equal(QualityLevel.Med, after.GetQualityLevel());
            Assert.Equal(40f, after.GetGrassDetailDistance());
        }
        finally
        {
            now.SetQualityLevel(chosen);
        }
    }

    // In the world the settings take a lower quality and a quieter music; closed, and the game
    // started again, the settings show both as they were left and the game runs with them.
    [Fact]
    public void SettingsChangedInTheWorldAreKeptAcrossARestart()
    {
        QualityLevel chosen = new CatQualitySetting().GetQualityLevel();
        StartGame();
        try
        {
            GameRun.EnterWorld("tester");
            OpenSettings();
            Assert.True(GameRun.Find("SystemSettingWin", Settings + "Go_Quality/Go_ToggleGroup/Tog_Quality2/Checkmark").gameObject.activeSelf);
            GameRun.Click("SystemSettingWin", Settings + "Go_Quality/Go_ToggleGroup/Tog_Quality0");
            Assert.True(GameRun.Find("SystemSettingWin", Settings + "Go_Quality/Go_ToggleGroup/Tog_Quality0/Checkmark").gameObject.activeSelf);
            Assert.False(GameRun.Find("SystemSettingWin", Settings + "Go_Quality/Go_ToggleGroup/Tog_Quality2/Checkmark").gameObject.activeSelf);
            GameRun.Find("SystemSettingWin", Settings + "Go_BtnGroup/Go_Music/Pgb_Volime").GetComponent<Slider>().value = 0.25f;
            GameRun.Click("SystemSettingWin", Settings + "Btn_Close");
            GameRun.Frames(30, () => !GameRun.IsOpen("SystemSettingWin"));
            Assert.False(GameRun.IsOpen("SystemSettingWin"));
            GameRun.End();

            StartGame();
            GameRun.EnterWorld("tester");
            Assert.Equal(QualityLevel.Low, Singleton<CatQualitySetting>.Instance.GetQualityLevel());
            OpenSettings();
            Assert.True(GameRun.Find("SystemSettingWin", Settings + "Go_Quality/Go_ToggleGroup/Tog_Quality0/Checkmark").gameObject.activeSelf);
            Assert.False(GameRun.Find("SystemSettingWin", Settings + "Go_Quality/Go_ToggleGroup/Tog_Quality2/Checkmark").gameObject.activeSelf);
            Assert.Equal(0.25f, GameRun.Find("SystemSettingWin", Settings + "Go_BtnGroup/Go_Music/Pgb_Volime").GetComponent<Slider>().value);
        }
        finally
        {
            GameRun.End();
            Singleton<CatQualitySetting>.Instance.SetQualityLevel(chosen);
            LocalSave.SetFloat("Music_Volumn", 1f);
        }
    }

    // The settings' language button lists the languages of the table; choosing another one
    // reloads the texts in it and goes back to the login, and in the world again the settings
    // name the language chosen.
    [Fact]
    public void TheLanguageChosenInTheSettingsReloadsTheTextsThroughANewLogin()
    {
        StartGame();
        try
        {
            GameRun.EnterWorld("tester");
            OpenSettings();
            Assert.Equal("English", GameRun.Find("SystemSettingWin", Settings + "Go_Language/Btn_Language/Text").GetComponent<Text>().text);
            GameRun.Click("SystemSettingWin", Settings + "Go_Language/Btn_Language");
            GameRun.Frames(60, () => GameRun.IsOpen("LanguageSelectedWin"));
            Transform list = GameRun.Find("LanguageSelectedWin", "Go_LanguageSelected/Go_ScrollRect/Go_Layout");
            Assert.Equal(2, list.childCount);
            Transform french = list.GetChild(1);
            Assert.Equal("Français", french.Find("Txt_Language").GetComponent<Text>().text);

            ExecuteEvents.Execute(french.gameObject, new PointerEventData(null), ExecuteEvents.pointerClickHandler);
            Assert.Equal("FR", LanguageSelectedWin.currentLanguageType);
            Assert.Equal("Confirmer", GameMessage.GetLang("Confirm"));
            Assert.Equal("Bientôt disponible", GameMessage.GetLang("CoomingSoon"));
            GameRun.Frames(300, () => GameRun.IsOpen("AnnouncementWin"));
            Assert.True(GameRun.IsOpen("AnnouncementWin"));
            Assert.False(GameRun.IsOpen("MainWin"));

            // Back in the world the profile (a login after a log-out opens no main window yet,
            // so it opens as the team's head opens it) leads to the settings.
            GameRun.EnterWorld("tester");
            Singleton<UIWindowController>.Instance.OpenWindow("CharacterInfoWin");
            GameRun.Frames(60, () => GameRun.IsOpen("CharacterInfoWin"));
            GameRun.Click("CharacterInfoWin", "Btn_Setting");
            GameRun.Frames(60, () => GameRun.IsOpen("SystemSettingWin"));
            Assert.Equal("Français", GameRun.Find("SystemSettingWin", Settings + "Go_Language/Btn_Language/Text").GetComponent<Text>().text);
        }
        finally
        {
            GameRun.End();
            LanguageSelectedWin.currentLanguageType = string.Empty;
        }
    }

    // A system message the GM sends in the language of the player's choice scrolls across the
    // marquee, which closes when the message has gone by.
    [Fact]
    public void AGmMessageScrollsAcrossTheMarqueeAndItCloses()
    {
        StartGame();
        try
        {
            GameRun.EnterWorld("tester");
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
            GameRun.End();
        }
    }

    // On a device with the debug file, the debug button opens the developer panel in the world,
    // and its window panel opens from it and switches the forced HD art, which is kept.
    [Fact]
    public void TheDebugPanelsOpenFromTheDebugButton()
    {
        string debugFile = LocalSave.GetLocalPath() + "debug";
        File.WriteAllText(debugFile, "1");
        StartGame();
        try
        {
            GameRun.EnterWorld("tester");
            Assert.True(Object.FindObjectOfType<MJDebug>().gameObject.activeSelf);
            Assert.False(MJDebug.isOpen);
            GUI.Press("Debug");
            GameRun.Frames(1, () => false);
            Assert.True(MJDebug.isOpen);

            GUI.Press("DebugWindow");
            GameRun.Frames(1, () => false);
            Assert.True(DebugWindow.isOpen);
            Assert.False(MJDebug.isOpen);
            bool hd = DebugWindow.Force_HD;
            GUI.Press("Force_HD");
            GameRun.Frames(1, () => false);
            Assert.Equal(!hd, LocalSave.GetBool("Force_HD"));
            GUI.Press("Close");
            GameRun.Frames(2, () => false);
            Assert.False(DebugWindow.isOpen);
            Assert.True(MJDebug.isOpen);
            DebugWindow.Force_HD = hd;
        }
        finally
        {
            GameRun.End();
            File.Delete(debugFile);
            MJDebug.isOpen = false;
            DebugWindow.isOpen = false;
        }
    }
}
