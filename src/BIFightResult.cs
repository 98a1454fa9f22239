/*
 * Copies a server fight result into a client struct: boss id and levels, duration, outcome, own
 * damage cast to int, record flags, rewards and reward count. It also builds one
 * PlayerBattleRecorder per player, holding parallel lists of hero ids and hero damage.
 */
using UnityEngine;
using System.Collections.Generic;
using NetClient;

/// <summary>
/// 魔王来袭-战斗结果...
/// </summary>
public struct BIFightResult
{
    // BossID
    public int BossId;
    // BossLevel
    public int BossLevel;
    // BossNewLevel
    public int BossNewLevel;
    // 战斗用时...
    public int FightTime;
    // 胜负...
    public bool IsWin;
    /// <summary>
    /// 伤害值
    /// </summary>
    public int damage;
    /// <summary>
    /// 是否创造新的历史记录
    /// </summary>
    public bool isHistoryMax;
    /// <summary>
    /// 今日最高记录
    /// </summary>
    public bool isTodayMax;
    //玩家战斗记录...
    public List<PlayerBattleRecorder> BattleRecorder;
    //奖励...
    public GainItemBatch Rewards;
    //已获得奖励次数
    public int BossRewardTimes;

    // 构造函数...
    public BIFightResult(NetClient.BossFightResult _result)
    {
        BossId = _result._boss_id;
        BossLevel = _result._boss_level;
        BossNewLevel = _result._new_boss_level;
        FightTime = _result._fight_duration;
        IsWin = _result._win;
        damage = (int)_result._my_boss_hurt;
        isHistoryMax = _result._his_max;
        isTodayMax = _result._today_max;
        BattleRecorder = new List<PlayerBattleRecorder>();
        // Filled field by field without new, which C# allows only for a struct, so each Add at the
        // end of the loop stores a copy.
        PlayerBattleRecorder attackerRecorder;
        for (int i = 0; i < _result._player_stats.Count; i++)
        {
            attackerRecorder.Name = _result._player_stats[i]._name;
            // New lists on every pass keep each stored copy from sharing hero lists with the next
            // player.
            attackerRecorder.HeroId = new List<int>();
            attackerRecorder.HeroHurt = new List<int>();
            for (int j = 0; j < _result._player_stats[i]._hero_stats.Count; j++)
            {
                attackerRecorder.HeroId.Add((int)_result._player_stats[i]._hero_stats[j]._hero_id);
                // HeroId[k] and HeroHurt[k] describe the same hero, since both lists grow
                // together.
                attackerRecorder.HeroHurt.Add((int)_result._player_stats[i]._hero_stats[j]._hurt);
            }
            this.BattleRecorder.Add( attackerRecorder );
        }
        Rewards = _result._rewards;
        BossRewardTimes = _result._boss_reward_times;
    }
}
