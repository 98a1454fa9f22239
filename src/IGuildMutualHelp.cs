/// <summary>
/// Requests shard help for one hero id, reporting through a bool callback.
/// </summary>
public interface IGuildMutualHelp
{
    void GuildRequestHeroShardHelp(int _heroID, System.Action<bool> _callBack);
}
