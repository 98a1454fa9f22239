/*
 * Hands out pooled speech-bubble widgets for actors. It loads the bubble prefab on first use,
 * takes an instance from the pool, and initialises it with the actor and the text.
 */
using UnityEngine;

public class HeadUpDialogueMgr
{
    /// <summary>
    /// Cached bubble prefab. It is loaded lazily on the first request and reused for every later
    /// request.
    /// </summary>
    private static GameObject HeadUpDialogue = null;

    //这里是台词池
    private static WidgetPool<HeadUpDialogue> HeadUpDialoguePool = new WidgetPool<HeadUpDialogue>(3);

    public static HeadUpDialogue RequireActorHeadUpDialogue(Actor _actor, string _content)
    {
        HeadUpDialogue _headUpDialogue = null;
        if (HeadUpDialogue == null)
        {
            HeadUpDialogue = LocalAssetMgr.Instance.Load_UIPrefab("HeroDialogMessageTip", false, true);
        }

        // Logs a warning and returns null when no HeadUpDialogue component can be obtained, so
        // callers must handle null.
        _headUpDialogue = UI3DWidgetManager.Require<HeadUpDialogue>(HeadUpDialoguePool, HeadUpDialogue);
        if (_headUpDialogue == null)
        {
            CatDebugger.LogWarning("The Component doesn't exist,please create the HeadUpDialogue！");
            return null;
        }

        // Vertical offset applied above the actor's mount point.
        float _height = 0.9f;
        _headUpDialogue.Init(_actor, new Vector3(0, _height, 0), _content);
        return _headUpDialogue;
    }

    public static void Recycle(HeadUpDialogue _lifeBar)
    {
        HeadUpDialoguePool.Recycle(_lifeBar, false);
    }
}
