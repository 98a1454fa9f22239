/*
 * Ranking contract that pairs a Get returning List<GeneralRankInfo> with a Query taking an
 * Action<bool> callback for six boards: Climbingtower, Powerrank, CustomPass, Peakedness, BossRank
 * and AsypvpInfoList. The player's own rank, score and grade have separate getters, and
 * OpenOppositeRank takes a GeneralRankType.
 */
using System.Collections.Generic;

public interface IGeneralRank
{
    List<GeneralRankInfo> GetClimbingtower();    //爬塔排行
    List<GeneralRankInfo> GetPowerrank();        //全军战力排行
    List<GeneralRankInfo> GetCustomPass();       //自由副本排行
    List<GeneralRankInfo> GetPeakedness();        //巅峰对决排行
    List<GeneralRankInfo> GetBossRank();
    List<GeneralRankInfo> GetAsypvpInfoList();

    void QueryClimbingtower(System.Action<bool> _callBack);     //请求爬塔排行
    void QueryPowerrank(System.Action<bool> _callBack);         //请求全军战力排行
    void QueryCustomPass(System.Action<bool> _callBack);        //请求自由副本排行
    void QueryPeakedness(System.Action<bool> _callBack);         //请求巅峰对决排行
    void QueryBossRank(System.Action<bool> _callBack);
    void QueryAsypvpInfoList(System.Action<bool> _callBack);

    int GetmyRank();     //自己的排名
    int GetmyScore();    //自己的分数
    int GetmyGrade();    //自己的段位
    void OpenOppositeRank(GeneralRankType _type);//打开对手信息界面
}
