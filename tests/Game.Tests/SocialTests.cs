extern alias gameserver;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("PlayerLoop")]
public class SocialTests
{
    static void Until(Func<bool> _done)
    {
        ItemsTests.Until(_done);
    }

    static void Type(string _window, string _path, string _text)
    {
        GameRun.Find(_window, _path).GetComponent<InputField>().text = _text;
    }

    // From the start into the city, the main window up with its buttons.
    static void InTheCity(string _account, Action _run)
    {
        GameRun.Start();
        try
        {
            GameRun.EnterCity(_account);
            // The main window shows the city's buttons once the show is over.
            Until(() => GameRun.Find("MainWin", "Go_Entrance/Btn_Guild").gameObject.activeInHierarchy);
            _run();
        }
        finally
        {
            GameRun.End();
        }
    }

    // The main window's guild button takes a player of a guild to its hall.
    static void InTheGuildHall(Action _run)
    {
        InTheCity("tester", () =>
        {
            GameRun.Click("MainWin", "Go_Entrance/Btn_Guild");
            InTheHall();
            _run();
        });
    }

    // The guild's hall loaded, its window open and the hero standing a moment before the player
    // taps.
    static void InTheHall()
    {
        Until(() => GameRun.IsOpen("GuildSceneWin") && !Singleton<StageMgr>.Instance.IsLoading && Singleton<PlayerMgr>.Instance.GetMainHero() != null);
        GameRun.Frames(10, () => false);
    }

    // The hall's first button walks the hero to the hall building, which opens the guild's window.
    static void OpenTheGuild()
    {
        GameRun.Click("GuildSceneWin", "Go_Navigation/Go_Mask/Grid/Btn_Function_01");
        Until(() => GameRun.IsOpen("GuildBaseInfoWin"));
    }

    // The guild window's manage button.
    static void OpenManagement()
    {
        OpenTheGuild();
        GameRun.Click("GuildBaseInfoWin", "Go_GuildInfo/Btn_Edit");
        Until(() => GameRun.IsOpen("GuildManagementHingeWin"));
    }

    // From the start: the guild hall's building opens the guild's window, over the hall's tabs; the
    // president renames the guild from its management for its price, and the guild's window shows
    // the new name.
    [Fact]
    public void FromTheStartThePresidentRenamesTheGuild()
    {
        InTheGuildHall(() =>
        {
            OpenManagement();
            Assert.True(GameRun.IsOpen("GuildNavigationWin"));
            Assert.Equal("Oaks", GameRun.Label("GuildBaseInfoWin", "Go_GuildInfo/Go_GuildBaseInfo/Go_Name/Txt_Name"));
            GameRun.Click("GuildManagementHingeWin", "Go_Btn/Btn_GuildRename");
            Until(() => GameRun.IsOpen("GuildRenameWin"));
            Assert.Equal("100", GameRun.Label("GuildRenameWin", "Go_GuildRename/Go_GuildInfo/Go_GuildRenameCost/Txt_Cost"));
            Type("GuildRenameWin", "Go_GuildRename/Go_GuildInfo/Go_GuildName/Ipf_Account", "Lamps");
            GameRun.Click("GuildRenameWin", "Go_GuildRename/Btn_GuildRename");
            Until(() => !GameRun.IsOpen("GuildRenameWin") && GameRun.IsOpen("GuildManagementHingeWin"));
            Assert.Equal("Lamps", GameRun.Label("GuildBaseInfoWin", "Go_GuildInfo/Go_GuildBaseInfo/Go_Name/Txt_Name"));
            Assert.Equal(200, Singleton<CurrencyMgr>.Instance.DiamondCount.Value);
        });
    }

    // From the start: the president edits the guild's notice and its limits for joining from its
    // management; a level past the most allowed is sent as the most.
    [Fact]
    public void FromTheStartThePresidentEditsTheNoticeAndTheLimits()
    {
        InTheGuildHall(() =>
        {
            OpenManagement();
            GameRun.Click("GuildManagementHingeWin", "Go_Btn/Btn_GuildAnnouncementEdit");
            Until(() => GameRun.IsOpen("GuildTextEditWin"));
            Type("GuildTextEditWin", "Go_GuildTextEdit/Go_Edit/Ipf_Account", "Meet at dawn");
            GameRun.Click("GuildTextEditWin", "Go_GuildTextEdit/Go_Btn/Btn_Confirm");
            Until(() => !GameRun.IsOpen("GuildTextEditWin") && GameRun.IsOpen("GuildManagementHingeWin"));
            Assert.Equal("Meet at dawn", GameRun.Label("GuildBaseInfoWin", "Go_GuildInfo/Go_Announcement/Txt_Declaration"));

            GameRun.Click("GuildManagementHingeWin", "Go_Btn/Btn_GuildLimitEdit");
            Until(() => GameRun.IsOpen("GuildlimitEditWin"));
            const string limits = "Go_GuildlimitEdit/Go_GuildLimitInfo/";
            Type("GuildlimitEditWin", limits + "Go_LevelLimit/Ipf_LevelLimit", "80");
            Type("GuildlimitEditWin", limits + "Go_PowerLimit/Ipf_PowerLimit", "500");
            GameRun.Click("GuildlimitEditWin", "Go_GuildlimitEdit/Btn_GuildlimitEdit");
            Until(() => !GameRun.IsOpen("GuildlimitEditWin") && GameRun.IsOpen("GuildManagementHingeWin"));
            // Opened again, the limits' edit shows the limits the guild now asks.
            GameRun.Click("GuildManagementHingeWin", "Go_Btn/Btn_GuildLimitEdit");
            Until(() => GameRun.IsOpen("GuildlimitEditWin"));
            Assert.Equal("60", GameRun.Find("GuildlimitEditWin", limits + "Go_LevelLimit/Ipf_LevelLimit").GetComponent<InputField>().text);
            Assert.Equal("500", GameRun.Find("GuildlimitEditWin", limits + "Go_PowerLimit/Ipf_PowerLimit").GetComponent<InputField>().text);
        });
    }

    // From the start: the hall's log tab shows the guild's log newest first, each line saying who
    // took which job; an entry the server pushes while the log is open comes in at its top.
    [Fact]
    public void FromTheStartTheGuildLogIsReadNewestFirst()
    {
        InTheGuildHall(() =>
        {
            OpenTheGuild();
            GameRun.Click("GuildNavigationWin", "Go_ButtonList/Button_1");
            Until(() => GameRun.IsOpen("GuildLogWin"));
            Assert.False(GameRun.IsOpen("GuildBaseInfoWin"));
            const string rows = "Go_LogList/Go_LogScrollRect/Content/Go_Log";
            Assert.Equal("Dara is now a vice leader.", GameRun.Label("GuildLogWin", rows + "0/Txt_Content"));
            Assert.Equal("Cato is now the leader.", GameRun.Label("GuildLogWin", rows + "1/Txt_Content"));
            Assert.False(GameRun.Find("GuildLogWin", rows + "2").gameObject.activeSelf);

            gameserver::GameServer.Server.Notify(gameserver::NetClient.InCodes.GuildAddLogNotify, "{\"_log_type\":3,\"_name\":\"Bran\",\"_ts\":259200}");
            Until(() => GameRun.Find("GuildLogWin", rows + "2").gameObject.activeSelf);
            Assert.Equal("Bran is now an elite.", GameRun.Label("GuildLogWin", rows + "0/Txt_Content"));
            Assert.Equal("Dara is now a vice leader.", GameRun.Label("GuildLogWin", rows + "1/Txt_Content"));
        });
    }

    // From the start: the hall's requests tab lists the players asking to join; the president
    // passes one and refuses the other from their rows, and with none left the tab shows no badge.
    [Fact]
    public void FromTheStartJoinRequestsArePassedAndRefused()
    {
        InTheGuildHall(() =>
        {
            OpenTheGuild();
            GameRun.Click("GuildNavigationWin", "Go_ButtonList/Button_2");
            Until(() => GameRun.IsOpen("GuildJoinRequestManageWin"));
            const string rows = "Go_ApplyList/Go_ApplyList/Content/Go_Request";
            Assert.Equal("Dara", GameRun.Label("GuildJoinRequestManageWin", rows + "0/Go_Group/Txt_Name"));
            Assert.Equal("600", GameRun.Label("GuildJoinRequestManageWin", rows + "1/Go_Group/Txt_Power"));

            GameRun.Click("GuildJoinRequestManageWin", rows + "0/Go_Group/Go_Manage/Btn_Pass");
            Until(() => !GameRun.Find("GuildJoinRequestManageWin", rows + "1").gameObject.activeSelf);
            Assert.Equal("Eve", GameRun.Label("GuildJoinRequestManageWin", rows + "0/Go_Group/Txt_Name"));

            GameRun.Click("GuildJoinRequestManageWin", rows + "0/Go_Group/Go_Manage/Btn_Refuse");
            Until(() => !GameRun.Find("GuildJoinRequestManageWin", rows + "0").gameObject.activeSelf);
            Assert.False(GameRun.Find("GuildNavigationWin", "Go_ButtonList/Button_2/Img_RedPoint").gameObject.activeSelf);
        });
    }

    // The row of the guild window's member list that shows _name.
    static string MemberRow(string _name)
    {
        Transform rows = GameRun.Find("GuildBaseInfoWin", "Go_MemberList/Go_MemberList/Content");
        for (int i = 0; i < rows.childCount; i++)
        {
            Transform row = rows.GetChild(i);
            if (row.gameObject.activeSelf && row.Find("Go_Group/Txt_Name").GetComponent<Text>().text == _name)
            {
                return "Go_MemberList/Go_MemberList/Content/" + row.name + "/Go_Group/";
            }
        }
        return null;
    }

    // A choice of the member's menu, confirmed in the box.
    static void Confirmed(string _choice)
    {
        GameRun.Click("GuildBaseInfoWin", "Go_PlayerMenu/Go_OperationMenu/" + _choice);
        Confirm();
    }

    // From the start: the guild window lists the members with their jobs; the president makes a
    // member elite from the member's menu, then hands the presidency to the vice leader and, a
    // plain member now, may no longer manage.
    [Fact]
    public void FromTheStartThePresidentGivesMembersJobs()
    {
        InTheGuildHall(() =>
        {
            OpenTheGuild();
            Assert.Equal("3/20", GameRun.Label("GuildBaseInfoWin", "Go_GuildInfo/Go_GuildBaseInfo/Go_Number/Txt_LevelLimit"));
            Assert.Equal("Member", GameRun.Label("GuildBaseInfoWin", MemberRow("Cato") + "Txt_Job"));
            GameRun.Click("GuildBaseInfoWin", MemberRow("Cato") + "Go_TeamIcon/Btn_Operation");
            Assert.False(GameRun.Find("GuildBaseInfoWin", "Go_PlayerMenu/Go_OperationMenu/Btn_Normal").gameObject.activeSelf);
            Confirmed("Btn_SetElite");
            Until(() => GameRun.Label("GuildBaseInfoWin", MemberRow("Cato") + "Txt_Job") == "Elite");
            Assert.False(GameRun.Find("GuildBaseInfoWin", "Go_PlayerMenu").gameObject.activeSelf);

            GameRun.Click("GuildBaseInfoWin", MemberRow("Bran") + "Go_TeamIcon/Btn_Operation");
            Confirmed("Btn_Demise");
            Until(() => GameRun.Label("GuildBaseInfoWin", MemberRow("Bran") + "Txt_Job") == "Leader");
            Assert.Equal("Member", GameRun.Label("GuildBaseInfoWin", MemberRow("Aria") + "Txt_Job"));
            Assert.False(GameRun.Find("GuildBaseInfoWin", "Go_GuildInfo/Btn_Edit").gameObject.activeSelf);
        });
    }

    // From the start: the hall's help building opens the mutual help, and over it the shards the
    // members gave to the player's own request: who gave how many and how far it has come. The
    // player gives a shard to another member's request, asks the guild's help for a hero, whose
    // cooldown then runs, and helps with a member's chest.
    [Fact]
    public void FromTheStartMutualHelpIsGivenAndAsked()
    {
        InTheGuildHall(() =>
        {
            GameRun.Click("GuildSceneWin", "Go_Navigation/Go_Mask/Grid/Btn_Function_02");
            Until(() => GameRun.IsOpen("GuildMutualHelpResultWin"));
            const string result = "Go_GuildMutualHelpResult/Go_Result/";
            Assert.Equal("3/10", GameRun.Label("GuildMutualHelpResultWin", result + "Go_Info/Go_Hero/Slider_Shard/Txt_HeroShard"));
            Transform log = GameRun.Find("GuildMutualHelpResultWin", result + "Go_Log/Go_Content/Go_Content");
            Assert.Equal("Bran", log.GetChild(0).Find("Txt_Name").GetComponent<Text>().text);
            Assert.Equal("X2", log.GetChild(0).Find("Txt_Static").GetComponent<Text>().text);
            GameRun.Click("GuildMutualHelpResultWin", "Go_GuildMutualHelpResult/Btn_Confirm");
            Until(() => !GameRun.IsOpen("GuildMutualHelpResultWin"));

            const string bran = "Go_Content/Go_Hero/Go_HeroList/Content/Go_Help0/Go_Group/";
            Assert.Equal("Bran", GameRun.Label("GuildMutualHelpWin", bran + "Go_Player/Txt_OtherPlay"));
            Assert.Equal("2/10", GameRun.Label("GuildMutualHelpWin", bran + "Go_Get/Slider_Shard/Txt_Shard"));
            GameRun.Click("GuildMutualHelpWin", bran + "Go_Have/Btn_Giving");
            Until(() => GameRun.Label("GuildMutualHelpWin", bran + "Go_Get/Slider_Shard/Txt_Shard") == "3/10");

            Assert.False(GameRun.Find("GuildMutualHelpWin", "Go_Content/Go_NeedHelp_Hero/Go_Time").gameObject.activeSelf);
            GameRun.Click("GuildMutualHelpWin", "Go_Content/Go_NeedHelp_Hero/Btn_NeedHelp_Hero");
            Until(() => GameRun.IsOpen("GuildMutualHelpHeroSelectWin"));
            GameRun.Click("GuildMutualHelpHeroSelectWin", "Go_Content/Go_Hero/Go_HeroList/Content/Go_Line0/Go_Group_0");
            Until(() => !GameRun.IsOpen("GuildMutualHelpHeroSelectWin"));
            Assert.True(GameRun.Find("GuildMutualHelpWin", "Go_Content/Go_NeedHelp_Hero/Go_Time").gameObject.activeSelf);
            Assert.Equal("02:00:00", GameRun.Label("GuildMutualHelpWin", "Go_Content/Go_NeedHelp_Hero/Go_Time/Txt_HeroTime"));

            GameRun.Click("GuildMutualHelpWin", "Go_Content/Go_ToggleList/Toggle_Chests");
            const string cato = "Go_Content/Go_Chest/Go_ChestList/Content/Go_Chest0/Go_Group/";
            Until(() => GameRun.Find("GuildMutualHelpWin", "Go_Content/Go_Chest").gameObject.activeSelf);
            Assert.Equal("Cato", GameRun.Label("GuildMutualHelpWin", cato + "Go_Player/Txt_OtherPlay"));
            Assert.Equal("1/3", GameRun.Label("GuildMutualHelpWin", cato + "Go_Get/Slider_Shard/Txt_Shard"));
            GameRun.Click("GuildMutualHelpWin", cato + "Go_Time/Btn_Giving");
            Until(() => GameRun.Label("GuildMutualHelpWin", cato + "Go_Get/Slider_Shard/Txt_Shard") == "2/3");

            // The chests the player may ask help with are listed from the chest tab.
            GameRun.Click("GuildMutualHelpWin", "Go_Content/Go_NeedHelp_Chest/Btn_NeedHelp_Hero");
            Until(() => GameRun.IsOpen("GuildMutualHelpChestSelectWin"));
            GameRun.Click("GuildMutualHelpChestSelectWin", "Btn_Back");
            Until(() => !GameRun.IsOpen("GuildMutualHelpChestSelectWin"));
        });
    }

    // The tips window shows _text.
    static bool Tipped(string _text)
    {
        GameObject tips = Singleton<UIWindowController>.Instance.GetWindowGameObject("TipsMessageWin");
        return tips != null && Array.Exists(tips.GetComponentsInChildren<TipControl>(), _tip => _tip.GetComponentInChildren<Text>().text == _text);
    }

    // From the start: the guild button offers a player in no guild to create one; an empty name
    // and one too long are refused with their tips, and a good one makes the guild, with the
    // player as its leader, and takes the player to its hall.
    [Fact]
    public void FromTheStartAPlayerInNoGuildCreatesOne()
    {
        InTheCity("loner", () =>
        {
            GameRun.Click("MainWin", "Go_Entrance/Btn_Guild");
            Until(() => GameRun.IsOpen("GuildNotJoinWin"));
            GameRun.Click("GuildNotJoinWin", "Go_GuildNotJoin/Go_Btn/Btn_GuildCreate");
            Until(() => GameRun.IsOpen("GuildCreateWin"));
            Assert.False(GameRun.IsOpen("GuildNotJoinWin"));
            GameRun.Click("GuildCreateWin", "Go_GuildCreate/Btn_GuildCreate");
            Until(() => Tipped("Enter a guild name."));
            Type("GuildCreateWin", "Go_GuildCreate/Go_GuildInfo/Go_GuildName/Ipf_Account", "Lanterns of the North");
            GameRun.Click("GuildCreateWin", "Go_GuildCreate/Btn_GuildCreate");
            Until(() => Tipped("A guild name has 2 to 12 letters."));
            Assert.True(GameRun.IsOpen("GuildCreateWin"));

            Type("GuildCreateWin", "Go_GuildCreate/Go_GuildInfo/Go_GuildName/Ipf_Account", "Lanterns");
            GameRun.Click("GuildCreateWin", "Go_GuildCreate/Btn_GuildCreate");
            InTheHall();
            OpenTheGuild();
            Assert.Equal("Lanterns", GameRun.Label("GuildBaseInfoWin", "Go_GuildInfo/Go_GuildBaseInfo/Go_Name/Txt_Name"));
            Assert.Equal("1/20", GameRun.Label("GuildBaseInfoWin", "Go_GuildInfo/Go_GuildBaseInfo/Go_Number/Txt_LevelLimit"));
            Assert.Equal("Leader", GameRun.Label("GuildBaseInfoWin", MemberRow("Aria") + "Txt_Job"));
        });
    }

    // From the start: a player in no guild looks through the guilds to join; one opened shows its
    // members, and asked to join from there it is marked as asked in the list.
    [Fact]
    public void FromTheStartAPlayerInNoGuildAsksToJoinOne()
    {
        // Another account in no guild than the one that creates a guild: the server of the
        // process's first start answers every later one.
        InTheCity("drifter", () =>
        {
            GameRun.Click("MainWin", "Go_Entrance/Btn_Guild");
            Until(() => GameRun.IsOpen("GuildNotJoinWin"));
            GameRun.Click("GuildNotJoinWin", "Go_GuildNotJoin/Go_Btn/Btn_GuildJoin");
            Until(() => GameRun.IsOpen("GuildApplyListWin"));
            const string oaks = "Go_RankList/Content/Go_Guild0";
            Assert.Equal("Oaks", GameRun.Label("GuildApplyListWin", oaks + "/Go_Group/Txt_Name"));
            Assert.False(GameRun.Find("GuildApplyListWin", oaks + "/Go_Group/Img_Applyed").gameObject.activeSelf);
            Assert.False(GameRun.Find("GuildApplyListWin", "Go_RankList/Content/Go_Guild1").gameObject.activeSelf);

            GameRun.Click("GuildApplyListWin", oaks);
            Until(() => GameRun.IsOpen("GuildInfoWin"));
            Assert.Equal("5/30", GameRun.Label("GuildInfoWin", "Go_GuildInfo/Go_GuildBaseInfo/Go_Number/Txt_Number"));
            GameRun.Click("GuildInfoWin", "Go_Btn/Btn_Apply");
            Until(() => GameRun.Find("GuildInfoWin", "Go_Btn/Btn_Cancel").gameObject.activeSelf);
            Assert.False(GameRun.Find("GuildInfoWin", "Go_Btn/Btn_Apply").gameObject.activeSelf);
            GameRun.Click("GuildInfoWin", "Btn_Close");
            Assert.True(GameRun.Find("GuildApplyListWin", oaks + "/Go_Group/Img_Applyed").gameObject.activeSelf);
            GameRun.Click("GuildApplyListWin", "Go_Search/Btn_FilterApplied");
            Until(() => GameRun.Find("GuildApplyListWin", "Go_Search/Btn_FilterAll").gameObject.activeSelf);
            Assert.Equal("Oaks", GameRun.Label("GuildApplyListWin", oaks + "/Go_Group/Txt_Name"));
        });
    }

    // The player taps the building's name label in the city; a building still locked is
    // unlocked first from its unlock box, and tapped again a second later.
    static void TapBuilding(BuildingType _type)
    {
        Until(() => SingletonMonoBehaviour<UIRootTwoD>.Instance.buildingNameContainer.activeInHierarchy);
        Func<GameObject> label = () => SingletonMonoBehaviour<UIRootTwoD>.Instance.buildingNameContainer.transform.Find(RefBuildingInfo.GetRefData((int)_type).Name).gameObject;
        if (Singleton<PersistentMgr>.Instance.GetInterface<MainCityModel>().GetBuildingData(_type).level.Value == 0)
        {
            GameRun.Tap(label());
            Until(() => GameRun.IsOpen("BuildingUnlockWin"));
            GameRun.Click("BuildingUnlockWin", "Go_Win/Btn_UnLock");
            Until(() => GameRun.IsOpen("BuildingUnlockSuccessWin"));
            GameRun.Click("BuildingUnlockSuccessWin", "Txt_txt");
            GameRun.Frames(40, () => false);
        }
        GameRun.Tap(label());
    }

    // From the start: the president names the guild's jobs from its management, and the members'
    // list shows the new names.
    [Fact]
    public void FromTheStartThePresidentRenamesTheJobs()
    {
        InTheGuildHall(() =>
        {
            OpenManagement();
            GameRun.Click("GuildManagementHingeWin", "Go_Btn/Btn_GuildJobRename");
            Until(() => GameRun.IsOpen("GuildJobRenameWin"));
            Assert.Equal("Member", GameRun.Find("GuildJobRenameWin", "Go_GuildJobRename/Go_JobList/Go_Normal/Ipf_Name").GetComponent<InputField>().text);
            Type("GuildJobRenameWin", "Go_GuildJobRename/Go_JobList/Go_Normal/Ipf_Name", "Squire");
            GameRun.Click("GuildJobRenameWin", "Go_GuildJobRename/Btn_Confirm");
            Until(() => !GameRun.IsOpen("GuildJobRenameWin") && GameRun.IsOpen("GuildManagementHingeWin"));
            Assert.Equal("Squire", GameRun.Label("GuildBaseInfoWin", MemberRow("Cato") + "Txt_Job"));
        });
    }

    // From the start: the president chooses another icon for the guild from its management, and
    // the icons' window shows it chosen when opened again.
    [Fact]
    public void FromTheStartThePresidentChangesTheIcon()
    {
        InTheGuildHall(() =>
        {
            OpenManagement();
            GameRun.Click("GuildManagementHingeWin", "Go_Btn/Btn_GuildIconChange");
            Until(() => GameRun.IsOpen("GuildIconChangeWin"));
            const string icons = "Go_GuildIconChange/Go_IconList/";
            Assert.True(GameRun.Find("GuildIconChangeWin", icons + "Btn_Icon2/Img_Selected").gameObject.activeSelf);
            GameRun.Click("GuildIconChangeWin", icons + "Btn_Icon3");
            GameRun.Click("GuildIconChangeWin", "Go_GuildIconChange/Btn_Confirm");
            Until(() => !GameRun.IsOpen("GuildIconChangeWin") && GameRun.IsOpen("GuildManagementHingeWin"));
            GameRun.Click("GuildManagementHingeWin", "Go_Btn/Btn_GuildIconChange");
            Until(() => GameRun.IsOpen("GuildIconChangeWin"));
            Assert.True(GameRun.Find("GuildIconChangeWin", icons + "Btn_Icon3/Img_Selected").gameObject.activeSelf);
            Assert.False(GameRun.Find("GuildIconChangeWin", icons + "Btn_Icon2/Img_Selected").gameObject.activeSelf);
        });
    }

    // The confirm box open and its confirm button pressed.
    static void Confirm()
    {
        Until(() => GameRun.IsOpen("ConfirmCancelWin")
            && Singleton<UIWindowController>.Instance.GetWindowGameObject("ConfirmCancelWin").GetComponent<UIBaseWindow>().windowState == UIBaseWindow.WindowState.Opened);
        GameRun.Click("ConfirmCancelWin", "Go_MessageBox/Go_ButtonGrid/Btn_Ensure");
    }

    // From the start: the main window's friend button opens the friends. The player gifts a friend
    // energy from the friend's row, which tells it was sent, and in edit removes the friend,
    // confirmed in the box; the search tab finds a player by name and asks them to be a friend,
    // which takes them off the results. Back leads to the main window.
    [Fact]
    public void FromTheStartAFriendIsGiftedRemovedAndAnotherAsked()
    {
        InTheCity("tester", () =>
        {
            GameRun.Click("MainWin", "Go_Menu/Msk_DisplayArea/Grid/Btn_Friend");
            const string row = "Go_FriendItem/Go_FriendPanel/Go_FriendList/Content/Go_Friend0/";
            Until(() => GameRun.IsOpen("FriendListWin") && GameRun.Find("FriendListWin", row).gameObject.activeInHierarchy);
            Assert.False(GameRun.IsOpen("MainWin"));
            Assert.Equal("Cato", GameRun.Label("FriendListWin", row + "Go_PlayerName/Txt_Name"));
            Assert.Equal("14", GameRun.Label("FriendListWin", row + "Go_PlayerIcon/Txt_Level"));
            Assert.Equal("1/50", GameRun.Label("FriendListWin", "Go_Edit/Txt_TimeNum"));

            GameRun.Click("FriendListWin", row + "Go_BtnContact/Btn_Donate");
            Until(() => Tipped("Energy sent."));

            GameRun.Click("FriendListWin", "Go_Edit/BtnEdit");
            Assert.True(GameRun.Find("FriendListWin", row + "Go_BtnDelete").gameObject.activeSelf);
            GameRun.Click("FriendListWin", row + "Go_BtnDelete/Btn_Delete");
            Confirm();
            Until(() => !GameRun.Find("FriendListWin", row).gameObject.activeInHierarchy);
            Assert.True(GameRun.Find("FriendListWin", "Go_FriendItem/Go_Null").gameObject.activeSelf);

            GameRun.Click("FriendListWin", "Go_ToggleList/Go_ScrollRect/Go_ToggleGroup/Toggle4");
            Until(() => GameRun.Find("FriendListWin", "Go_FriendItem/Go_FriendPanel/Go_Search").gameObject.activeSelf);
            Type("FriendListWin", "Go_FriendItem/Go_FriendPanel/Go_Search/Go_SearchPlayerName/Input_Field", "Bran");
            GameRun.Click("FriendListWin", "Go_FriendItem/Go_FriendPanel/Go_Search/Go_SearchPlayerName/Btn_Search");
            Until(() => GameRun.Find("FriendListWin", row).gameObject.activeInHierarchy && GameRun.Label("FriendListWin", row + "Go_PlayerName/Txt_Name") == "Bran");
            GameRun.Click("FriendListWin", row + "Go_BtnAdd/Btn_Add");
            Until(() => !GameRun.Find("FriendListWin", row).gameObject.activeInHierarchy);

            GameRun.Click("FriendListWin", "Go_Back/Btn_Back");
            Until(() => GameRun.IsOpen("MainWin"));
            Assert.False(GameRun.IsOpen("FriendListWin"));
        });
    }

    // The first line of the n-th message the chat shows, in its sender's bubble or the player's.
    static string ChatLine(int _row, bool _own)
    {
        Transform line = GameRun.Find("WorldChatWin", string.Format("Go_ChatList/Content/Go_PlayerChat{0}/Go_PlayerChat_{1}_For_ChatWin/Img_ChatBg/Txt_Details0", _row, _own ? "R" : "L"));
        return line.gameObject.activeInHierarchy ? line.GetComponentInChildren<Text>().text : null;
    }

    // From the start: the main window's chat button opens the world channel with another player's
    // message; an empty message is refused with a tip, and one typed is sent and shows as the
    // player's own.
    [Fact]
    public void FromTheStartAWorldMessageIsSentAndAnEmptyOneRefused()
    {
        InTheCity("tester", () =>
        {
            GameRun.Click("MainWin", "Btn_Chat");
            Until(() => GameRun.IsOpen("WorldChatWin"));
            Assert.Equal("Hello all", ChatLine(0, false));
            Assert.Equal("Bran", GameRun.Label("WorldChatWin", "Go_ChatList/Content/Go_PlayerChat0/Go_PlayerChat_L_For_ChatWin/Img_ChatBg/Go_Info/Go_PlayerInfo/Txt_PlayerName"));

            GameRun.Click("WorldChatWin", "Go_Input/Btn_Send");
            Until(() => Tipped("Type a message first."));
            Assert.False(GameRun.Find("WorldChatWin", "Go_ChatList/Content/Go_PlayerChat1").gameObject.activeSelf);

            Type("WorldChatWin", "Go_Input/Ipf_Content", "Hi Bran");
            GameRun.Click("WorldChatWin", "Go_Input/Btn_Send");
            Until(() => ChatLine(1, true) == "Hi Bran");
            Assert.Equal("", GameRun.Find("WorldChatWin", "Go_Input/Ipf_Content").GetComponent<InputField>().text);
        });
    }

    // From the start: a sender's head in the world channel opens their card, whose chat button
    // turns to a private conversation with them among the recent contacts; a message sent there
    // joins it.
    [Fact]
    public void FromTheStartAPrivateChatIsOpenedFromASendersCard()
    {
        InTheCity("tester", () =>
        {
            GameRun.Click("MainWin", "Btn_Chat");
            Until(() => GameRun.IsOpen("WorldChatWin"));
            GameRun.Click("WorldChatWin", "Go_ChatList/Content/Go_PlayerChat0/Go_PlayerChat_L_For_ChatWin/Go_PlayerIcon/Go_PlayerIcon/Img_PlayerIconFrame");
            Until(() => GameRun.IsOpen("ChatPlayerInfoWin"));
            GameRun.Click("ChatPlayerInfoWin", "Go_ChatPlayerInfo/Btn_Chat");
            Until(() => !GameRun.IsOpen("ChatPlayerInfoWin") && ChatLine(0, false) == "Need shards?");
            Assert.True(GameRun.Find("WorldChatWin", "Go_Channel/Tog_Private").GetComponent<Toggle>().isOn);
            const string contacts = "Go_FriendList/Content/Go_ChatFriend";
            Assert.Equal("Cato", GameRun.Label("WorldChatWin", contacts + "0/Txt_PlayerName"));
            Assert.Equal("Bran", GameRun.Label("WorldChatWin", contacts + "1/Txt_PlayerName"));
            Assert.True(GameRun.Find("WorldChatWin", contacts + "1/Img_CheckMark").gameObject.activeSelf);

            Type("WorldChatWin", "Go_Input/Ipf_Content", "Yes please");
            GameRun.Click("WorldChatWin", "Go_Input/Btn_Send");
            Until(() => ChatLine(1, true) == "Yes please");
        });
    }

    // The mailbox building tapped, unlocked first, opens the mailbox on the server's two mails.
    static Transform OpenMailbox()
    {
        TapBuilding(BuildingType.Mail);
        Until(() => GameRun.IsOpen("MailBoxWin"));
        Transform list = GameRun.Find("MailBoxWin", "Go_MailList/Go_List");
        Assert.Equal(2, list.childCount);
        Assert.Equal("Gift", list.GetChild(0).Find("Go_Mail/Go_Msg/Txt_MailTitle").GetComponent<Text>().text);
        return list;
    }

    // From the start: the mailbox lists the mails; an unread one tapped is read and shows its
    // content; one with an attachment shows it, and taking it deletes the mail and brings the
    // award.
    [Fact]
    public void FromTheStartAMailIsReadAndItsAttachmentTaken()
    {
        InTheCity("tester", () =>
        {
            Transform list = OpenMailbox();
            Transform hello = list.GetChild(1);
            Assert.True(hello.Find("Go_Mail/Go_Item/Img_RedPoint").gameObject.activeSelf);
            Assert.False(GameRun.Find("MailBoxWin", "Go_MailContent").gameObject.activeSelf);

            GameRun.Tap(hello.gameObject);
            Until(() => !hello.Find("Go_Mail/Go_Item/Img_RedPoint").gameObject.activeSelf);
            Assert.Equal("Welcome.", GameRun.Label("MailBoxWin", "Go_MailContent/Txt_Content"));
            Assert.False(GameRun.Find("MailBoxWin", "Go_MailContent/Btn_Get").gameObject.activeSelf);

            GameRun.Tap(list.GetChild(0).gameObject);
            Assert.Equal("A book for the road.", GameRun.Label("MailBoxWin", "Go_MailContent/Txt_Content"));
            Assert.Equal("2", GameRun.Label("MailBoxWin", "Go_MailContent/Go_ItemList/Go_Item0/Img_NumBase/Txt_ItemNum"));
            Assert.False(GameRun.Find("MailBoxWin", "Go_MailContent/Go_ItemList/Go_Item1").gameObject.activeSelf);
            GameRun.Click("MailBoxWin", "Go_MailContent/Btn_Get");
            Until(() => !list.GetChild(1).gameObject.activeSelf);
            Assert.Equal("Hello", list.GetChild(0).Find("Go_Mail/Go_Msg/Txt_MailTitle").GetComponent<Text>().text);
            Assert.False(GameRun.Find("MailBoxWin", "Go_MailContent").gameObject.activeSelf);
            Until(() => GameRun.IsOpen("AwardReceiveWin"));
        });
    }

    // From the start: the mailbox's take-all takes every attachment at once and deletes the mails
    // the server names; with no attachment left the button goes.
    [Fact]
    public void FromTheStartEveryAttachmentIsTakenAtOnce()
    {
        InTheCity("tester", () =>
        {
            Transform list = OpenMailbox();
            GameRun.Click("MailBoxWin", "Btn_GetAll");
            Until(() => !list.GetChild(1).gameObject.activeSelf);
            Assert.Equal("Hello", list.GetChild(0).Find("Go_Mail/Go_Msg/Txt_MailTitle").GetComponent<Text>().text);
            Assert.False(GameRun.Find("MailBoxWin", "Btn_GetAll").gameObject.activeSelf);
            Until(() => GameRun.IsOpen("AwardReceiveWin"));
        });
    }

    // From the start: the rank building, unlocked first, opens the rankings on the power ranking;
    // each tab brings its own ranking's rows and the player's place.
    [Fact]
    public void FromTheStartTheRankingTabsAreLookedThrough()
    {
        InTheCity("tester", () =>
        {
            TapBuilding(BuildingType.Rank);
            Until(() => GameRun.IsOpen("GeneralRankWin"));
            const string row = "Go_RankList/Content/Go_Rank0/Go_Group/";
            Assert.Equal("Bran", GameRun.Label("GeneralRankWin", row + "Txt_Name"));
            Assert.Equal("3000", GameRun.Label("GeneralRankWin", row + "Go_Layout/Txt_Score"));
            Assert.Equal("2", GameRun.Label("GeneralRankWin", "Go_AsyncArenaInfo/Go_Layout/Go_MyRank/Txt_MyRankNum"));
            Assert.Equal("Power", GameRun.Label("GeneralRankWin", "Go_Header/Go_GeneralHeader/Txt_GeneralHeaderText"));
            Assert.False(GameRun.Find("GeneralRankWin", "Go_RankList/Content/Go_Rank2").gameObject.activeSelf);

            string[][] tabs =
            {
                new[] { "Tog_customspass", "Cato", "30", "5" },
                new[] { "Tog_climbingtower", "Bran", "12", "7" },
                new[] { "Tog_peakednessrank", "Bram", "1500", "3" },
                new[] { "Tog_bossinvaderank", "Eve", "52000", "Not ranked" },
                new[] { "Tog_asypvprank", "Cora", null, "12" },
            };
            foreach (string[] tab in tabs)
            {
                GameRun.Click("GeneralRankWin", "Go_Toggle_Rank/Go_ScrollRect/Go_ToggleGroup/" + tab[0]);
                Until(() => GameRun.Label("GeneralRankWin", row + "Txt_Name") == tab[1]);
                Assert.Equal(tab[2] != null, GameRun.Find("GeneralRankWin", row + "Go_Layout/Txt_Score").gameObject.activeSelf);
                if (tab[2] != null)
                {
                    Assert.Equal(tab[2], GameRun.Label("GeneralRankWin", row + "Go_Layout/Txt_Score"));
                }
                Assert.Equal(tab[3], GameRun.Label("GeneralRankWin", "Go_AsyncArenaInfo/Go_Layout/Go_MyRank/Txt_MyRankNum"));
            }
        });
    }
}
