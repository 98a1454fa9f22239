/*
 * Feature unlock table where each row has a team level requirement and an IsOpen switch. Two
 * static caches serve level queries: a map from required level to the ids of open features, and an
 * id list sorted by required level that GetComingFunctionListByLevel scans for upcoming features.
 * Each cache is built on its first use and not refreshed afterwards.
 */
using System;
using System.Collections.Generic;

public class RefFunctionOpen : CatConfigDataBase<RefFunctionOpen>
{       
    [PrimaryKey]
    public int Id;
    public bool IsOpen;
    public int TeamLevelNeed;
    public string Name;
    public string SystemIcon;
    public string Description;
    
    /// <summary>
    /// Maps TeamLevelNeed to ids of open features at exactly that level; filled on the first
    /// GetFunctionOpenListByLevel call.
    /// </summary>
    static Dictionary<int, List<int>> functionOpenLevelDict;
    /// <summary>
    /// All ids ordered by TeamLevelNeed, built on the first GetComingFunctionListByLevel call.
    /// </summary>
    static List<int> sortedFunctionList = null;
    static Comparison<int> teamLevelNeedComparison = null;

    public static RefFunctionOpen GetRefData(int _id)
    {
        RefFunctionOpen k_ret = null;
        k_ret = GetDataByKey(_id);
        if (k_ret == null)
        {
            // A miss is logged and null is returned, with no empty fallback.
            CatDebugger.LogError(string.Format("FunctionOpen id为:{0}的数据不存在!", _id));
        }
        return k_ret;
    }

    public static List<RefFunctionOpen> GetAllFunction()
    {
        List<RefFunctionOpen> allFuncs = new List<RefFunctionOpen>();
        RefFunctionOpen[] allRef = (RefFunctionOpen[]) GetAll();
        allFuncs = new List<RefFunctionOpen>(allRef);
        return allFuncs;
    }

    public static List<int> GetFunctionOpenListByLevel(int _level)
    {
        if (functionOpenLevelDict == null)
        {
            functionOpenLevelDict = new Dictionary<int, List<int>>();
            List<RefFunctionOpen> all = GetAllFunction();
            int level = 0;
            for (int i = 0; i < all.Count; i++ )
            {
                level = all[i].TeamLevelNeed;
                // Every level present gets a list even when all its features are closed, so such a
                // level yields an empty list rather than null.
                if (!functionOpenLevelDict.ContainsKey(level))
                {
                    functionOpenLevelDict[level] = new List<int>();
                }
                if (all[i].IsOpen)
                {
                    functionOpenLevelDict[level].Add(all[i].Id);
                }
            }
        }
        if (functionOpenLevelDict.ContainsKey(_level))
        {
            return functionOpenLevelDict[_level];
        }
        // A level no row requires yields null, so callers must handle null as well as an empty
        // list.
        return null;
    }

    public static List<int> GetComingFunctionListByLevel(int _level)
    {
        if (sortedFunctionList == null)
        {

            sortedFunctionList = new List<int>();

            List<RefFunctionOpen> all = GetAllFunction();
            for (int i = 0; i < all.Count; i++)
            {
                sortedFunctionList.Add(all[i].Id);
            }

            // The comparison is created once, stored in teamLevelNeedComparison, and orders ids by
            // TeamLevelNeed through GetRefData lookups. List.Sort is not stable, so ids with equal
            // levels may come in any order.
            sortedFunctionList.Sort(teamLevelNeedComparison != null ? teamLevelNeedComparison : teamLevelNeedComparison = new Comparison<int>((a, b) =>
                {
                    RefFunctionOpen left = RefFunctionOpen.GetRefData(a);
                    RefFunctionOpen right = RefFunctionOpen.GetRefData(b);
                    if (left.TeamLevelNeed < right.TeamLevelNeed)
                    {
                        return -1;
                    }
                    else if (left.TeamLevelNeed > right.TeamLevelNeed)
                    {
                        return 1;
                    }
                    else
                    {
                        return 0;
                    }
                }));
        }

        List<int> ids = new List<int>();
        RefFunctionOpen refData = null;
        for (int i = 0; i < sortedFunctionList.Count; i++)
        {
            refData = GetRefData(sortedFunctionList[i]);
            // Only open features above the given level count, and the scan stops at three.
            // Example: levels 5, 10, 10, 20 with _level 8 return the ids at 10, 10 and 20.
            if (refData.TeamLevelNeed > _level && refData.IsOpen)
            {
                ids.Add(sortedFunctionList[i]);
            }
            if (ids.Count >= 3)
                break;
        }
        return ids;
    }
}
