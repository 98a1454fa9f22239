/*
 * Keeps one prefab, loaded on first use, and one pool of FlySmallPartCtrl for each resource kind:
 * crystal, vigor, energy and gold. Each Require method loads its prefab if needed, takes an
 * instance from that kind's pool, and logs a warning and returns null if nothing comes back. Each
 * Recycle method returns a part to its kind's pool. A part has to go back through the method that
 * matches the pool it came from, which FlySmallPartCtrl does by checking its TargetType.
 */
using UnityEngine;

public class FlySmallPartMgr
{

    private static GameObject crystalPrefab = null;
    /// <summary>
    /// Each pool is constructed with 10, and the four pools are separate, so parts of different
    /// kinds are kept apart.
    /// </summary>
    private static WidgetPool<FlySmallPartCtrl> crystalPrefabPool = new WidgetPool<FlySmallPartCtrl>(10);

    private static GameObject vigorPrefab = null;
    private static WidgetPool<FlySmallPartCtrl> vigorPrefabPool = new WidgetPool<FlySmallPartCtrl>(10);

    private static GameObject goldPrefab = null;
    private static WidgetPool<FlySmallPartCtrl> goldPrefabPool = new WidgetPool<FlySmallPartCtrl>(10);

    private static GameObject energyPrefab = null;
    private static WidgetPool<FlySmallPartCtrl> energyPrefabPool = new WidgetPool<FlySmallPartCtrl>(10);

    public static FlySmallPartCtrl RequireCrystal()
    {
        FlySmallPartCtrl fsp = null;
        // The prefab is loaded only on the first request and reused afterwards; the other three
        // kinds follow the same pattern.
        if (crystalPrefab == null)
        {
            crystalPrefab = LocalAssetMgr.Instance.Load_UIPrefab("Resource_Crystal_Container");
        }
        fsp = crystalPrefabPool.Require(null, crystalPrefab, true);
        if (fsp == null)
        {
            CatDebugger.LogWarning("The Component doesn't exist,please create the FlySmallPartCtrl！");
            return null;
        }

        return fsp;
    }
    /// <summary>
    /// Called from FlySmallPartCtrl when a crystal flight ends.
    /// </summary>
    public static void RecycleCrystal(FlySmallPartCtrl _crystal)
    {
        crystalPrefabPool.Recycle(_crystal);
    }
    public static FlySmallPartCtrl RequireVigor()
    {
        FlySmallPartCtrl fsp = null;

        if (vigorPrefab == null)
        {
            vigorPrefab = LocalAssetMgr.Instance.Load_UIPrefab("Resource_Vigor_Container");
        }
        fsp = vigorPrefabPool.Require(null, vigorPrefab, true);
        if (fsp == null)
        {
            CatDebugger.LogWarning("The Component doesn't exist,please create the FlySmallPartCtrl！");
            return null;
        }

        return fsp;
    }
    /// <summary>
    /// Despite the parameter name, this takes vigor parts back into the vigor pool.
    /// </summary>
    public static void RecycleVigor(FlySmallPartCtrl _crystal)
    {
        vigorPrefabPool.Recycle(_crystal);
    }
    public static FlySmallPartCtrl RequireEnergy()
    {
        FlySmallPartCtrl fsp = null;

        if (energyPrefab == null)
        {
            energyPrefab = LocalAssetMgr.Instance.Load_UIPrefab("Resource_Energy_Container");
        }
        fsp = energyPrefabPool.Require(null, energyPrefab, true);
        if (fsp == null)
        {
            CatDebugger.LogWarning("The Component doesn't exist,please create the FlySmallPartCtrl！");
            return null;
        }

        return fsp;
    }
    public static void RecycleEnergy(FlySmallPartCtrl _crystal)
    {
        energyPrefabPool.Recycle(_crystal);
    }
    public static FlySmallPartCtrl RequireGold()
    {
        FlySmallPartCtrl fsp = null;

        if (goldPrefab == null)
        {
            goldPrefab = LocalAssetMgr.Instance.Load_UIPrefab("Resource_Gold_Container");
        }
        fsp = goldPrefabPool.Require(null, goldPrefab, true);
        if (fsp == null)
        {
            CatDebugger.LogWarning("The Component doesn't exist,please create the FlySmallPartCtrl！");
            return null;
        }

        return fsp;
    }
    public static void RecycleGold(FlySmallPartCtrl _crystal)
    {
        goldPrefabPool.Recycle(_crystal);
    }
}
