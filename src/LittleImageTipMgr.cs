/*
 * Hands out and takes back small tip images (plus signs and arrows) from pools kept per color in
 * static dictionaries shared by all callers. Each Require loads the prefab named after the color
 * and asks that color's pool for an Image. An image must be recycled with the same color so it
 * returns to the pool it came from.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 格子上的小提示图（加号、箭头）的对象池，每种颜色一个池。
/// </summary>
public class LittleImageTipMgr
{
    public enum PlusColor
    {
        GREEN,
    }

    public enum ArrowColor
    {
        RED,
        GREEN,
        BLUE,
        ORANGE,
    }

    private static Dictionary<PlusColor, WidgetPool<Image>> plusPools = new Dictionary<PlusColor, WidgetPool<Image>>();
    private static Dictionary<ArrowColor, WidgetPool<Image>> arrowPools = new Dictionary<ArrowColor, WidgetPool<Image>>();

    public static Image RequirePlusSign(RectTransform _parent, PlusColor _color)
    {
        // The prefab name ends with the enum name, so PlusColor.GREEN gives "Go_PlusSign_GREEN".
        return Require(GetPool(plusPools, _color), "Go_PlusSign_" + _color, _parent);
    }

    public static void RecyclePlusSign(Image _image, PlusColor _color)
    {
        GetPool(plusPools, _color).Recycle(_image);
    }

    public static Image RequireArrow(RectTransform _parent, ArrowColor _color)
    {
        return Require(GetPool(arrowPools, _color), "Go_Arrow_" + _color, _parent);
    }

    public static void RecycleArrow(Image _image, ArrowColor _color)
    {
        GetPool(arrowPools, _color).Recycle(_image);
    }

    private static WidgetPool<Image> GetPool<TColor>(Dictionary<TColor, WidgetPool<Image>> _pools, TColor _color)
    {
        WidgetPool<Image> pool;
        // A pool is created the first time its color is used, each one constructed with 10.
        if (!_pools.TryGetValue(_color, out pool))
        {
            pool = new WidgetPool<Image>(10);
            _pools.Add(_color, pool);
        }
        return pool;
    }

    private static Image Require(WidgetPool<Image> _pool, string _prefabName, RectTransform _parent)
    {
        GameObject prefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab(_prefabName, false, true);
        Image image = _pool.Require(_parent == null ? null : _parent.gameObject, prefab);
        if (image == null)
        {
            // When the pool yields no Image, a warning is logged and null is returned.
            CatDebugger.LogWarning("The Component doesn't exist,please create the image！");
            return null;
        }
        return image;
    }
}
