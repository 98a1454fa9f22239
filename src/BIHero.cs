/*
 * Copies a server hero's id, level, star and rank; star is integer-divided by 10, so 35 becomes 3.
 */
using UnityEngine;

// 魔王入侵-英雄
public struct BIHero
{
    // 英雄id
    public int heroId;
    // 英雄等级
    public int level;
    // 英雄星级
    public int starLevel;
    // 英雄段位
    public int rankLevel;

    // 构造...
    public BIHero(NetClient.BossHero _hero)
    {
        heroId = _hero._hero_id;
        level = _hero._level;
        starLevel = _hero._star / 10;
        rankLevel = _hero._rank;
    }
}
