/*
 * Drop config rows keyed by ID, holding int lists for drop counts and their weights, reward ids,
 * and items with count ranges and weights. GetRefData logs a miss and returns a new instance whose
 * lists are all null.
 */
using System.Collections.Generic;

/// <summary>
/// 掉落配置表
/// </summary>
public class RefReward : CatConfigDataBase<RefReward>
{
    [PrimaryKey]
    public int ID;
    public List<int> RewardCountList;   //掉落数量表(1,3)
    public List<int> RewardCountWeight; //掉落数量权重(50,50)
    public List<int> RewardIdList;      //掉落ID表
    public List<int> ItemList;          //掉落物品表
    public List<int> ItemCountMinList;  //掉落物品Min数量表
    public List<int> ItemCountMaxList;  //掉落物品Max数量表
    public List<int> ItemWeightList;    //掉落权重表

    public static RefReward GetRefData(int id)
    {
        RefReward ret = null;
        ret = RefReward.GetDataByKey(id);

        if (ret == null)
        {
            CatDebugger.LogError(string.Format("RefReward doesn't exist key: {0}", id));
            ret = new RefReward();
        }

        return ret;
    }
}
