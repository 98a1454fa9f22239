/*
 * Holds building attribute-point rows and answers lookups by row key, by building plus point
 * level, and by building alone. The two-argument lookup turns a building and point level into the
 * row key and hands it to the single-key lookup, which never returns null. A static dictionary
 * built on first use groups row keys by building. The highest-point search walks one building's
 * group and resolves each key through that same lookup.
 */
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 建筑属性点数值   refbuildingattribute.json
/// </summary>
public class RefBuildingAttribute : CatConfigDataBase<RefBuildingAttribute>
{
    /// <summary>
    /// The key is expected to be buildingId * 1000 + pointLevel, the same formula the two-argument
    /// GetRefdata uses to build it.
    /// </summary>
    [PrimaryKey]
    public int id;                                                        // 主键（= 建筑ID * 1000 + 点数）
    public int buildingId;                                                // 所属建筑物id
    public int pointLevel;                                                // 点数
    public int pointNeed;                                                 // 需要金币
    public ActorPropertyType AttributeType;                               // 平A属性
    public int AttributeNum;                                              // 平A属性数值
    public ActorPropertyType AttributePercentType;                        // 平滑A属性
    public int AttributePercentNum;                                       // 平滑A属性数值
    /// <summary>
    /// 缓存相同建筑ID的表格数据ID
    /// </summary>
    private static Dictionary<int, List<int>> buildingIdRefdataListDict;

    //通过ID取表格中的数据

    public static RefBuildingAttribute GetRefdata(int _id)
    {
        RefBuildingAttribute refData = null;
        refData = CatConfigDataBase<RefBuildingAttribute>.GetDataByKey(_id);
        // A missing key is logged and replaced by a fresh default row, so callers always get a
        // non-null object whose numeric fields are 0.
        if (refData == null)
        {
            CatDebugger.LogError(string.Format("RefBuildingAttribute doesn't exist key : {0}", _id));
            refData = new RefBuildingAttribute();
        }

        return refData;
    }
    public static RefBuildingAttribute GetRefdata(int _buildingId, int _pointLevel)
    {
        // Example: building 12 at point level 5 gives key 12005. Keys only stay distinct per
        // building while pointLevel is below 1000.
        int id = _buildingId * 1000 + _pointLevel;
        return GetRefdata(id);
    }
    /// <summary>
    /// 返回所有相同建筑的表格数据
    /// </summary>
    public static List<int> GetRefdataIdSetByBuildingId(int _buildingId)
    {
        RefBuildingAttribute refData = null;
        List<int> data = null;
        //载入字典
        if (buildingIdRefdataListDict == null)
        {
            // The grouping is built once, on the first call, from the table as it is at that
            // moment, and later calls reuse it. The lists handed out are the cached ones, so a
            // caller that edits one changes it for every later caller. A building ID that no row
            // carries makes the final dictionary indexer throw KeyNotFoundException.
            buildingIdRefdataListDict = new Dictionary<int, List<int>>();

            RefBuildingAttribute[] all = RefBuildingAttribute.GetAll();
            for (int i = 0; i < all.Length; ++i)
            {
                // Rows are appended in GetAll order, so each building's list keeps table order.
                if (buildingIdRefdataListDict.TryGetValue(all[i].buildingId, out data))
                {
                    data.Add(all[i].id);
                }
                else
                {
                    data = new List<int>();
                    buildingIdRefdataListDict.Add(all[i].buildingId, data);
                    data.Add(all[i].id);
                }
            }
        }
        //返回值
        return buildingIdRefdataListDict[_buildingId];
    }
    /// <summary>
    /// 通过建筑物id寻找最高点数的表格数据
    /// </summary>
    public static RefBuildingAttribute GetHighestPointRefdataByBuildingId(int _buildingId)
    {
        RefBuildingAttribute highestPointRefData = null;
        RefBuildingAttribute tempRefData = null;
        // Starting at -1 lets a row with point level 0 win, and the strict comparison keeps the
        // first row on ties. Example: levels 1, 3, 2 return the level-3 row.
        int highestPoint = -1;

        List<int> refDataIdList = RefBuildingAttribute.GetRefdataIdSetByBuildingId(_buildingId);
        for (int i = 0; i < refDataIdList.Count; ++i)
        {
            tempRefData = RefBuildingAttribute.GetRefdata(refDataIdList[i]);
            if (tempRefData.pointLevel > highestPoint)
            {
                highestPoint = tempRefData.pointLevel;
                highestPointRefData = tempRefData;
            }
        }
        return highestPointRefData;
    }
}
