using System;
using System.Collections.Generic;
using UniRx;
using Xunit;

[Collection("PlayerLoop")]
public class SocialTests
{
    // In the world: the mailbox lists the server's mails, a mail read is marked read, and taking
    // a mail's attachment deletes it.
    [Fact]
    public void InTheWorldMailIsListedReadAndItsAttachmentTaken()
    {
        ItemsTests.InTheWorld(frames =>
        {
            MailModel mail = Singleton<PersistentMgr>.Instance.GetInterface<MailModel>();
            mail.InitMailBoxData();
            frames(() => mail.GetAllMailBoxData().Count == 2);
            MailData gift = mail.GetAllMailBoxData().Find(_mail => _mail.Mail_Id == 11);
            Assert.Equal(MailitemType.Award, gift.mailitemType);
            Assert.Equal(2, gift.MainItem[0].Quantity);
            Assert.False(gift.IsRead.Value);

            mail.ReadMail(11);
            frames(() => gift.IsRead.Value);
            mail.GetRewAward(11);
            frames(() => mail.GetAllMailBoxData().Count == 1);
            Assert.Equal(12, mail.GetAllMailBoxData()[0].Mail_Id);
        });
    }

    // In the world: the world channel read brings another player's message; one sent joins it.
    [Fact]
    public void InTheWorldAWorldMessageIsReceivedAndOneSent()
    {
        ItemsTests.InTheWorld(frames =>
        {
            ChatModel chat = Singleton<PersistentMgr>.Instance.GetInterface<ChatModel>();
            bool read = false;
            chat.ChatReadWorldChannel(_ok => read = _ok);
            frames(() => read);
            ChatData received = Assert.Single(chat.GetWorldChannel());
            Assert.Equal("Bran", received.PlayerName);
            Assert.False(received.IsSelf);

            bool sent = false;
            chat.ChatSendWorldChannel(new ChatData { ChatContent = "Hi Bran", IsSelf = true }, _ok => sent = _ok);
            frames(() => sent);
            Assert.Equal("Hi Bran", chat.GetWorldChannel()[1].ChatContent);

            // A private message to the conversation on screen lands in it once the server takes it.
            ChatWinBiz biz = new ChatWinBiz(chat);
            biz.SetCurPrivateID(2);
            List<ChatData> shown = null;
            biz.PrivateContentChange += _list => shown = _list;
            chat.ChatSendPrivateChannel(new ChatData { ReceiveID = 2, ChatContent = "Psst", IsSelf = true });
            frames(() => shown != null);
            Assert.Equal("Psst", Assert.Single(shown).ChatContent);
        });
    }

    // From the start: the friends window finds a player by name and asks them to be a friend,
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

    // In the world: the recommended guilds are listed and one asked to join is marked as asked; a
    // guild is found by name.
    [Fact]
    public void InTheWorldAGuildIsAskedToJoinAndFoundByName()
    {
        ItemsTests.InTheWorld(frames =>
        {
            GuildModel guild = Singleton<PersistentMgr>.Instance.GetInterface<GuildModel>();
            bool listed = false;
            guild.GuildQueryRecommendList(0, _ok => listed = _ok);
            frames(() => listed);
            GuildSpecificInfo oaks = Assert.Single(guild.ApplyInfoList);
            Assert.Equal("Oaks", oaks.name);
            Assert.False(oaks.isCompleteApply);

            bool asked = false;
            guild.GuildRequestJoin(oaks.id, _ok => asked = _ok);
            frames(() => asked);
            Assert.True(guild.ApplyInfoList[0].isCompleteApply);

            // Found by name, it shows as already asked.
            bool found = false;
            guild.QueryGuildSearchByNameOrId("Oaks", _ok => found = _ok);
            frames(() => found);
            Assert.True(Assert.Single(guild.SearchInfoList).isCompleteApply);
        });
    }

    // In the world: the player's guild comes with its members, and a member kicked out leaves it.
    [Fact]
    public void InTheWorldTheGuildsMembersComeAndOneIsKickedOut()
    {
        ItemsTests.InTheWorld(frames =>
        {
            GuildModel guild = Singleton<PersistentMgr>.Instance.GetInterface<GuildModel>();
            bool? queried = null;
            guild.RequestQueryGuildInfo(_ok => queried = _ok);
            frames(() => queried != null);
            Assert.True(queried);
            Assert.Equal("Oaks", Singleton<CharacterMgr>.Instance.GuildName.Value);
            Assert.Equal(GuildJob.VicePresident, guild.GetGuildMemberData(2).Job);
            Assert.Equal("Cato", guild.GetGuildMemberData(3).PlayerName);

            bool? kicked = null;
            guild.RequestKickMember(3, _ok => kicked = _ok);
            frames(() => kicked != null);
            Assert.True(kicked);
            Assert.Equal(0, guild.GetGuildMemberData(3).PlayerId);
            Assert.Equal(2, guild.GetGuildMemberData(2).PlayerId);
        });
    }

    // In the world: taking every attachment at once deletes the mails the server names.
    [Fact]
    public void InTheWorldEveryAttachmentIsTakenAtOnce()
    {
        ItemsTests.InTheWorld(frames =>
        {
            MailModel mail = Singleton<PersistentMgr>.Instance.GetInterface<MailModel>();
            mail.InitMailBoxData();
            frames(() => mail.GetAllMailBoxData().Count == 2);
            bool taken = false;
            mail.GetAllAward(_ok => taken = _ok);
            frames(() => taken);
            Assert.Equal(12, Assert.Single(mail.GetAllMailBoxData()).Mail_Id);
            Assert.Equal(1001, mail.GetGainItemBatch()._item_set[0]._item_id);
        });
    }

    // In the world: a guild is created with the player as its president; the power rank list is
    // fetched with the player's own place.
    [Fact]
    public void InTheWorldAGuildIsCreatedAndThePowerRankFetched()
    {
        ItemsTests.InTheWorld(frames =>
        {
            GuildModel guild = Singleton<PersistentMgr>.Instance.GetInterface<GuildModel>();
            bool? created = null;
            guild.RequestGuildCreate("Lanterns", 1, (_error, _ok) => created = _ok);
            frames(() => created != null);
            Assert.True(created);
            Assert.Equal(7, Singleton<CharacterMgr>.Instance.GuildId.Value);
            Assert.Equal("Lanterns", Singleton<CharacterMgr>.Instance.GuildName.Value);
            Assert.Equal(GuildJob.President, guild.GetGuildMemberData(Singleton<CharacterMgr>.Instance.PlayerId.Value).Job);

            // Its notice and its limits for joining are edited once the server takes them.
            int changes = 0;
            EventHandler onChange = (_sender, _args) => changes++;
            guild.GuildNoticeChanged += onChange;
            guild.GuildRequirementChanged += onChange;
            try
            {
                guild.SetGuildNotice("Meet at dawn", null);
                guild.SetJoinRequirement(10, 500, null);
                frames(() => changes == 2);
            }
            finally
            {
                guild.GuildNoticeChanged -= onChange;
                guild.GuildRequirementChanged -= onChange;
            }
            Assert.Equal("Meet at dawn", guild.GetGuildBaseData().Notice);
            Assert.Equal(10, guild.GetGuildBaseData().Requirement.level);
            Assert.Equal(500, guild.GetGuildBaseData().Requirement.power);

            IGeneralRank rank = Singleton<PersistentMgr>.Instance.GetInterface<IGeneralRank>();
            bool fetched = false;
            rank.QueryPowerrank(_ok => fetched = _ok);
            frames(() => fetched);
            Assert.Equal(new List<string> { "Bran", "Aria" }, rank.GetPowerrank().ConvertAll(_info => _info.name));
            Assert.Equal(2, rank.GetmyRank());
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

    // The game from its start through the login into the world, then _run.
    static void FromTheStart(Action _run)
    {
        GameRun.Start();
        try
        {
            GameRun.EnterWorld("tester");
            _run();
        }
        finally
        {
            GameRun.End();
        }
    }

    static void Until(Func<bool> _done)
    {
        GameRun.Frames(300, _done);
        Assert.True(_done());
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

    // From the start: the president renames the guild from the rename window; the guild's window
    // hears of the new name. The same name again is not sent.
    [Fact]
    public void FromTheStartThePresidentRenamesTheGuild()
    {
        FromTheStart(() =>
        {
            MyGuild();
            GuildBaseInfoBiz info = new GuildBaseInfoBiz();
            int renamed = 0;
            info.GuildNameChangedEvent += () => renamed++;
            GuildOperationBiz rename = new GuildOperationBiz();
            bool? ok = null;
            rename.ModifyGuildName("Lamps", _ok => ok = _ok);
            Until(() => ok != null);
            Assert.True(ok);
            Assert.Equal("Lamps", info.guildName);
            Assert.Equal(1, renamed);

            ok = null;
            rename.ModifyGuildName("Lamps", _ok => ok = _ok);
            GameRun.Frames(15, () => ok != null);
            Assert.Null(ok);
        });
    }

    // From the start: the guild's log tab lists the server's log newest first.
    [Fact]
    public void FromTheStartTheGuildLogIsReadNewestFirst()
    {
        FromTheStart(() =>
        {
            bool? read = null;
            new GuildNavigationBiz(GuildNavigationBiz.ViewType.Log).RequestGuildLog(_ok => read = _ok);
            Until(() => read != null);
            List<ClientGuildLog> log = new GuildLogBiz().QueryGuildLogList();
            Assert.Equal(new List<string> { "Dara", "Cato" }, log.ConvertAll(_log => _log.PlayerName));
            Assert.Equal(2, log[0].LogType);
        });
    }

    // From the start: the president lists the requests to join, accepts one and refuses the other;
    // with none left the requests' badge goes out.
    [Fact]
    public void FromTheStartJoinRequestsAreAcceptedAndRefused()
    {
        FromTheStart(() =>
        {
            GuildModel guild = MyGuild();
            GuildNavigationBiz navigation = new GuildNavigationBiz(GuildNavigationBiz.ViewType.ApplyInfo);
            Assert.True(navigation.CanViewJoinApplyInfo());
            bool? listed = null;
            navigation.RequestGuildApplyInfo(_ok => listed = _ok);
            Until(() => listed != null);
            GuildOperationBiz manage = new GuildOperationBiz();
            List<JoinRequestInfo> requests = manage.GuildOperation.QueryJoinRequestList();
            Assert.Equal(new List<string> { "Dara", "Eve" }, requests.ConvertAll(_request => _request.PlayerName));

            bool? accepted = null;
            manage.PassJoinRequest(4, _ok => accepted = _ok);
            Until(() => accepted != null);
            Assert.True(accepted);
            Assert.Equal(5, Assert.Single(manage.GuildOperation.QueryJoinRequestList()).PlayerInstId);

            bool? refused = null;
            manage.RefuseJoinRequest(5, _ok => refused = _ok);
            Until(() => refused != null);
            Assert.True(refused);
            Assert.Empty(manage.GuildOperation.QueryJoinRequestList());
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
}
