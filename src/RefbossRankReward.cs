/*
 * Holds rank-band rewards keyed by id, with rankMin and rankMax bounding the band. rankReward and
 * rankRewardNum pair by index. A missing id yields a logged blank instance.
 */
using System.Collections.Generic;

public class RefbossRankReward : CatConfigDataBase<RefbossRankReward>
{
    [PrimaryKey]
    public int id;
    public int rankMin;
    public int rankMax;
    public List<int> rankReward;
    public List<int> rankRewardNum;

    public static RefbossRankReward GetRefData(int _id)
    {
        RefbossRankReward returnData = null;
        returnData = GetDataByKey(_id);
        if (returnData == null)
        {
            CatDebugger.LogError(string.Format("RefbossRankReward doesn't exist key : {0}", _id));
            returnData = new RefbossRankReward();
        }
        return returnData;
    }
}
