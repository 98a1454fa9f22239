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
    /// 可驻守的候选英雄：玩家的英雄中还没有驻守在防守地图上的
    /// </summary>
    public List<BoHeroInList> GetCandidateHeroList()
    {
        List<UGCGridSerilizeData> grids = mUGCMapData.GetMyDefSeriliazeDataList();
        List<BoHeroInList> heroList = HeroModule.BizHero.GetHerosForList();
        List<BoHeroInList> ret = new List<BoHeroInList>();
        for (int i = 0; i < heroList.Count; i++)
        {
            bool stationed = false;
            for (int j = 0; j < grids.Count; j++)
            {
                if (grids[j].mStationHeroId == heroList[i].id)
                {
                    stationed = true;
                    break;
                }
            }
            if (stationed)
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
