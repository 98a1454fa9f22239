using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using Xunit;

[Collection("PlayerLoop")]
public class SocialTests
{
    // From the start: the world channel read brings another player's message; one sent joins it.
    [Fact]
    public void FromTheStartAWorldMessageIsReceivedAndOneSent()
    {
        FromTheStart(() =>
        {
            ChatModel chat = Singleton<PersistentMgr>.Instance.GetInterface<ChatModel>();
            bool read = false;
            chat.ChatReadWorldChannel(_ok => read = _ok);
            Until(() => read);
            ChatData received = Assert.Single(chat.GetWorldChannel());
            Assert.Equal("Bran", received.PlayerName);
            Assert.False(received.IsSelf);

            bool sent = false;
            chat.ChatSendWorldChannel(new ChatData { ChatContent = "Hi Bran", IsSelf = true }, _ok => sent = _ok);
            Until(() => sent);
            Assert.Equal("Hi Bran", chat.GetWorldChannel()[1].ChatContent);

            // A private message to the conversation on screen lands in it once the server takes it.
            ChatWinBiz biz = new ChatWinBiz(chat);
            biz.SetCurPrivateID(2);
            List<ChatData> shown = null;
            biz.PrivateContentChange += _list => shown = _list;
            chat.ChatSendPrivateChannel(new ChatData { ReceiveID = 2, ChatContent = "Psst", IsSelf = true });
            Until(() => shown != null);
            Assert.Equal("Psst", Assert.Single(shown).ChatContent);
        });
    }

    // From the start: the friends window's biz finds a player by name and asks them to be a friend,
    // which takes them off the results; the friends list shows a friend's name, level and head,
    // and a friend removed leaves it.
    [Fact]
    public void FromTheStartAFriendIsFoundAskedListedAndRemoved()
    {
        FromTheStart(() =>
        {
            FriendListBiz friends = new FriendListBiz(Singleton<PersistentMgr>.Instance.GetInterface<FriendModel>(), FriendFunctionType.SearchFriend);
            int found = 0;
            friends.SearchListChangeEvent += () => found++;
            friends.QueryUserByName("Bran", null);
            Until(() => found > 0);
            Assert.Equal(2, Assert.Single(friends.SearchList).PlayerId);
            friends.AddFriend(2, null);
            Until(() => friends.SearchList.Count == 0);

            friends.QueryFriendList(null);
            Until(() => friends.FunctionType == FriendFunctionType.ViewFriend && friends.FriendCount == 1);
            Friend cato = friends.FriendList[0];
            Assert.Equal("Cato", cato.Name);
            Assert.Equal(14, cato.Level);
            Assert.Equal(1, cato.Icon);

            int changed = 0;
            friends.FriendListChangeEvent += () => changed++;
            friends.DeleteFriend(3, null);
            Until(() => changed > 0);
            Assert.Empty(friends.FriendList);
        });
    }

    // From the start: the recommended guilds are listed and one asked to join is marked as asked; a
    // guild is found by name.
    [Fact]
    public void FromTheStartAGuildIsAskedToJoinAndFoundByName()
    {
        FromTheStart(() =>
        {
            GuildModel guild = Singleton<PersistentMgr>.Instance.GetInterface<GuildModel>();
            bool listed = false;
            guild.GuildQueryRecommendList(0, _ok => listed = _ok);
            Until(() => listed);
            GuildSpecificInfo oaks = Assert.Single(guild.ApplyInfoList);
            Assert.Equal("Oaks", oaks.name);
            Assert.False(oaks.isCompleteApply);

            bool asked = false;
            guild.GuildRequestJoin(oaks.id, _ok => asked = _ok);
            Until(() => asked);
            Assert.True(guild.ApplyInfoList[0].isCompleteApply);

            // Found by name, it shows as already asked.
            bool found = false;
            guild.QueryGuildSearchByNameOrId("Oaks", _ok => found = _ok);
            Until(() => found);
            Assert.True(Assert.Single(guild.SearchInfoList).isCompleteApply);
        });
    }

    // From the start: a guild is created with the player as its president.
    [Fact]
    public void FromTheStartAGuildIsCreatedWithThePlayerAsItsPresident()
    {
        FromTheStart(() =>
        {
            GuildModel guild = Singleton<PersistentMgr>.Instance.GetInterface<GuildModel>();
            bool? created = null;
            guild.RequestGuildCreate("Lanterns", 1, (_error, _ok) => created = _ok);
            Until(() => created != null);
            Assert.True(created);
            Assert.Equal(7, Singleton<CharacterMgr>.Instance.GuildId.Value);
            Assert.Equal("Lanterns", Singleton<CharacterMgr>.Instance.GuildName.Value);
            Assert.Equal(GuildJob.President, guild.GetGuildMemberData(Singleton<CharacterMgr>.Instance.PlayerId.Value).Job);
        });
    }

    // A private message lands in the conversation on screen; one for another conversation marks
    // that friend and lights the private red point instead.
    [Fact]
    public void APrivateMessageRefreshesTheOpenConversationOrMarksItsSender()
    {
        ChatModel chat = new ChatModel();
        ChatWinBiz biz = new ChatWinBiz(chat);
        List<ChatData> shown = null;
        int marked = 0;
        biz.PrivateContentChange += _list => shown = _list;
        biz.FreindRedPoint += _playerId => marked = _playerId;
        biz.SetCurPrivateID(7);

        List<ChatData> open = new List<ChatData> { new ChatData { PlayerID = 7, ChatContent = "hi" } };
        biz.SendPrivate(7, open, false);
        Assert.Same(open, shown);
        Assert.Equal(0, marked);
        Assert.False(chat.GetPrivateRedpoint().Value);

        biz.SendPrivate(9, new List<ChatData> { new ChatData { PlayerID = 9 } }, false);
        Assert.Same(open, shown);
        Assert.Equal(9, marked);
        Assert.True(chat.GetPrivateRedpoint().Value);
        Assert.Equal(7, biz.GetSelectedPrivateID());
    }

    // The player's own message to someone else's conversation marks nothing.
    [Fact]
    public void AnOwnMessageToAnotherConversationMarksNoFriend()
    {
        ChatModel chat = new ChatModel();
        ChatWinBiz biz = new ChatWinBiz(chat);
        int marked = 0;
        biz.FreindRedPoint += _playerId => marked = _playerId;
        biz.SetCurPrivateID(7);
        biz.SendPrivate(9, new List<ChatData>(), true);
        Assert.Equal(0, marked);
        Assert.False(chat.GetPrivateRedpoint().Value);
    }

    // The marquee shows the queued system notices one by one and stops when the queue is empty.
    [Fact]
    public void TheMarqueeGoesOnWhileSystemNoticesAreQueued()
    {
        ChatModel chat = new ChatModel();
        chat.GetSysList().Enqueue(new ChatData { ChatContent = "first" });
        chat.GetSysList().Enqueue(new ChatData { ChatContent = "second" });
        MarqueeWinBiz biz = new MarqueeWinBiz(chat);
        Assert.Equal("first", biz.GetSysChat().ChatContent);
        Assert.True(biz.ContinueShow());
        Assert.Equal("second", biz.GetSysChat().ChatContent);
        Assert.False(biz.ContinueShow());
        Assert.Null(biz.GetSysChat());
    }

    // What a guild member may do to another depends on both jobs.
    [Fact]
    public void AGuildMembersOperationsFollowTheTwoJobs()
    {
        List<GuildMemberOperation> elite = GuildBaseInfoBiz.GetMemberOperationFunctionList(GuildJob.Elite, GuildJob.Normal, true);
        Assert.Equal(new List<GuildMemberOperation> { GuildMemberOperation.KickOut }, elite);
        Assert.Empty(GuildBaseInfoBiz.GetMemberOperationFunctionList(GuildJob.Elite, GuildJob.VicePresident, true));
        Assert.Equal(new List<GuildMemberOperation> { GuildMemberOperation.AddFriend },
            GuildBaseInfoBiz.GetMemberOperationFunctionList(GuildJob.Normal, GuildJob.Elite, false));

        List<GuildMemberOperation> president = GuildBaseInfoBiz.GetMemberOperationFunctionList(GuildJob.President, GuildJob.Elite, true);
        Assert.Equal(new List<GuildMemberOperation> { GuildMemberOperation.KickOut, GuildMemberOperation.Demise,
            GuildMemberOperation.AppointVicePresident, GuildMemberOperation.AppointNormal }, president);

        Assert.True(new GuildMember { Job = GuildJob.VicePresident }.CanAccept());
        Assert.False(new GuildMember { Job = GuildJob.VicePresident }.CanChangeBaseInfo());
        Assert.False(new GuildMember { Job = GuildJob.Elite }.CanAccept());
    }

    // Only a mail with an attachment counts for the take-all button; a mail opens by its id.
    [Fact]
    public void TheMailboxHasAwardsOnlyWithAMailThatCarriesAnAttachment()
    {
        MailModel mail = new MailModel();
        mail.InitMailBoxData();
        MailBoxBiz biz = new MailBoxBiz(mail, mail);
        mail.AddMailBoxData(new MailData { Mail_Id = 1, mailitemType = MailitemType.NoAward });
        Assert.False(biz.IsHaveAwardMail());
        mail.AddMailBoxData(new MailData { Mail_Id = 2, mailitemType = MailitemType.Award });
        Assert.True(biz.IsHaveAwardMail());

        Assert.False(biz.ViewMail(3));
        Assert.Null(biz.CurMail.Value);
        Assert.True(biz.ViewMail(2));
        Assert.Equal(2, biz.CurMail.Value.Mail_Id);
    }

    static void FromTheStart(Action _run)
    {
        ItemsTests.FromTheStart(_run);
    }

    static void Until(Func<bool> _done)
    {
        ItemsTests.Until(_done);
    }

    // The player's guild as its window asks for it: the player is its president.
    static GuildModel MyGuild()
    {
        bool? queried = null;
        new GuildNavigationBiz(GuildNavigationBiz.ViewType.BaseInfo).RequestGuildBaseInfo(_ok => queried = _ok);
        Until(() => queried != null);
        Assert.True(queried);
        return Singleton<PersistentMgr>.Instance.GetInterface<GuildModel>();
    }

    // The guild's management as the guild window's manage button opens it, with the guild window
    // behind listening for its changes.
    static GuildBaseInfoBiz OpenManagement()
    {
        MyGuild();
        GuildBaseInfoBiz guild = new GuildBaseInfoBiz();
        Singleton<UIWindowController>.Instance.OpenWindow("GuildManagementHingeWin", new GuildManagementHingeBiz());
        Until(() => GameRun.IsOpen("GuildManagementHingeWin"));
        return guild;
    }

    // From the start: the president renames the guild from its management; the guild's window
    // hears of the new name and the management comes back.
    [Fact]
    public void FromTheStartThePresidentRenamesTheGuild()
    {
        FromTheStart(() =>
        {
            GuildBaseInfoBiz guild = OpenManagement();
            int renamed = 0;
            guild.GuildNameChangedEvent += () => renamed++;
            GameRun.Click("GuildManagementHingeWin", "Go_Btn/Btn_GuildRename");
            Until(() => GameRun.IsOpen("GuildRenameWin"));
            Assert.Equal("100", Label("GuildRenameWin", "Go_GuildRename/Go_GuildInfo/Go_GuildRenameCost/Txt_Cost"));
            GameRun.Find("GuildRenameWin", "Go_GuildRename/Go_GuildInfo/Go_GuildName/Ipf_Account/Text").GetComponent<UnityEngine.UI.Text>().text = "Lamps";
            GameRun.Click("GuildRenameWin", "Go_GuildRename/Btn_GuildRename");
            Until(() => !GameRun.IsOpen("GuildRenameWin") && GameRun.IsOpen("GuildManagementHingeWin"));
            Assert.Equal("Lamps", guild.guildName);
            Assert.Equal(1, renamed);
        });
    }

    // From the start: the president edits the guild's notice and its limits for joining from its
    // management; a level past the most allowed is sent as the most.
    [Fact]
    public void FromTheStartThePresidentEditsTheNoticeAndTheLimits()
    {
        FromTheStart(() =>
        {
            GuildBaseInfoBiz guild = OpenManagement();
            GameRun.Click("GuildManagementHingeWin", "Go_Btn/Btn_GuildAnnouncementEdit");
            Until(() => GameRun.IsOpen("GuildTextEditWin"));
            GameRun.Find("GuildTextEditWin", "Go_GuildTextEdit/Go_Edit/Ipf_Account").GetComponent<UnityEngine.UI.InputField>().text = "Meet at dawn";
            GameRun.Click("GuildTextEditWin", "Go_GuildTextEdit/Go_Btn/Btn_Confirm");
            Until(() => !GameRun.IsOpen("GuildTextEditWin") && GameRun.IsOpen("GuildManagementHingeWin"));
            Assert.Equal("Meet at dawn", guild.guildNotice);

            GameRun.Click("GuildManagementHingeWin", "Go_Btn/Btn_GuildLimitEdit");
            Until(() => GameRun.IsOpen("GuildlimitEditWin"));
            const string limits = "Go_GuildlimitEdit/Go_GuildLimitInfo/";
            GameRun.Find("GuildlimitEditWin", limits + "Go_LevelLimit/Ipf_LevelLimit").GetComponent<UnityEngine.UI.InputField>().text = "80";
            GameRun.Find("GuildlimitEditWin", limits + "Go_PowerLimit/Ipf_PowerLimit").GetComponent<UnityEngine.UI.InputField>().text = "500";
            GameRun.Click("GuildlimitEditWin", "Go_GuildlimitEdit/Btn_GuildlimitEdit");
            Until(() => !GameRun.IsOpen("GuildlimitEditWin"));
            GuildModel model = Singleton<PersistentMgr>.Instance.GetInterface<GuildModel>();
            Assert.Equal(60, model.GetGuildBaseData().Requirement.level);
            Assert.Equal(500, model.GetGuildBaseData().Requirement.power);
        });
    }

    // From the start: the guild's log tab shows the server's log newest first, each line saying
    // who took which job.
    [Fact]
    public void FromTheStartTheGuildLogIsReadNewestFirst()
    {
        FromTheStart(() =>
        {
            // As the guild window's log tab does once the log has come.
            new GuildNavigationBiz(GuildNavigationBiz.ViewType.Log).RequestGuildLog(_ok => Singleton<UIWindowController>.Instance.OpenWindow("GuildLogWin", new GuildLogBiz()));
            Until(() => GameRun.IsOpen("GuildLogWin"));
            const string rows = "Go_LogList/Go_LogScrollRect/Content/Go_Log";
            Assert.Equal("Dara is now a vice leader.", Label("GuildLogWin", rows + "0/Txt_Content"));
            Assert.Equal("Cato is now the leader.", Label("GuildLogWin", rows + "1/Txt_Content"));
            Assert.False(GameRun.Find("GuildLogWin", rows + "2").gameObject.activeSelf);
        });
    }

    // From the start: the guild's requests tab lists the players asking to join; the president
    // passes one and refuses the other from their rows, and with none left the requests' badge
    // goes out.
    [Fact]
    public void FromTheStartJoinRequestsArePassedAndRefused()
    {
        FromTheStart(() =>
        {
            GuildModel guild = MyGuild();
            GuildNavigationBiz navigation = new GuildNavigationBiz(GuildNavigationBiz.ViewType.ApplyInfo);
            Assert.True(navigation.CanViewJoinApplyInfo());
            // As the guild window's requests tab does once the requests have come.
            navigation.RequestGuildApplyInfo(_ok => Singleton<UIWindowController>.Instance.OpenWindow("GuildJoinRequestManageWin", new GuildOperationBiz()));
            Until(() => GameRun.IsOpen("GuildJoinRequestManageWin"));
            const string rows = "Go_ApplyList/Go_ApplyList/Content/Go_Request";
            Assert.Equal("Dara", Label("GuildJoinRequestManageWin", rows + "0/Go_Group/Txt_Name"));
            Assert.Equal("600", Label("GuildJoinRequestManageWin", rows + "1/Go_Group/Txt_Power"));

            GameRun.Click("GuildJoinRequestManageWin", rows + "0/Go_Group/Go_Manage/Btn_Pass");
            Until(() => !GameRun.Find("GuildJoinRequestManageWin", rows + "1").gameObject.activeSelf);
            Assert.Equal("Eve", Label("GuildJoinRequestManageWin", rows + "0/Go_Group/Txt_Name"));

            GameRun.Click("GuildJoinRequestManageWin", rows + "0/Go_Group/Go_Manage/Btn_Refuse");
            Until(() => !GameRun.Find("GuildJoinRequestManageWin", rows + "0").gameObject.activeSelf);
            Assert.Empty(guild.QueryJoinRequestList());
            Assert.False(guild.joinRequest.Value);
        });
    }

    // From the start: the president appoints a member elite and hands the presidency to the vice
    // president, becoming a plain member who may no longer manage.
    [Fact]
    public void FromTheStartThePresidentAppointsAMemberAndHandsOverThePresidency()
    {
        FromTheStart(() =>
        {
            GuildModel guild = MyGuild();
            GuildBaseInfoBiz members = new GuildBaseInfoBiz();
            Assert.True(members.IsManager());
            Assert.False(members.TryOperatePlayer(1));
            Assert.True(members.TryOperatePlayer(3));

            bool? appointed = null;
            members.RequestAppointJob(3, GuildJob.Elite, _ok => appointed = _ok);
            Until(() => appointed != null);
            Assert.True(appointed);
            Assert.Equal(GuildJob.Elite, guild.GetGuildMemberData(3).Job);

            bool? demised = null;
            members.RequestDemisePresident(2, _ok => demised = _ok);
            Until(() => demised != null);
            Assert.True(demised);
            Assert.Equal(GuildJob.President, guild.GetGuildMemberData(2).Job);
            Assert.Equal(GuildJob.Normal, guild.GetGuildMemberData(1).Job);
            Assert.False(members.IsManager());
        });
    }

    // From the start: the mutual help tab lists the members' requests for hero shards and collects
    // what was given to the player's own; the player gives a shard to another's and asks for one.
    [Fact]
    public void FromTheStartHeroShardsAreGivenAndCollectedInMutualHelp()
    {
        FromTheStart(() =>
        {
            GuildMutualHelpBiz help = new GuildMutualHelpBiz(MyGuild());
            bool? listed = null;
            help.QueryMutualHelpHeroList(_ok => listed = _ok);
            Until(() => listed != null);
            Assert.True(listed);
            Assert.Equal(new List<int> { 21, 22 }, help.mutualHelpHeroList.ConvertAll(_hero => _hero.helpID));
            Assert.Equal(1, help.GetHerodonate());
            // The player's own request was collected: who gave how many.
            Assert.Equal(new List<int> { 2, 1 }, help.GetHelpLogList().ConvertAll(_log => _log.quantity));
            Assert.Equal(3, help.GetHelpLogFinishNum());

            MutualHelpHero given = default(MutualHelpHero);
            help.RefreshDonateHeroShard += _hero => given = _hero;
            help.SetCurMutualHelpHero(help.GetMutualHelpHero(21));
            bool donated = false;
            help.GuildDonateHeroShard(_ok => donated = _ok);
            Until(() => donated);
            Assert.Equal(21, given.helpID);
            Assert.Equal(3, given.completedonate);

            bool asked = false;
            help.GuildRequestHeroShardHelp(2, _ok => asked = _ok);
            Until(() => asked);
            MutualHelpHero mine = help.mutualHelpHeroList.Find(_hero => _hero.playID == 1);
            Assert.Equal(2, mine.heroID);
            Assert.Equal(0, mine.helpID);
            Assert.Equal(7200, help.HerohelpCDtime());
        });
    }

    // From the start: the chests tab lists the members' chests and the player helps open one.
    [Fact]
    public void FromTheStartAMembersChestIsHelped()
    {
        FromTheStart(() =>
        {
            GuildMutualHelpBiz help = new GuildMutualHelpBiz(MyGuild());
            bool listed = false;
            help.QueryMutualChestsHeroList(_ok => listed = _ok);
            Until(() => listed);
            MutualHelpChests chest = Assert.Single(help.mutualHelpChestsList);
            Assert.Equal("Cato", chest.name);
            Assert.Equal(2, help.GetChestdonate());

            MutualHelpChests helped = default(MutualHelpChests);
            help.RefreshDonateChest += _chest => helped = _chest;
            help.SetCurMutualHelpChest(chest);
            bool? ok = null;
            help.GuildHelpUgcBox(chest.helpID, _ok => ok = _ok);
            Until(() => ok != null);
            Assert.True(ok);
            Assert.Equal(31, helped.helpID);
            Assert.Equal(2, helped.helpTime);
        });
    }

    // From the start: the private channel read files each message under the other player of it,
    // whichever way it went.
    [Fact]
    public void FromTheStartPrivateMessagesAreFiledUnderTheOtherPlayer()
    {
        FromTheStart(() =>
        {
            IChatData chat = Singleton<PersistentMgr>.Instance.GetInterface<IChatData>();
            chat.ChatReadPrivateChannel();
            Until(() => chat.GetCurList(3).Count == 1);
            Assert.Equal("Thanks", chat.GetCurList(3)[0].ChatContent);
            ChatData received = Assert.Single(chat.GetCurList(2));
            Assert.Equal("Need shards?", received.ChatContent);
            Assert.Equal("Bran", received.PlayerName);
            Assert.Empty(chat.GetCurList(1));
        });
    }

    // From the start: the rank building opens the rankings on the power ranking; each tab brings
    // its own ranking's rows and the player's place.
    [Fact]
    public void FromTheStartEachRankingOpensFromTheRankBuilding()
    {
        FromTheStart(() =>
        {
            // What tapping the rank building does.
            new RankSubject().Execute(null);
            Until(() => GameRun.IsOpen("GeneralRankWin"));
            const string row = "Go_RankList/Content/Go_Rank0/Go_Group/";
            Func<string, string> label = _path => GameRun.Find("GeneralRankWin", _path).GetComponent<UnityEngine.UI.Text>().text;
            Assert.Equal("Bran", label(row + "Txt_Name"));
            Assert.Equal("3000", label(row + "Go_Layout/Txt_Score"));
            Assert.Equal("2", label("Go_AsyncArenaInfo/Go_Layout/Go_MyRank/Txt_MyRankNum"));
            Assert.Equal("Power", label("Go_Header/Go_GeneralHeader/Txt_GeneralHeaderText"));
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
                GameRun.Find("GeneralRankWin", "Go_Toggle_Rank/Go_ScrollRect/Go_ToggleGroup/" + tab[0]).GetComponent<UnityEngine.UI.Toggle>().isOn = true;
                Until(() => label(row + "Txt_Name") == tab[1]);
                Assert.Equal(tab[2] != null, GameRun.Find("GeneralRankWin", row + "Go_Layout/Txt_Score").gameObject.activeSelf);
                if (tab[2] != null)
                {
                    Assert.Equal(tab[2], label(row + "Go_Layout/Txt_Score"));
                }
                Assert.Equal(tab[3], label("Go_AsyncArenaInfo/Go_Layout/Go_MyRank/Txt_MyRankNum"));
            }
        });
    }

    static void Tap(Transform _target)
    {
        UnityEngine.EventSystems.ExecuteEvents.Execute(_target.gameObject, new UnityEngine.EventSystems.PointerEventData(null), UnityEngine.EventSystems.ExecuteEvents.pointerClickHandler);
    }

    static string Label(string _window, string _path)
    {
        return GameRun.Find(_window, _path).GetComponent<UnityEngine.UI.Text>().text;
    }

    // The mailbox opened as tapping the mailbox building does, on the server's two mails.
    static Transform OpenMailbox()
    {
        new MailBoxSubject().Execute(null);
        Until(() => GameRun.IsOpen("MailBoxWin"));
        Transform list = GameRun.Find("MailBoxWin", "Go_MailList/Go_List");
        Assert.Equal(2, list.childCount);
        Assert.Equal("Gift", list.GetChild(0).Find("Go_Mail/Go_Msg/Txt_MailTitle").GetComponent<UnityEngine.UI.Text>().text);
        return list;
    }

    // From the start: the mailbox lists the mails; an unread one tapped is read and shows its
    // content; one with an attachment shows it, and taking it deletes the mail.
    [Fact]
    public void FromTheStartAMailIsReadAndItsAttachmentTakenInTheMailbox()
    {
        FromTheStart(() =>
        {
            Transform list = OpenMailbox();
            Transform hello = list.GetChild(1);
            Assert.True(hello.Find("Go_Mail/Go_Item/Img_RedPoint").gameObject.activeSelf);
            Assert.False(GameRun.Find("MailBoxWin", "Go_MailContent").gameObject.activeSelf);

            Tap(hello);
            Until(() => !hello.Find("Go_Mail/Go_Item/Img_RedPoint").gameObject.activeSelf);
            Assert.Equal("Welcome.", Label("MailBoxWin", "Go_MailContent/Txt_Content"));
            Assert.False(GameRun.Find("MailBoxWin", "Go_MailContent/Btn_Get").gameObject.activeSelf);

            Tap(list.GetChild(0));
            Assert.Equal("A book for the road.", Label("MailBoxWin", "Go_MailContent/Txt_Content"));
            Assert.Equal("2", Label("MailBoxWin", "Go_MailContent/Go_ItemList/Go_Item0/Img_NumBase/Txt_ItemNum"));
            Assert.False(GameRun.Find("MailBoxWin", "Go_MailContent/Go_ItemList/Go_Item1").gameObject.activeSelf);
            GameRun.Click("MailBoxWin", "Go_MailContent/Btn_Get");
            Until(() => !list.GetChild(1).gameObject.activeSelf);
            Assert.Equal("Hello", list.GetChild(0).Find("Go_Mail/Go_Msg/Txt_MailTitle").GetComponent<UnityEngine.UI.Text>().text);
            Assert.False(GameRun.Find("MailBoxWin", "Go_MailContent").gameObject.activeSelf);
            Until(() => GameRun.IsOpen("AwardReceiveWin"));
        });
    }

    // From the start: the mailbox's take-all takes every attachment at once and deletes the mails
    // the server names; with no attachment left the button goes.
    [Fact]
    public void FromTheStartEveryAttachmentIsTakenAtOnceInTheMailbox()
    {
        FromTheStart(() =>
        {
            Transform list = OpenMailbox();
            GameRun.Click("MailBoxWin", "Btn_GetAll");
            Until(() => !list.GetChild(1).gameObject.activeSelf);
            Assert.Equal("Hello", list.GetChild(0).Find("Go_Mail/Go_Msg/Txt_MailTitle").GetComponent<UnityEngine.UI.Text>().text);
            Assert.False(GameRun.Find("MailBoxWin", "Btn_GetAll").gameObject.activeSelf);
            MailModel mail = Singleton<PersistentMgr>.Instance.GetInterface<MailModel>();
            Assert.Equal(1001, mail.GetGainItemBatch()._item_set[0]._item_id);
        });
    }

    // The row of the guild window's member list that shows _name.
    static Transform MemberRow(string _name)
    {
        Transform rows = GameRun.Find("GuildBaseInfoWin", "Go_MemberList/Go_MemberList/Content");
        for (int i = 0; i < rows.childCount; i++)
        {
            Transform row = rows.GetChild(i);
            if (row.gameObject.activeSelf && row.Find("Go_Group/Txt_Name").GetComponent<UnityEngine.UI.Text>().text == _name)
            {
                return row;
            }
        }
        return null;
    }

    // From the start: the guild window lists the guild and its members; the president makes a
    // member elite and then puts them out from the member's menu, each confirmed in the box.
    [Fact]
    public void FromTheStartThePresidentManagesAMemberFromTheGuildWindow()
    {
        FromTheStart(() =>
        {
            GuildModel guild = MyGuild();
            GuildBaseInfoBiz members = new GuildBaseInfoBiz();
            Singleton<UIWindowController>.Instance.OpenWindow("GuildBaseInfoWin", members);
            Until(() => GameRun.IsOpen("GuildBaseInfoWin"));
            Assert.Equal("Oaks", Label("GuildBaseInfoWin", "Go_GuildInfo/Go_GuildBaseInfo/Go_Name/Txt_Name"));
            Assert.Equal("3/20", Label("GuildBaseInfoWin", "Go_GuildInfo/Go_GuildBaseInfo/Go_Number/Txt_LevelLimit"));
            Assert.Equal("Member", MemberRow("Cato").Find("Go_Group/Txt_Job").GetComponent<UnityEngine.UI.Text>().text);

            const string menu = "Go_PlayerMenu/Go_OperationMenu/";
            GameRun.Click("GuildBaseInfoWin", GetPath(MemberRow("Cato")) + "/Go_Group/Go_TeamIcon/Btn_Operation");
            Assert.True(GameRun.Find("GuildBaseInfoWin", "Go_PlayerMenu").gameObject.activeSelf);
            Assert.True(GameRun.Find("GuildBaseInfoWin", menu + "Btn_SetElite").gameObject.activeSelf);
            Assert.False(GameRun.Find("GuildBaseInfoWin", menu + "Btn_Normal").gameObject.activeSelf);
            GameRun.Click("GuildBaseInfoWin", menu + "Btn_SetElite");
            Confirm();
            Assert.Equal("Make this member Elite?", Label("ConfirmCancelWin", "Go_MessageBox/Txt_Content"));
            Assert.Equal("Confirm", Label("ConfirmCancelWin", "Go_MessageBox/Go_ButtonGrid/Btn_Ensure/Txt_ButtonTitle"));
            GameRun.Click("ConfirmCancelWin", "Go_MessageBox/Go_ButtonGrid/Btn_Ensure");
            Until(() => guild.GetGuildMemberData(3).Job == GuildJob.Elite);
            Until(() => !GameRun.Find("GuildBaseInfoWin", "Go_PlayerMenu").gameObject.activeSelf);

            GameRun.Click("GuildBaseInfoWin", GetPath(MemberRow("Cato")) + "/Go_Group/Go_TeamIcon/Btn_Operation");
            GameRun.Click("GuildBaseInfoWin", menu + "Btn_KickOut");
            Confirm();
            GameRun.Click("ConfirmCancelWin", "Go_MessageBox/Go_ButtonGrid/Btn_Ensure");
            Until(() => MemberRow("Cato") == null);
            Assert.NotNull(MemberRow("Bran"));
            Assert.Equal(0, guild.GetGuildMemberData(3).PlayerId);
        });
    }

    // The confirm box open and taking presses; its confirm button, the node Btn_Ensure, shows
    // the confirm text.
    static void Confirm()
    {
        Until(() => GameRun.IsOpen("ConfirmCancelWin")
            && Singleton<UIWindowController>.Instance.GetWindowGameObject("ConfirmCancelWin").GetComponent<UIBaseWindow>().windowState == UIBaseWindow.WindowState.Opened);
    }

    // A row's path under the guild window.
    static string GetPath(Transform _row)
    {
        return "Go_MemberList/Go_MemberList/Content/" + _row.name;
    }
}
