/*
 * Holds one fight result and its dungeon type and turns them into lists the UI can show.
 * QueryRewardList merges equipment and item rewards into a single list of Reward entries.
 * QueryBattleRecord flattens each player's heroes into per-hero records, sorted by damage from
 * highest to lowest.
 */
using System.Collections.Generic;

/// <summary>
/// 获得战斗结算数据，并抽象为UI可用数据
/// </summary>
public class BIFightVictoryBiz : CatBizBase
{
    private EDungeonType dungeonType;
    private BIFightResult fightResult;

    public BIFightVictoryBiz(BIFightResult _result, EDungeonType _type)
        : base()
    {
        this.fightResult = _result;
        this.dungeonType = _type;
    }

    public EDungeonType DungeonType { get { return dungeonType; } }
    public BIFightResult FightResult { get { return fightResult; } }

    /// <summary>
    /// 查询战斗奖励列表
    /// </summary>
    /// <returns></returns>
    public List<Reward> QueryRewardList()
    {
        List<Reward> rewardList = new List<Reward>();

        int itemId = 0;
        int count = 0;
        Reward reward = null;

        //装备奖励
        for (int i = 0; i < fightResult.Rewards._equip_set.Count; i++)
        {
            itemId = fightResult.Rewards._equip_set[i]._item_id;
            // Each equipment entry counts as a single item, so three copies of one equipment id
            // give three entries with Count 1.
            count = 1;

            reward = new Reward();
            reward.ItemId = itemId;
            reward.Count = count;

            rewardList.Add(reward);
        }
        //物品奖励
        for (int i = 0; i < fightResult.Rewards._item_set.Count; i++)
        {
            itemId = fightResult.Rewards._item_set[i]._item_id;
            // Item quantity is cast to int. Equipment entries come first in the result, then
            // items.
            count = (int)fightResult.Rewards._item_set[i]._quantity;

            reward = new Reward();
            reward.ItemId = itemId;
            reward.Count = count;

            rewardList.Add(reward);
        }

        return rewardList;
    }

    /// <summary>
    /// 查询战斗记录
    /// </summary>
    /// <returns></returns>
    public List<HeroBattleRecorder> QueryBattleRecord()
    {
        List<HeroBattleRecorder> recordList = new List<HeroBattleRecorder>();

        // The records are copied into a new list before being read.
        List<PlayerBattleRecorder> playerRecordList = 
            new List<PlayerBattleRecorder>(fightResult.BattleRecorder);
        
        HeroBattleRecorder heroRecord = default(HeroBattleRecorder);
        for (int i = 0; i < playerRecordList.Count; i++)
        {
            // HeroId and HeroHurt are read at the same index j, so each player's two lists must be
            // the same length.
            for (int j = 0; j < playerRecordList[i].HeroId.Count; j++)
            {
                heroRecord.playerName = playerRecordList[i].Name;
                heroRecord.HeroId = playerRecordList[i].HeroId[j];
                heroRecord.HeroHurt = playerRecordList[i].HeroHurt[j];
                // Level and star level are always 1 here.
                heroRecord.HeroLevel = 1;//暂时没用到，不知道对应的hero_level数据是什么
                heroRecord.HeroStarLevel = 1;//暂时没用到，不知道对应的hero_start_level数据是什么

                recordList.Add(heroRecord);
            }
        }

        // Sorts by HeroHurt from highest to lowest. For example, 50, 200, 120 becomes 200, 120,
        // 50. List.Sort is not stable, so heroes with equal damage may come out in any order.
        recordList.Sort((a, b) =>
        {
            if (a.HeroHurt > b.HeroHurt)
            {
                return -1;
            }
            else if (a.HeroHurt < b.HeroHurt)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        });

        return recordList;
    }
}
