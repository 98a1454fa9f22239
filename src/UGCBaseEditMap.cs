/*
 * Builds the list of heroes that may be stationed. From the hero module's list, it keeps heroes
 * that are activated and not stationed on any grid of the player's defence map. Heroes left out
 * are disposed, so callers should use only the returned entries.
 */
using System.Collections.Generic;
using static HeroModule;

/// <summary>
/// UGC地图编辑手柄：编辑防守地图时给界面用的数据
/// </summary>
public class UGCBaseEditMap
{
    private IUGCMapInterface mUGCMapData;

    public UGCBaseEditMap(IUGCMapInterface ugcMapData)
    {
        mUGCMapData = ugcMapData;
    }

    /// <summary>
    /// 可驻守的候选英雄：玩家已拥有且还没有驻守在防守地图上的英雄
    /// </summary>
    public List<BoHeroInList> GetCandidateHeroList()
    {
        List<UGCGridSerilizeData> grids = mUGCMapData.GetMyDefSeriliazeDataList();
        List<BoHeroInList> heroList = HeroModule.BizHero.GetHerosForList();
        List<BoHeroInList> ret = new List<BoHeroInList>();
        for (int i = 0; i < heroList.Count; i++)
        {
            // 未拥有或已驻守的英雄不在候选中
            bool leftOut = !HeroModule.BizHero.IsHeroActived(heroList[i].id);
            // Scans every grid for each hero; one matching station is enough to exclude the hero.
            for (int j = 0; j < grids.Count; j++)
            {
                if (grids[j].mStationHeroId == heroList[i].id)
                {
                    leftOut = true;
                    break;
                }
            }
            if (leftOut)
            {
                heroList[i].DisposeAll();
            }
            else
            {
                ret.Add(heroList[i]);
            }
        }
        return ret;
    }
}
