/*
 * Holds one boss reward row keyed by id. GetRefdata fetches a row and returns an empty instance on
 * a miss. GetAllRefdataByBossId returns the ids of every reward row for a boss, using a
 * bossId-to-ids index built from the whole table on the first call.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Boss战奖励配表
/// </summary>
public class RefBossRandomRewardSet : CatConfigDataBase<RefBossRandomRewardSet>
{
    [PrimaryKey]
    public int id;
    /// <summary>
    /// boss的id
    /// </summary>
    public int bossId;
    /// <summary>
    /// 物品id
    /// </summary>
    public int itemId;
    /// <summary>
    /// 物品个数
    /// </summary>
    public int count;
    /// <summary>
    /// boss等级
    /// </summary>
    public int bossLevelLimit;

    /// <summary>
    /// boss奖励索引表（bossId, id列表）
    /// </summary>
    private static Dictionary<int, List<int>> bossIdRefdataDict;

    /// <summary>
    /// 构造函数
    /// </summary>
    public RefBossRandomRewardSet()
    {
    }

    public static RefBossRandomRewardSet GetRefdata(int _id)
    {
        RefBossRandomRewardSet data = null;
        data = CatConfigDataBase<RefBossRandomRewardSet>.GetDataByKey(_id);

        if (data == null)
        {
            CatDebugger.LogError(string.Format("RefBossRandomRewardSet doesn't exist key : {0}", _id));
            data = new RefBossRandomRewardSet();
        }

        return data;
    }

    public static List<int> GetAllRefdataByBossId(int _buildingId)
    {
        List<int> data = null;
        // The table is scanned only on this first call; every later call reads the cached index.
        if (bossIdRefdataDict == null)
        {
            bossIdRefdataDict = new Dictionary<int, List<int>>();
            RefBossRandomRewardSet[] refsArr = CatConfigDataBase<RefBossRandomRewardSet>.GetAll();
            for (int i = 0; i < refsArr.Length; i++)
            {
                // Ids are appended in the order GetAll yields them. Rows 7 and 9 for the same
                // boss, read in that order, give [7, 9].
                if (bossIdRefdataDict.TryGetValue(refsArr[i].bossId, out data))
                {
                    data.Add(refsArr[i].id);
                }
                else
                {
                    data = new List<int>();
                    bossIdRefdataDict.Add(refsArr[i].bossId, data);
                    data.Add(refsArr[i].id);
                }
            }
        }

        // The argument is used as a bossId. An unknown bossId makes the dictionary indexer throw
        // KeyNotFoundException. A known one returns the index's own list, so changes made by
        // callers alter the index.
        return bossIdRefdataDict[_buildingId];
    }
}
