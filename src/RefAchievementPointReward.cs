/*
 * Config row that pairs an achievement point threshold with parallel lists of reward item IDs and
 * amounts, plus chest name and description text.
 */
using System.Collections.Generic;

/// <summary>
/// 成就点数奖励引表
/// </summary>
public class RefAchievementPointReward : CatConfigDataBase<RefAchievementPointReward>
{
    [PrimaryKey]
    public int achievementPoint;

    public List<int> rewardId;
    public List<int> rewardNum;
    public string chestName;
    public string des;

    public static RefAchievementPointReward GetRefData(int _id)
    {
        RefAchievementPointReward rewardData = null;
        rewardData = CatConfigDataBase<RefAchievementPointReward>.GetDataByKey(_id);
        return rewardData;
    }

    /// <summary>
    /// 大于 _point 的最小宝箱积分，没有时为 int.MaxValue
    /// </summary>
    public static int GetNextAchievementPoint(int _point)
    {
        // Scans every row and keeps the smallest threshold above _point. For thresholds 10, 20 and
        // 30, _point 15 returns 20. _point 30 leaves next at int.MaxValue.
        int next = int.MaxValue;
        RefAchievementPointReward[] all = RefAchievementPointReward.GetAll();
        for (int i = 0; i < all.Length; i++)
        {
            if (all[i].achievementPoint > _point && all[i].achievementPoint < next)
            {
                next = all[i].achievementPoint;
            }
        }
        return next;
    }
}
