/*
 * Hands out LuckDrawEffectFlyCtrl instances from a static pool, loading the container prefab on
 * the first request and reusing it afterwards; instances come back through Recyle.
 */
using UnityEngine;

public class LuckDrawEffectFlyCtrlMgr
{
    private static GameObject prefab = null;
    private static WidgetPool<LuckDrawEffectFlyCtrl> prefabPool = new WidgetPool<LuckDrawEffectFlyCtrl>(5);

    public static LuckDrawEffectFlyCtrl RequireLuckDrawEffectFly()
    {
        var widget = default(LuckDrawEffectFlyCtrl);

        if (prefab == null)
        {
            prefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("LuckDrawFlyEffectContainer");
        }

        if (widget == null)
        {
            widget = prefabPool.Require(null, prefab);
        }

        return widget;
    }

    public static void Recyle(LuckDrawEffectFlyCtrl _luckDraw)
    {
        prefabPool.Recycle(_luckDraw);
    }
}
