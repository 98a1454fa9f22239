/*
 * Holds the player's asynchronous arena state for its views: vigour, rank and grade (current and
 * previous), the extra promotion diamonds, the award pool, the opponent list, the defender team
 * and two refresh timers. The constructor stores the arena and currency data sources and calls
 * InitInfo, which copies a snapshot out of them. RequestOpponentInfo is static and only asks the
 * arena data for a new opponent list. The new values reach this object when RefreshOpponentInfo
 * runs InitInfo again and then raises RefreshOpponent so listeners can redraw. The time and cost
 * methods forward to the arena data source that InitInfo stored.
 */
using UnityEngine;
using UniRx;
using System;
using System.Collections.Generic;

public class AsyncArenaPvpBiz : CatBizBase
{
    /// <summary>
    /// Parameterless handler signature used by the RefreshOpponent event.
    /// </summary>
    public delegate void AsyncArenaPvp();

    /// <summary>
    /// Raised at the end of RefreshOpponentInfo, after every field has been reloaded.
    /// </summary>
    public event AsyncArenaPvp RefreshOpponent;

    #region 数据
    //货币信息
    public ReactiveProperty<int> mGoldCount = new ReactiveProperty<int>();
    public ReactiveProperty<int> mDiamondCount = new ReactiveProperty<int>();
    public ReactiveProperty<int> mVigorCount = new ReactiveProperty<int>();
    public int mMyRank;
    public int mMyStage; //段位
    public int oldMyRank; //排名变化 旧排名
    public int oldMyStage; //段位变化 旧段位
    public int extraDiamond; //额外晋升奖励钻石
    //声望
    public ReactiveProperty<int> mReputation = new ReactiveProperty<int>();
    //奖励池
    public List<AsyncArenaSwipeBonusData> CurAward = new List<AsyncArenaSwipeBonusData>();
    //竞技池
    public List<OpponentInfo> OpponentInfoList = new List<OpponentInfo>();
    //我的队伍信息
    public BattleTeamBiz DefenderbattleTeamBiz;
    //战力
    public ReactiveProperty<int> mMyTeamCombatPower = new ReactiveProperty<int>();
    //刷新时间
    public double Refreshtime;
    public double Buttontime;

    private IAsyncArenaData iAsyncArenaData;
    private ICurrencyData iCurrencyData;
    private IAsyncArenaData PvpiAsyncArenaData;

    #endregion

    /// <summary>
    /// The combat power argument is accepted but never stored; only the arena and currency sources
    /// are kept for later reloads.
    /// </summary>
    public AsyncArenaPvpBiz(IAsyncArenaData _iAsyncArenaData, ICurrencyData _iCurrencyData, ICharacterCombatPower _iCombatPower)
    {
        iAsyncArenaData = _iAsyncArenaData;
        iCurrencyData = _iCurrencyData;
        InitInfo(_iAsyncArenaData,_iCurrencyData);
    }

    public static void RequestOpponentInfo()
    {
        // Static, so it looks the arena data up through PersistentMgr instead of using an instance
        // field.
        IAsyncArenaData iAsyncArenaData = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncArenaData>();
        iAsyncArenaData.RequestOpponentList();
    }

    public void RefreshOpponentInfo()
    {
        // Reloads from the same two sources the constructor saved, so the fields and lists reflect
        // whatever the data now holds.
        InitInfo(iAsyncArenaData, iCurrencyData);
        // With no subscribers the event is null, and invoking it would throw a
        // NullReferenceException.
        if (RefreshOpponent != null)
        {
            RefreshOpponent();
        }
    }

    public double GetRefreshtime()
    {
        // Passes the current local time; InitInfo caches the result in Refreshtime, so later calls
        // can differ from that cached value.
        return PvpiAsyncArenaData.GetRefreshtime(DateTime.Now);
    }

    public void SetRefreshtime()
    {
        PvpiAsyncArenaData.SetRefreshtime(DateTime.Now);
    }

    public int GetCost(int _time)
    {
        return PvpiAsyncArenaData.GetRefreshCost(_time);
    }

    #region 请求数据方法
    /// <summary>
    /// 初始化数据
    /// </summary>
    void InitInfo(IAsyncArenaData _PvpiAsyncArenaData, ICurrencyData _PvpiCurrencyData)
    {
        // Must be assigned first, because GetRefreshtime near the end of this method reads this
        // field.
        PvpiAsyncArenaData = _PvpiAsyncArenaData;
        //货币
        mVigorCount.Value = _PvpiCurrencyData.GetCurrency(ItemType.Vigour);
        mMyRank = _PvpiAsyncArenaData.GetMyRank();
        oldMyRank = _PvpiAsyncArenaData.GetOldRank();
        oldMyStage = _PvpiAsyncArenaData.GetOldGrade();
        extraDiamond = _PvpiAsyncArenaData.GetExtraDiamond();
        mMyStage = _PvpiAsyncArenaData.GetGrade();
        CurAward = _PvpiAsyncArenaData.GetCurAward();
        OpponentInfoList = _PvpiAsyncArenaData.GetOpponentList();
        // The defender team is taken from BattleTeamMgr under the AsyncBattle/Defender team id.
        DefenderbattleTeamBiz = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(EDungeonType.AsyncBattle, EDungeonTeamType.Defender));
        //如果没有配置防守队伍
        BattleTeamBiz XBattleTeamBiz = Singleton<BattleTeamMgr>.Instance.GetBattleTeamBiz(DungeonTeamIds.Get(EDungeonType.LevelChallenge, EDungeonTeamType.Attacker));
        // An empty defender team is filled with the heroes of the LevelChallenge attacker team.
        // SetDungeonTeam is then called for the AsyncBattle defender slot with a null argument.
        if (DefenderbattleTeamBiz.HeroList.Count == 0)
        {
            DefenderbattleTeamBiz.HeroList.AddRange(XBattleTeamBiz.HeroList);
            Singleton<BattleTeamMgr>.Instance.SetDungeonTeam(EDungeonType.AsyncBattle, EDungeonTeamType.Defender, null);
        }
        // Both timers take their value from the current time at reload and are not updated
        // afterwards.
        Refreshtime = GetRefreshtime();
        Buttontime = _PvpiAsyncArenaData.GetButtonTime(DateTime.Now);
    }
    #endregion
}
