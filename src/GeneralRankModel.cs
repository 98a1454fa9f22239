/*
 * Keeps the client's cached leaderboards for six ranking types and fetches each of them from the
 * server on request. Each Query method sends one request with its matching OnRecv handler as the
 * reply target, and parks the caller's callback in the shared queryInfoListAC field. A single
 * isInquiring flag allows only one request of any type to be outstanding. When the reply arrives,
 * the handler clears the flag and rebuilds that type's list of GeneralRankInfo rows. It then
 * overwrites the shared own-rank fields and calls back with true. The Get methods hand out the
 * same list instances the handlers refill, so callers read them after the callback fires.
 */
using System;
using System.Collections.Generic;
using NetClient;
using UnityEngine;

/// <summary>
/// 排名信息类
/// </summary>
public class GeneralRankModel : IGeneralRank, IPersistent
{
    /// <summary>
    /// Own rank from the most recent successful reply of any type. Every handler overwrites it, so
    /// it describes whichever board was loaded last.
    /// </summary>
    private int myRank;
    /// <summary>
    /// Set by every handler except the asypvp one, which leaves the previous board's value in
    /// place. Its source follows the board: the reply's _my_hurt, _my_score, _my_num_stars,
    /// _my_power or _my_layer.
    /// </summary>
    private int myScore; //巅峰得分
    /// <summary>
    /// Written only by the asypvp handler, from the reply's _group_idx.
    /// </summary>
    private int myGrade; //我的段位
    /// <summary>
    /// Gate shared by all six Query methods. It is set when a request is sent and cleared as the
    /// first step of each handler, whatever the reply code. Until that first reply arrives, any
    /// second query of any type is refused with a wait tip.
    /// </summary>
    private bool isInquiring = false;

    /// <summary>
    /// Holds the callback of the request in flight. Only the boss handler nulls it after use; the
    /// others leave it until the next accepted query replaces it. Handlers call it only with true
    /// and only on a success code, so on OpNg or any other code the caller is not called back.
    /// </summary>
    private Action<bool> queryInfoListAC;

    /// <summary>
    /// Each list is filled by exactly one handler. The layer field of its rows carries that board's
    /// own value (power, stars, tower layer, score or boss _hurt), while asypvp rows use grade
    /// instead.
    /// </summary>
    List<GeneralRankInfo> powerRankInfoList = new List<GeneralRankInfo>();

    List<GeneralRankInfo> customPassInfoList = new List<GeneralRankInfo>();

    List<GeneralRankInfo> towerInfoList = new List<GeneralRankInfo>();

    List<GeneralRankInfo> peakednessInfoList = new List<GeneralRankInfo>();

    List<GeneralRankInfo> asypvpInfoList = new List<GeneralRankInfo>();

    List<GeneralRankInfo> bossInfoList = new List<GeneralRankInfo>();//boss积分信息列表

    public void Init()
    {
    }

    /// <summary>
    /// 打开相应对手数据界面
    /// </summary>
    /// <param name="_type"></param>
    public void OpenOppositeRank(GeneralRankType _type)
    {
    }


    public int GetmyRank()
    {
        return this.myRank;
    }

    public int GetmyScore()
    {
        return this.myScore;
    }

    public  int GetmyGrade()
    {
        return this.myGrade;
    }

    #region “巅峰”排名

    /// <summary>
    /// 请求“巅峰”排名信息
    /// </summary>
    /// <param name="_callBack"></param>
    public void QueryPeakedness(Action<bool> _callBack)
    {
        // The check comes before the callback is stored, so a refused call keeps the earlier
        // caller's callback and its own is never invoked. Example: a tower query is pending and
        // this board is requested; the tip shows and nothing is sent.
        if (isInquiring)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("PleaseWait"), 200, 1f);
            return;
        }
        isInquiring = true;
        queryInfoListAC = _callBack;
        // The reply is routed to OnRecv_DuelistQueryRankList, which fills peakednessInfoList.
        ProtoSender.Send_DuelistQueryRankList(OnRecv_DuelistQueryRankList);
        
    }

    public void QueryAsypvpInfoList(Action<bool> _callBack)
    {
        if(isInquiring)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("PleaseWait"), 200, 1f);
            return;
        }
        isInquiring = true;
        queryInfoListAC = _callBack;
        // The reply arrives in OnRecv_ArenaRankList, which fills asypvpInfoList.
        ProtoSender.Send_AsyPvpRank(this.OnRecv_ArenaRankList);
    }


    public void QueryBossRank(Action<bool> _callBack)
    {
        if (isInquiring)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("PleaseWait"), 200, 1f);
            return;
        }
        isInquiring = true;
        queryInfoListAC = _callBack;
        // The reply is routed to OnRecv_BossQueryRankList, which fills bossInfoList.
        ProtoSender.Send_BossQueryRankList(OnRecv_BossQueryRankList);
    }
    public List<GeneralRankInfo> GetAsypvpInfoList()
    {
        // Returns the field itself, so a later asypvp reply clears and refills this same list
        // under the caller.
        return this.asypvpInfoList;
    }

    #endregion

    #region 爬塔
    /// <summary>
    /// 请求爬塔排名信息
    /// </summary>
    /// <param name="_callBack"></param>
    public void QueryClimbingtower(Action<bool> _callBack)
    {
        if (isInquiring)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("PleaseWait"), 200, 1f);
            return;
        }
        isInquiring = true;
        queryInfoListAC = _callBack;
        // The reply is routed to OnRecv_TowerQueryRankList, which fills towerInfoList.
        ProtoSender.Send_TowerQueryRankList(OnRecv_TowerQueryRankList);
        
    }


    /// <summary>
    /// 返回巅峰排行信息
    /// </summary>
    /// <returns></returns>
    public List<GeneralRankInfo> GetPeakedness()
    {
        return this.peakednessInfoList;
    }

    public List<GeneralRankInfo> GetBossRank()
    {
       return this.bossInfoList;
    }


    /// <summary>
    /// 返回爬塔排行信息
    /// </summary>
    /// <returns></returns>
    public List<GeneralRankInfo> GetClimbingtower()
    {
        return this.towerInfoList;
    }


    #endregion

    #region 战斗力排名
    /// <summary>
    /// 请求战斗力排名信息
    /// </summary>
    /// <param name="_callBack"></param>
    public void QueryPowerrank(Action<bool> _callBack)
    {
        if (isInquiring)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("PleaseWait"), 200, 1f);
            return;
        }
        isInquiring = true;
        this.queryInfoListAC = _callBack;
        ProtoSender.Send_PowerQueryRankList(OnRecv_PowerQueryRankList);

    }


    /// <summary>
    /// 返回战斗力排行信息
    /// </summary>
    /// <returns></returns>
    public List<GeneralRankInfo> GetPowerrank()
    {
        return this.powerRankInfoList;
    }
    #endregion

    #region 闯关排名
    /// <summary>
    /// 返回闯关排行信息
    /// </summary>
    /// <returns></returns>
    public List<GeneralRankInfo> GetCustomPass()
    {
        return this.customPassInfoList;
    }

    /// <summary>
    /// 请求闯关排名信息
    /// </summary>
    /// <param name="_callBack"></param>
    public void QueryCustomPass(Action<bool> _callBack)
    {
        if (isInquiring)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("PleaseWait"), 200, 1f);
            return;
        }
        isInquiring = true;
        this.queryInfoListAC = _callBack;
        ProtoSender.Send_CustomPassQueryRankList(OnRecv_CustomPassQueryRankList);

    }

    #endregion

    #region 协议：战斗力排名


    void OnRecv_BossQueryRankList(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        // Cleared before the reply code is checked, so even a failed or unexpected reply lets a
        // new query through.
        isInquiring = false;
        switch (_protoRecv.InCode)
        {
            case InCodes.BossQueryRankListOk:
                BossQueryRankListOk info = new BossQueryRankListOk();
                _protoRecv.UnPack(info);
                // Clearing and refilling keeps the list instance stable for holders of GetBossRank
                // and drops rows from the earlier reply. An empty _rank_infos leaves the board
                // empty but still reports true.
                this.bossInfoList.Clear();
                for (int i = 0; i < info._rank_infos.Count; i++)
                {
                    GeneralRankInfo model = new GeneralRankInfo();
                    model.level = info._rank_infos[i]._level;
                    model.name = info._rank_infos[i]._name;
                    model.rank = info._rank_infos[i]._rank;
                    model.rankType = GeneralRankType.BossRank;
                    model.icon = info._rank_infos[i]._icon;
                    // Boss rows carry _hurt in layer, cast to int; _my_hurt is cast the same way
                    // below.
                    model.layer = (int)info._rank_infos[i]._hurt;
                    this.bossInfoList.Add(model);
                }
                this.myRank = info._my_rank;
                this.myScore = (int)info._my_hurt;
                if (queryInfoListAC != null)
                {
                    this.queryInfoListAC(true);
                }
                // Unlike the other handlers, this one drops the callback after calling it.
                this.queryInfoListAC = null;
                break;
            // Failure only logs: isInquiring is already cleared, the old list is kept and the
            // callback is not invoked.
            case InCodes.OpNg:
                CatDebugger.Log("Boss数据获得失败");
                break;
            default:
                break;
        }
    }
    void OnRecv_ArenaRankList(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        this.isInquiring = false;
        switch(_protoRecv.InCode)
        {
            case InCodes.ArenaRankListOk2:
                ArenaRankListOk2 info = new ArenaRankListOk2();
                _protoRecv.UnPack(info);
                this.asypvpInfoList.Clear();
                for(int i = 0;i<info._rank_list.Count;i++)
                {
                    GeneralRankInfo _info = new GeneralRankInfo();
                    _info.level = info._rank_list[i]._level;
                    _info.name = info._rank_list[i]._name;
                    _info.rank = (int)info._rank_list[i]._rank;
                    _info.rankType = GeneralRankType.Asypvprank;
                    _info.icon = info._rank_list[i]._icon;
                    // PVP rows store _group_idx in grade and leave layer unset.
                    _info.grade = info._rank_list[i]._group_idx;
                    this.asypvpInfoList.Add(_info);
                }
                // Sets myRank and myGrade but not myScore, which keeps the value from whichever
                // board replied before.
                this.myRank = (int)info._self_rank;
                this.myGrade = info._group_idx;
                if(this.queryInfoListAC!=null)
                {
                    queryInfoListAC(true);
                }
                // Only this code and OpNg are handled; any other code is ignored after isInquiring
                // is cleared.
                break;
            case InCodes.OpNg:
                CatDebugger.Log("PVP数据获得失败");
                break;
        }
    }

    void OnRecv_DuelistQueryRankList(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        isInquiring = false;
        switch (_protoRecv.InCode)
        {
            case InCodes.DuelistQueryRankListOk:
                DuelistQueryRankListOk info = new DuelistQueryRankListOk();
                _protoRecv.UnPack(info);
                this.peakednessInfoList.Clear();
                for (int i = 0; i < info._rank_infos.Count; i++)
                {
                    GeneralRankInfo model = new GeneralRankInfo();
                    model.icon = info._rank_infos[i]._icon;
                    // Peakedness rows put _score in layer, and _my_score becomes myScore.
                    model.layer = info._rank_infos[i]._score;
                    model.level = info._rank_infos[i]._level;
                    model.name = info._rank_infos[i]._name;
                    model.rank = info._rank_infos[i]._rank;
                    model.rankType = GeneralRankType.Peakednessrank;
                    this.peakednessInfoList.Add(model);
                }
                this.myRank = info._my_rank;
                this.myScore = info._my_score;
                if (queryInfoListAC != null)
                {
                    this.queryInfoListAC(true);
                }
                break;
            case InCodes.OpNg:
                CatDebugger.Log("巅峰数据获得失败");
                break;
            default:
                break;
        }
    }

    void OnRecv_CustomPassQueryRankList(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        this.isInquiring = false;
        switch (_protoRecv.InCode)
        {
            case InCodes.CustomPassQueryRankListOk:
                CustomPassQueryRankListOk info = new CustomPassQueryRankListOk();
                _protoRecv.UnPack(info);
                this.customPassInfoList.Clear();
                for (int i = 0; i < info._rank_infos.Count; i++)
                {
                    GeneralRankInfo model = new GeneralRankInfo();
                    model.icon = info._rank_infos[i]._icon;
                    // Custom pass rows put the star count in layer, and _my_num_stars becomes
                    // myScore.
                    model.layer = info._rank_infos[i]._num_stars;
                    model.level = info._rank_infos[i]._level;
                    model.name = info._rank_infos[i]._name;
                    model.rank = info._rank_infos[i]._rank;
                    model.rankType = GeneralRankType.Customspass;
                    this.customPassInfoList.Add(model);
                }
                this.myRank = info._my_rank;
                this.myScore = info._my_num_stars;
                if (queryInfoListAC != null)
                {
                    queryInfoListAC(true);
                }
                break;
            case InCodes.OpNg:
                CatDebugger.Log("闯关数据获得失败");
                break;
            default:
                break;
        }
    }


    void OnRecv_PowerQueryRankList(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        isInquiring = false;
        switch (_protoRecv.InCode)
        {
            case InCodes.PowerQueryRankListOk:
                PowerQueryRankListOk info = new PowerQueryRankListOk();
                _protoRecv.UnPack(info);
                this.powerRankInfoList.Clear();
                for (int i = 0; i < info._rank_infos.Count; i++)
                {
                    GeneralRankInfo model = new GeneralRankInfo();
                    model.icon = info._rank_infos[i]._icon;
                    // _power here and _my_power below are cast to int before storing.
                    model.layer = (int)info._rank_infos[i]._power;
                    model.level = info._rank_infos[i]._level;
                    model.name = info._rank_infos[i]._name;
                    model.rank = info._rank_infos[i]._rank;
                    model.rankType = GeneralRankType.PowerRank;
                    this.powerRankInfoList.Add(model);
                }
                this.myRank = info._my_rank;
                this.myScore = (int)info._my_power;
                if (queryInfoListAC != null)
                {
                    queryInfoListAC(true);
                }
                break;
            case InCodes.OpNg:
                CatDebugger.Log("战斗力数据获得失败");
                break;
            default:
                break;
        }
    }
    #endregion



    #region 协议：爬塔

    void OnRecv_TowerQueryRankList(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        isInquiring = false;
        switch (_protoRecv.InCode)
        {
            case InCodes.TowerQueryRankListOk:
                TowerQueryRankListOk info = new TowerQueryRankListOk();
                _protoRecv.UnPack(info);
                this.towerInfoList.Clear();
                for (int i = 0; i < info._rank_infos.Count; i++)
                {
                    GeneralRankInfo model = new GeneralRankInfo();
                    model.icon = info._rank_infos[i]._icon;
                    // Tower rows keep _layer in layer, and _my_layer becomes myScore.
                    model.layer = info._rank_infos[i]._layer;
                    model.level = info._rank_infos[i]._level;
                    model.name = info._rank_infos[i]._name;
                    model.rank = info._rank_infos[i]._rank;
                    model.rankType = GeneralRankType.Climbingtower;
                    this.towerInfoList.Add(model); 
                }
                this.myRank = info._my_rank;
                this.myScore = info._my_layer;
                CatDebugger.Log("爬塔数据获得成功");
                if (this.queryInfoListAC!=null)
                {
                    this.queryInfoListAC(true);
                }
                break;
            case InCodes.OpNg:
                CatDebugger.Log("爬塔数据获得失败");
                break;
            default:
                break;
        }
    }

    #endregion


}
