/*
 * Backs a ranking window by holding the current leaderboard list plus the player's rank and score
 * for one board type. The constructor picks the first list from the interface by board type and
 * falls back to the power board. Each Get…rank method sends a query. Its callback runs only on
 * success: it swaps in the new list, reloads rank and score, then raises QuerySucceed so listeners
 * redraw. A failed query changes nothing and raises nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class GeneralRankBiz : CatBizBase {

    public delegate void QueryInfoList();
    /// <summary>
    /// Backing delegate for QuerySucceed. Add and remove both lock on this instance, so
    /// subscriptions made from several threads don't lose handlers.
    /// </summary>
    private event QueryInfoList awe;
    public event QueryInfoList QuerySucceed
    {
        add
        {
            lock (this)
            { awe += value; }
        }
        remove
        {
            lock (this)
            { awe -= value; }
        }
    }
    private void QuerySucceedRefresh()
    {
        // Calls the handlers on the calling thread without taking the lock. With no subscribers,
        // nothing happens.
        if (awe != null)
        {
            awe();
        }
    }

    private IGeneralRank iGeneralRank;
    private IAsyncArenaData iAsyncArenaData;

    public List<GeneralRankInfo> curInfoList = new List<GeneralRankInfo>();//全局榜
    public int myRank;           //当前排名
    public int myScore;          //当前积分
    public GeneralRankType ranktype; //当前榜类型
    /// <summary>
    /// _rank and _score only set the starting values; each later successful query overwrites them
    /// from the interface.
    /// </summary>
    public GeneralRankBiz
    (IGeneralRank _iGeneralRank,IAsyncArenaData _iAsyncArenaData,int _rank,int _score,GeneralRankType _ranktype)
    {
        iGeneralRank = _iGeneralRank;
        iAsyncArenaData = _iAsyncArenaData;
        myRank = _rank;
        myScore = _score;
        ranktype = _ranktype;
        if (_ranktype == GeneralRankType.Asypvprank)
        {
            curInfoList = _iGeneralRank.GetAsypvpInfoList();
        }
        else if (_ranktype == GeneralRankType.Peakednessrank)
        {
            curInfoList = _iGeneralRank.GetPeakedness();
        }
        else if (_ranktype == GeneralRankType.BossRank)
        {
            curInfoList = _iGeneralRank.GetBossRank();
        }
        else
        {
            curInfoList = _iGeneralRank.GetPowerrank();
        }
    }

    public int GetGrade()
    {
        return iGeneralRank.GetmyGrade();
    }

    /// <summary>
    /// Reads rank and score from the interface, so both reflect what the last completed query
    /// stored there.
    /// </summary>
    void GetRankorScore()
    {
        myRank = iGeneralRank.GetmyRank();
        myScore = iGeneralRank.GetmyScore();
    }


    public void GetCustomPass()
    {
        iGeneralRank.QueryCustomPass(QueryCustomPassCallBack);
    }
    void QueryCustomPassCallBack(bool _isOk)
    {
        if (_isOk)
        {
            curInfoList = iGeneralRank.GetCustomPass();

            GetRankorScore();

            QuerySucceedRefresh();
        }
    }
    void QueryClimbingtowerCallBack(bool _isOk)
    {
        if (_isOk)
        {
            curInfoList = iGeneralRank.GetClimbingtower();

            GetRankorScore();

            QuerySucceedRefresh();
        }
    }
    public void GetClimbingtower()
    {
        iGeneralRank.QueryClimbingtower(QueryClimbingtowerCallBack);
    }


    /// <summary>
    /// If the ranking window is closed, this builds a new biz for the power board and opens the
    /// window with it instead of updating this object. This object's rank and score are refreshed
    /// first and passed to the new biz.
    /// </summary>
    void QueryPowerrankCallBack(bool _isOk)
    {
        if (_isOk)
        {
            if (!Singleton<UIWindowController>.Instance.IsWindowOpened("GeneralRankWin"))
            {
                IGeneralRank _iGeneralRank = Singleton<PersistentMgr>.Instance.GetInterface<IGeneralRank>();
                IAsyncArenaData _iAsyncArenaData = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncArenaData>();
                GetRankorScore();

                GeneralRankBiz _generalRankbiz = new GeneralRankBiz(_iGeneralRank, _iAsyncArenaData, myRank, myScore, GeneralRankType.PowerRank);

                Singleton<UIWindowController>.Instance.OpenWindow(GeneralRankWin.WinName, _generalRankbiz);
            }
            else
            {
                // The window is already open, so this updates in place like the other callbacks.
                curInfoList = iGeneralRank.GetPowerrank();

                GetRankorScore();

                QuerySucceedRefresh();
            }
        }
    }
    public void GetPowerrank()
    {
        iGeneralRank.QueryPowerrank(QueryPowerrankCallBack);
    }

    void QueryPeakednessrankCallBack(bool _isOk)
    {
        if (_isOk)
        {
            curInfoList = iGeneralRank.GetPeakedness();

            GetRankorScore();

            QuerySucceedRefresh();
        }
    }
    public void GetPeakednessrank()
    {
        iGeneralRank.QueryPeakedness(QueryPeakednessrankCallBack);
    }

    void QueryBossRankCallBack(bool _isOK)
    {
        if (_isOK)
        {
            curInfoList = iGeneralRank.GetBossRank();

            GetRankorScore();

            QuerySucceedRefresh();
        }
    }
    public void GetBossrank()
    {
        iGeneralRank.QueryBossRank(QueryBossRankCallBack);
    }

    void QueryAsypvprankCallBack(bool _isOk)
    {
        if (_isOk)
        {
            curInfoList = iGeneralRank.GetAsypvpInfoList();

            GetRankorScore();

            QuerySucceedRefresh();
        }
    }
    public void GetAsypvprank()
    {
        iGeneralRank.QueryAsypvpInfoList(QueryAsypvprankCallBack);
    }
}
