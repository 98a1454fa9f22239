/// <summary>
/// Explicit ids 1 to 6; OpenOppositeRank takes one of these.
/// </summary>
public enum GeneralRankType
{
    PowerRank = 1,//全军战力排行： 
    Customspass = 2,//无尽副本排行
    Asypvprank = 3,//巅峰竞技排行
    Climbingtower = 4,//爬塔排行
    Peakednessrank = 5,//巅峰竞技排行
    BossRank=6,
}
