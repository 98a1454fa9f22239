/*
 * Sets draw order once at Start: through a Canvas that overrides sorting on the UI sorting layer,
 * or on every Renderer under this object. Changing order later has no effect.
 */
using UnityEngine;

// UGUI 改变层级的全局脚本
public class UIDepth : MonoBehaviour
{
    // 层级
    public int order;
    public bool isUI = true;

    // 启动
    void Start()
    {
        if (isUI)
        {
            Canvas tmpCanvas = GetComponent<Canvas>();
            if (tmpCanvas == null)
            {
                // A Canvas is added when missing, because the sorting override only works on a
                // Canvas.
                tmpCanvas = gameObject.AddComponent<Canvas>();
            }
            tmpCanvas.overrideSorting = true;
            tmpCanvas.sortingLayerName = Layer.UILayerName;
            tmpCanvas.sortingOrder = order;
        }
        else
        {
            Renderer[] ss = this.GetComponentsInChildren<Renderer>();
            foreach (var s in ss)
            {
                s.sortingOrder = order;
            }
        }

    }
}
