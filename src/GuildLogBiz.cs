/*
 * Thin adapter that fetches the guild's log entries through the IGuildOperation interface, which
 * it resolves once from PersistentMgr at construction.
 */
using System.Collections.Generic;

public class GuildLogBiz : CatBizBase
{
    private IGuildOperation guildOperation;

    public GuildLogBiz()
    {
        guildOperation = Singleton<PersistentMgr>.Instance.GetInterface<IGuildOperation>();
    }

    public List<ClientGuildLog> QueryGuildLogList()
    {
        return guildOperation.QueryGuildLogList();
    }
}
