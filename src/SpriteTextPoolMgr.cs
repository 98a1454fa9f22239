/*
 * Hands out pooled plain Text and sprite-text objects built from UI prefabs. Each prefab is loaded
 * on the first request and instances are taken from a static WidgetPool, and callers give them
 * back with the matching Recycle method.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpriteTextPoolMgr
{
    private static GameObject normalTextPrefab = null;
    private static WidgetPool<Text> normalTextPool = new WidgetPool<Text>(10);
    public static Text RequireNormalText()
    {
        Text t = null;

        // A null load result leaves the field null, so loading is retried on the next request.
        if (normalTextPrefab == null)
        {
            normalTextPrefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("NormalTextPrefab", false, true);
        }

        t = normalTextPool.Require(null, normalTextPrefab);

        if (t == null)
        {
            CatDebugger.LogWarning("The Component doesn't exist,please create the text！");
            return null;
        }

        return t;
    }

    public static void RecycleNormalText(Text _text)
    {
        normalTextPool.Recycle(_text);
    }

    private static GameObject spriteTextPrefab = null;
    private static WidgetPool<Transform> spriteTextPool = new WidgetPool<Transform>(20);
    public static Transform RequireSpriteText()
    {
        Transform spriteText = null;

        if (spriteTextPrefab == null)
        {
            spriteTextPrefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("SpriteTextPrefab", false, true);
        }

        spriteText = spriteTextPool.Require(null, spriteTextPrefab);

        if (spriteText == null)
        {
            CatDebugger.LogWarning("The Component doesn't exist,please create the obj！");
            return null;
        }
      
        return spriteText;
    }

    public static void RecycleSpriteText(Transform _image)
    {
        spriteTextPool.Recycle(_image);
    }

    /// <summary>
    /// Clears only the sprite texts; the shared NormalText pool is kept.
    /// </summary>
    public static  void CleanSpriteText()
    {
        // Dropping the prefab reference makes the next RequireSpriteText load it again after the
        // pool is cleared.
        spriteTextPrefab = null;

        spriteTextPool.Clear();
    }
}
