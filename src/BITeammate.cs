/*
 * Holds one team member's profile, readiness, remaining assists and hero list as built from a
 * server teammate; Reset clears the slot back to zeros and empty names.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 玩家...
/// </summary>
public struct BITeammate
{
    // PlayerId...
    public int PlayerId;
    // 玩家名称...
    public string Name;
    // 玩家公会名称...
    public string GuildName;
    // 玩家等级...
    public int Level;
    // 玩家关系...
    public byte Relation;
    // 玩家战力...
    public int Power;
    // 是否已准备...
    public bool Ready;
    // 协助次数
    public byte AssistTimesLeft;
    // 小伙伴列表...
    public List<BIHero> HeroList;

    // 构造函数...
    public BITeammate(NetClient.BossTeammate _teammate)
    {
        PlayerId = (int)_teammate._player_id;
        Name = _teammate._name;
        GuildName = _teammate._guild_name;
        Level = _teammate._level;
        Relation = _teammate._relation;
        Power = (int)_teammate._power;
        Ready = _teammate._ready;
        AssistTimesLeft = _teammate._assist_times_left;
        // Always a fresh list, empty when the server sends no heroes, so a constructed teammate
        // never has a null HeroList.
        HeroList = new List<BIHero>();
        for (int i = 0; i < _teammate._heros.Count; i++)
        {
            HeroList.Add(new BIHero(_teammate._heros[i]));
        }
    }

    public void Reset()
    {
        this.PlayerId = 0;
        this.Name = string.Empty;
        this.GuildName = string.Empty;
        this.Level = 0;
        this.Relation = 0;
        this.Power = 0;
        this.Ready = false;
        this.AssistTimesLeft = 0;
        // Unlike the constructor, Reset leaves HeroList null, which is why SetReady in
        // BITeammateBiz checks for null before Count.
        this.HeroList = null;
    }
}
