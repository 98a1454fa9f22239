/*
 * Hands out guide arrows from a static pool built with 10. RequireActorPropertyBar loads the
 * "Go_GuideArrow" prefab, takes an arrow through UI3DWidgetManager and binds it to the actor,
 * returning null with a warning if none is found; Recycle returns it to the same pool.
 */
using UnityEngine;

public class GuideArrowMgr
{
    private static WidgetPool<GuideArrow> __guide_arrow_pool = new WidgetPool<GuideArrow>(10);
    public static GuideArrow RequireActorPropertyBar(Actor _actor)
    {
        GameObject prefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_GuideArrow", false, true);

        GuideArrow actorController = UI3DWidgetManager.Require<GuideArrow>(__guide_arrow_pool, prefab);

        if (actorController == null)
        {
            CatDebugger.LogWarning("The Component doesn't exist,please create the GuideArrow！");
            return null;
        }

        actorController.Initialize(_actor);
        return actorController;
    }

    public static void Recycle(GuideArrow _arrow)
    {
        __guide_arrow_pool.Recycle(_arrow, false);
    }
}
