/*
 * Holds boss raid rows keyed by id. The id packs boss id and level as bossId*100+level, which the
 * two-argument lookup reproduces. Both lookups return a logged blank instance on a miss.
 * GetAllRefDataByBossId groups every row id by bossId into a static cache built on first call and
 * reused afterwards.
 */
using System.Collections.Generic;

public class RefbossRaid : CatConfigDataBase<RefbossRaid>
{
    [PrimaryKey]
    public int id;
    public int bossId;
    public string bossDes;
    public int actorId;
    public int condition;
    public int rank;
    public int level;
    public int mapId;
    public int summonCostItem;
    public int summonCostItemNum;

    /// <summary>
    /// baseReward pairs with baseRewardNum and guaranteedReward pairs with guaranteedRewardNum by
    /// index, as item ids and counts.
    /// </summary>
    public List<int> baseReward;
    public List<int> baseRewardNum;
    public List<int> guaranteedReward;
    public List<int> guaranteedRewardNum;
    public int randomDropTimes;

    public int SummonCostSource;

    static Dictionary<int, List<int>> bossIdRefdataIdDict;

    public static RefbossRaid GetRefData(int _bossId, int _level)
    {
        // For example, boss 7 at level 3 gives key 703. Levels of 100 or more would overlap the
        // next boss.
        int finalID = _bossId * 100 + _level;
        RefbossRaid returnData = null;
        returnData = GetDataByKey(finalID);
        if (returnData == null)
        {
            CatDebugger.LogError(string.Format("RefbossRaid doesn't exist key : {0}", finalID));
            returnData = new RefbossRaid();
        }
        return returnData;
    }

    public static RefbossRaid GetRefData(int _id)
    {
        RefbossRaid returnData = null;
        returnData = GetDataByKey(_id);
        if (returnData == null)
        {
            CatDebugger.LogError(string.Format("RefbossRaid doesn't exist key : {0}", _id));
            returnData = new RefbossRaid();
        }
        return returnData;
    }

    /// <summary>
    /// Returns ids in GetAll order and builds a new list on every call.
    /// </summary>
    public static List<int> GetAllRefdataId()
    {
        List<int> idList = new List<int>();
        var all = GetAll();
        for (int i = 0; i < all.Length; i++)
        {
            idList.Add(all[i].id);
        }
        return idList;
    }

    public static List<int> GetAllRefDataByBossId(int _bossId)
    {
        // The cache is filled only once, so the grouping reflects the rows present at the first
        // call.
        if (bossIdRefdataIdDict == null)
        {
            bossIdRefdataIdDict = new Dictionary<int, List<int>>();
            List<int> tempIdList;
            RefbossRaid conf = null;

            var idList = GetAllRefdataId();
            for (int i = 0; i < idList.Count; i++)
            {
                // Each row is fetched again by its own id. Since the id came from GetAll it is
                // found, and the blank fallback is not hit.
                conf = GetRefData(idList[i]);
                if (bossIdRefdataIdDict.TryGetValue(conf.bossId,out tempIdList))
                {
                    tempIdList.Add(conf.id);
                }
                else
                {
                    tempIdList = new List<int>();
                    tempIdList.Add(conf.id);
                    bossIdRefdataIdDict[conf.bossId] = tempIdList;
                }
            }
        }
        // An unknown bossId throws KeyNotFoundException. The cached list itself is returned, so a
        // caller that modifies it changes every later result for that boss.
        return bossIdRefdataIdDict[_bossId];
    }
}
