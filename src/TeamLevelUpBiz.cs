/*
 * Turns a team level-up reward into Reward entries for the level-up window. Each piece of
 * equipment counts as one, items keep their quantity, and GetPileUpAward merges entries that share
 * an item id.
 */
using UnityEngine;
using System.Collections.Generic;
using NetClient;

public class TeamLevelUpBiz : CatBizBase
{
    public List<HeroInfo1> heroList;

    public List<Reward> AwardList = new List<Reward>();

    public TeamLevelUpBiz(List<HeroInfo1> _heroInfo, List<EquipInfo1> _equipInfo, List<OtherItem2> _itemSet)
    {
        // heroList stays null when no heroes are given.
        if (_heroInfo != null)
        {
            heroList = _heroInfo;
        }

        Reward _reward = null;
        if (_equipInfo != null)
        {
            for (int i = 0; i < _equipInfo.Count; i++)
            {
                _reward = new Reward();
                _reward.ItemId = _equipInfo[i]._item_id;
                _reward.Count = 1;
                AwardList.Add(_reward);
            }
        }
        RefUniformItem refItem = null;
        // _itemSet is iterated without a null check, so callers must pass a list.
        for (int i = 0; i < _itemSet.Count; i++)
        {
            _reward = new Reward();
            _reward.ItemId = _itemSet[i]._item_id;
            _reward.Count = (int)_itemSet[i]._quantity;
            refItem = RefUniformItem.GetRefdata(_reward.ItemId);
            if (refItem.ItemType == ItemType.Card)
            {
                RefCard refCard = RefCard.GetRefData(_reward.ItemId);
                // Integer division: a StarLv of 35 gives a StarLevel of 3.
                _reward.StarLevel = refCard.StarLv / 10;
            }
            AwardList.Add(_reward);
        }
    }

    /// <summary>
    /// 获取堆叠处理后的奖励
    /// </summary>
    /// <returns></returns>
    public List<Reward> GetPileUpAward()
    {
        List<Reward> rewardList = new List<Reward>();
        int itemId = 0;
        int count = 0;
        Reward reward = null;
        // Merges with a linear search, so A×1, B×2, A×1 becomes A×2, B×2. The first Reward for
        // each id is itself placed in the result, and later counts are added onto that same
        // object.
        for (int i = 0; i < AwardList.Count; i++)
        {
            itemId = AwardList[i].ItemId;
            count = AwardList[i].Count;
            reward = null;
            for (int j = 0; j < rewardList.Count; j++)
            {
                if (rewardList[j].ItemId == itemId)
                {
                    reward = rewardList[j];
                    break;
                }
            }

            if (reward != null)
            {
                reward.Count += count;
            }
            else
            {
                rewardList.Add(AwardList[i]);
            }
        }
        return rewardList;
    }

}
