/*
 * Loads building map assets through LocalAssetMgr and caches them by map id. It restores their
 * parent links and converts between world positions and grid cells 4 units wide, with a cell's
 * centre at 4 times its row or column plus 2. Load must run for a map id before
 * GetBuildingTileInfo or GetBuildingPosInfoList can answer for it. A separately loaded guide map
 * is exposed through ClientRobot.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// UGC生存地图系统
/// 主要包含功能
///  地图数据ScriptableObject
/// </summary>
public class UGCMapInfoManager : Singleton<UGCMapInfoManager>
{
    /// <summary>
    /// The outer key is the map id and the inner key a level, but Load only writes level 1 and both
    /// lookups read level 1.
    /// </summary>
    private Dictionary<int, Dictionary<int, UGCBuildingMapInfo>> __building_mapInfo_dict = new Dictionary<int, Dictionary<int, UGCBuildingMapInfo>>();

    private UGCBuildingMapInfo __clientRobot;

    /// <summary>
    /// Loads the guide map on first access, using the current guide phase plus one and the "pve_"
    /// prefix.
    /// </summary>
    public UGCBuildingMapInfo ClientRobot
    {
        get
        {
            if (__clientRobot == null)
            {
                InitializeClientRobot();
            }
            return __clientRobot; 
        }
    }

    public void InitializeClientRobot() 
    {
        if (__clientRobot == null)
            __clientRobot = Singleton<LocalAssetMgr>.Instance.Load_UGCBuildingMapInfo(NewUGCDungeonStage.CurrentGuidePhase + 1, "pve_");
    }

    /// <summary>
    /// Every call reloads the asset and overwrites the cached level-1 entry. Before caching, it
    /// wires the same parent links as BuildRelation.
    /// </summary>
    public UGCBuildingMapInfo Load(int _map_id)
    {
        if (!__building_mapInfo_dict.ContainsKey(_map_id))
        {
            __building_mapInfo_dict.Add(_map_id, new Dictionary<int, UGCBuildingMapInfo>());
        }
        UGCBuildingMapInfo _mapinfo = Singleton<LocalAssetMgr>.Instance.Load_UGCBuildingMapInfo(_map_id);
        for (int j = 0; j < _mapinfo.defendHeadquarters.barracks.Count; j++)
        {
            _mapinfo.defendHeadquarters.barracks[j].parent = _mapinfo.defendHeadquarters;
            for (int k = 0; k < _mapinfo.defendHeadquarters.barracks[j].turrents.Count; k++)
            {
                _mapinfo.defendHeadquarters.barracks[j].turrents[k].parent = _mapinfo.defendHeadquarters.barracks[j];
            }
            for (int k = 0; k < _mapinfo.defendHeadquarters.barracks[j].traps.Count; k++)
            {
                _mapinfo.defendHeadquarters.barracks[j].traps[k].parent = _mapinfo.defendHeadquarters.barracks[j];
            }
        }
        for (int j = 0; j < _mapinfo.defendHeadquarters.turrents.Count; j++)
        {
            _mapinfo.defendHeadquarters.turrents[j].parent = _mapinfo.defendHeadquarters;
        }
        for (int j = 0; j < _mapinfo.defendHeadquarters.traps.Count; j++)
        {
            _mapinfo.defendHeadquarters.traps[j].parent = _mapinfo.defendHeadquarters;
        }

        __building_mapInfo_dict[_map_id][1] = _mapinfo;
        return __building_mapInfo_dict[_map_id][1];
    }

    public NewUGCBuildingData GetBuildingTileInfo(int _map_id, int _map_level, Vector3 _pos)
    {
        if (!__building_mapInfo_dict.ContainsKey(_map_id))
        {
            CatDebugger.LogError("GetBuildingTileInfo 传入了不存在的地图ID : " + _map_id);
            // Unknown map ids are logged and answered with a default value, whose building type is
            // whatever the enum's zero value is.
            return default(NewUGCBuildingData);
        }
        NewUGCBuildingData _buildingData;
        UGCBuildingMapInfo _mapInfo = __building_mapInfo_dict[_map_id][1];
        // World x gives the row and z the column, 4 units per cell, truncated by the int cast. For
        // (9.5, y, 13) with 10 columns the cell is row 2, column 3, grid index 23, and
        // localPosition is (10, y, 14).
        int pos_row = (int)(_pos.x / 4);
        int pos_column = (int)(_pos.z / 4);
        int _gridIndex = pos_row * _mapInfo.mapColumns + pos_column;
        _buildingData.column = pos_column;
        _buildingData.row = pos_row;
        _buildingData.gridIndex = _gridIndex;
        _buildingData.trapId = 0;
        _buildingData.localPosition = new Vector3(pos_row * 4 + 2, _pos.y, pos_column * 4 + 2);
        // The building lookup is keyed by building index, so a building is found only when its
        // index equals this grid index.
        Dictionary<int, UGCBuildingMapInfo.UGCBuildingBase> _targetDic = _mapInfo.GetAllBuildingDict();
        if (_targetDic.ContainsKey(_gridIndex))
        {
            _buildingData.buildingType = _targetDic[_gridIndex].type;
        }
        else
        {
            _buildingData.buildingType = UGC_BUILDING_TYPE.TYPE_NONE;
        }
        return _buildingData;
    }

    /// <summary>
    /// Lists the build spots of traps and turrets whose activeLevel is at most _map_level. The
    /// order is headquarters traps, then headquarters turrets, then each barrack's traps and
    /// turrets. Barracks and headquarters themselves are not listed, and an unknown map returns
    /// null.
    /// </summary>
    public List<NewUGCBuildPosInfo> GetBuildingPosInfoList(int _map_id, int _map_level=1)
    {
        if (!__building_mapInfo_dict.ContainsKey(_map_id))
        {
            CatDebugger.LogError("GetBuildingTileInfo 传入了不存在的地图ID : " + _map_id);
            return null;
        }
        NewUGCBuildPosInfo _buildInfo = default(NewUGCBuildPosInfo);
        UGCBuildingMapInfo _mapInfo = __building_mapInfo_dict[_map_id][1];
        List<NewUGCBuildPosInfo> _ret_list = new List<NewUGCBuildPosInfo>();
        for (int i = 0; i < _mapInfo.defendHeadquarters.traps.Count; i++)
        {
            if (_mapInfo.defendHeadquarters.traps[i].activeLevel>_map_level)
            {
                continue;    
            }
            _buildInfo.index = _mapInfo.defendHeadquarters.traps[i].index;
            // Row is index / mapColumns and column is index % mapColumns, each mapped to its cell
            // centre. With 10 columns index 23 gives (10, 0, 14), which inverts
            // GetBuildingTileInfo.
            _buildInfo.localPosition = new Vector3(_buildInfo.index / _mapInfo.mapColumns * 4 + 2, 0, _buildInfo.index % _mapInfo.mapColumns * 4 + 2);
            _buildInfo.buildingType = UGC_BUILDING_TYPE.TYPE_TRAP;
            _ret_list.Add(_buildInfo);
        }
        for (int i = 0; i < _mapInfo.defendHeadquarters.turrents.Count; i++)
        {
            if (_mapInfo.defendHeadquarters.turrents[i].activeLevel > _map_level)
            {
                continue;    
            }
            _buildInfo.index = _mapInfo.defendHeadquarters.turrents[i].index;
            _buildInfo.localPosition = new Vector3(_buildInfo.index / _mapInfo.mapColumns * 4 + 2, 0, _buildInfo.index % _mapInfo.mapColumns * 4 + 2);
            _buildInfo.buildingType = UGC_BUILDING_TYPE.TYPE_TURRENT;
            _ret_list.Add(_buildInfo);
        }
        for (int i = 0; i < _mapInfo.defendHeadquarters.barracks.Count; i++)
        {
            for (int j = 0; j < _mapInfo.defendHeadquarters.barracks[i].traps.Count; j++)
            {
                if (_mapInfo.defendHeadquarters.barracks[i].traps[j].activeLevel > _map_level)
                {
                    continue;    
                }
                _buildInfo.index = _mapInfo.defendHeadquarters.barracks[i].traps[j].index;
                _buildInfo.localPosition = new Vector3(_buildInfo.index / _mapInfo.mapColumns * 4 + 2, 0, _buildInfo.index % _mapInfo.mapColumns * 4 + 2);
                _buildInfo.buildingType = UGC_BUILDING_TYPE.TYPE_TRAP;
                _ret_list.Add(_buildInfo);
            }
            for (int j = 0; j < _mapInfo.defendHeadquarters.barracks[i].turrents.Count; j++)
            {
                if (_mapInfo.defendHeadquarters.barracks[i].turrents[j].activeLevel > _map_level)
                {
                    continue;    
                }
                _buildInfo.index = _mapInfo.defendHeadquarters.barracks[i].turrents[j].index;
                _buildInfo.localPosition = new Vector3(_buildInfo.index / _mapInfo.mapColumns * 4 + 2, 0, _buildInfo.index % _mapInfo.mapColumns * 4 + 2);
                _buildInfo.buildingType = UGC_BUILDING_TYPE.TYPE_TURRENT;
                _ret_list.Add(_buildInfo);
            }
        }
        return _ret_list;
    }

    /// <summary>
    /// Returns the cell centre at ground height 0, so row 2, column 3 gives (10, 0, 14).
    /// </summary>
    public Vector3 GetLocalPosition(int _row, int _column)
    {
        return new Vector3(_row * 4 + 2, 0, _column * 4 + 2);
    }
}
