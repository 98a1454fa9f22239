/*
 * Requests guild info by callback, and reads base data, member ids, a member by id, and counts by
 * GuildJob.
 */
using System.Collections.Generic;

public interface IGuildData 
{
    void RequestQueryGuildInfo(System.Action<bool> _callBack);
    GuildBaseData GetGuildBaseData();
    List<int> GetAllGuildMember();
    GuildMember GetGuildMemberData(int _playerId);
    int GetGuildMemberCount();
    int GetGuildMemberCountByJob(GuildJob _job);
}
