/*
 * Plain data holders for the duelist mode: DuelistBattleBiz carries both players' info and a
 * finish time for a battle, and DuelistBattleResBiz carries the result, names, icons, title, star
 * and score changes, rewards and per-hero stat lists.
 */
using System.Collections.Generic;
using UnityEngine;
using NetClient;
using PCustomDataType;

public class DuelistBattleBiz : CatBizBase
{
    public uint DungeonFinMs;

    public NetPlayerInfo MyInfo = null;
    public NetPlayerInfo EnemyInfo = null;
    public DuelistBattleBiz()
    {

    }
}
public class DuelistBattleResBiz : CatBizBase
{
    public bool Win;

    public string MyName;
    public string EnemyName;
    public int MyIcon;
    public int EnemyIcon;

    public string OldTitle;
    public string NewTitle;
    public int OldStar;
    public int NewStar;
    public int NextTitleScore;
    public int Score;
    public int AddScore;

    public int RewardGold;
    public bool TitleReward;

    public int DuelistCoin = 0;
    public int DuelistDiamond = 0;

    /// <summary>
    /// Neither list is created here, so both stay null until whoever fills this result assigns
    /// them.
    /// </summary>
    public List<DuelistPlayerHeroStat> MyHerosDemageData;
    public List<DuelistPlayerHeroStat> EnemyHerosDemageData;
}
