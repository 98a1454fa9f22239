/*
 * Holds season settlement reward rows keyed by Id. Each row covers a rank range from RankHighest
 * to RankLowest with reward IDs and counts, and a lookup logs a missing ID and returns a default
 * row.
 */
using System.Collections.Generic;
using LitJson;
/// <summary>
/// 决斗赛赛季结算 refduelistseasonreward.json
/// </summary>
public class RefDuelistSeasonReward : CatConfigDataBase<RefDuelistSeasonReward>
{
    // public fields
    [PrimaryKey]
    public int Id;                                        // ID
    public int RankHighest;                               // 名次上限
    public int RankLowest;                                // 名次下限
    public List<int> RewardIds;                           // 奖励ID
    public List<int> RewardNums;                          // 奖励数量

    /// <summary>
    /// The default row has both rank bounds at 0 and null reward lists.
    /// </summary>
    public static RefDuelistSeasonReward GetRefdata(int _id)
    {
        RefDuelistSeasonReward refData = null;
        refData = CatConfigDataBase<RefDuelistSeasonReward>.GetDataByKey(_id);
        if (refData == null)
        {
            CatDebugger.LogError(string.Format("RefDuelistSeasonReward doesn't exist key : {0}", _id));
            refData = new RefDuelistSeasonReward();
        }

        return refData;
    }
}
