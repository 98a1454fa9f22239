/*
 * Hands out building name labels from a shared static pool of BuildingNameCtrl widgets. The prefab
 * is loaded on the first request and reused afterwards, and Reycle returns a label to the pool. A
 * null from UI3DWidgetManager.Require is logged and returned as null, so callers must check for
 * it.
 */
using UnityEngine;

public class BuildingNameCtrlMgr
{
    private static WidgetPool<BuildingNameCtrl> buildingNameCtrlPool = new WidgetPool<BuildingNameCtrl>(5);

    private static GameObject buildingNameCtrlPrefab;

    public static BuildingNameCtrl RequireBuildingNameCtrl()
    {
        BuildingNameCtrl ctrl = null;        

        if(buildingNameCtrlPrefab == null)
        {
            buildingNameCtrlPrefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("BuildingNameCtrl",false,true);
        }


        ctrl = UI3DWidgetManager.Require<BuildingNameCtrl>(buildingNameCtrlPool, buildingNameCtrlPrefab);
        if (ctrl == null)
        {
            CatDebugger.LogWarning("The Component doesn't exist!");
            return null;
        }

        return ctrl;
    }

    public static void Reycle(BuildingNameCtrl _ctrl)
    {
        buildingNameCtrlPool.Recycle(_ctrl, false);
    }

}
