/*
 * Config row that maps a required completion degree to a reward item ID and count, looked up by
 * its integer Id key.
 */
using UnityEngine;

/// <summary>
/// 区域奖励配置信息
/// </summary>
public class AreaRewardData : CatConfigDataBase<AreaRewardData>
{
    [PrimaryKey]
    public int Id;

    public int NeedDegreeOfCompletion;
    public int RewardItemsID;
    public int count;


    public static AreaRewardData GetRefData(int _id)
    {
        return CatConfigDataBase<AreaRewardData>.GetDataByKey(_id);
    }
}
