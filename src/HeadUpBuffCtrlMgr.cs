/*
 * Static pools for single head-up buff icons and for buff groups. Each Require method loads its
 * prefab on first use and caches it in a static field. It then takes an instance from its pool
 * through UI3DWidgetManager, initialises it and returns it, or logs a warning and returns null.
 * The Reycle methods return instances to the matching pool.
 */
using UnityEngine;

public class HeadUpBuffCtrlMgr
{
    private static GameObject HEADUPBUFFCTRL_PREFAB;
	private static WidgetPool<HeadUpBuffCtrl> HEADUPBUFFCTRL_POOL = new WidgetPool<HeadUpBuffCtrl>(8);

    private static GameObject HEADUPBUFFGROUPCTRL_PREFAB;
    private static WidgetPool<HeadUpBuffGroupCtrl> HEADUPBUFFGROUPCTRL_POOL = new WidgetPool<HeadUpBuffGroupCtrl>(8);

    public static HeadUpBuffCtrl RequireHeadBuffCtrl(int _buffId)
    {
        HeadUpBuffCtrl ctrl = null;
        // The prefab is loaded only while the cached field is null, so later requests reuse it.
        if(HEADUPBUFFCTRL_PREFAB == null)
        {
            HEADUPBUFFCTRL_PREFAB = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("HeadUpBuff", false, true);
        }
        ctrl = UI3DWidgetManager.Require<HeadUpBuffCtrl>(HEADUPBUFFCTRL_POOL, HEADUPBUFFCTRL_PREFAB);
        if (ctrl == null)
        {
            CatDebugger.LogWarning("The Component doesn't exist!");
            return null;
        }
        ctrl.Init(_buffId);
        return ctrl;
    }

    public static void ReycleHeadUpBuffCtrl(HeadUpBuffCtrl _headUpBuffCtrl)
    {
        HEADUPBUFFCTRL_POOL.Recycle(_headUpBuffCtrl, false);
    }

    public static HeadUpBuffGroupCtrl RequireHeadBuffGroupCtrl(Actor _actor)
    {
        HeadUpBuffGroupCtrl ctrl = null;
        if (HEADUPBUFFGROUPCTRL_PREFAB == null)
        {
            HEADUPBUFFGROUPCTRL_PREFAB = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("HeadUpBuffGroup", false, true);
        }
        ctrl = UI3DWidgetManager.Require<HeadUpBuffGroupCtrl>(HEADUPBUFFGROUPCTRL_POOL, HEADUPBUFFGROUPCTRL_PREFAB);
        if (ctrl == null)
        {
            CatDebugger.LogWarning("The Component doesn't exist!");
            return null;
        }

        // Raises the group above the actor by the "HeadUpBuffOffset" general value, with 0f passed
        // as the fallback.
        Vector3 offset = new Vector3(0, RefGeneral.GetFloatValue("HeadUpBuffOffset", 0f), 0);
        ctrl.Init(_actor, offset);
        return ctrl;
    }

    public static void ReycleHeadUpBuffGroupCtrl(HeadUpBuffGroupCtrl _ctrl)
    {
        HEADUPBUFFGROUPCTRL_POOL.Recycle(_ctrl, false);
    }

    /// <summary>
    /// Affects only the group pool; single icons are not toggled here.
    /// </summary>
    public static void ToggleDisplay(bool _value)
    {
        HEADUPBUFFGROUPCTRL_POOL.ToggleDisplay(_value);
    }
}
