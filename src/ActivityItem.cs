/*
 * Defines an item whose use cap grows with the team's level, plus two plain reward records: a
 * struct pairing an id with a count, and a class that also carries a star level.
 */
using UnityEngine;

public class ActivityItem : Item, IItemUseNumLimit
{

    public ActivityItem()
    {
    }

    public int GetCurMaxCanUseNum()
    {
        int level =  CharacterMgr.Instance.TeamLevel.Value;
        // The cap is 60 plus the team level, clamped to 120. For example, level 45 gives 105 and
        // level 70 gives 120.
        int maxNum = 60 + level;
        maxNum = Mathf.Min(maxNum, 120);
        return maxNum;
    }
}

public struct RewardStruct
{
    public int Id;
    public int Count;

    public RewardStruct(int _id, int _count)
    {
        Id = _id;
        Count = _count;
    }
}

public class Reward
{
    public int ItemId;
    public int StarLevel;
    public int Count;

    public Reward()
    {

    }

    public Reward(int _id,int _starLevel, int _count)
    {
        ItemId = _id;
        StarLevel = _starLevel;
        Count = _count;
    }
}
