/*
 * Hands out building name labels from a shared static pool of 5. The prefab is loaded on the first
 * request and kept for later ones.
 */
using UnityEngine;

/// <summary>
/// 世界地图建筑名字标签的对象池，预制体只加载一次
/// </summary>
public class ChapterBuildingNameCtrlMgr
{
    private static WidgetPool<ChapterBuildingNameCtrl> nameCtrlPool = new WidgetPool<ChapterBuildingNameCtrl>(5);

    private static GameObject nameCtrlPrefab;

    public static ChapterBuildingNameCtrl RequireBuildingNameCtrl()
    {
        if (nameCtrlPrefab == null)
        {
            nameCtrlPrefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("ChapterBuildingNameCtrl", false, true);
        }

        ChapterBuildingNameCtrl ctrl = UI3DWidgetManager.Require<ChapterBuildingNameCtrl>(nameCtrlPool, nameCtrlPrefab);
        // A null result is logged as a warning and passed back to the caller as null.
        if (ctrl == null)
        {
            CatDebugger.LogWarning("The Component doesn't exist!");
            return null;
        }
        return ctrl;
    }
}
