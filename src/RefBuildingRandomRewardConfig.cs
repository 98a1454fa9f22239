/*
 * Holds reward-range rows keyed by count and kind, with two lookups that log a missing key and
 * return a default row whose bounds are 0.
 */
using LitJson;

/// <summary>
/// 建筑随机奖励数量配置 refbuildingrewardnumrandomsetting.json
/// </summary>
public class RefBuildingRandomRewardConfig : CatConfigDataBase<RefBuildingRandomRewardConfig>
{
    /// <summary>
    /// Example key: 3 items of type 2 give 302. The type must stay below 100 for keys of different
    /// counts not to overlap.
    /// </summary>
    [PrimaryKey]
    public int id;                              // 主键（= 数量  * 100 + 种类   ）
    public int num;                             // 奖励物品数量
    public int type;                            // 物品种类：铜 0 银 1 金 2
    public int rewardMin;                       // 下限
    public int rewardMax;                       // 上限

      public static RefBuildingRandomRewardConfig GetRefdata(int _id)
    {
        RefBuildingRandomRewardConfig refData = null;
        refData = CatConfigDataBase<RefBuildingRandomRewardConfig>.GetDataByKey(_id);
        if (refData == null)
        {
            CatDebugger.LogError(string.Format("RefBuildingRandomRewardConfig doesn't exist key : {0}", _id));
            refData = new RefBuildingRandomRewardConfig();
        }

        return refData;
    }
    /// <summary>
    /// Builds the key with the same formula as the id field and repeats the single-key lookup
    /// inline, so both overloads log and fall back in the same way.
    /// </summary>
    public static RefBuildingRandomRewardConfig GetRefdata(int _num, int _type)
    {
        int id = _num * 100 + _type;
        RefBuildingRandomRewardConfig refData = null;
        refData = CatConfigDataBase<RefBuildingRandomRewardConfig>.GetDataByKey(id);
        if (refData == null)
        {
            CatDebugger.LogError(string.Format("RefBuildingRandomRewardConfig doesn't exist key : {0}", id));
            refData = new RefBuildingRandomRewardConfig();
        }

        return refData;
    }
}
