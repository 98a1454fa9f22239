/*
 * Scrolls a fixed set of child rows vertically over a longer data list. It moves the content on
 * drag, applies inertia and elastic return in LateUpdate, and recycles rows that leave the view.
 * All moves go through SetContentAnchoredPosition. Depending on the direction, it moves rows that
 * passed the top edge to the bottom, or rows that passed the bottom edge to the top. Each recycled
 * row shifts the shown data window preIndex..hostIndex by one and is handed, with its new data
 * index, to the callbacks given to Init. Init must be called before scrolling, because it arranges
 * the rows and sets the window and the bounds.
 */
using UnityEngine;
using UnityEngine.Events;

using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

//===================================================
//备    注：Unity  Simple Infinite Scroll View
//===================================================
[ExecuteInEditMode]
public class SimpleInfiniteScrollRect : MonoBehaviour , IDragHandler ,IBeginDragHandler,IEndDragHandler
{
    /// <summary>
    /// When false, every move is clamped to contentMinY..contentMaxY, so the content never
    /// overscrolls.
    /// </summary>
    [SerializeField]
    protected bool ElasticityOn = true;                 // Elasticity Flag
    /// <summary>
    /// Smooth time for SmoothDamp when pulling the content back inside the bounds; smaller values
    /// snap back faster.
    /// </summary>
    [SerializeField]
    private float m_Elasticity = 0.1f;                  // Elasticity Times
    /// <summary>
    /// Share of the velocity kept per second of inertia: at 0.135, a speed of 1000 units per second
    /// drops to 135 after one second.
    /// </summary>
    [SerializeField]
    private float m_DecelerationRate = 0.135f;          // Elasticity Speed
    /// <summary>
    /// Bounds for the content's anchored y, set by Init. The defaults leave the content unbounded.
    /// </summary>
    [SerializeField]
    protected float contentMaxY = float.MaxValue;       // 内容上边界
    [SerializeField]
    protected float contentMinY = float.MinValue;       // 内容下边界
    ///<summary> 物体移动到顶部方法回调 整型传自己下标 传RectTransform自己 </summary> 
    private Action<int, RectTransform> crossTopCallBack;
    ///<summary> 物体移动到底部方法回调 整型传自己下标 传RectTransform自己 </summary> 
    private Action<int, RectTransform> crossBottomCallBack;

    public RectTransform content;
    /// <summary>
    /// Rows in on-screen order from top to bottom. Recycling reorders this list, not the sibling
    /// order in the hierarchy.
    /// </summary>
    protected List<RectTransform> infiniteItemList;     // Item 列表对象
    /// <summary>
    /// Vertical speed in units per second; positive values move the content up.
    /// </summary>
    protected float velocity;                       // Elasticity Speed Value
    private bool dragging = false;                  // 拖动标志

    /// <summary>Content池中元素数量  包含尚未加入或移除的</summary>
    public int contentCount { get; private set; }

    private List<RectTransform> tempList =new List<RectTransform>();
    private Vector2 startMousePosition = Vector2.zero;          // 从什么位置开始移动
    private Vector2 startContentPosition = Vector2.zero;        // 从什么位置开始移动
    private Vector2 prevPosition = Vector2.zero;

    /// <summary>
    /// Data indices of the first and last shown rows. Init sets them to 0 and to the shown count
    /// minus one, and they move together by one for each recycled row.
    /// </summary>
    public int preIndex { get; private set; }
    public int hostIndex { get; private set; }
    /// <summary>
    /// upable means data remains after hostIndex, and downable means data remains before preIndex.
    /// They stop recycling at the two ends of the list.
    /// </summary>
    protected bool upable = true;
    protected bool downable = true;
    /// <summary>
    /// While true, all three drag handlers return early.
    /// </summary>
    protected bool disableDrag = false;

    protected RectTransform mRectTransform
    {
        get
        {
            return this.transform as RectTransform;
        }
    }

    protected float addOffsetY
    {
        set
        {
              // Shifts the content through the normal move path, so clamping and row recycling
              // still apply.
              SetContentAnchoredPosition(new Vector2(content.anchoredPosition.x, content.anchoredPosition.y + value ));
        }
    }

    #region 刷新方向列表
    ///<summary>刷新归一化高度</summary> 
    public float NormalizedHeight
    {
        get 
        {
            // Equal bounds return 0 to avoid dividing by zero. Otherwise min 0, max 400 and y 100
            // give 0.25. localPosition matches anchoredPosition here because InitPosition centres
            // the pivots and anchors.
            if (contentMaxY == contentMinY) return 0f;
            return Mathf.Clamp01(Mathf.Abs((content.localPosition.y - contentMinY)/(contentMaxY - contentMinY)));
        }
    }

    ///<summary>获取父节点最上端世界坐标</summary> 
    private float myWorldMaxY
    {
        get 
        {
            // Top edge of this view in world space: the top lies (1 - pivot.y) * height above the
            // pivot.
            return mRectTransform.TransformPoint(0f, (1f - mRectTransform.pivot.y) * mRectTransform.rect.height,0f).y;
        }
    }

    ///<summary>获取父节点最低端世界坐标</summary> 
    private float myWorldMinY 
    {
        get 
        {
            return mRectTransform.TransformPoint(0f, -mRectTransform.pivot.y * mRectTransform.rect.height, 0f).y;
        }
    }
    #endregion

    public void Init(int _count, Action<int, RectTransform> _crossBottomCallBack, Action<int, RectTransform> _crossTopCallBack)
    {
        contentCount = _count;
        crossTopCallBack = _crossTopCallBack;
        crossBottomCallBack = _crossBottomCallBack;
        // Collects and stacks the rows again and resets the velocity before the window is
        // computed.
        InitPosition();

        //先将被显示的列表隐藏
        for (int i = 0; i < infiniteItemList.Count; i++)
        {
            infiniteItemList[i].gameObject.SetActive(false);
        }

        //显示对应数量的列表
        int upperLimit = Mathf.Min(infiniteItemList.Count, contentCount);
        preIndex = 0;
        hostIndex = upperLimit - 1;
        upable = hostIndex < contentCount - 1;
        downable = preIndex > 0;

        RectTransform rect;
        for (int i = 0; i < infiniteItemList.Count; i++)
        {
            rect = infiniteItemList[i];
            if (i <= hostIndex)
            {
                rect.gameObject.SetActive(true);
            }
            else 
            {
                rect.gameObject.SetActive(false);
            }
        }
  
        // The scroll range assumes every row has the first row's height. Rows 100 high, 20 items
        // and a view 500 high give contentMaxY = contentMinY + 1500; when all rows fit, the range
        // is 0. Init needs at least one child row.
        float height = infiniteItemList[0].sizeDelta.y;
        contentMinY = content.localPosition.y;
        contentMaxY = contentMinY + Mathf.Clamp( height*contentCount - mRectTransform.rect.height, 0, float.MaxValue );
    }

    private void MoveNext()
    {
        // At the last data item the indices stay put, but the flags are recomputed either way.
        if (hostIndex < contentCount - 1)
        {
            ++hostIndex;
            ++preIndex;
        }

        upable = hostIndex < contentCount -1;
        downable = preIndex > 0;
    }

    private void MoveLast()
    {
        if (preIndex > 0)
        {
            --hostIndex;
            --preIndex;
        }

        upable = hostIndex < contentCount - 1;
        downable = preIndex > 0;
    }

    #region 鼠标拖动
    public void OnBeginDrag(PointerEventData eventData)
    {
        if (eventData.button != PointerEventData.InputButton.Left || disableDrag)
        {
            return;
        }

        startMousePosition = Vector2.zero;
        // Stores the press point in this view's local space, so OnDrag can measure the total
        // pointer movement from here.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(mRectTransform, eventData.position, eventData.pressEventCamera, out startMousePosition);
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

        Vector2 localCursor;
        if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(mRectTransform, eventData.position, eventData.pressEventCamera, out localCursor))
        {
            return;
        }

        // The new position is the start position plus the total pointer movement, not a per-frame
        // delta added up. SetContentAnchoredPosition keeps only the y part.
        Vector2 pointerDelta = localCursor - startMousePosition;
        Vector2 newPoint = startContentPosition + pointerDelta;
        SetContentAnchoredPosition(newPoint);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (eventData.button != PointerEventData.InputButton.Left || disableDrag)
        {
            return;
        }
        dragging = false; 
    }
    #endregion

    #region 生命周期函数
    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {

    }
    protected virtual void Update()
    {

    }

    protected virtual void LateUpdate()
    {
        if (content == null) return;

        // Unscaled time keeps scrolling and snap-back working when Time.timeScale is 0.
        float deltaTime = Time.unscaledDeltaTime;
        float offset = CalculateOffset();

        if (!dragging)
        {
            if (velocity != 0f || offset != 0f)
            {
                Vector2 position = content.anchoredPosition;
                if (offset != 0)
                {
                    float speed = velocity;
                    position[1] = Mathf.SmoothDamp(content.anchoredPosition[1], content.anchoredPosition[1] - offset, ref speed, m_Elasticity, Mathf.Infinity, deltaTime);
                    velocity = speed;
                }
                else
                {
                    // Inertia: the velocity decays by the deceleration rate per second and stops
                    // outright below 50 units per second.
                    velocity *= Mathf.Pow(m_DecelerationRate, deltaTime);
                    if (Mathf.Abs(velocity) < 50f)
                    {
                        velocity = 0;
                    }
                    position[1] += velocity * deltaTime;
                }
                SetContentAnchoredPosition(position);
            }
        }

        if (dragging && content.anchoredPosition != prevPosition)
        {
            // While dragging, the velocity follows each frame's measured speed with smoothing; at
            // 60 fps, each frame moves it about one sixth of the way. After release, this velocity
            // drives the inertia.
            float newVelocity = (content.anchoredPosition[1] - prevPosition[1]) / deltaTime;
            velocity = Mathf.Lerp(velocity, newVelocity, deltaTime * 10);
            prevPosition = content.anchoredPosition;
        }
        else if (dragging)
        {
            // Holding still counts as zero speed, so the carried velocity fades out.
            velocity = Mathf.Lerp(velocity, 0f, deltaTime * 10);
        }
    }

    protected virtual void OnDisable()
    {

    }
    protected virtual void OnDestroy()
    {

    }
    #endregion
    /// <summary>到顶部</summary> 
    protected virtual void ProcessCrossTopBorder()
    {
        float worldY = 0;
        RectTransform rt = null;
        RectTransform lastRt = null;

        // Iterates over a copy because recycled rows are removed from and appended to
        // infiniteItemList inside the loop.
        tempList.Clear();
        for (int i = 0; i < infiniteItemList.Count; i++)
        {
            tempList.Add( infiniteItemList[i] );
        }

        lastRt = tempList[tempList.Count - 1];
        for (int i = 0; i < tempList.Count; i++)
        {
            rt = tempList[i];

            // Bottom edge of the row in world space. The row is recycled only when it lies fully
            // above the view's top edge.
            worldY = rt.TransformPoint(0, -rt.pivot.y * rt.rect.height, 0).y;
            if (worldY > myWorldMaxY && upable)
            {
                infiniteItemList.Remove(rt);
                infiniteItemList.Add(rt);
                Vector2 pos = lastRt.anchoredPosition;
                // Places the row right under the current last row. With both rows 100 high,
                // centred pivots and the last row at -250, the row lands at -350.
                float anchoredPosY = ( pos.y - (lastRt.rect.height * lastRt.pivot.y + rt.rect.height *(1 - rt.pivot.y)));
                rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, anchoredPosY);
                lastRt = rt;
                MoveNext();  

                //调用回调来设置物体数据
                if (crossTopCallBack  != null)
                {
                    // hostIndex was just advanced, so the callback gets the data index this row
                    // now shows.
                    crossTopCallBack(hostIndex, rt);          
                }
            }
            else
            {
                // Rows are in top-to-bottom order, so the first row still in view ends the scan.
                break;
            }
        }
    }

    /// <summary>到底部</summary> 
    protected virtual void ProcessCrossBottomBorder()
    {
        float worldY = 0;
        RectTransform rt = null;
        RectTransform firstRt = null;

        tempList.Clear();
        for (int i = 0; i < infiniteItemList.Count; i++)
        {
            tempList.Add(infiniteItemList[i]);
        }

        firstRt = tempList[0];
        // Scans from the bottom row upward. Each row whose top edge is below the view's bottom
        // edge moves to the front of the list and is placed above the current first row.
        for (int i = tempList.Count - 1; i >= 0; i--)
        {
            rt = tempList[i];
            worldY = rt.TransformPoint(0, (1 - rt.pivot.y) * rt.rect.height, 0).y;
            if (worldY < myWorldMinY && downable)
            {
                infiniteItemList.Remove(rt);
                infiniteItemList.Insert(0, rt);
                Vector2 pos = firstRt.anchoredPosition;
                // With both rows 100 high, centred pivots and the first row at 250, the row lands
                // at 350.
                float anchoredPosY = (pos.y + (firstRt.rect.height * (1 - firstRt.pivot.y) + rt.rect.height * rt.pivot.y));
                rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, anchoredPosY);
                firstRt = rt;
                MoveLast();

                if (crossBottomCallBack != null)
                {
                    // preIndex was just lowered, so the callback gets the data index this row now
                    // shows.
                    crossBottomCallBack(preIndex, rt);   
                }
            }
            else
            {
                break;
            }
        }
    }

    /// <summary>设置滚动面板的位置</summary> 
    private void SetContentAnchoredPosition(Vector2 _position)
    {
        Vector2 temp = content.anchoredPosition;
        _position.x = temp.x;
        // The direction of the requested step, taken before any limiting, decides which border is
        // processed.
        float height = _position.y - content.anchoredPosition.y;
        if (_position != content.anchoredPosition)
        {
            // A step larger than the content height is cut to half the content height: with
            // content 500 high, a request of +800 moves only +250.
            if (height > content.rect.height)
            {
                _position = content.anchoredPosition + new Vector2(0f, content.rect.height * 0.5f); 
            }
            else if (height < -content.rect.height)
            {
                _position = content.anchoredPosition - new Vector2(0, content.rect.height * 0.5f);       
            }

            if (!ElasticityOn)
            {
                float posY = _position.y;
                posY = Mathf.Clamp(posY, contentMinY, contentMaxY);
                _position.y = posY;
            }

            content.anchoredPosition = _position;
            // Moving up recycles rows off the top only while below contentMaxY; moving down
            // recycles rows off the bottom only while above contentMinY. So overscroll past a
            // bound does not recycle rows.
            if (height > 0)
            {
                if (content.anchoredPosition.y < contentMaxY)
                {
                    ProcessCrossTopBorder();
                }
            }

            else if (content.anchoredPosition.y > contentMinY)
            {
                ProcessCrossBottomBorder();
            } 
        }
    }

    /// <summary>两边偏移量</summary> 
    private float CalculateOffset()
    {
        float offset = 0;
        Vector2 temp;

        if (content.anchoredPosition.y > contentMaxY)
        {
            temp = content.anchoredPosition;
            // Positive above contentMaxY, negative below contentMinY and zero in between. With max
            // 1500 and y 1600, the offset is 100.
            offset = temp.y - contentMaxY;
        }
        else if (content.anchoredPosition.y < contentMinY)
        {
            offset = content.anchoredPosition.y - contentMinY;
        }

        return offset;
    }


    /// <summary>初始化排列列表</summary> 
    [ContextMenu("Arrange")]
    public void InitPosition()
    {
        velocity = 0f;
        infiniteItemList = new List<RectTransform>();

        RectTransform item = null;
        // Rows are the direct RectTransform children, in hierarchy order; deeper children are not
        // included.
        for (int i = 0; i < content.childCount; i++)
        {
            item = content.GetChild(i) as RectTransform;
            if (item != null)
            {
                infiniteItemList.Add(item);
            }
        }

        // Centred pivots and anchors make anchoredPosition measure from the middle of the view and
        // match localPosition.
        mRectTransform.pivot = mRectTransform.anchorMin = mRectTransform.anchorMax = Vector2.one * 0.5f;
        content.pivot = content.anchorMin = content.anchorMax = Vector2.one * 0.5f;
        content.sizeDelta = mRectTransform.sizeDelta;

        RectTransform last = infiniteItemList[0];
        content.anchoredPosition = Vector2.zero;
        // Stacking starts at the content's top edge. With content 500 high and rows 100 high with
        // centred pivots, the rows land at 200, 100, 0, -100 and so on.
        Vector2 position = new Vector2(0, content.rect.height * 0.5f);
        Vector2 current = Vector2.zero;
        current = position - new Vector2(0f, last.rect.height * (1f - last.pivot.y));
        if (current != last.anchoredPosition)
        {
            last.anchoredPosition = current;
        }

        for (int i = 1; i < infiniteItemList.Count; i++)
        {
            float height = last.pivot.y;
            // Each row's top edge touches the previous row's bottom edge.
            current = last.anchoredPosition - new Vector2(0, last.rect.height * height) - new Vector2(0f, infiniteItemList[i].rect.height * (1f - infiniteItemList[i].pivot.y));
            if (current != infiniteItemList[i].anchoredPosition)
            {
                infiniteItemList[i].anchoredPosition = current;
            }
            last = infiniteItemList[i];
        }
    }

    protected void InitBottom()
    {
        velocity = 0f;
        infiniteItemList = new List<RectTransform>();
        RectTransform item = null;
        for (int i = 0; i < content.childCount; ++i)
        {
            item = content.GetChild(i) as RectTransform;
            if (item != null)
            {
                infiniteItemList.Add(item);
            }
        }

        mRectTransform.pivot = mRectTransform.anchorMin = mRectTransform.anchorMax = Vector2.one* 0.5f;
        content.pivot = content.anchorMin = content.anchorMax = Vector2.one* 0.5f;
        content.sizeDelta = mRectTransform.sizeDelta;

        // Mirror of InitPosition: the last child sits on the content's bottom edge and the earlier
        // children stack above it.
        RectTransform last = infiniteItemList[infiniteItemList.Count - 1];
        content.anchoredPosition = Vector2.zero;
        Vector2 position = new Vector2(0f, -content.rect.height * 0.5f);
        last.anchoredPosition = position + new Vector2(0f, last.rect.height * last.pivot.y);

        for (int i = infiniteItemList.Count - 2; i >= 0; i--)
        {
            float height = last.pivot.y;
            infiniteItemList[i].anchoredPosition = last.anchoredPosition + new Vector2(0, last.rect.height * (1 - height)) + new Vector2(0, infiniteItemList[i].rect.height * infiniteItemList[i].pivot.y);
            last = infiniteItemList[i];
        }
    }
}
