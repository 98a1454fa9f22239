/*
 * Unpacks the boss raid's server messages either into this partial class's state or into the ref
 * and list arguments the caller passes. Each method creates the message type for one reply,
 * unpacks the receive into it and copies the needed fields out. The two notify readers switch on
 * the receive's InCode to choose the type, and leave their ref arguments untouched for any other
 * code.
 */
using System.Collections.Generic;
using NetClient;

/// <summary>
/// The data of the boss raid's replies and notifies. Their message classes are named after the
/// InCodes (branch msgs); the fields read here are the ones the raid needs.
/// </summary>
public partial class BossInvadeModel
{
    // The team the player joined: the boss, the player's slot and the members by slot.
    partial void ReadAcceptJoinReply(ProtoRecv _recv)
    {
        BossAcceptJoinOk reply = new BossAcceptJoinOk();
        _recv.UnPack(reply);
        assistBIData = new BIData(reply._boss_id, reply._boss_level, reply._seconds_left);
        assistorIndex = reply._index;
        // At most three slots are filled. Extra teammates are ignored, and with fewer, for example
        // two, only slots 0 and 1 are set while slot 2 keeps whatever it held before.
        for (int i = 0; i < reply._teammates.Count && i < 3; i++)
        {
            // Each teammate goes into the slot matching its position in the reply, not into the
            // slot number it may carry.
            SetSlot(i, new BITeammate(reply._teammates[i]));
        }
    }

    partial void ReadSetFormReply(ProtoRecv _recv, ref int _power)
    {
        BossSetFormOk reply = new BossSetFormOk();
        _recv.UnPack(reply);
        _power = (int)reply._power;
    }

    partial void ReadInviteeListReply(ProtoRecv _recv, List<BIInviteeData> _invitees)
    {
        BossQueryInviteeList2Ok reply = new BossQueryInviteeList2Ok();
        _recv.UnPack(reply);
        // Entries are appended to the caller's list without clearing it first, so the caller must
        // pass an empty list or the old invitees stay in front.
        for (int i = 0; i < reply._invitees.Count; i++)
        {
            _invitees.Add(new BIInviteeData(reply._invitees[i]));
        }
    }

    partial void ReadBossProgressReply(ProtoRecv _recv)
    {
        BossQueryBossProgressOk reply = new BossQueryBossProgressOk();
        _recv.UnPack(reply);
        // Both lists are cleared before refilling, so each progress reply replaces the previous
        // progress and lucky heroes completely.
        progressList.Clear();
        for (int i = 0; i < reply._progress_set.Count; i++)
        {
            progressList.Add(new BIProgress(reply._progress_set[i]));
        }
        luckyHeroList.Clear();
        for (int i = 0; i < reply._lucky_heroes.Count; i++)
        {
            luckyHeroList.Add(new BILuckyHero(reply._lucky_heroes[i]));
        }
        // The buy, reward and downgrade counts and the rank award flag are copied exactly as
        // received, with no check or conversion.
        bossBuyTimes = reply._buy_times;
        bossRewardTimes = reply._reward_times;
        bossDowngradeTimes = reply._downgrade_times;
        bossRankAwardFlag = reply._rank_award_flag;
    }

    partial void ReadTeammateIndex(ProtoRecv _recv, ref int _index)
    {
        // Kick, leave, ready and cancel-ready notifies all carry just a slot index; for any other
        // code _index keeps the value the caller passed in.
        switch (_recv.InCode)
        {
            case InCodes.BossKickTeammateNotify:
                BossKickTeammateNotify kick = new BossKickTeammateNotify();
                _recv.UnPack(kick);
                _index = kick._index;
                break;
            case InCodes.BossLeaveTeamNotify:
                BossLeaveTeamNotify leave = new BossLeaveTeamNotify();
                _recv.UnPack(leave);
                _index = leave._index;
                break;
            case InCodes.BossSetReadyNotify:
                BossSetReadyNotify ready = new BossSetReadyNotify();
                _recv.UnPack(ready);
                _index = ready._index;
                break;
            case InCodes.BossCancelReadyNotify:
                BossCancelReadyNotify cancel = new BossCancelReadyNotify();
                _recv.UnPack(cancel);
                _index = cancel._index;
                break;
        }
    }

    partial void ReadTeammate(ProtoRecv _recv, ref int _index, ref BITeammate _mate)
    {
        // Both add and form-change notifies carry a slot index together with the full teammate;
        // for any other code _index and _mate are left as passed in.
        switch (_recv.InCode)
        {
            case InCodes.BossAddTeammateNotify:
                BossAddTeammateNotify add = new BossAddTeammateNotify();
                _recv.UnPack(add);
                _index = add._index;
                _mate = new BITeammate(add._teammate);
                break;
            case InCodes.BossChangeFormNotify:
                BossChangeFormNotify change = new BossChangeFormNotify();
                _recv.UnPack(change);
                _index = change._index;
                _mate = new BITeammate(change._teammate);
                break;
        }
    }
}
