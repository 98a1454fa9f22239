/*
 * Holds one detail business object per ranking type, plus one reactive selected flag per type; the
 * constructor registers only the duelist type. Requesting a type runs its detail request. Once
 * that completes, the requested type's flag is set true and every other flag false. OpenRankWin
 * builds a fresh RankBiz and opens the rank window with it only after the detail request
 * completes.
 */
using System.Collections.Generic;
using UniRx;
using UnityEngine;

/// <summary>
/// 排行榜界面数据业务类
/// </summary>
public class RankBiz : CatBizBase
{
    public Dictionary<RankType, ReactiveProperty<bool>> RankDetailIsSelect;

    private Dictionary<RankType, IRankDetailBiz> rankDetailBizDic;
    public RankBiz() {
        RankDetailIsSelect = new Dictionary<RankType, ReactiveProperty<bool>>();
        rankDetailBizDic = new Dictionary<RankType, IRankDetailBiz>();
        rankDetailBizDic.Add(RankType.duelist, new DuelistRankDetailBiz());
        RankDetailIsSelect.Add(RankType.duelist,new ReactiveProperty<bool>(false));
    }

    protected override void OnAfterReconnected() {
    }

    /// <summary>
    /// 请求查看对应类型排行详情
    /// </summary>
    /// <param name="_rankType"></param>
    public void ReqRankDetailInfo(RankType _rankType) {
        IRankDetailBiz rankDetail = null;
        if (rankDetailBizDic.TryGetValue(_rankType, out rankDetail)){
            // Flags change only inside the completion callback, so the selection stays as it was
            // until the detail data arrives.
            rankDetail.ReqRankDetail(delegate
            {
                foreach (var _value in RankDetailIsSelect) {
                    _value.Value.Value = _rankType == _value.Key;
                }
            });
        }
        else {
            // A type missing from the dictionary only logs; no request is made and no flag
            // changes.
            CatDebugger.LogError(string.Format("ReqRankDetailInfo can not found biz of RankType.{0}",_rankType));
        }
    }

    /// <summary>
    /// 打开排名系统
    /// </summary>
    public static void OpenRankWin(RankType _rankType) {
        RankBiz biz = new RankBiz();
        IRankDetailBiz rankDetail = null;
        if (biz.rankDetailBizDic.TryGetValue(_rankType, out rankDetail))
        {
            rankDetail.ReqRankDetail(delegate
            {
                // The window is opened before the flags are set, so at opening every flag is still
                // false from construction.
                Singleton<UIWindowController>.Instance.OpenWindow(RankWin.WinName, biz, null);
                foreach (var _value in biz.RankDetailIsSelect) {
                    _value.Value.Value = _rankType == _value.Key;
                }
            });
        }
        else {
            CatDebugger.LogError(string.Format("OpenRank can not found biz of RankType.{0}", _rankType));
        }
    }
}
