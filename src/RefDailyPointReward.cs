/*
 * Holds daily point reward rows with a point threshold and reward lists, plus a helper that finds
 * the next threshold above a given point total. The helper collects every row ID, resolves each
 * one through the logged lookup, and caches the sorted thresholds on its first call.
 */
using System.Collections.Generic;
using LitJson;
/// <summary>
/// 每日奖励相关配置表 refdailypointreward.json
/// </summary>
public class RefDailyPointReward : CatConfigDataBase<RefDailyPointReward>
{
    // public fields
    [PrimaryKey]
    public int id;
    public int dailyPoint;
    public List<int> rewardId;
    public List<int> rewardNum;

    /// <summary>
    /// Holds the dailyPoint values of every row in ascending order, including duplicates. It is
    /// built on the first GetNextDailyAwardPoint call and reused afterwards.
    /// </summary>
    static List<int> dailyAwardPointList;

    public static RefDailyPointReward GetRefData(int _id)
    {
        RefDailyPointReward refData = null;
        refData = CatConfigDataBase<RefDailyPointReward>.GetDataByKey(_id);
        if (refData == null)
        {
            CatDebugger.LogError(string.Format("RefDailyPointReward doesn't exist key: {0}", _id));
            refData = new RefDailyPointReward();
        }

        return refData;
    }

    public static List<int> GetAllDailyPointAwardId()
    {
        // Returns a fresh list of row IDs in GetAll order on every call.
        List<int> allDailyPointDict = new List<int>();
        RefDailyPointReward[] all = RefDailyPointReward.GetAll();

        for (int i = 0; i < all.Length; ++i)
            allDailyPointDict.Add(all[i].id);
        return allDailyPointDict;
    }

    public static int GetNextDailyAwardPoint(int _point)
    {
        if (dailyAwardPointList == null)
        {
            List<int> allDailyPoint = GetAllDailyPointAwardId();
            dailyAwardPointList = new List<int>();
            for (int i = 0; i < allDailyPoint.Count; ++i)
            {
                dailyAwardPointList.Add((GetRefData(allDailyPoint[i])).dailyPoint);
            }
            // The comparer returns -1, 0 or 1, which gives ascending order.
            dailyAwardPointList.Sort(delegate(int a, int b)
            {
                if (a < b)
                    return -1;
                else if (a == b)
                    return 0;
                else
                    return 1;
            });
        }

        // Example: with thresholds 30, 60 and 100, a _point of 60 gives 100. A _point of 100 or
        // more finds nothing greater and returns 0.
        int nextPoint = 0;
        for (int i = 0; i < dailyAwardPointList.Count; ++i)
        {
            if (dailyAwardPointList[i] > _point)
            {
                nextPoint = dailyAwardPointList[i];
                break;
            }
        }

        return nextPoint;
    }
}
