using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 装备槽角上的小提示图（加号、各色箭头）的对象池。取出时挂到目标右上角，回收时隐藏并按颜色放回池中。
/// </summary>
public static class LittleImageTipMgr
{
    public enum PlusColor
    {
        GREEN
    }

    public enum ArrowColor
    {
        RED,
        GREEN,
        BLUE,
        ORANGE
    }

    private static Dictionary<string, Stack<Image>> pools = new Dictionary<string, Stack<Image>>();

    public static Image RequirePlusSign(RectTransform _parent, PlusColor _color)
    {
        return Require(_parent, StringUtil.StringBuild("Icon_Plus_", _color));
    }

    public static void RecyclePlusSign(Image _image, PlusColor _color)
    {
        Recycle(_image, StringUtil.StringBuild("Icon_Plus_", _color));
    }

    public static Image RequireArrow(RectTransform _parent, ArrowColor _color)
    {
        return Require(_parent, StringUtil.StringBuild("Icon_Arrow_", _color));
    }

    public static void RecycleArrow(Image _image, ArrowColor _color)
    {
        Recycle(_image, StringUtil.StringBuild("Icon_Arrow_", _color));
    }

    private static Image Require(RectTransform _parent, string _spriteName)
    {
        Stack<Image> pool;
        Image image = null;
        if (pools.TryGetValue(_spriteName, out pool))
        {
            // 池中的图可能随父物体一起被销毁，跳过这些
            while (pool.Count > 0 && image == null)
            {
                image = pool.Pop();
            }
        }
        if (image == null)
        {
            GameObject go = new GameObject(_spriteName);
            image = go.AddComponent<Image>();
            RefIcon.SetSprite(image, _spriteName, true);
        }
        RectTransform rect = image.rectTransform;
        rect.SetParent(_parent, false);
        rect.anchorMin = rect.anchorMax = Vector2.one;
        rect.pivot = Vector2.one;
        rect.anchoredPosition = Vector2.zero;
        image.gameObject.SetActive(true);
        return image;
    }

    private static void Recycle(Image _image, string _spriteName)
    {
        if (_image == null)
        {
            return;
        }
        _image.gameObject.SetActive(false);
        Stack<Image> pool;
        if (!pools.TryGetValue(_spriteName, out pool))
        {
            pool = new Stack<Image>();
            pools[_spriteName] = pool;
        }
        pool.Push(_image);
    }
}
