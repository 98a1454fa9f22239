using System.Collections.Generic;
using UniRx;
using Xunit;

public class SocialTests
{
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
}
