/*
 * Holds a reward list for preview and gives callers a new list with the same rewards each time.
 */
using System.Collections.Generic;

//任务目标预览经验金币奖励显示
public class QuestRewardPreviewBiz : CatBizBase
{
    private List<Reward> rewardList;

    public QuestRewardPreviewBiz(List<Reward> _rewardList)
    {
        rewardList = _rewardList;
    }

    public List<Reward> GetRewardList()
    {
        return new List<Reward>(rewardList);
    }
}
