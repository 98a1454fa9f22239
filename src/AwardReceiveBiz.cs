/*
 * Flattens equipment and item lists into one Reward list, keeps the hero list as passed, and
 * offers a merged view that sums counts per item id. A close callback can be subscribed.
 * OnAfterClose runs it once and then drops every subscriber, so a handler must be added again for
 * each later close.
 */
using NetClient;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
/// <summary>
/// 奖励领取业务类
/// </summary>
public class AwardReceiveBiz : CatBizBase
{
    public delegate void AfterCloseWindownHandler();
    AfterCloseWindownHandler afterCloseHandler;


    public List<HeroInfo1> heroList = new List<HeroInfo1>();
    public List<Reward> AwardList = new List<Reward>();

    /// <summary>
    /// A null list is skipped. heroList keeps its empty default when no heroes are passed.
    /// </summary>
    public AwardReceiveBiz(List<HeroInfo1> _heroInfoList, List<EquipInfo1> _equipInfo, List<OtherItem2> _itemSet,string _title = null)
    {
        title = _title;
        if(_heroInfoList != null)
        {
            heroList = _heroInfoList;
        }
        Reward reward = null;
        int id = 0;
        int count = 0;
        int starLevel = 0;
        if (_equipInfo != null)
        {
            for (int i = 0; i < _equipInfo.Count; i++)
            {
                // Each equipment entry becomes a separate reward with star level 1 and count 1.
                // Identical equipment ids are merged only later, by GetPileUpAward.
                reward = new Reward(_equipInfo[i]._item_id,1, 1);
                AwardList.Add(reward);
            }
        }

        if (_itemSet != null)
        {
            RefUniformItem uniItem = null;

            for (int i = 0; i < _itemSet.Count; i++)
            {
                id = _itemSet[i]._item_id;
                count = (int)_itemSet[i]._quantity;
                uniItem = RefUniformItem.GetRefdata(id);

                // For cards, the star level is the table's StarLv divided by 10 with integer
                // truncation, so StarLv 35 gives 3. Every other item type gets 0.
                if (uniItem.ItemType == ItemType.Card)
                {
                    starLevel = RefCard.GetRefData(id).StarLv / 10;                    
                }
                else
                {
                    starLevel = 0;
                }

              reward = new Reward(id,starLevel, count);
              AwardList.Add(reward);
            }
        }
    }

    #region Property

    //奖励输出.
    public List<Reward> GetPileUpAward()
    {
        // Merges entries that share an ItemId with a linear search. For example, (5,2), (7,1),
        // (5,3) become (5,5), (7,1). The first Reward seen for an id is added as the same object
        // that AwardList holds, so later counts are summed onto that object, and its star level is
        // the one kept.
        List<Reward> rewardls = new List<Reward>();

        int id = 0;
        int count = 0;
        Reward data = null;
        for (int i = 0; i < AwardList.Count; i++)
        {
            id = AwardList[i].ItemId;
            count = AwardList[i].Count;

            data = null;
            for (int j = 0; j < rewardls.Count; j++)
            {
                if (rewardls[j].ItemId == id)
                {
                    data = rewardls[j];
                    break;
                }
            }

            if (data != null)
            {
                data.Count += count;
            }
            else
            {
                rewardls.Add(AwardList[i]);
            }
        }

        return rewardls;
    }

    public string title { get; private set; }
    #endregion//Property

    /// <summary>
    /// The custom accessors are synchronized on the instance while a handler is added or removed.
    /// </summary>
    public event AfterCloseWindownHandler AfterCloseWindownEvent
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add { afterCloseHandler += value; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove { afterCloseHandler -= value; }
    }

    public void OnAfterClose()
    {
        if (afterCloseHandler != null)
        {
            afterCloseHandler();
        }

        // Clearing after the call makes each subscription fire at most once.
        afterCloseHandler = null;
    }
}
