/*
 * Hands out pooled info bubbles for castles, keeping separate static pools and lazily loaded
 * prefabs for the enemy and owner camps. A bubble obtained for one camp must be recycled with the
 * same camp so it goes back into the pool it came from.
 */
using UnityEngine;

public class UGCCasteInfoBubbleMgr {

    private static WidgetPool<UGCCasteInfoBubble> Enemy_POOL = new WidgetPool<UGCCasteInfoBubble>(5);
    private static WidgetPool<UGCCasteInfoBubble> Player_POOL = new WidgetPool<UGCCasteInfoBubble>(1);
    private static GameObject bubblePrefab_Enemy;
    private static GameObject bubblePrefab_Player;

    public static UGCCasteInfoBubble RequireUGCCastleInfoBubble( UGCCampAttr _campAttr )
    {
        UGCCasteInfoBubble _bubble = null;

        switch (_campAttr)
        {
            case UGCCampAttr.enemy:

                // The prefab is loaded on the first request only, then cached in a static field
                // shared by every caller.
                if ( bubblePrefab_Enemy == null )
                {
                    bubblePrefab_Enemy = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("UGCCasteInfoBubbleEnemy", false, true);
                }

                _bubble = UI3DWidgetManager.Require<UGCCasteInfoBubble>( UGCCasteInfoBubbleMgr.Enemy_POOL, bubblePrefab_Enemy );

                break;
            case UGCCampAttr.owner:

                if (bubblePrefab_Player == null)
                {
                    bubblePrefab_Player = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("UGCCasteInfoBubblePlayer", false, true);
                }

                _bubble = UI3DWidgetManager.Require<UGCCasteInfoBubble>( UGCCasteInfoBubbleMgr.Player_POOL, bubblePrefab_Player );

                break;
        }

        // Reached with null when the camp is neither enemy nor owner, or when Require gives
        // nothing back.
        if (_bubble == null)
        {
            CatDebugger.LogWarning( "The Component doesn't exist!" );
            return null;
        }

        return _bubble;
    }

    public static void Reycle(UGCCasteInfoBubble _bubble, UGCCampAttr _campAttr)
    {
        // Camps other than owner and enemy fall through the switch, so such a bubble is not
        // recycled.
        switch (_campAttr)
        {
            case UGCCampAttr.owner:
                UGCCasteInfoBubbleMgr.Player_POOL.Recycle(_bubble, false);
                break;
            case UGCCampAttr.enemy:
                UGCCasteInfoBubbleMgr.Enemy_POOL.Recycle(_bubble, false);
                break;
        }
    }
}
