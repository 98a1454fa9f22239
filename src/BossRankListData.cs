/*
 * Copies the player's own rank and damage, cast to int, plus the ranking entries from a rank-list
 * reply.
 */
using UnityEngine;
using System.Collections.Generic;
using NetClient;


/// <summary>
/// 排行榜数据
/// </summary>
public struct BossRankListData
{
    public int myRank;
    public int myHurt;
    public List<NetClient.BossRankInfo> rankInfo;
    public BossRankListData(NetClient.BossQueryRankListOk _rankList)
    {
        myRank = _rankList._my_rank;
        myHurt = (int)_rankList._my_hurt;
        // A new list, so later changes to the reply's list don't reach it.
        rankInfo = new List<NetClient.BossRankInfo>(_rankList._rank_infos);
    }
}
