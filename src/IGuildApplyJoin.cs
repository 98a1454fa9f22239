/// <summary>
/// Requests one page of recommended guilds, by page index, with a bool callback.
/// </summary>
public interface IGuildApplyJoin
{
    void GuildQueryRecommendList(int _pageIndex, System.Action<bool> _callBack);
}
