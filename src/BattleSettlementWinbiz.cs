/*
 * Turns the server's victory response for a stage, tower or trial battle into reactive values and
 * reward lists that result screens can read. Each constructor first calls ReSetData, which creates
 * the reactive properties and empties the lists, then the matching DealWhitResultData overload.
 * That overload records the team level, fills star count, gold, experience and the reward lists
 * from the response, and finally sends StagePassOk. Item id 2 is treated as gold and 4 as
 * experience, and these are pulled into Glod and EXP. The trial and stage paths also hand
 * equipment to ItemManager, and the stage path updates chapter progress in ChapterModel.
 */
using System;
using System.Collections.Generic;
using NetClient;
using UniRx;

/// <summary>
/// 这个类负责打过副本和推图 塔防 试炼 通知服务器后 服务器返回的数据在这个类里表现
/// </summary>
public class BattleSettlementWinbiz : CatBizBase
{
    /// <summary>
    /// ReSetData must run first: the reactive properties are null until it creates them, and the
    /// trial overload adds to starLevel starting from the 0 it sets.
    /// </summary>
    public BattleSettlementWinbiz(CustomPassResult2Ok _result) 
    {
        ReSetData();
        DealWhitResultData(_result);
    }

    public BattleSettlementWinbiz(TowerFightWinOk2 _result)
    {
        ReSetData();
        DealWhitResultData(_result);
    }

    public BattleSettlementWinbiz(TrialFightWin2Ok _result)
    {
        ReSetData();
        DealWhitResultData(_result);
    }

    /// <summary>
    /// 星级
    /// </summary>
    public ReactiveProperty<int> starLevel { get; private set; }

    /// <summary>
    /// 打怪获得的经验
    /// </summary>
    public ReactiveProperty<int> EXP { get; private set; }

    /// <summary>
    /// 打怪获得的金币
    /// </summary>
    public ReactiveProperty<int> Glod { get; private set; }

    /// <summary>
    /// 打怪得到的物品
    /// </summary>
    public List<OtherItem2> rewardItemIDs = new List<OtherItem2>();
    /// <summary>
    /// 打怪得到的武将
    /// </summary>
    public List<HeroInfo1> rewardHeroIDs = new List<HeroInfo1>();
    /// <summary>
    /// 打怪得到的装备
    /// </summary>
    public List<EquipInfo1> rewardEquiIDs = new List<EquipInfo1>();
    /// <summary>
    /// 打怪得到的物品(固定掉落)
    /// </summary>
    public List<OtherItem2> extraRewardItemIDs = new List<OtherItem2>();
    /// <summary>
    /// 打怪得到的装备(固定掉落)
    /// </summary>
    public List<EquipInfo1> extraRewardEquiIDs = new List<EquipInfo1>();

    /// <summary>
    /// 玩家之前的等级
    /// </summary>
    public ReactiveProperty<int> OldTeamLevel { get; private set; }

    /// <summary>
    /// True when an EXP reward was larger than CharacterMgr's current Exp at settlement time; it
    /// stays false if the response carries no item 4.
    /// </summary>
    public bool isLevelUp;

    /// <summary>
    /// 初始化所有数据
    /// </summary>
    private void ReSetData() 
    {
        starLevel = new ReactiveProperty<int>(0);
        EXP = new ReactiveProperty<int>(0);
        Glod = new ReactiveProperty<int>(0);
        // Starts at 1, but every processing overload overwrites it with CharacterMgr's current
        // team level.
        OldTeamLevel = new ReactiveProperty<int>(1);
        rewardItemIDs.Clear();
        rewardHeroIDs.Clear();
        rewardEquiIDs.Clear();
        extraRewardItemIDs.Clear();
        extraRewardEquiIDs.Clear();
        isLevelUp = false;
    }

    /// <summary>
    /// 处理服务器返回的数据 - 试炼
    /// </summary>
    /// <param name="_result"></param>
    private void DealWhitResultData(TrialFightWin2Ok _result)
    {
        OldTeamLevel.Value = CharacterMgr.Instance.TeamLevel.Value;
        // Star count is the number of completed star conditions on the current dungeon stage; for
        // example, conditions 1 and 3 met gives 0+1+1 = 2.
        if (DungeonMgr.Instance.GetCurrentDungeonStage().starRatingIsFinish1)
            starLevel.Value += 1;
        if (DungeonMgr.Instance.GetCurrentDungeonStage().starRatingIsFinish2)
            starLevel.Value += 1;
        if (DungeonMgr.Instance.GetCurrentDungeonStage().starRatingIsFinish3)
            starLevel.Value += 1;
        for (int i = 0; i < _result._rewards._hero_set.Count; i++)
        {
            rewardHeroIDs.Add(_result._rewards._hero_set[i]);
        }

        // Gold (2) and experience (4) are read into Glod and EXP and kept out of rewardItemIDs,
        // and every other item is listed as received; if one of these ids repeats, the last
        // quantity wins.
        for (int i = 0; i < _result._rewards._item_set.Count; i++)
        {
            //金币 = 2;经验 = 4;(以下对应协议)
            if (_result._rewards._item_set[i]._item_id == 4)
            {
                EXP.Value = (int)_result._rewards._item_set[i]._quantity;
                isLevelUp = CharacterMgr.Instance.Exp.Value < EXP.Value;
            }
            if (_result._rewards._item_set[i]._item_id == 2)
                Glod.Value = (int)_result._rewards._item_set[i]._quantity;
            if (_result._rewards._item_set[i]._item_id == 4 || _result._rewards._item_set[i]._item_id == 2)
                continue;
            rewardItemIDs.Add(_result._rewards._item_set[i]);
        }
        //下面是将战斗得到的装备在装备库中添加;
        ItemManager.Instance.AddEquipList(_result._rewards._equip_set);
        
        // The same equipment set was already given to ItemManager above; this only copies it into
        // the display list.
        for (int i = 0; i < _result._rewards._equip_set.Count; i++)
        {
            rewardEquiIDs.Add(_result._rewards._equip_set[i]);
        }
        
        // Sent after every list is filled, so listeners see the complete settlement.
        MsgSender.SendMsg(SendType.StagePassOk);
    }

    /// <summary>
    /// //处理服务器返回的数据 - 塔防
    /// </summary>
    /// <param name="_result"></param>
    private void DealWhitResultData(TowerFightWinOk2 _result)
    {
        // Attacker team id for the tower, used to find the heroes to show.
        int teamId = DungeonTeamIds.Get(EDungeonType.Tower, EDungeonTeamType.Attacker);

        OldTeamLevel.Value = CharacterMgr.Instance.TeamLevel.Value;

        // These heroes come from the attacker team, not from the response; each is rebuilt as a
        // HeroInfo1 from its current level, exp and star, narrowed by cast to the protocol field
        // types.
        List<int> list = BattleTeamMgr.Instance.GetBattleTeamBiz(teamId).HeroList;
        for (int i = 0; i < list.Count; i++)
        {
            HeroInfo1 tempHeroInfo = new HeroInfo1();
            tempHeroInfo._hero_id = (UInt16)list[i];
            tempHeroInfo._level = (byte)HeroModule.BizHero.GetBoHeroInList(list[i], true).level.Value;
            tempHeroInfo._exp = (UInt32)HeroModule.BizHero.GetBoHeroInList(list[i], true).exp.Value;
            tempHeroInfo._star = (byte)HeroModule.BizHero.GetBoHeroInList(list[i], true).starLevel.Value;
            rewardHeroIDs.Add(tempHeroInfo);
        }

        // Stars come straight from the server here rather than from stage conditions.
        starLevel.Value = _result._stars;
        for (int i = 0; i < _result._rewards._item_set.Count; i++)
        {
            //金币 = 2;经验 = 4;(以下对应协议)
            if (_result._rewards._item_set[i]._item_id == 4)
            {
                EXP.Value = (int)_result._rewards._item_set[i]._quantity;
                isLevelUp = CharacterMgr.Instance.Exp.Value < EXP.Value;
            }
            if (_result._rewards._item_set[i]._item_id == 2)
                Glod.Value = (int)_result._rewards._item_set[i]._quantity;
            // Only experience is skipped, so a gold entry both sets Glod and appears in
            // rewardItemIDs. No equipment from the response is read on this path.
            if (_result._rewards._item_set[i]._item_id == 4)
                continue;
            rewardItemIDs.Add(_result._rewards._item_set[i]);
        }

        MsgSender.SendMsg(SendType.StagePassOk);
    }

    /// <summary>
    /// 处理服务器返回的数据 - 推图
    /// </summary>
    /// <param name="_result"></param>
    private void DealWhitResultData(CustomPassResult2Ok _result)
    {
        starLevel.Value = _result._star;
        OldTeamLevel.Value = CharacterMgr.Instance.TeamLevel.Value;

        // The challenge reference is read here and used at the end as the key for star,
        // daily-count and chapter progress.
        RefChallenge refData = StageInfoMgr.Instance.chanllengeData.Value;

        //野外Boss奖励;
        for (int i = 0; i < _result._bosses_reward._item_set.Count; i++)
        {
            // Boss gold and experience are assigned, not added, so they set the base that spawn
            // gold later adds to.
            if (_result._bosses_reward._item_set[i]._item_id == 2)
                Glod.Value = (int)_result._bosses_reward._item_set[i]._quantity;
            if (_result._bosses_reward._item_set[i]._item_id == 4)
            {
                EXP.Value = (int)_result._bosses_reward._item_set[i]._quantity;
                isLevelUp = CharacterMgr.Instance.Exp.Value < EXP.Value;
            }
            if (_result._bosses_reward._item_set[i]._item_id == 2 || _result._bosses_reward._item_set[i]._item_id == 4)
                continue;
            rewardItemIDs.Add(_result._bosses_reward._item_set[i]);
        }

        // A failure while listing or storing equipment is logged and the rest of settlement
        // continues; entries already added to rewardEquiIDs stay, and the ItemManager call is
        // skipped if the loop threw.
        try
        {
            for (int i = 0; i < _result._bosses_reward._equip_set.Count; i++)
            {
                rewardEquiIDs.Add(_result._bosses_reward._equip_set[i]);
            }
            //装备层添加装备
            ItemManager.Instance.AddEquipList(_result._bosses_reward._equip_set);
        }
        catch (Exception ex)
        {
            CatDebugger.LogError(ex.Message);
        }

        for (int i = 0; i < _result._bosses_reward._hero_set.Count; i++)
        {
            rewardHeroIDs.Add(_result._bosses_reward._hero_set[i]);
        }


        //野怪奖励;
        for (int i = 0; i < _result._spawns_reward._item_set.Count; i++)
        {
            // Spawn gold adds to the boss gold; for example, 100 from the boss and 50 from spawns
            // gives 150. Spawn experience is skipped, so EXP reflects only the boss reward.
            if (_result._spawns_reward._item_set[i]._item_id == 2)
                Glod.Value += (int)_result._spawns_reward._item_set[i]._quantity;
            bool isHave = false;
            if (_result._spawns_reward._item_set[i]._item_id == 4)
                continue;
            if (_result._spawns_reward._item_set[i]._item_id == 2 || _result._spawns_reward._item_set[i]._item_id == 4)
                continue;

            // Spawn items merge into an entry with the same id by raising that entry's quantity in
            // place; for example, boss item 10 x3 plus spawn item 10 x2 leaves one entry x5.
            // Unmatched ids are appended.
            for (int j = 0; j < rewardItemIDs.Count; j++)
            {
                if (rewardItemIDs[j]._item_id == _result._spawns_reward._item_set[i]._item_id)
                {
                    rewardItemIDs[j]._quantity += _result._spawns_reward._item_set[i]._quantity;
                    isHave = true;
                    break;
                }
            }
            
            if(!isHave)
            rewardItemIDs.Add(_result._spawns_reward._item_set[i]);
        }

        try
        {
            for (int i = 0; i < _result._spawns_reward._equip_set.Count; i++)
            {
                rewardEquiIDs.Add(_result._spawns_reward._equip_set[i]);
            }
            //装备层添加装备
            ItemManager.Instance.AddEquipList(_result._spawns_reward._equip_set);
        }
        catch (Exception ex)
        {
            CatDebugger.LogError(ex.Message);
        }

        //关卡固定掉落
        for (int i = 0; i < _result._extra_reward._item_set.Count; i++)
        {
            // Fixed drops go to separate lists without the gold and experience filtering or the
            // merging used above.
            extraRewardItemIDs.Add(_result._extra_reward._item_set[i]);
        }
        //关卡固定掉落
        try 
        {
            for (int i = 0; i < _result._extra_reward._equip_set.Count; i++)
            {
                extraRewardEquiIDs.Add(_result._extra_reward._equip_set[i]);
            }
            //装备层添加装备
            ItemManager.Instance.AddEquipList(_result._extra_reward._equip_set);
        }
        catch (Exception ex)
        {
            CatDebugger.LogError(ex.Message);
        }

        //Charpter
        ChapterModel _chanel = PersistentMgr.Instance.GetInterface<ChapterModel>();
        //重置最大星级
        int preStar = _chanel.GetChallengeStarData(refData.id);
        // The best star count is only raised, never lowered.
        if (preStar < starLevel.Value)
        {
            _chanel.SetChallengeStarData(refData.id, starLevel.Value);
        }
        //重置每日挑战次数
        int times = _chanel.GetDailyChallengeTimes(refData.id) + 1;
        _chanel.SetDailyChallengeTimes(refData.id, times);
        //重置最大章节id
        int oldChapter = _chanel.GetNewChapterId();
        // The newest chapter id only moves forward.
        if (refData.chapterId > oldChapter)
        {
            _chanel.SetNewChapterId(refData.chapterId);
        }

        // Auto-fight is stopped before StagePassOk is sent.
        AutoFightMgr.Instance.Closedfire();
        MsgSender.SendMsg(SendType.StagePassOk);
    }
}
