/*
 * Plain data for one leaderboard row; its hero list starts empty rather than null.
 */
using System.Collections.Generic;

/// <summary>
/// 排行榜一行：名次、队名和出战英雄
/// </summary>
public class RankInfo
{
    public int rank;
    public string mName;
    public List<TeamViewHeroData> mHeroList = new List<TeamViewHeroData>();
}
