/*
 * Scrolls a content rect vertically by dragging and reuses a fixed set of child items as an
 * endless list. A drag moves the content directly, and LateUpdate then either lets the drag
 * velocity decay or springs the content back into the range from contentMinY to contentMaxY. Every
 * move goes through SetContentAnchoredPosition. After an upward move it sends items whose bottom
 * edge has left the viewport top to the end of infiniteItemList, below the last item, and after a
 * downward move it does the reverse, as far as upable and downable allow. infiniteItemList must be
 * filled, by InitPosition, InitBottom or a subclass, before any move reaches that step.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// With ExecuteInEditMode, LateUpdate also runs in the editor, and the Arrange context menu can
/// stack the items there.
/// </summary>
[ExecuteInEditMode]
public class InfiniteScrollRect : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    public RectTransform content;
    [SerializeField]
    protected bool ElasticityOn = true;
    [SerializeField]
    private float m_Elasticity = 0.1f;
    [SerializeField]
    private float m_DecelerationRate = 0.135f;
    [SerializeField]
    protected float contentMaxY = float.MaxValue;
    [SerializeField]
    protected float contentMinY = float.MinValue;

    /// <summary>
    /// Items in top-to-bottom order; the border passes reorder this list as they recycle items.
    /// </summary>
    protected List<InfiniteItem> infiniteItemList;

    //垂直拖动速度
    protected float velocity;
    // 是否正在拖动
    protected bool dragging;
    //禁用拖动
    protected bool disableDrag;

    /// <summary>
    /// Snapshot reused by the border passes, so each loop walks a fixed order while
    /// infiniteItemList is reordered.
    /// </summary>
    List<InfiniteItem> tempList = new List<InfiniteItem>();
    Vector2 startMousePosition = Vector2.zero;
    Vector2 startContentPosition = Vector2.zero;

    /// <summary>
    /// last frame position, for calculate velocity
    /// </summary>
    protected Vector2 prevPosition = Vector2.zero;
    /// <summary>
    /// Subclasses clear these flags when no more rows exist below or above; a cleared flag stops
    /// recycling in that direction.
    /// </summary>
    protected bool upable = true;
    protected bool downable = true;

    protected RectTransform mRectTransform
    {
        get
        {
            return this.transform as RectTransform;
        }
    }

    protected float addOffsetY
    {
        // Setter only: adds value to the content's y through SetContentAnchoredPosition, so the
        // border passes still run.
        set { SetContentAnchoredPosition(new Vector2(content.anchoredPosition.x, content.anchoredPosition.y + value)); }
    }

    public float NormalizedHeight
    {
        get
        {
            // Fraction of the scroll range passed: with min 0, max 1000 and content at 250, the
            // result is 0.25; an empty range gives 0.
            if (contentMaxY == contentMinY) return 0f;
            float height = Mathf.Abs((content.localPosition.y - contentMinY) / (contentMaxY - contentMinY));
            return Mathf.Clamp01(height);
        }
    }

    float myWorldMaxY
    {
        get
        {
            // World y of this rect's top edge, taken from its pivot and height; myWorldMinY finds
            // the bottom edge the same way.
            return mRectTransform.TransformPoint(0, (1 - mRectTransform.pivot.y) * mRectTransform.rect.height, 0).y;
        }
    }

    float myWorldMinY
    {
        get
        {
            return mRectTransform.TransformPoint(0, -mRectTransform.pivot.y * mRectTransform.rect.height, 0).y;
        }
    }

    #region 按下拖拽逻辑

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (eventData.button != PointerEventData.InputButton.Left || disableDrag)
        {
            return;
        }

        startMousePosition = Vector2.zero;
        // The pointer start is kept in this rect's local space, so OnDrag can take differences in
        // the same space.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(mRectTransform, eventData.position, eventData.pressEventCamera, out startMousePosition);

        // prevPosition starts here, so the first velocity sample in LateUpdate measures only this
        // drag.
        prevPosition = startContentPosition = content.anchoredPosition;
        velocity = 0;
        dragging = true;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (eventData.button != PointerEventData.InputButton.Left || disableDrag)
        {
            return;
        }

        Vector2 mousePosition;
        // 将屏幕坐标转化为本地坐标
        if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(mRectTransform, eventData.position, eventData.pressEventCamera, out mousePosition))
        {
            return;
        }

        Vector2 deltaPosition = mousePosition - startMousePosition;
        // The content follows the pointer by its total offset from the drag start, not by summing
        // per-event deltas; the x part is dropped later in SetContentAnchoredPosition.
        Vector2 contentToPosition = startContentPosition + deltaPosition;

        SetContentAnchoredPosition(contentToPosition);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (eventData.button != PointerEventData.InputButton.Left || disableDrag)
        {
            return;
        }
        // Velocity is kept, so LateUpdate carries the content on with inertia.
        dragging = false;
    }

    #endregion

    protected virtual void Awake() { }
    protected virtual void Start() { }
    protected virtual void Update() { }

    /// <summary>
    /// 正常情况预设大小情况，drag之后，线性速度会随着rect的大小而改变,
    /// </summary>
    protected virtual void LateUpdate()
    {
        if (content == null)
        {
            return;
        }

        // Unscaled time keeps scrolling at normal speed when Time.timeScale changes.
        float deltaTime = Time.unscaledDeltaTime;
        float offset = CalculateOffset();
        if (!dragging)
        {
            if (velocity != 0 || offset != 0)
            {
                Vector2 position = content.anchoredPosition;

                if (offset != 0)
                {
                    // offset值不为0的情况，回弹；
                    float tmpVelocity = velocity;
                    // SmoothDamp pulls y toward the nearest range edge: when the content is 40
                    // above contentMaxY, offset is 40 and the target is 40 lower. A temporary
                    // carries velocity into and out of the call.
                    position[1] = Mathf.SmoothDamp(content.anchoredPosition[1], content.anchoredPosition[1] - offset, ref tmpVelocity, m_Elasticity, Mathf.Infinity, deltaTime);
                    velocity = tmpVelocity;
                }
                else
                {
                    // offset值为0，按减速率衰减速度
                    velocity *= Mathf.Pow(m_DecelerationRate, deltaTime);
                    // Speeds below 50 units per second snap to zero, so the motion ends instead of
                    // creeping.
                    if (Mathf.Abs(velocity) < 50f)
                        velocity = 0;
                    position[1] += velocity * deltaTime;
                }
                SetContentAnchoredPosition(position);
            }
        }

        if (dragging && content.anchoredPosition != prevPosition)
        {
            // The measured drag velocity is blended in with weight deltaTime * 10, about 0.17 at
            // 60 fps, which smooths out uneven pointer events.
            var newVelocity = (content.anchoredPosition[1] - prevPosition[1]) / deltaTime;
            velocity = Mathf.Lerp(velocity, newVelocity, deltaTime * 10);
            prevPosition = content.anchoredPosition;
        }
        else if (dragging)
        {
            // Holding still counts as zero speed, so the carried velocity fades out.
            velocity = Mathf.Lerp(velocity, 0f, deltaTime * 10);
        }
    }

    protected virtual void OnDisable() { }
    protected virtual void OnDestroy() { }

    #region 逻辑函数

    /// <summary>
    /// Walks the items from the top and recycles each one whose bottom edge is above the viewport
    /// top; it stops at the first item that has not crossed, or as soon as upable is false.
    /// </summary>
    protected virtual void ProcessCrossTopBorder()
    {
        float worldPositionY = 0;
        RectTransform tmpRect = null;
        InfiniteItem item = null;
        tempList.Clear();
        for (int i = 0; i < infiniteItemList.Count; i++)
        {
            tempList.Add(infiniteItemList[i]);
        }
        // 获取底部的item
        tmpRect = tempList[tempList.Count - 1].mRect;

        for (int i = 0; i < tempList.Count; i++)
        {
            item = tempList[i];
            worldPositionY = item.mRect.TransformPoint(0, -item.mRect.pivot.y * item.mRect.rect.height, 0).y;
            if (worldPositionY > myWorldMaxY && upable)
            {
                // 将这个item转移到最后一项
                OnCrossTop(item);

                infiniteItemList.Remove(item);
                infiniteItemList.Add(item);
                item.DoFirstToLast();
                // Puts the moved item right under the current last item: with the last item at y
                // -250, 100 high at pivot 0.5, and a moved item 100 high at pivot 0.5, the result
                // is -250 - (50 + 50) = -350.
                float to = tmpRect.anchoredPosition.y - (tmpRect.rect.height * tmpRect.pivot.y + item.mRect.rect.height * (1f - item.mRect.pivot.y));

                item.mRect.anchoredPosition = new Vector2(item.mRect.anchoredPosition.x, to);

                // The moved item becomes the new last, so several items that cross in one move
                // stack in turn.
                tmpRect = item.mRect;
            }
            else
            {
                break;
            }
        }
    }

    protected virtual void ProcessCrossBottomBorder()
    {
        float worldPositionY = 0;
        RectTransform tmpRect = null;
        InfiniteItem item = null;
        tempList.Clear();
        for (int i = 0; i < infiniteItemList.Count; i++)
        {
            tempList.Add(infiniteItemList[i]);
        }
        // 获取顶部的item
        tmpRect = tempList[0].mRect;

        for (int i = tempList.Count - 1; i >= 0; i--)
        {
            item = tempList[i];
            worldPositionY = item.mRect.TransformPoint(0, (1 - item.mRect.pivot.y) * item.mRect.rect.height, 0).y;
            // Mirror of the top pass: an item whose top edge has dropped under the viewport bottom
            // moves to the front, above the current first item.
            if (worldPositionY < myWorldMinY && downable)
            {
                OnCrossBottom(item);

                infiniteItemList.Remove(item);
                infiniteItemList.Insert(0, item);
                item.DoLastToFirst();
                float to = tmpRect.anchoredPosition.y + (tmpRect.rect.height * (1f - tmpRect.pivot.y) + item.mRect.rect.height * item.mRect.pivot.y);

                item.mRect.anchoredPosition = new Vector2(item.mRect.anchoredPosition.x, to);

                tmpRect = item.mRect;
            }
            else
            {
                break;
            }
        }
    }

    void SetContentAnchoredPosition(Vector2 _position)
    {
        _position.x = content.anchoredPosition.x;

        float deltaY = _position.y - content.anchoredPosition.y;
        if (_position != content.anchoredPosition)
        {
            // A jump larger than the content height is cut to half the content height in the same
            // direction; with content height 600, a requested move of 700 becomes 300.
            if (deltaY > content.rect.height)
            {
                _position = content.anchoredPosition + new Vector2(0, content.rect.height / 2f);
            }
            else if (deltaY < (-content.rect.height))
            {
                _position = content.anchoredPosition - new Vector2(0, content.rect.height / 2f);
            }
            if (!ElasticityOn)
            {
                float positionY = _position.y;
                positionY = Mathf.Clamp(positionY, contentMinY, contentMaxY);
                _position.y = positionY;
            }
            content.anchoredPosition = _position;

            // Recycling runs only in the direction of the move, and only while the content has not
            // passed the edge it is moving toward.
            if (deltaY > 0 && content.anchoredPosition.y < contentMaxY)
            {
                ProcessCrossTopBorder();
            }
            else if ((deltaY < 0 && content.anchoredPosition.y > contentMinY))
            {
                ProcessCrossBottomBorder();
            }
        }
    }

    /// <summary>
    /// Signed overshoot: positive above contentMaxY, negative below contentMinY, zero inside the
    /// range.
    /// </summary>
    float CalculateOffset()
    {
        float offset = 0.0f;
        if (content.anchoredPosition.y > contentMaxY)
        {
            offset = content.anchoredPosition.y - contentMaxY;
        }
        else if (content.anchoredPosition.y < contentMinY)
        {
            offset = content.anchoredPosition.y - contentMinY;
        }
        return offset;
    }

    [ContextMenu("Arrange")]
    public void InitPosition()
    {
        velocity = 0f;

        if (infiniteItemList == null)
        {
            infiniteItemList = new List<InfiniteItem>();
            InfiniteItem item = null;
            for (int i = 0; i < content.childCount; i++)
            {
                item = content.GetChild(i).GetComponent<InfiniteItem>();
                if (item != null)
                {
                    infiniteItemList.Add(item);
                }
            }
        }

        mRectTransform.pivot = mRectTransform.anchorMin = mRectTransform.anchorMax = Vector2.one * 0.5f;
        content.pivot = content.anchorMin = content.anchorMax = Vector2.one * 0.5f;
        content.sizeDelta = mRectTransform.sizeDelta;

        RectTransform lastRect = infiniteItemList[0].mRect;
        content.anchoredPosition = new Vector2(0, 0);
        Vector2 offsetMax = new Vector2(0, content.rect.height / 2f);
        Vector2 newPosition = Vector2.zero;
        newPosition = offsetMax - new Vector2(0, 0 + lastRect.rect.height * (1f - lastRect.pivot.y));
        if (newPosition != lastRect.anchoredPosition)
        {
            lastRect.anchoredPosition = newPosition;
        }


        for (int i = 1; i < infiniteItemList.Count; i++)
        {
            float yRate = lastRect.pivot.y;
            newPosition = lastRect.anchoredPosition - new Vector2(0, lastRect.rect.height * yRate) - new Vector2(0, infiniteItemList[i].mRect.rect.height * (1f - infiniteItemList[i].mRect.pivot.y));
            if (newPosition != infiniteItemList[i].mRect.anchoredPosition)
            {
                infiniteItemList[i].mRect.anchoredPosition = newPosition;
            }
            lastRect = infiniteItemList[i].mRect;
        }
    }

    /// <summary>
    /// Same setup as InitPosition, but stacking starts at the bottom: the last item's bottom edge
    /// sits on the content's bottom edge and earlier items go above it. With content 600 high, a
    /// last item 100 high at pivot 0.5 lands at -300 + 50 = -250.
    /// </summary>
    protected void InitBottom()
    {
        velocity = 0f;

        if (infiniteItemList == null)
        {
            infiniteItemList = new List<InfiniteItem>();
            InfiniteItem item = null;
            for (int i = 0; i < content.childCount; i++)
            {
                item = content.GetChild(i).GetComponent<InfiniteItem>();
                if (item != null)
                {
                    infiniteItemList.Add(item);
                }
            }
        }

        mRectTransform.pivot = mRectTransform.anchorMin = mRectTransform.anchorMax = Vector2.one * 0.5f;
        content.pivot = content.anchorMin = content.anchorMax = Vector2.one * 0.5f;
        content.sizeDelta = mRectTransform.sizeDelta;

        RectTransform lastRect = infiniteItemList[infiniteItemList.Count - 1].mRect;
        content.anchoredPosition = new Vector2(0, 0);
        Vector2 offsetMin = new Vector2(0, -content.rect.height / 2f);

        lastRect.anchoredPosition = offsetMin + new Vector2(0, 0 + lastRect.rect.height * lastRect.pivot.y);

        for (int i = infiniteItemList.Count - 2; i >= 0; i--)
        {
            float yRate = lastRect.pivot.y;
            infiniteItemList[i].mRect.anchoredPosition = lastRect.anchoredPosition + new Vector2(0, lastRect.rect.height * (1f - yRate)) + new Vector2(0, infiniteItemList[i].mRect.rect.height * infiniteItemList[i].mRect.pivot.y);

            lastRect = infiniteItemList[i].mRect;
        }
    }

    /// <summary>
    /// Called just before an item moves to the front, while infiniteItemList still has the old
    /// order; OnCrossTop is called the same way before the top-to-end move.
    /// </summary>
    public virtual void OnCrossBottom(InfiniteItem _item)
    {

    }

    public virtual void OnCrossTop(InfiniteItem _item)
    {

    }
    #endregion
}
