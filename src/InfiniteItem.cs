/*
 * Base for items that InfiniteScrollRect recycles: mRect caches this object's RectTransform on
 * first use, and the empty virtual methods are hooks the scroller calls when an item moves between
 * the list's ends.
 */
using UnityEngine;

public class InfiniteItem : MonoBehaviour
{
    public InfiniteScrollRect scrollRect;

    private RectTransform m_Rect;
    public RectTransform mRect
    {
        get
        {
            if (m_Rect == null)
            {
                m_Rect = transform as RectTransform;
            }
            return m_Rect;
        }
    }

    public virtual void DoFirstToLast()
    {
    }

    public virtual void DoLastToFirst()
    {
    }

    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
    }

    protected virtual void OnDestroy()
    {
    }
}
