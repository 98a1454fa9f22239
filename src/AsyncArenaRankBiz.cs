/*
 * Holds data for the ranking view: the rank entries, the player's own rank, and the entry count
 * taken once at construction.
 */
using System.Collections.Generic;

public class AsyncArenaRankBiz : CatBizBase
{
    public List<RankInfo> rankInfoList;
    public int myRank;
    public int RanklistCount;
    public AsyncArenaRankBiz(IAsyncArenaData iAsyncArenaData, List<RankInfo> _rankInfoList, int _rank)
    {
        rankInfoList = _rankInfoList;
        myRank = _rank;
        RanklistCount = rankInfoList.Count;
    }
}
