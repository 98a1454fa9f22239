/*
 * Holds reward rows that tie a building to an item, a count and a point-level limit, with a key
 * lookup that falls back to a default row. A static dictionary built on the first per-building
 * query groups row keys by building ID. A building with no rows gets an empty list instead of an
 * error.
 */
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 建筑随机奖励种类集 refbuildingrewardrandomsetting.json
/// </summary>
public class RefBuildingRandomRewardSet : CatConfigDataBase<RefBuildingRandomRewardSet>
{
    [PrimaryKey]
    public int id;                           // 主键（= 物品种类， 建筑ID即可）
    public int buildingId;                   // 对应建筑ID
    public int itemId;                       // 物品ID
    public int count;                        // 物品数量
    public int pointLevelLimit;              // 建筑等级
    /// <summary>
    /// Maps a building ID to the row keys of that building in GetAll order. It stays null until
    /// GetAllRefdataByBuildingId first runs and is then never rebuilt.
    /// </summary>
    private  static Dictionary<int, List<int>> buildingIdRefdataDict;

       public static RefBuildingRandomRewardSet GetRefdata(int _id)
    {
        RefBuildingRandomRewardSet refData = null;
        refData = CatConfigDataBase<RefBuildingRandomRewardSet>.GetDataByKey(_id);
        if (refData == null)
        {
            CatDebugger.LogError(string.Format("RefBuildingRandomRewardSet doesn't exist key : {0}", _id));
            refData = new RefBuildingRandomRewardSet();
        }

        return refData;
    }
    /// <summary>
    /// 返回所有相同建筑的表格数据
    /// </summary>
    public static List<int> GetAllRefdataByBuildingId(int _buildingId)
    {
        List<int> refData = null;
        RefBuildingRandomRewardSet tmp = null;
        // For a known building the returned list is the cached one, so edits by a caller persist.
        // The empty list returned for an unknown building is new on each call and is not stored.
        if (buildingIdRefdataDict == null)
        {
            buildingIdRefdataDict = new Dictionary<int, List<int>>();
            RefBuildingRandomRewardSet[] all = RefBuildingRandomRewardSet.GetAll();
            for (int i = 0; i < all.Length; ++i)
            {
                if (buildingIdRefdataDict.TryGetValue(all[i].buildingId, out refData))
                {
                    refData.Add(all[i].id);
                }
                else
                {
                    refData = new List<int>();
                    buildingIdRefdataDict.Add(all[i].buildingId, refData);
                    refData.Add(all[i].id);
                }
            }
        }

        // A building with no rows gets an empty list.
        if (!buildingIdRefdataDict.TryGetValue(_buildingId, out refData))
            refData = new List<int>();
        return refData;
    }
}
