using System.Collections.Generic;

/// <summary>
/// 排行榜一行的数据：名次、名称和出战英雄。
/// </summary>
public class RankInfo
{
    public int rank;        //名次
    public string mName;    //名称
    public List<TeamViewHeroData> mHeroList = new List<TeamViewHeroData>();//出战英雄
}
