/*
 * Enums and two structs for UGC editing and battle: actor, barrack, camp, tile, trap and unit
 * kinds, a serialized grid cell record and an opponent summary. Most enums count from zero, and a
 * few pin explicit values.
 */
using UnityEngine;

public enum UGCActorType
{
    UGCActorAtkPlayer,
    UGCActorAtkMonster,
    UGCActorDefMonster,
    UGCActorDefPlayer
}

public enum UGCBarrackType
{
    BuBing,
    DaoZei,
    MuShi,
    GongShou,
    FaShi,
    /// <summary>
    /// NONE is -1, so it is not the default value; BuBing at 0 is.
    /// </summary>
    NONE = -1,
}

public enum UGCCampAttr
{
    owner,
    ally,
    enemy,
    FloatIsland
}

public enum UGCCardSettingMode
{
    UGCCardSettingAtk,
    UGCCardSettingDef
}

public enum UGCChestState
{
    Closs,
    InTheOpen,
    Opened
}

public enum UGCEditState
{
    None,
    Tile,
    TearDown
}

public enum UGCGlobalSkillType
{
    /// <summary>
    /// Counting from 1 makes LifeRecover 5 and leaves 0, the default, without a name.
    /// </summary>
    FrostAreas = 1,
    ElectromagneticAreas,
    ParticleCannon,
    EnergyAreas,
    LifeRecover
}

/// <summary>
/// A default instance has mBuildingType 0, which is TYPE_TRAP rather than TYPE_NONE, and
/// mLocalPosition at the zero vector.
/// </summary>
public struct UGCGridSerilizeData
{
    public int mPosIndex;
    public int mX;
    public int mZ;
    public int mPlaceBuildingId;
    public Vector3 mLocalPosition;
    public int mStationHeroId;
    public UGC_BUILDING_TYPE mBuildingType;
}

public enum UGCItemCtrlState
{
    DragSource,
    DragTarget,
    DragDuration,
    View
}

public enum UGCItemSelectType
{
    All,
    OnlyActive,
    OnlyInActive
}

public enum UGCMapCtrlType
{
    None,
    Move,
    Scale
}

public struct UGCSceneOpponentInfo
{
    public int mPosId;
    public string mName;
    public int mServerId;
    public int mIconId;
    public int mScore;
    public int mIron;
    public int mMapId;
    public int mMapLevel;
    public int mTeamLevel;
}

public enum UGCSceneTileType
{
    None,
    Cloud,
    UserCastle,
    EnemyCastle,
    ResourceCastle,
    PveCastle
}

public enum UGCSettingWinFrame
{
    EditSkillFrame,
    EditCardFrame
}

public enum UGCTileMiscType
{
    None,
    /// <summary>
    /// Tile_Mk_j has the value (k-1)*4 + j, so Tile_M2_1 is 5 and Tile_M6_4 is 24.
    /// </summary>
    Tile_M1_1,
    Tile_M1_2,
    Tile_M1_3,
    Tile_M1_4,
    Tile_M2_1,
    Tile_M2_2,
    Tile_M2_3,
    Tile_M2_4,
    Tile_M3_1,
    Tile_M3_2,
    Tile_M3_3,
    Tile_M3_4,
    Tile_M4_1,
    Tile_M4_2,
    Tile_M4_3,
    Tile_M4_4,
    Tile_M5_1,
    Tile_M5_2,
    Tile_M5_3,
    Tile_M5_4,
    Tile_M6_1,
    Tile_M6_2,
    Tile_M6_3,
    Tile_M6_4
}

public enum UGCTotalScoreType
{
    /// <summary>
    /// No member is 0, so a default UGCTotalScoreType names neither Trap nor Card.
    /// </summary>
    Trap = 1,
    Card = 2
}

public enum UGCTrapType
{
    None,
    Interval,
    Shoot,
    Condition,
    Laser,
    Multi,
    Summon,
    Station
}

public enum UGCUnitType
{
    trap,
    turret,
    hero,
    hq
}

public enum UGCWayType
{
    Top,
    Middle,
    Bottom
}
