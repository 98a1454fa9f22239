/*
 * Builds a fake guild roster for testing. It makes the requested number of random members plus the
 * current player as president, with zero contribution and LastOnLineTime 0, all keyed by player
 * id. Kick, appoint and hand-over calls then edit that same dictionary. Each call to
 * AllocGuileMemberList clears the earlier roster.
 */
using UnityEngine;
using System.Collections.Generic;
using NetClient;

public class GuildTest : Singleton<GuildTest>
{
    /// 测试数据,创建指定数量的成员.
    Dictionary<int, GuildMember> memberDict = new Dictionary<int, GuildMember>();
    public List<GuildMember> AllocGuileMemberList(int _count)
    {
        memberDict.Clear();
        GuildMember member;
        for (int idx = 0; idx < _count; idx++)
        {
            member = new GuildMember();
            // Random ids from 10000 to 19999 can repeat. A repeat overwrites the earlier entry, so
            // fewer than _count random members may remain.
            member.PlayerId = Random.Range(10000, 20000);
            member.PlayerName = string.Format("Test-{0}", UnityEngine.Random.Range(10000, 20000));
            member.Level = Random.Range(1, 99);
            member.Power = Random.Range(1, 9999);
            // Integer Random.Range excludes its maximum, so jobs are only the GuildJob values 2
            // and 3.
            member.Job = (GuildJob)Random.Range(2, 4);
            member.ContributionDay = Random.Range(1, 999);
            member.ContributionWeek = Random.Range(1, 9999);
            member.LastOnLineTime = Random.Range(0, 99999);
            
            memberDict[member.PlayerId] = member;
        }
        member = new GuildMember();
        member.PlayerId = CharacterMgr.Instance.PlayerId.Value;
        member.PlayerName = CharacterMgr.Instance.TeamName.Value;
        member.Level = CharacterMgr.Instance.TeamLevel.Value;
        member.Power = CharacterMgr.Instance.CombatPower.Value;
        member.Job = GuildJob.President;
        member.ContributionDay = 0;
        member.ContributionWeek = 0;
        member.LastOnLineTime =0;
 
        // The current player is written last and overwrites any random member that drew the same
        // id.
        memberDict[member.PlayerId] = member;

        // Returns a new list of the dictionary's values, so changes to the list do not touch the
        // roster.
        return new List<GuildMember>(memberDict.Values);
    }

    //踢人.
    public bool KickGuildmember(int _playerId)
    {
        if (memberDict.ContainsKey(_playerId))
        {
            memberDict.Remove(_playerId);

            return true;
        }

        return false;
    }

    //任命.
    public bool AppointJob(int _playerId, GuildJob _job)
    {
        if (memberDict.ContainsKey(_playerId))
        {
            GuildMember member = memberDict[_playerId];
            member.Job = _job;
            memberDict[_playerId] = member;

            return true;
        }

        return false;
    }

    //会长.
    public bool DemisePresident(int _playerId)
    {
        // The target becomes president and the current player becomes Normal. The indexer throws
        // if the current player's entry is missing.
        if (memberDict.ContainsKey(_playerId))
        {
            GuildMember member = memberDict[_playerId];
            member.Job = GuildJob.President;
            memberDict[_playerId] =  member;

            member = memberDict[CharacterMgr.Instance.PlayerId.Value];
            member.Job = GuildJob.Normal;
            memberDict[CharacterMgr.Instance.PlayerId.Value] = member;

            return true;
        }
        return false;
    }

}
