/*
 * Singleton state for editing a UGC castle map. EnterUGCCastleEdit records the map, level, side
 * and biz and resets the mode, and ExitUGCCastleEdit clears the placed buildings and the index
 * table. EditState moves between None, Tile and TearDown: only the owner can tile, tiling is
 * refused during tear-down, and tear-down is entered without checks. Trap changes ask the
 * persistent map data first (Tile and UnTile), and only then update the scene object, the
 * index-to-building table and buildingMgr.usedTrapList, which must stay in step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UGC城堡编辑：进入/退出某张地图的编辑，陷阱的摆放(Tile)和拆除(TearDown)模式。
/// 陷阱只能放在地图预设的陷阱位上，能否放下由地图数据(CanTileId)判断。
/// </summary>
public class UGCCastleEditMgr : Singleton<UGCCastleEditMgr>
{
    /// <summary>
    /// 格子宽度，建筑站在格子中心
    /// </summary>
    public const float GridSize = 4f;

    public UGCEditBuildingMgr buildingMgr = new UGCEditBuildingMgr();

    public int MapId { get; private set; }
    public int MapLevel { get; private set; }
    public UGCCampAttr UgcCampAttr { get; private set; }
    public UGCBiz UgcBiz { get; private set; }
    public UGCEditState EditState { get; private set; }
    /// <summary>
    /// 摆放模式下选中的陷阱id，-1为没有
    /// </summary>
    public int TileTrapId { get; private set; }

    public event Action TileTrapEvent;
    public event Action TearDownTrapEvent;

    private CastleTerrain mCurTerrain;
    // 陷阱位index -> 场景上的建筑
    private Dictionary<int, UGCBuilding> mIndexToBuilding = new Dictionary<int, UGCBuilding>();

    public UGCCastleEditMgr()
    {
        TileTrapId = -1;
    }

    public void EnterUGCCastleEdit(int _mapId, int _mapLevel, UGCCampAttr _campAttr, UGCBiz _ugcBiz)
    {
        MapId = _mapId;
        MapLevel = _mapLevel;
        UgcCampAttr = _campAttr;
        UgcBiz = _ugcBiz;
        EditState = UGCEditState.None;
        TileTrapId = -1;
        // The terrain is dropped so that GetCurTerrain finds or builds one for the new map on next
        // use.
        mCurTerrain = null;
    }

    public void ExitUGCCastleEdit()
    {
        EditState = UGCEditState.None;
        TileTrapId = -1;
        // buildingMgr and the index table are cleared together, so no lookup by index returns a
        // building from the previous session.
        buildingMgr.Clear();
        mIndexToBuilding.Clear();
        mCurTerrain = null;
    }

    /// <summary>
    /// 当前编辑的地形，场景里没有时新建一个
    /// </summary>
    public CastleTerrain GetCurTerrain()
    {
        if (mCurTerrain == null)
        {
            // The scene search runs only when no terrain is cached, and Init runs once per cached
            // terrain with the current map id and level.
            mCurTerrain = UnityEngine.Object.FindObjectOfType<CastleTerrain>();
            if (mCurTerrain == null)
            {
                mCurTerrain = new GameObject("CastleTerrain").AddComponent<CastleTerrain>();
            }
            mCurTerrain.Init(MapId, MapLevel);
        }
        return mCurTerrain;
    }

    public void RecordBuildingIndex(int _index, UGCBuilding _building)
    {
        // The indexer overwrites any earlier building at the index without recycling it; TileTrap
        // recycles the old one before calling here.
        mIndexToBuilding[_index] = _building;
    }

    public UGCBuilding GetBuildingByIndex(int _index)
    {
        UGCBuilding building;
        // A missing index leaves building null, which is returned.
        mIndexToBuilding.TryGetValue(_index, out building);
        return building;
    }

    #region 摆放/拆除模式

    /// <summary>
    /// 只有自己的基地可以摆放陷阱，拆除模式下不能进入
    /// </summary>
    public bool EnterTrapTileMode(int _trapId)
    {
        // Returns false and leaves the state unchanged on an opponent's map or during tear-down.
        if (UgcCampAttr != UGCCampAttr.owner || EditState == UGCEditState.TearDown)
        {
            return false;
        }
        TileTrapId = _trapId;
        EditState = UGCEditState.Tile;
        ShowTrapSlots(true);
        return true;
    }

    public void ExitTrapTileMode()
    {
        if (EditState != UGCEditState.Tile)
        {
            return;
        }
        TileTrapId = -1;
        EditState = UGCEditState.None;
        ShowTrapSlots(false);
        if (UgcBiz != null)
        {
            // Also resets the biz's selected trap to -1.
            UgcBiz.SetCurSelectedTrap(-1);
        }
    }

    public void EnterTearDownMode()
    {
        // Sets tear-down regardless of the current mode or side.
        EditState = UGCEditState.TearDown;
    }

    public void ExitTearDownMode()
    {
        if (EditState == UGCEditState.TearDown)
        {
            EditState = UGCEditState.None;
        }
    }

    private void ShowTrapSlots(bool _show)
    {
        // The grid is found by a scene search on each call; without one, nothing is shown or
        // hidden.
        UGCCampGridCtrl grid = UnityEngine.Object.FindObjectOfType<UGCCampGridCtrl>();
        if (grid != null)
        {
            grid.ShowGrid(_show);
        }
    }

    #endregion

    #region 陷阱

    /// <summary>
    /// 新建一个编辑用的建筑对象，挂在地形下；_index为-1时表示还没有落位(拖动中)
    /// </summary>
    public UGCBuilding GetUGCEditBuilding(int _index, UGC_BUILDING_TYPE _type, int _buildingId)
    {
        GameObject go = null;
        if (_type == UGC_BUILDING_TYPE.TYPE_TRAP)
        {
            // 陷阱栏给的是陷阱的类别id(小于100)，取玩家该陷阱当前等级的配置
            RefUGCTrap refData = _buildingId < 100
                ? Singleton<PersistentMgr>.Instance.GetInterface<IUGCMapInterface>().GetBoUGCItem().GetTrapById(_buildingId).GetRefData()
                : RefUGCTrap.GetRefData(_buildingId);
            GameObject original = Singleton<LocalAssetMgr>.Instance.Load_Actor(RefActor.GetRefData(refData.actorID).ModelId, false);
            if (original != null)
            {
                go = UnityEngine.Object.Instantiate(original) as GameObject;
            }
        }
        // When no model loads, or the type is not a trap, an empty object named after the type and
        // id is used, so a building component can still be attached.
        if (go == null)
        {
            go = new GameObject(_type.ToString() + _buildingId);
        }
        go.SetActive(true);
        // Parented to the terrain with its local space kept; the terrain is created first if the
        // scene lacks one.
        go.transform.SetParent(GetCurTerrain().transform, false);

        UGCBuilding building = null;
        switch (_type)
        {
            case UGC_BUILDING_TYPE.TYPE_TRAP:
                building = go.AddMissingComponent<UGCEditTrap>();
                break;
            case UGC_BUILDING_TYPE.TYPE_TURRENT:
                building = go.AddMissingComponent<UGCEditTurret>();
                break;
            case UGC_BUILDING_TYPE.TYPE_BARRACK:
                building = go.AddMissingComponent<UGCEditBarrack>();
                break;
            case UGC_BUILDING_TYPE.TYPE_DEFEND_HQ:
                building = go.AddMissingComponent<UGCEditHQ>();
                break;
            default:
                building = go.AddMissingComponent<UGCBuilding>();
                break;
        }
        building.Type = _type;
        building.Id = _buildingId;
        // A negative index, used while dragging, is not recorded in the index table.
        if (_index >= 0)
        {
            RecordBuildingIndex(_index, building);
        }
        return building;
    }

    /// <summary>
    /// 地形本地坐标所在格子的index(行×列数+列)，格子不是陷阱位或在地图外时为-1
    /// </summary>
    public int FindTrapSlot(Vector3 _localPos)
    {
        UGCBuildingMapInfo mapInfo = GetMapInfo();
        // Negative coordinates are rejected before the cast, because int truncation would turn -1
        // / 4 into cell 0.
        if (mapInfo == null || _localPos.x < 0 || _localPos.z < 0)
        {
            return -1;
        }
        // x picks the row and z the column. Example: with GridSize 4 and 10 columns, local (9, 0,
        // 13) gives row 2, column 3 and index 2 × 10 + 3 = 23.
        int row = (int)(_localPos.x / GridSize);
        int column = (int)(_localPos.z / GridSize);
        if (row >= mapInfo.mapRows || column >= mapInfo.mapColumns)
        {
            return -1;
        }
        int index = row * mapInfo.mapColumns + column;
        UGCBuildingMapInfo.UGCBuildingBase slot;
        // The index must name a trap slot in the map's building table; empty cells and other
        // building types give -1.
        if (!mapInfo.GetAllBuildingDict().TryGetValue(index, out slot) || slot.type != UGC_BUILDING_TYPE.TYPE_TRAP)
        {
            return -1;
        }
        return index;
    }

    /// <summary>
    /// 把拖动中的陷阱放到_index陷阱位；位子被占、陷阱不可用或超出消耗上限时返回false。
    /// _isOwn为已摆好的陷阱换位置，不再检查数量和消耗
    /// </summary>
    public bool TileTrap(int _index, int _trapId, UGCBuilding _building, bool _isOwn = false)
    {
        IUGCMapInterface mapData = Singleton<PersistentMgr>.Instance.GetInterface<IUGCMapInterface>();
        // The map data decides first; when it refuses, nothing in the scene or the tables changes.
        if (_index < 0 || mapData == null || !mapData.Tile(_index, _trapId, _isOwn))
        {
            return false;
        }
        UGCBuilding old = GetBuildingByIndex(_index);
        // Another building already at the target is removed from the used list and recycled. The
        // dragged building is kept when it lands on its own slot.
        if (old != null && old != _building)
        {
            buildingMgr.usedTrapList.Remove(old);
            old.Recycle();
        }
        UGCBuildingMapInfo mapInfo = GetMapInfo();
        int columns = mapInfo.mapColumns;
        // The index is split back into row and column by the column count; for example, 23 with 10
        // columns gives row 2, column 3.
        _building.Initialize(UGC_BUILDING_TYPE.TYPE_TRAP, _trapId, UGCMapInfoManager.Instance.GetLocalPosition(_index / columns, _index % columns), _index);
        RecordBuildingIndex(_index, _building);
        // The Contains check keeps a moved trap from being listed twice.
        if (!buildingMgr.usedTrapList.Contains(_building))
        {
            buildingMgr.usedTrapList.Add(_building);
        }
        if (TileTrapEvent != null)
        {
            TileTrapEvent();
        }
        return true;
    }

    /// <summary>
    /// 把_fromIndex上已摆好的陷阱移到_toIndex；放不下时留在原位
    /// </summary>
    public bool MoveTrap(int _fromIndex, int _toIndex, UGCBuilding _building)
    {
        IUGCMapInterface mapData = Singleton<PersistentMgr>.Instance.GetInterface<IUGCMapInterface>();
        UGCBuildingMapInfo mapInfo = GetMapInfo();
        int columns = mapInfo.mapColumns;
        // A missing target, the same slot, or a failed UnTile snaps the building back to its old
        // cell and leaves the data unchanged.
        if (_toIndex < 0 || _toIndex == _fromIndex || !mapData.UnTile(_fromIndex))
        {
            _building.transform.localPosition = UGCMapInfoManager.Instance.GetLocalPosition(_fromIndex / columns, _fromIndex % columns);
            return false;
        }
        // The old entry is removed before tiling, so the table does not keep the moved building
        // under its old index.
        mIndexToBuilding.Remove(_fromIndex);
        if (TileTrap(_toIndex, _building.Id, _building))
        {
            return true;
        }
        // When the target is refused, the trap is tiled back at its old slot with _isOwn true,
        // which skips the count and cost checks, and false is returned.
        TileTrap(_fromIndex, _building.Id, _building, true);
        return false;
    }

    /// <summary>
    /// 拆除模式下拆掉_index陷阱位上的陷阱
    /// </summary>
    public bool TearDownTrap(int _index)
    {
        if (EditState != UGCEditState.TearDown)
        {
            return false;
        }
        IUGCMapInterface mapData = Singleton<PersistentMgr>.Instance.GetInterface<IUGCMapInterface>();
        if (mapData == null || !mapData.UnTile(_index))
        {
            return false;
        }
        UGCBuilding building = GetBuildingByIndex(_index);
        // The data has already been untiled even when no scene building is recorded at the index.
        if (building != null)
        {
            mIndexToBuilding.Remove(_index);
            buildingMgr.usedTrapList.Remove(building);
            building.Recycle();
        }
        if (TearDownTrapEvent != null)
        {
            TearDownTrapEvent();
        }
        return true;
    }

    private UGCBuildingMapInfo GetMapInfo()
    {
        IUGCMapInterface mapData = Singleton<PersistentMgr>.Instance.GetInterface<IUGCMapInterface>();
        if (mapData == null)
        {
            return null;
        }
        // The owner edits their own battle map info; any other side reads the current opponent's.
        return UgcCampAttr == UGCCampAttr.owner ? mapData.GetMyBattleMapInfo() : mapData.GetCurOpponentBattleMapInfo();
    }

    #endregion
}
