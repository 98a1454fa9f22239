using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("PlayerLoop")]
public class LoginTests
{
    // The login as the player goes through it: the notice, the server list, the account kit's
    // sign-in and the start button, against the server stand-in.
    [Fact]
    public void TheNoticeTheServerChoiceAndTheAccountKitLeadToTheServerLogin()
    {
        LocalSave.SetString("RecentLoginServer", string.Empty);
        GameRun.Start();
        try
        {
            // The notice comes from the web server and is confirmed; the server list follows.
            GameRun.Frames(600, () => GameRun.IsOpen("AnnouncementWin"));
            Assert.True(GameRun.IsOpen("AnnouncementWin"));
            Assert.Equal("Welcome to the local server.", GameRun.Find("AnnouncementWin", "Go_Announcement/Go_ScrollRect/Txt_Content").GetComponent<Text>().text);
            GameRun.Click("AnnouncementWin", "Go_Announcement/Btn_Confirm");
            GameRun.Frames(60, () => GameRun.IsOpen("ServerShowWin"));
            Assert.True(GameRun.IsOpen("ServerShowWin"));
            // With no server logged in to on the device, the recommended one is shown.
            Assert.Equal("Local", GameRun.Find("ServerShowWin", "Go_ChooseServer/Go_ServerInfo/Txt_ServerName").GetComponent<Text>().text);

            // The list shows the stand-in's one server; choosing it closes the list.
            GameRun.Click("ServerShowWin", "Go_ChooseServer/Btn_ChooseServer");
            GameRun.Frames(60, () => GameRun.IsOpen("ServerSelectedWin"));
            Assert.Equal("Local", GameRun.Find("ServerSelectedWin", "Go_ServerSelected/Go_ScrollRect/Go_ServerList/Go_ServerSelected_0/Txt_Name").GetComponent<Text>().text);
            GameRun.Click("ServerSelectedWin", "Go_ServerSelected/Go_ScrollRect/Go_ServerList/Go_ServerSelected_0");
            GameRun.Frames(30, () => !GameRun.IsOpen("ServerSelectedWin"));
            Assert.False(GameRun.IsOpen("ServerSelectedWin"));
            Assert.Equal("1", Singleton<LoginMgr>.Instance.selectedServer.id);

            // Starting without an account opens the kit's sign-in; an empty account is refused
            // with the game's own message and the kit asks again.
            GameRun.Click("WelComeWin", "GO_StartGame/Btn_StartGame");
            Assert.True(AccountKit.formOpen);
            AccountKit.SignIn(string.Empty);
            Assert.True(GameRun.IsOpen("DownloadPromptWin"));
            Assert.Equal("Signing in failed. Please sign in again.", GameRun.Find("DownloadPromptWin", "Go_DownloadPrompt/Txt_Content").GetComponent<Text>().text);
            Assert.True(AccountKit.formOpen);
            Assert.Equal(0, Singleton<LoginMgr>.Instance.accountId);

            // A signed-in account logs in to the chosen server when the game is started, which
            // keeps that server as the last one logged in to.
            AccountKit.SignIn("tester");
            Assert.False(AccountKit.formOpen);
            Assert.NotEqual(0, Singleton<LoginMgr>.Instance.accountId);
            GameRun.Click("WelComeWin", "GO_StartGame/Btn_StartGame");
            GameRun.Frames(300, () => LocalSave.GetString("RecentLoginServer").StartsWith("1"));
            Assert.StartsWith("1", LocalSave.GetString("RecentLoginServer"));
        }
        finally
        {
            GameRun.End();
        }
    }

    // On a device that has not accepted the user agreement, the login shows it first; accepting
    // it is kept and the notice follows.
    [Fact]
    public void TheUserAgreementComesFirstUntilItIsAccepted()
    {
        GameRun.Start(false);
        try
        {
            GameRun.Frames(600, () => GameRun.IsOpen("CopyRightWin"));
            Assert.True(GameRun.IsOpen("CopyRightWin"));
            Assert.False(GameRun.IsOpen("AnnouncementWin"));
            GameRun.Click("CopyRightWin", "Go_UserAgreement/Btn_Agree");
            GameRun.Frames(120, () => GameRun.IsOpen("AnnouncementWin"));
            Assert.True(GameRun.IsOpen("AnnouncementWin"));
            Assert.False(GameRun.IsOpen("CopyRightWin"));
            Assert.True(LocalSave.GetBool("CopyRightReadMark"));
        }
        finally
        {
            GameRun.End();
        }
    }

    // The player logs out from the settings, which the team's head in the main window opens
    // through the profile: the login's notice is back.
    internal static void LogOut()
    {
        GameRun.Click("MainWin", "Go_TeamInfo/Btn_HeadIcon");
        GameRun.Frames(60, () => GameRun.IsOpen("CharacterInfoWin"));
        GameRun.Click("CharacterInfoWin", "Btn_Setting");
        GameRun.Frames(60, () => GameRun.IsOpen("SystemSettingWin"));
        GameRun.Click("SystemSettingWin", "Go_TeamIconChange/Btn_Quit");
        GameRun.Frames(300, () => GameRun.IsOpen("AnnouncementWin"));
    }

    // Logged out from the settings, which the profile opens, and logged in again in the same run:
    // the city is entered with its main window, as at the first login.
    [Fact]
    public void ALogOutFromTheSettingsAndASecondLoginShowTheMainWindow()
    {
        GameRun.Start();
        try
        {
            GameRun.EnterCity();

            LogOut();
            Assert.False(GameRun.IsOpen("MainWin"));

            GameRun.EnterCity();
        }
        finally
        {
            GameRun.End();
        }
    }
}
