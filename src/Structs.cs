/*
 * Plain value types passed between UI and game code: draw results, UGC building placement data,
 * opponent summaries and battle records. Because they are structs they are copied on assignment,
 * but their List fields are references, so every copy shares and can change the same lists.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 抽奖结果
/// </summary>
public struct LuckDrawResultInfo
{
    public int ItemId;
    public int Count;
    public bool IsHeroActived;
}

public struct NewUGCBuildPosInfo
{
    public Vector3 localPosition;
    public UGC_BUILDING_TYPE buildingType;
    public int index;
}

public struct NewUGCBuildingData
{
    public int trapId;
    public int row;
    public int column;
    public int gridIndex;
    public UGC_BUILDING_TYPE buildingType;
    public Vector3 localPosition;
}

/// <summary>
/// 对手信息
/// </summary>
public struct OpponentInfo
{
    public string name;
    public int teamLevel;
    public int rank;
    public int combatPower;
    public int captainId;
    public List<TeamViewHeroData> heroList;
    public int TeamViewID;
    public int Periodnumber;
}

public struct PlayerBattleRecorder
{
    public string Name;
    public List<int> HeroId;
    public List<int> HeroHurt;
}

public struct PvpFightInfo
{
    public int FightID;
    public string OpponentName;
    public int OpponentLeven;
    public List<int> HeroList;
    public int Icon;
}
