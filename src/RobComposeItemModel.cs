/*
 * Holds one craftable entry of the robbing screen: the reward it composes into and one Reward per
 * required shard, whose counts RobBiz keeps up to date. CheckIsComplete caches whether every shard
 * is owned, and CompareTo uses that flag, then quality, then item id, to order the list. The flag
 * changes only when CheckIsComplete is called, so callers must call it after changing a count and
 * before sorting.
 */
using UnityEngine;
using System.Collections.Generic;

public class RobComposeItemModel : System.IComparable
{

    #region 初始化

    /// <summary>
    /// Quality is read from the composed item, not from the entry itself. Each required shard gets
    /// a Reward whose count starts at its default, and the composed reward has count 1.
    /// </summary>
    public RobComposeItemModel(RefRobFragmentData _data)
    {
        this.itemID = _data.id;
        this.composeID = _data.compoundItem;
        this.itemQuality = RefUniformItem.GetRefdata(this.composeID).Quality;
        this.itemReward = new Reward();
        this.itemReward.ItemId = _data.compoundItem;
        this.itemReward.Count = 1;
        for (int i = 0; i < _data.requireShardId.Count; i++)
        {
            Reward reward = new Reward();
            reward.ItemId = _data.requireShardId[i];
            this.fragmentList.Add(reward);
        }
    }
    #endregion

    #region 成员变量
    private int itemID;

    public int GetItemID
    {
        get { return this.itemID; }
    }

    //碎片合成后的结果
    private int composeID;

    public int GetComposeID
    {
        get { return this.composeID; }
    }

    private int itemQuality;
    //是否可以合成
    private bool isComplete;

    public bool IsComplete
    {
        get { return this.isComplete; }
    }


    /// <summary>
    /// Craftable only if every shard count is above zero; an empty shard list counts as craftable.
    /// For example, counts 1, 0, 2 give false.
    /// </summary>
    public void CheckIsComplete()
    {
        this.isComplete = true;
        for (int i = 0; i < this.fragmentList.Count; i++)
        {
            Reward reward = this.fragmentList[i];
            
            if (reward.Count <= 0)
            {
                this.isComplete = false;
            }

        }
    }

    /// <summary>
    /// True when no shard has a positive count, including an empty shard list. RobBiz uses it to
    /// drop spent non-base entries.
    /// </summary>
    public bool CheckIsDel()
    {
        bool del = true;
        for (int i = 0; i < this.fragmentList.Count; i++)
        {
            Reward reward = this.fragmentList[i];
            if (reward.Count > 0)
            {
                del = false;
            }

        }
        return del;
    }

    private Reward itemReward;

    public Reward GetItemReward
    {
        get { return this.itemReward; }
    }

    private List<Reward> fragmentList = new List<Reward>();

    //得到相应的fragment
    public Reward GetFragmenRewardWithFragmentId(int fragmentId)
    {
        for (int i = 0; i < this.fragmentList.Count; i++)
        {
            Reward reward = this.fragmentList[i];
            if (fragmentId == reward.ItemId)
            {
                return reward;
            }
        }
        return null;
    }

    public int GetIndexWithFragmentId(int fragmentId)
    {
        for (int i = 0; i < this.fragmentList.Count; i++)
        {
            Reward reward = this.fragmentList[i];
            if (fragmentId == reward.ItemId)
            {
                return i;
            }
        }
        return -1;
    }

    public Reward GetFragmenReward(int index)
    {
        return this.fragmentList[index];
    }

    public bool GetRobFragmentModelWithFragmentId(int fragmentId)
    {
        for (int i = 0; i < this.fragmentList.Count; i++)
        {
            Reward item = this.fragmentList[i];
            if (fragmentId == item.ItemId)
            {
                return true;
            }
        }
        return false;
    }

    public List<Reward> GetFragmentList
    {
        get { return this.fragmentList; }
    }
    #endregion
    #region IComparable 成员

    /// <summary>
    /// Orders craftable entries first, then higher quality, then higher item id; 0 only when all
    /// three match. For example, a craftable quality-2 entry sorts before a non-craftable quality-5
    /// one. obj must be a RobComposeItemModel, or the cast throws.
    /// </summary>
    public int CompareTo(object obj)
    {
        int compare = 0;
        RobComposeItemModel otherrobFragment = (RobComposeItemModel)obj;

        if (this.isComplete && !otherrobFragment.isComplete)
        {
            compare = -1;
        }
        else if (!this.isComplete && otherrobFragment.isComplete)
        {
            compare = 1;
        }
        else if (this.itemQuality > otherrobFragment.itemQuality)
        {
            compare = -1;
        }
        else if (this.itemQuality < otherrobFragment.itemQuality)
        {
            compare = 1;
        }
        else if (itemID > otherrobFragment.itemID)
        {
            compare = -1;
        }
        else if (itemID < otherrobFragment.itemID)
        {
            compare = 1;
        }
        return compare;
    }

    #endregion
}
