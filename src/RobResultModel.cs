/*
 * Mutable holder for one rob outcome: the battle win, whether a shard was taken, description text,
 * gold and gained items. Each is a plain get/set property with no checks. RobVictoryWin reads the
 * description and gold from the instance held on RobBiz.
 */
using NetClient;

/// <summary>
/// 一次抢夺的结果
/// </summary>
public class RobResultModel
{
    //战斗是否胜利
    private bool isWin;
    //是否抢到碎片
    private bool robSuccess;
    //结果描述
    private string desc;
    //金币奖励
    private int goldReward;
    //获得的物品
    private GainItemBatch reward;

    public bool IsWin
    {
        get { return isWin; }
        set { isWin = value; }
    }

    public bool GetRobSuccess
    {
        get { return robSuccess; }
        set { robSuccess = value; }
    }

    public string GetDesc
    {
        get { return desc; }
        set { desc = value; }
    }

    public int GetGoldReward
    {
        get { return goldReward; }
        set { goldReward = value; }
    }

    public GainItemBatch GetGainItemBatch
    {
        get { return reward; }
        set { reward = value; }
    }
}
