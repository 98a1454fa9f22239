/*
 * Supplies the candidate hero window with heroes from the map edit handle and stations the chosen
 * hero at the barrack position given on construction, closing the window only when stationing
 * succeeds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static HeroModule;

public class NewUGCCandidateBiz : CatBizBase
{
    private IUGCMapInterface mUGCMapData;
    private int mBindPosIndex;
    private Action<int> heroStationCallBack;
    public NewUGCCandidateBiz(IUGCMapInterface iUGCMapData, int barrackPosIndex, Action<int> _callBack)
    {
        mUGCMapData = iUGCMapData;
        mBindPosIndex = barrackPosIndex;
        heroStationCallBack = _callBack;
    }

    // 从地图编辑器中的HeroList里拿出候选英雄
    public List<BoHeroInList> GetCandidateHeroList()
    {
        // 获取地图编辑手柄
        var ugcMapHandle = mUGCMapData.GetUGCMapEditHandle();
        var heroList = ugcMapHandle.GetCandidateHeroList();
        return heroList;
    }

    public void StationHero(int heroId)
    {
        // The callback is passed on to the map data together with the bound position; the window
        // stays open when StationHero returns false.
        if (mUGCMapData.StationHero(mBindPosIndex, heroId, heroStationCallBack)) {
            Singleton<UIWindowController>.Instance.CloseWindow("NewUGCCandidateWin", true);
        }
    }
}
