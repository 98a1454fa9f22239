/*
 * Supplies pooled UI widgets for tips, item drop tips and notifications, loading each prefab once
 * and drawing instances through UI3DWidgetManager.Require. Notifications are kept per style index,
 * with one prefab and one pool per style in two dictionaries, so the style used to require a
 * widget must also be passed when recycling it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class TipMgr
{
    private static GameObject tipControlPrefab = null;
    private static GameObject dropItemTipPrefab = null;
    private static WidgetPool<TipControl> tipControlPool = new WidgetPool<TipControl>(3);
    private static WidgetPool<ItemDropTipController> dropItemTipControlPool = new WidgetPool<ItemDropTipController>(3);
    private static Dictionary<int, GameObject> notifyControlPrefabDict = new Dictionary<int, GameObject>();
    private static Dictionary<int, WidgetPool<NotifyControl>> notifyControlPoolDict = new Dictionary<int, WidgetPool<NotifyControl>>();

    public static ItemDropTipController RequireItemDropTipControl(ItemStack _item_stack)
    {

        ItemDropTipController tc = null;

        if (dropItemTipPrefab == null)
        {
            dropItemTipPrefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_DropItemShow", false, true);
        }

        // A failed load leaves the field null, so the warning is logged and loading is retried on
        // the next call.
        if (dropItemTipPrefab == null)
        {
            CatDebugger.LogWarning("The Component doesn't exist,please create the tipControl！");
            return null;
        }

        tc = UI3DWidgetManager.Require(dropItemTipControlPool, dropItemTipPrefab) as ItemDropTipController;
      

        // Content is set on every request, so a reused widget shows the new stack rather than its
        // previous one.
        tc.SetContent(_item_stack);

        return tc;
    }

    public static TipControl RequireTipControl()
    {
        TipControl tc = null;

        if (tipControlPrefab == null)
        {
            tipControlPrefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("TipControl", false, true);
        }

        if (tipControlPrefab == null)
        {
            CatDebugger.LogWarning("The Component doesn't exist,please create the tipControl！");
            return null;
        }

        tc = UI3DWidgetManager.Require(tipControlPool, tipControlPrefab) as TipControl;
        
        return tc;
    }

    public static NotifyControl RequireNotifyControl(string _content, int _styleIndex)
    {
        NotifyControl nc = null;

        GameObject notifyControlPrefab = null;
        notifyControlPrefabDict.TryGetValue(_styleIndex, out notifyControlPrefab);

        WidgetPool<NotifyControl> notifyControlPool = null;
        notifyControlPoolDict.TryGetValue(_styleIndex, out notifyControlPool);
        // The pool for a style is created on first use and kept for later requests.
        if (notifyControlPool == null)
        {
            notifyControlPool = new WidgetPool<NotifyControl>(3);
            notifyControlPoolDict[_styleIndex] = notifyControlPool;
        }
        
        if (notifyControlPrefab == null)
        {   
            // The prefab name is built from the style, e.g. style 2 loads "NotifyControl_2". A
            // null result is stored too, and since TryGetValue then yields null, the load is tried
            // again next time.
            notifyControlPrefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("NotifyControl_" + _styleIndex, false, true);
            notifyControlPrefabDict[_styleIndex] = notifyControlPrefab;
        }

        nc = UI3DWidgetManager.Require(notifyControlPool, notifyControlPrefab) as NotifyControl;

        nc.Init(_content, _styleIndex);

        return nc;
    }

    public static void RecycleItemDropTip(ItemDropTipController _dropItemTip)
    {
        dropItemTipControlPool.Recycle(_dropItemTip);
    }

    public static void Recycle(TipControl _tipControl)
    {
        tipControlPool.Recycle(_tipControl);
    }

    public static void RecycleNotify(NotifyControl _notifyControl, int _styleIndex)
    {
        WidgetPool<NotifyControl> notifyControlPool = null;
        notifyControlPoolDict.TryGetValue(_styleIndex, out notifyControlPool);
        // A style with no pool means nothing was ever required for it, so the widget is not
        // recycled.
        if (notifyControlPool != null)
        {
            notifyControlPool.Recycle(_notifyControl);
        }
    }
}
