/*
 * Hands out dialogue bubbles from one shared pool. The bubble prefab is loaded on the first
 * request, and each bubble gets its content and an upward offset read from configuration. Recycle
 * returns a bubble to the same pool.
 */
using UnityEngine;

public class DialogueDbubbleMgr
{
    private static GameObject prefab = null;

    static WidgetPool<DialogueDbubble> dialogueDbubblePool = new WidgetPool<DialogueDbubble>(10);

    public static DialogueDbubble RequireDialogueDbubble(Actor _actor, string _content)
    {
        if(prefab == null)
        {
            prefab = LocalAssetMgr.Instance.Load_UIPrefab("DialogueDbubble");
        }

        DialogueDbubble dialoguedbubble = UI3DWidgetManager.Require<DialogueDbubble>(dialogueDbubblePool, prefab);
        if (dialoguedbubble == null)
        {
            CatDebugger.LogWarning("The Component doesn't exist,please create the dialogueDbubble！");
            return null;
        }
        // The vertical offset is read from configuration again on every request.
        float yoffset = RefGeneral.GetFloatValue("DialogueDbubbleOffset");
        dialoguedbubble.SetDialogueContent(_actor, new Vector3(0, yoffset, 0), _content);

        return dialoguedbubble;
    }

    public static void Recycle(DialogueDbubble _dialogueDbubble)
    {
        dialogueDbubblePool.Recycle(_dialogueDbubble);
    }
}
