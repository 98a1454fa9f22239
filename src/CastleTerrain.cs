/*
 * Init loads the scene reference data for a map id and level.
 */
using UnityEngine;

/// <summary>
/// 编辑中的城堡地形：挂在地形根节点上，建筑以它的本地坐标摆放。
/// </summary>
public class CastleTerrain : MonoBehaviour
{
    public RefUGCSceneData sceneData;

    public void Init(int _mapId, int _mapLevel)
    {
        sceneData = RefUGCSceneData.GetRefData(_mapId, _mapLevel);
    }
}
