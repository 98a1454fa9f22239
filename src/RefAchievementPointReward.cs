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
}
