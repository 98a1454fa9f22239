/*
 * Guild management contract. There are five EventHandler events, one for each setter of name,
 * icon, notice, declaration and join requirement, and each setter takes an Action<bool> callback.
 * The log and join-request lists each pair a Request method with a Query getter; join requests are
 * accepted or refused by player instance id, or refused in a batch.
 */
using System;
using System.Collections.Generic;

public interface IGuildOperation 
{
    event EventHandler GuildNameChanged;
    event EventHandler GuildIconChanged;
    event EventHandler GuildNoticeChanged;
    event EventHandler GuildDeclarationChanged;
    event EventHandler GuildRequirementChanged;
    void GuildLogNotify(string _playname, int _logtype, int _logts);

    void RequestManageInfo(Action<bool> _callback);
    void SetGuildName(string _name, Action<bool> _callback);
    void SetGuildIcon(int _iconId, Action<bool> _callback);
    void SetGuildNotice(string _anno, Action<bool> _callback);
    void SetGuildDeclaration(string _declaration, Action<bool> _callback);
    void SetJoinRequirement(int _level, int _power, Action<bool> _callback);

    void RequestGuildLog(Action<bool> _callback);
    List<ClientGuildLog> QueryGuildLogList();

    void RequestJoinRequest(Action<bool> _callback);
    List<JoinRequestInfo> QueryJoinRequestList();
    void AcceptJoin(int _playerInstId, Action<bool> _callback);
    void RefuseJoin(int _playerInstId, Action<bool> _callback);
    void BatchRefuseJoin(Action<bool> _callback);
}
