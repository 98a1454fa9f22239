/*
 * Holds a boss's random reward list, looked up once by boss id when built; bossLevel is kept for
 * callers but not used in that lookup.
 */
using System.Collections.Generic;
using UnityEngine;

public class BossRandomRewardBiz : CatBizBase
{
    private List<int> randomRewardList;

    public int bossId
    { 
        get; 
        private set; 
    }

    public int bossLevel
    {
        get;
        private set;
    }


    public BossRandomRewardBiz(int _bossId,int _bossLevel)
    {
        randomRewardList = RefBossRandomRewardSet.GetAllRefdataByBossId(_bossId);
        bossId = _bossId;
        bossLevel = _bossLevel;
    }

    public List<int> QueryRandomRewardList()
    {
        return randomRewardList;
    }
}
