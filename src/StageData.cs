/*
 * Describes one stage: scene and guide names, the player's start pose, waypoints, completion type
 * and server id. It also lists the ids of doors, triggers, units, traps, scene buffs, navigation
 * paths and unit events. A row comes either from the config table through GetRefData or from an
 * asset copied in by LoadFromSO. GetRefData returns null on a missing id without logging.
 */
using System.Collections.Generic;
using UnityEngine;

public class StageData : CatConfigDataBase<StageData>
{
    [PrimaryKey]
    public int Id;

    public string stageName;
    
    public string sceneName;

    public string guideDataName;

    public List<int> doorIds = new List<int>();

    public List<int> triggerIds = new List<int>();

    public List<int> unitDataIds = new List<int>();

    public string roamAnimation;

    public Vector3 playerPosition;

    public Vector3 playerRotation;

    public List<string> wayPoints = new List<string>();

    public string levelInfo;

    public CompleteType completeType;

    public string arguments;

    public string EnvironmentAreaName;

    public int DefaultSpaceTimeType;

    public List<int> trapIdList = new List<int>();

    public List<int> sceneBuffIdList = new List<int>();

    /// <summary>
    /// 玩法类型
    /// </summary>
    public EDungeonType dungeonType = EDungeonType.LevelChallenge;

    public List<int> TargetIDs = new List<int>();
    
    public int Id_Server;

    public int ProtectTargetUnitID;

    public float OverTime;

    public Vector3 Destination;

    public bool IsCanAttack;

    public List<int> navigationPathIdList = new List<int>();

    public List<int> UnitEventIDs = new List<int>();
    /// <summary>
    /// [Ignore] excludes this list from table column mapping, and nothing in this file fills it.
    /// </summary>
    [Ignore]
    public List<UnitEventData> UnitEvents = new List<UnitEventData>();

    public static StageData GetRefData(int _id)
    {
        return GetDataByKey(_id);
    }

    /// <summary>
    /// Copies scalar fields from the asset. Lists are appended to, not replaced, so calling this
    /// twice on one instance duplicates wayPoints and TargetIDs. doorIds, triggerIds, unitDataIds, trap, buff,
    /// navigation and event id lists are not filled here.
    /// </summary>
    public void LoadFromSO(SoStageData _data)
    {
        Id = _data.Id;
        stageName = _data.stageName;
        sceneName = _data.sceneName;
        guideDataName = _data.guideDataName;
        roamAnimation = _data.roamAnimation;
        playerPosition = _data.playerPosition;
        playerRotation = _data.playerRotation;
        levelInfo = _data.levelInfo;
        completeType = _data.completeType;
        // The source asset's lists must be non-null, because AddRange throws on a null collection.
        wayPoints.AddRange(_data.wayPoints);
        arguments = _data.arguments;
        EnvironmentAreaName = _data.EnvironmentAreaName;
        DefaultSpaceTimeType = _data.DefaultSpaceTimeType;
        TargetIDs.AddRange(_data.TargetIDs);
        Id_Server = _data.Id_Server;
        ProtectTargetUnitID = _data.ProtectTargetUnitID;
        OverTime = _data.OverTime;
        Destination = _data.Destination;
        IsCanAttack = _data.IsCanAttack;
        dungeonType = _data.dungeonType;
    }
}
