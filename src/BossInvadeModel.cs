using System;
using System.Collections.Generic;
using NetClient;

/// <summary>
/// A teammate slot of the boss raid team changed: 0 is the leader, 1 and 2 the two teammates.
/// </summary>
public delegate void BITeammateOperationHandler(int _index);

/// <summary>
/// The raid team as a whole changed (the leader broke it up).
/// </summary>
public delegate void BITeamLeaderOperationHandler();

/// <summary>
/// Something raid-wide changed (an invitation came in).
/// </summary>
public delegate void BIGlobalHandler();

/// <summary>
/// The boss raid ("boss invade") of the player: the boss that invaded the player's city, the raid
/// team the player leads or has joined, the invitations received, the boss progress and the daily
/// reward counters. Requests go to the logic server; its replies and notifies keep this state, and
/// the events tell the windows.
/// </summary>
public partial class BossInvadeModel : IPersistent
{
    /// <summary>The player's own invading boss; BossId 0 when none.</summary>
    public BIData ownBIData;

    /// <summary>The boss of the team the player joined as a teammate.</summary>
    public BIData assistBIData;

    public BITeammate teamLeader;
    public BITeammate teammate01;
    public BITeammate teammate02;

    /// <summary>The player's own slot in the team: 0 when leading, else 1 or 2.</summary>
    public int assistorIndex;

    public bool isLeader;
    public bool isInRoom;
    public bool isWaitingFight;

    /// <summary>A boss invaded since the player last saw it; the settlement window offers to fight it.</summary>
    public bool hasNewBossInvade;

    /// <summary>Set while the player goes from a settlement window to fight a new boss.</summary>
    public bool confirmSuppressNewBoss;

    /// <summary>Reward attempts bought today.</summary>
    public int bossBuyTimes;

    /// <summary>Attempts already rewarded today.</summary>
    public int bossRewardTimes;

    /// <summary>Boss level downgrades used this week.</summary>
    public int bossDowngradeTimes;

    /// <summary>Above 0 while a damage rank award waits to be taken.</summary>
    public int bossRankAwardFlag;

    private readonly List<BILuckyHero> luckyHeroList = new List<BILuckyHero>();
    private readonly List<BIInviteJoinNotify> inviteJoinNotifyList = new List<BIInviteJoinNotify>();
    private readonly List<BIProgress> progressList = new List<BIProgress>();
    private bool notifiesRegistered;

    public event BIGlobalHandler BossInvadeBeginEvent;
    public event BIGlobalHandler BossInvadeEndEvent;
    public event BIGlobalHandler BossInvadeInviteJoinEvent;
    public event BIGlobalHandler BossInvadeRefuseJoinEvent;
    public event BIGlobalHandler BeginFightEvent;
    public event BIGlobalHandler CancelFightEvent;
    public event BITeamLeaderOperationHandler DestroyTeamEvent;
    public event BITeammateOperationHandler JoinTeamEvent;
    public event BITeammateOperationHandler LeaveTeamEvent;
    public event BITeammateOperationHandler KickTeammateEvent;
    public event BITeammateOperationHandler ChangeReadyEvent;
    public event BITeammateOperationHandler ChangeHeroesEvent;

    /// <summary>Score (damage) rewards were gained for the boss: whether, the items, the boss id.</summary>
    public event Action<bool, List<OtherItem2>, int> GetScoreRewardsEvent;

    public List<BILuckyHero> LuckyHeroList
    {
        get { return luckyHeroList; }
    }

    public List<BIInviteJoinNotify> BossInviteJoinNotifyList
    {
        get { return inviteJoinNotifyList; }
    }

    public bool HasInvitation
    {
        get { return inviteJoinNotifyList.Count > 0; }
    }

    public void Init()
    {
        ResetBossInvadeData();
        if (!notifiesRegistered)
        {
            LogicSession.Instance.RegNotifyHandler(InCodes.BossDestroyTeamNotify, OnDestroyTeamNotify);
            LogicSession.Instance.RegNotifyHandler(InCodes.BossKickTeammateNotify, OnKickTeammateNotify);
            LogicSession.Instance.RegNotifyHandler(InCodes.BossBeginFightNotify, OnBeginFightNotify);
            LogicSession.Instance.RegNotifyHandler(InCodes.BossCancelFightNotify, OnCancelFightNotify);
            LogicSession.Instance.RegNotifyHandler(InCodes.BossAddTeammateNotify, OnAddTeammateNotify);
            LogicSession.Instance.RegNotifyHandler(InCodes.BossLeaveTeamNotify, OnLeaveTeamNotify);
            LogicSession.Instance.RegNotifyHandler(InCodes.BossSetReadyNotify, OnSetReadyNotify);
            LogicSession.Instance.RegNotifyHandler(InCodes.BossCancelReadyNotify, OnCancelReadyNotify);
            LogicSession.Instance.RegNotifyHandler(InCodes.BossChangeFormNotify, OnChangeFormNotify);
            notifiesRegistered = true;
        }
    }

    /// <summary>
    /// The actor that plays the boss at that level.
    /// </summary>
    public static int QueryBossActorId(int _bossId, int _bossLevel)
    {
        return RefbossRaid.GetRefData(_bossId, _bossLevel).actorId;
    }

    #region Local state

    /// <summary>
    /// Everything back to no boss, no team, no invitation, no counters (a new login).
    /// </summary>
    public void ResetBossInvadeData()
    {
        ownBIData.Reset();
        assistBIData.Reset();
        ResetTeam();
        hasNewBossInvade = false;
        confirmSuppressNewBoss = false;
        bossBuyTimes = 0;
        bossRewardTimes = 0;
        bossDowngradeTimes = 0;
        bossRankAwardFlag = 0;
        luckyHeroList.Clear();
        inviteJoinNotifyList.Clear();
        progressList.Clear();
    }

    /// <summary>
    /// The player's boss invades; one with a live boss raises the begin event.
    /// </summary>
    public void SetBossInvadeData(BIData _data)
    {
        ownBIData = _data;
        if (_data.BossId > 0 && _data.EndTime > DateTime.Now && BossInvadeBeginEvent != null)
        {
            BossInvadeBeginEvent();
        }
    }

    /// <summary>
    /// The player unlocked a boss: it becomes available in the progress at level 1 or more.
    /// </summary>
    public void AddGainedBoss(int _bossId)
    {
        for (int i = 0; i < progressList.Count; i++)
        {
            if (progressList[i].BossId == _bossId)
            {
                BIProgress progress = progressList[i];
                progress.Available = true;
                progress.BossLevel = Math.Max(progress.BossLevel, 1);
                progressList[i] = progress;
                return;
            }
        }
        progressList.Add(new BIProgress { BossId = _bossId, BossLevel = 1, Available = true });
    }

    /// <summary>
    /// A newer invitation from the same player replaces the older one.
    /// </summary>
    public void AddBossInviteJoinNotify(BIInviteJoinNotify _notify)
    {
        RemoveInvitation(_notify.PlayerId);
        inviteJoinNotifyList.Add(_notify);
        if (BossInvadeInviteJoinEvent != null)
        {
            BossInvadeInviteJoinEvent();
        }
    }

    /// <summary>
    /// The invitation of that player, or an empty one (PlayerId 0).
    /// </summary>
    public BIInviteJoinNotify QueryInvitationNotify(int _playerId)
    {
        for (int i = 0; i < inviteJoinNotifyList.Count; i++)
        {
            if (inviteJoinNotifyList[i].PlayerId == _playerId)
            {
                return inviteJoinNotifyList[i];
            }
        }
        return new BIInviteJoinNotify();
    }

    /// <summary>
    /// The latest invitations, newest first, at most _count of them.
    /// </summary>
    public List<BIInviteJoinNotify> QueryLastestInviteJoinNotify(int _count)
    {
        List<BIInviteJoinNotify> result = new List<BIInviteJoinNotify>();
        for (int i = inviteJoinNotifyList.Count - 1; i >= 0 && result.Count < _count; i--)
        {
            result.Add(inviteJoinNotifyList[i]);
        }
        return result;
    }

    /// <summary>
    /// The raid was won: the reward count is the server's, the boss moves to its new level, the
    /// player's own boss is gone, and the score rewards are announced.
    /// </summary>
    public void ProcessBossFightWin(BIFightResult _result)
    {
        isWaitingFight = false;
        bossRewardTimes = _result.BossRewardTimes;
        for (int i = 0; i < progressList.Count; i++)
        {
            if (progressList[i].BossId == _result.BossId)
            {
                BIProgress progress = progressList[i];
                progress.BossLevel = _result.BossNewLevel;
                progressList[i] = progress;
            }
        }
        ResetTeam();
        if (ownBIData.BossId == _result.BossId)
        {
            ownBIData.Reset();
            if (BossInvadeEndEvent != null)
            {
                BossInvadeEndEvent();
            }
        }
        if (GetScoreRewardsEvent != null)
        {
            List<OtherItem2> items = _result.Rewards != null ? _result.Rewards._item_set : new List<OtherItem2>();
            GetScoreRewardsEvent(true, items, _result.BossId);
        }
    }

    /// <summary>
    /// The raid was lost: the boss stays; the team is left.
    /// </summary>
    public void ProcessBossFightFail()
    {
        isWaitingFight = false;
        ResetTeam();
    }

    private void ResetTeam()
    {
        teamLeader.Reset();
        teammate01.Reset();
        teammate02.Reset();
        assistorIndex = 0;
        isLeader = false;
        isInRoom = false;
        isWaitingFight = false;
    }

    private void RemoveInvitation(int _playerId)
    {
        inviteJoinNotifyList.RemoveAll(x => x.PlayerId == _playerId);
    }

    private BITeammate GetSlot(int _index)
    {
        return _index == 0 ? teamLeader : _index == 1 ? teammate01 : teammate02;
    }

    private void SetSlot(int _index, BITeammate _mate)
    {
        if (_index == 0)
        {
            teamLeader = _mate;
        }
        else if (_index == 1)
        {
            teammate01 = _mate;
        }
        else if (_index == 2)
        {
            teammate02 = _mate;
        }
    }

    /// <summary>
    /// The slot of that player, or -1.
    /// </summary>
    private int IndexOfPlayer(int _playerId)
    {
        for (int i = 0; i < 3; i++)
        {
            if (_playerId > 0 && GetSlot(i).PlayerId == _playerId)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// The player as a team member: name, level and guild of the character, no heroes yet.
    /// </summary>
    private BITeammate MakeSelf(bool _ready)
    {
        CharacterMgr character = Singleton<CharacterMgr>.Instance;
        BITeammate self = new BITeammate();
        self.Reset();
        self.PlayerId = character.PlayerId.Value;
        self.Name = character.TeamName.Value;
        self.GuildName = character.GuildName.Value;
        self.Level = character.TeamLevel.Value;
        self.Ready = _ready;
        self.HeroList = new List<BIHero>();
        return self;
    }

    private static bool IsOk(ProtoRecv _recv, InCodes _okCode)
    {
        return _recv != null && (_recv.InCode == InCodes.OpOk || _recv.InCode == _okCode);
    }

    private static void Call(Action<bool> _callBack, bool _ok)
    {
        if (_callBack != null)
        {
            _callBack(_ok);
        }
    }

    private static void Send(OutCodes _code, object _body, Action<ProtoSend, ProtoRecv> _handler)
    {
        ProtoSend proto = new ProtoSend(_code, MessageType.Request, LogicSession.DefToken, _body, true);
        LogicSession.Instance.Send(proto, _handler);
    }

    #endregion

    #region Requests

    /// <summary>
    /// Opens a raid team on the player's own boss, led by the player.
    /// </summary>
    public void RequestCreateTeam(Action<bool> _callBack)
    {
        Send(OutCodes.BossCreateTeam, new BossCreateTeam(), (_send, _recv) =>
        {
            bool ok = IsOk(_recv, InCodes.OpOk);
            if (ok)
            {
                ResetTeam();
                isLeader = true;
                isInRoom = true;
                assistorIndex = 0;
                teamLeader = MakeSelf(true);
            }
            Call(_callBack, ok);
        });
    }

    /// <summary>
    /// The leader breaks the team up.
    /// </summary>
    public void RequestDestroyTeam(Action<bool> _callBack)
    {
        Send(OutCodes.BossDestroyTeam, new BossDestroyTeam(), (_send, _recv) =>
        {
            bool ok = IsOk(_recv, InCodes.OpOk);
            if (ok)
            {
                ResetTeam();
            }
            Call(_callBack, ok);
        });
    }

    /// <summary>
    /// Invites a player into the team.
    /// </summary>
    public void RequestInviteJoin(int _playerId, Action<bool> _callBack)
    {
        Send(OutCodes.BossInviteJoin, new BossInviteJoin { _player_id = (uint)_playerId }, (_send, _recv) =>
        {
            Call(_callBack, IsOk(_recv, InCodes.OpOk));
        });
    }

    /// <summary>
    /// The leader sends a teammate out; the callback gets the slot the teammate had.
    /// </summary>
    public void RequestKickTeammate(int _playerId, Action<bool, int> _callBack)
    {
        Send(OutCodes.BossKickTeammate, new BossKickTeammate { _player_id = (uint)_playerId }, (_send, _recv) =>
        {
            bool ok = IsOk(_recv, InCodes.OpOk);
            int index = IndexOfPlayer(_playerId);
            if (ok && index > 0)
            {
                BITeammate empty = new BITeammate();
                empty.Reset();
                SetSlot(index, empty);
            }
            if (_callBack != null)
            {
                _callBack(ok, index);
            }
        });
    }

    /// <summary>
    /// The leader starts the fight; the fight server is announced by the battle field notify.
    /// </summary>
    public void RequestBeginFight(Action<bool> _callBack)
    {
        Send(OutCodes.BossBeginFight, new BossBeginFight(), (_send, _recv) =>
        {
            bool ok = IsOk(_recv, InCodes.OpOk);
            if (ok)
            {
                isWaitingFight = true;
            }
            Call(_callBack, ok);
        });
    }

    /// <summary>
    /// Joins the team of an invitation. With _dropOtherInvitations (a tip or a chat link) every
    /// waiting invitation is answered by joining; from the invitation list only this one goes.
    /// </summary>
    public void RequestAcceptJoin(int _playerId, string _token, bool _dropOtherInvitations, Action<bool> _callBack)
    {
        BIInviteJoinNotify invitation = QueryInvitationNotify(_playerId);
        Send(OutCodes.BossAcceptJoin, new BossAcceptJoin { _player_id = (uint)_playerId, _token = _token }, (_send, _recv) =>
        {
            bool ok = IsOk(_recv, InCodes.BossAcceptJoinOk);
            if (ok)
            {
                ResetTeam();
                isInRoom = true;
                isLeader = false;
                assistBIData = new BIData(invitation.BossId, invitation.BossLevel, 0);
                ReadAcceptJoinReply(_recv);
                if (_dropOtherInvitations)
                {
                    inviteJoinNotifyList.Clear();
                }
                else
                {
                    RemoveInvitation(_playerId);
                }
            }
            Call(_callBack, ok);
        });
    }

    /// <summary>
    /// Turns an invitation down with a reason (EBossInvadeRefuseReason); it leaves the list.
    /// </summary>
    public void RequestRefuseJoin(int _playerId, byte _reason, Action<bool> _callBack)
    {
        Send(OutCodes.BossRefuseJoin, new BossRefuseJoin { _player_id = (uint)_playerId, _reason = _reason }, (_send, _recv) =>
        {
            bool ok = IsOk(_recv, InCodes.OpOk);
            if (ok)
            {
                RemoveInvitation(_playerId);
                if (BossInvadeRefuseJoinEvent != null)
                {
                    BossInvadeRefuseJoinEvent();
                }
            }
            Call(_callBack, ok);
        });
    }

    /// <summary>
    /// A teammate leaves the team.
    /// </summary>
    public void RequestLeaveTeam(Action<bool> _callBack)
    {
        Send(OutCodes.BossLeaveTeam, new BossLeaveTeam(), (_send, _recv) =>
        {
            bool ok = IsOk(_recv, InCodes.OpOk);
            if (ok)
            {
                ResetTeam();
                assistBIData.Reset();
            }
            Call(_callBack, ok);
        });
    }

    public void RequestSetReady(Action<bool> _callBack)
    {
        RequestReady(true, _callBack);
    }

    public void RequestCancelReady(Action<bool> _callBack)
    {
        RequestReady(false, _callBack);
    }

    private void RequestReady(bool _ready, Action<bool> _callBack)
    {
        OutCodes code = _ready ? OutCodes.BossSetReady : OutCodes.BossCancelReady;
        object body = _ready ? (object)new BossSetReady() : new BossCancelReady();
        Send(code, body, (_send, _recv) =>
        {
            bool ok = IsOk(_recv, InCodes.OpOk);
            if (ok)
            {
                BITeammate self = GetSlot(assistorIndex);
                self.Ready = _ready;
                SetSlot(assistorIndex, self);
            }
            Call(_callBack, ok);
        });
    }

    /// <summary>
    /// Sets the heroes the player brings (combo index 0 for the raid team, 1 to keep it as the
    /// player's saved raid team); the callback gets the team's power.
    /// </summary>
    public void RequestSetForm(List<int> _heroIds, int _comboIndex, Action<bool, int> _callBack)
    {
        BossSetForm body = new BossSetForm { _combo_idx = (byte)_comboIndex };
        for (int i = 0; i < _heroIds.Count; i++)
        {
            if (_heroIds[i] > 0)
            {
                body._hero_id_set.Add((ushort)_heroIds[i]);
            }
        }
        Send(OutCodes.BossSetForm, body, (_send, _recv) =>
        {
            bool ok = IsOk(_recv, InCodes.BossSetFormOk);
            int power = 0;
            if (ok)
            {
                BITeammate self = GetSlot(assistorIndex);
                self.HeroList = new List<BIHero>();
                for (int i = 0; i < body._hero_id_set.Count; i++)
                {
                    HeroModule.BoHeroInfoStruct hero = HeroModule.BizHero.GetBoHeroStructInList(body._hero_id_set[i]);
                    self.HeroList.Add(new BIHero { heroId = hero.id, level = hero.level, starLevel = hero.starLevel, rankLevel = hero.rankLevel });
                    power += hero.fightPower;
                }
                ReadSetFormReply(_recv, ref power);
                self.Power = power;
                SetSlot(assistorIndex, self);
            }
            if (_callBack != null)
            {
                _callBack(ok, power);
            }
        });
    }

    /// <summary>
    /// The players the leader may invite.
    /// </summary>
    public void RequestQueryInviteeList(Action<bool, List<BIInviteeData>> _callBack)
    {
        Send(OutCodes.BossQueryInviteeList2, new BossQueryInviteeList2(), (_send, _recv) =>
        {
            bool ok = IsOk(_recv, InCodes.BossQueryInviteeList2Ok);
            List<BIInviteeData> invitees = new List<BIInviteeData>();
            if (ok)
            {
                ReadInviteeListReply(_recv, invitees);
            }
            if (_callBack != null)
            {
                _callBack(ok, invitees);
            }
        });
    }

    /// <summary>
    /// The bosses the player has met and their levels, with the lucky heroes and the counters.
    /// </summary>
    public void RequestQueryBossProgress(Action<bool, List<BIProgress>> _callBack = null)
    {
        Send(OutCodes.BossQueryBossProgress, new BossQueryBossProgress(), (_send, _recv) =>
        {
            bool ok = IsOk(_recv, InCodes.BossQueryBossProgressOk);
            if (ok)
            {
                ReadBossProgressReply(_recv);
            }
            if (_callBack != null)
            {
                _callBack(ok, new List<BIProgress>(progressList));
            }
        });
    }

    /// <summary>
    /// Gives up the player's own invading boss.
    /// </summary>
    public void RequestLeaveBossFight(Action<bool> _callBack)
    {
        Send(OutCodes.BossDestroyAdvancingBoss, new BossDestroyAdvancingBoss(), (_send, _recv) =>
        {
            bool ok = IsOk(_recv, InCodes.OpOk);
            if (ok)
            {
                ownBIData.Reset();
                if (BossInvadeEndEvent != null)
                {
                    BossInvadeEndEvent();
                }
            }
            Call(_callBack, ok);
        });
    }

    /// <summary>
    /// Buys one more rewarded attempt for today.
    /// </summary>
    public void RequestBuyRewardTimes(Action<bool> _callBack)
    {
        Send(OutCodes.BossBuyRewardTimes, new BossBuyRewardTimes(), (_send, _recv) =>
        {
            bool ok = IsOk(_recv, InCodes.BossBuyRewardTimesOk);
            if (ok)
            {
                bossBuyTimes++;
            }
            Call(_callBack, ok);
        });
    }

    /// <summary>
    /// Lowers a boss one level, once of the week's downgrades.
    /// </summary>
    public void RequestBossDownGrade(int _bossId, Action<bool> _callBack)
    {
        Send(OutCodes.BossDowngrade, new BossDowngrade { _boss_id = (ushort)_bossId }, (_send, _recv) =>
        {
            bool ok = IsOk(_recv, InCodes.BossDowngradeOk);
            if (ok)
            {
                bossDowngradeTimes++;
                for (int i = 0; i < progressList.Count; i++)
                {
                    if (progressList[i].BossId == _bossId && progressList[i].BossLevel > 1)
                    {
                        BIProgress progress = progressList[i];
                        progress.BossLevel--;
                        progressList[i] = progress;
                    }
                }
            }
            Call(_callBack, ok);
        });
    }

    #endregion

    #region Notifies

    private void OnDestroyTeamNotify(ProtoRecv _recv)
    {
        ResetTeam();
        assistBIData.Reset();
        if (DestroyTeamEvent != null)
        {
            DestroyTeamEvent();
        }
    }

    // The kicked slot is announced before it empties, so a listener still finds the player's
    // own slot and the teammate's name.
    private void OnKickTeammateNotify(ProtoRecv _recv)
    {
        int index = -1;
        ReadTeammateIndex(_recv, ref index);
        if (KickTeammateEvent != null)
        {
            KickTeammateEvent(index);
        }
        if (index == assistorIndex && !isLeader)
        {
            ResetTeam();
            assistBIData.Reset();
        }
        else if (index > 0)
        {
            BITeammate empty = new BITeammate();
            empty.Reset();
            SetSlot(index, empty);
        }
    }

    private void OnBeginFightNotify(ProtoRecv _recv)
    {
        isWaitingFight = true;
        if (BeginFightEvent != null)
        {
            BeginFightEvent();
        }
    }

    private void OnCancelFightNotify(ProtoRecv _recv)
    {
        isWaitingFight = false;
        if (CancelFightEvent != null)
        {
            CancelFightEvent();
        }
    }

    private void OnAddTeammateNotify(ProtoRecv _recv)
    {
        int index = -1;
        BITeammate mate = new BITeammate();
        mate.Reset();
        ReadTeammate(_recv, ref index, ref mate);
        if (index < 0)
        {
            return;
        }
        SetSlot(index, mate);
        if (JoinTeamEvent != null)
        {
            JoinTeamEvent(index);
        }
    }

    private void OnLeaveTeamNotify(ProtoRecv _recv)
    {
        int index = -1;
        ReadTeammateIndex(_recv, ref index);
        if (index < 0)
        {
            return;
        }
        BITeammate empty = new BITeammate();
        empty.Reset();
        SetSlot(index, empty);
        if (LeaveTeamEvent != null)
        {
            LeaveTeamEvent(index);
        }
    }

    private void OnSetReadyNotify(ProtoRecv _recv)
    {
        OnReadyNotify(_recv, true);
    }

    private void OnCancelReadyNotify(ProtoRecv _recv)
    {
        OnReadyNotify(_recv, false);
    }

    private void OnReadyNotify(ProtoRecv _recv, bool _ready)
    {
        int index = -1;
        ReadTeammateIndex(_recv, ref index);
        if (index < 0)
        {
            return;
        }
        BITeammate mate = GetSlot(index);
        mate.Ready = _ready;
        SetSlot(index, mate);
        if (ChangeReadyEvent != null)
        {
            ChangeReadyEvent(index);
        }
    }

    private void OnChangeFormNotify(ProtoRecv _recv)
    {
        int index = -1;
        BITeammate mate = new BITeammate();
        mate.Reset();
        ReadTeammate(_recv, ref index, ref mate);
        if (index < 0)
        {
            return;
        }
        BITeammate slot = GetSlot(index);
        slot.HeroList = mate.HeroList;
        slot.Power = mate.Power;
        SetSlot(index, slot);
        if (ChangeHeroesEvent != null)
        {
            ChangeHeroesEvent(index);
        }
    }

    #endregion

    #region Reply bodies

    // The bodies of the replies and notifies below are read in BossInvadeModel.Replies.cs, once
    // their message classes (NetClient, named after the InCodes) exist; until then the replies
    // count by their codes alone and carry no data.
    partial void ReadAcceptJoinReply(ProtoRecv _recv);

    partial void ReadSetFormReply(ProtoRecv _recv, ref int _power);

    partial void ReadInviteeListReply(ProtoRecv _recv, List<BIInviteeData> _invitees);

    partial void ReadBossProgressReply(ProtoRecv _recv);

    partial void ReadTeammateIndex(ProtoRecv _recv, ref int _index);

    partial void ReadTeammate(ProtoRecv _recv, ref int _index, ref BITeammate _mate);

    #endregion
}
