/*
 * Lazily loads and caches UGC base map data for map ids 0 to 2, one array slot per id.
 */
using UnityEngine;

public class NewUGCBaseDataHelper : Singleton<NewUGCBaseDataHelper>
{
    UGCBaseMapData[] __base_mapdata_arr = new UGCBaseMapData[3];

    public UGCBaseMapData LoadBaseMapData(int _map_id, int _map_level = 1)
    {
        if (_map_id >= __base_mapdata_arr.Length)
        {
            CatDebugger.LogError("GetBaseMapData() ugc地图id超过最大长度");
            return null;
        }

        // The cache is keyed by id only, so _map_level matters only on an id's first load.
        if(__base_mapdata_arr[_map_id] == null)
        {
            __base_mapdata_arr[_map_id] = Singleton<LocalAssetMgr>.Instance.Load_DungeonGroundUGCBaseMapData(_map_id, _map_level);
        }

        return __base_mapdata_arr[_map_id];
    }
}
