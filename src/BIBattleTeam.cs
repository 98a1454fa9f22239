/*
 * Groups one player's id, power and hero list into a battle team value; the hero list is stored by
 * reference, not copied.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 魔王来袭-战斗队伍...
/// </summary>
public struct BIBattleTeam
{
    // 玩家ID...
    public int PlayerId;
    // 战斗力...
    public int Power;
    // 小伙伴...
    public List<BIHero> Heros;

    // 构造函数...
    public BIBattleTeam(int _playerId, int _power, List<BIHero> _heroes)
    {
        PlayerId = _playerId;
        Power = _power;
        Heros = _heroes;
    }
}
