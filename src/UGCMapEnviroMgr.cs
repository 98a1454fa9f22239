/*
 * Holds the UGC world-map scene's camera pivot and an input flag, and pans the pivot over a castle
 * by copying only its horizontal coordinates.
 */
using UnityEngine;

/// <summary>
/// UGC大地图场景环境：相机支点，是否接受输入，镜头对准城堡。
/// </summary>
public class UGCMapEnviroMgr : SingletonMonoBehaviour<UGCMapEnviroMgr>
{
    public GameObject GoUGCCameraPivot;
    public bool IsAcceptInput = true;

    /// <summary>
    /// 相机支点移到城堡的水平位置，高度不变
    /// </summary>
    public void LookAtCastle(Vector3 _castlePos)
    {
        // With no pivot assigned, the call does nothing.
        if (GoUGCCameraPivot == null)
        {
            return;
        }
        Vector3 pos = GoUGCCameraPivot.transform.position;
        pos.x = _castlePos.x;
        pos.z = _castlePos.z;
        GoUGCCameraPivot.transform.position = pos;
    }
}
