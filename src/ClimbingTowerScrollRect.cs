/*
 * Runs the tower as an infinite scroll view: a fixed pool of slots is stacked from the bottom, and
 * a DQueue maps each slot to a tower id as slots recycle across the top or bottom border.
 * ShowTowerTier stores the biz and starts GotoLayer. On a first open, GotoLayer calls OnPreOpen,
 * which sizes the view, lays out the slots, sets scroll limits and builds the queue. It then
 * pushes ids into the slots and moves the content frame by frame toward the target layer through
 * addOffsetY while dragging is disabled. The border overrides consult the queue before letting the
 * base class recycle a slot, then resize that slot for the base, floor or top piece.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class ClimbingTowerScrollRect : InfiniteScrollRect
{
    /// <summary>
    /// Created in OnPreOpen over ids 0 to towerTop and null before then; Values is read in slot
    /// order from the bottom slot upward.
    /// </summary>
    private DQueue __dQueue;
    public DQueue dQueue { get { return __dQueue; } }
    //记录活动
    private bool autoScrolling = false;
    //判断是否返回了
    private bool stopAutoScroll = false;
    private TowerBiz towerBiz;
    private int towerTop = 0;
    private System.Action scrollCallBack;
    //塔层的高度的绝对值
    static float oneLayerHeightInWorldSpace;
    private float Oldvelocity;
    /// <summary>
    /// The top, base and floor heights in the following fields are used both to size the slots and
    /// to compute scroll limits and targets.
    /// </summary>
    private float towerTopHeight = 1114f;
    private float towerBottomHeight = 815.7f;
    private float towerLayerHeight = 330f;
    /// <summary>
    /// Base SmoothDamp time for GotoLayer, shortened when the distance is under one or two floors.
    /// </summary>
    public float duration = 0.5f;
    //uporDown为ture代表貌似正在向上滑动
    private bool upordown = true;
    public bool AutoScrolling { get { return autoScrolling; } }
    public void StopAutoScroll()
    {
        stopAutoScroll = true;
    }
    public void StopVelocity()
    {
        velocity = 0;
    }

    protected override void Awake()
    {
        base.Awake();
    }

    private void RefreshSolt2TowerMap()
    {
        ClimbingTowerInfiniteItem cti = null;
        for (int i = infiniteItemList.Count - 1; i >= 0; i--)
        {
            // Walks from the last child, which InitBottom makes the bottom slot. With 6 slots,
            // child 5 gets Values[0] and child 0 gets Values[5], so Values must have at least as
            // many entries as there are slots.
            int idx = infiniteItemList.Count - i - 1;
            cti = infiniteItemList[i] as ClimbingTowerInfiniteItem;
            cti.TowerId = __dQueue.Values[idx];
        }
    }

    public TowerBiz Biz { get { return towerBiz; } }
    //这个方法计算第0层，设置初始位置
    protected void InitBottom()
    {
        if (infiniteItemList == null)
        {
            infiniteItemList = new List<InfiniteItem>();
        }
        RectTransform bottomRT = null;
        InfiniteItem itemTemp = null;
        infiniteItemList.Clear();
        int i = 0;
        for (; i < content.childCount; i++)
        {
            itemTemp = content.GetChild(i).GetComponent<InfiniteItem>();
            if (itemTemp != null)
            {
                infiniteItemList.Add(itemTemp);

                if (i == content.childCount - 1)
                {
                    bottomRT = itemTemp.mRect;
                    Vector2 vec = new Vector2(bottomRT.sizeDelta.x, towerBottomHeight);
                    bottomRT.sizeDelta = vec;
                }
                else
                {
                    Vector2 vec = new Vector2(itemTemp.mRect.sizeDelta.x, towerLayerHeight);
                    itemTemp.mRect.sizeDelta = vec;
                }
            }
        }

        //根据滚动层的左上角的仿制卖弄做对照,设置到底部的绝对位置
        content.position = mRectTransform.parent.TransformPoint(
            new Vector3(mRectTransform.offsetMin.x + (1 - mRectTransform.pivot.x) * mRectTransform.rect.width - 212
            , mRectTransform.offsetMin.y + content.rect.height * (1 - content.pivot.y), 0));
        Vector3 firstPos = content.parent.TransformPoint(content.offsetMin.x + (1 - content.pivot.x) * content.rect.width
            , content.offsetMin.y + bottomRT.rect.height * (1 - bottomRT.pivot.y), 0);
        bottomRT.position = firstPos;

        //从上往下排塔台
        for (int i2 = infiniteItemList.Count - 2; i2 >= 0; i2--)
        {
            float pivoty = bottomRT.pivot.y;
            infiniteItemList[i2].mRect.localPosition = bottomRT.localPosition + new Vector3(0
                , bottomRT.rect.height * pivoty + infiniteItemList[i2].mRect.rect.height * (1 - pivoty), 0);
            bottomRT = infiniteItemList[i2].mRect;
        }
    }

    /// <summary>
    /// Needs towerBiz to be set already, because the scroll limit uses the TowerTierInfos length.
    /// </summary>
    public void OnPreOpen()
    {
        float height =0;
        Rect rect = (transform.parent as RectTransform).rect;
        height = rect.height;
        (transform as RectTransform).sizeDelta = new Vector2
            ((transform as RectTransform).sizeDelta.x, height);
        content.sizeDelta = new Vector2(content.sizeDelta.x, height);

        content.gameObject.SetActive(true);

        InitBottom();
        // contentMaxY is the content y with the base at the bottom. The minimum is that value less
        // however much the full tower exceeds the viewport. With 12 tier infos there are 10
        // floors, giving 10 * 330 + 1114 + 815.7 = 5229.7; a 1000-high viewport then sets
        // contentMinY to contentMaxY minus 4229.7.
        contentMaxY = content.localPosition.y;
        float HEIGHT = towerLayerHeight * (towerBiz.TowerTierInfos.Length - 2) + towerTopHeight + towerBottomHeight;
        contentMinY = -(-contentMaxY + Mathf.Clamp(HEIGHT - mRectTransform.rect.height, 0, float.MaxValue));
        //初始化dQueue

        var values = new int[infiniteItemList.Count];
        // The first ids are 0 to Count - 1, so the bottom slot starts as the base piece, id 0.
        for (var i = 0; i < infiniteItemList.Count; i++)
        {
            values[i] = i;
        }
        // towerTop is the id of the top piece; ResetGoHeight and the border overrides compare
        // against it.
        towerTop = RefTower.Tiers + 1;
        __dQueue = new DQueue(0, towerTop, ref values);

    }

    public void RefreshInfo()
    {
        RefreshSolt2TowerMap();
    }


    public void ShowTowerTier(int _towerId, TowerBiz _biz, System.Action _callBack, bool _isopen = false)
    {

        // The biz is replaced before the check, so a rejected call still changes Biz. Passing
        // _isopen as true skips OnPreOpen, so the layout and the queue must already exist.
        towerBiz = _biz;
        //等服务器结果

        if (towerBiz == null || towerBiz.TowerTierInfos.Length < 1)
        {
            return;
        }
        scrollCallBack = _callBack;
        StartCoroutine(GotoLayer(_towerId, towerBiz,_isopen));
    }

    IEnumerator GotoLayer(int _towerId, TowerBiz _biz,bool _isopen = false)
    {
        ElasticityOn = false;
        if (_isopen == false)
        {
            OnPreOpen();
        }
        RefreshInfo();
        // Waits one frame before the scroll begins.
        yield return null;

        stopAutoScroll = false;
        disableDrag = true;
        autoScrolling = true;
        float scrollDur = duration;
        // Target content y. For id 3 in a 1000-high viewport it is 330 * 4 + 815.7 - 1000 = 1135.7
        // below contentMaxY.
        float top = towerLayerHeight * (_towerId + 1) + towerBottomHeight - mRectTransform.rect.height;
        top = contentMaxY - top;
        if (top != content.localPosition.y)
        {
            if (oneLayerHeightInWorldSpace < 0.001f)
            {
                oneLayerHeightInWorldSpace = towerLayerHeight;
            }
            float distance = Mathf.Abs(top - content.anchoredPosition.y);
            // Switches to the slow approach once the remaining distance falls to 1% of the
            // starting distance, capped at one floor height. For 2000 this is 20; for 50000 it is
            // 500, capped to 330.
            var distanceOnePercent = distance * 0.01f;
            if (distanceOnePercent > oneLayerHeightInWorldSpace)
            {
                distanceOnePercent = oneLayerHeightInWorldSpace;
            }

            float currentVelocity = 0f;

            // With the default 0.5, a move shorter than one floor takes about 0.15 and one shorter
            // than two floors about 0.25.
            if (distance < oneLayerHeightInWorldSpace)
            {
                scrollDur *= 0.3f;
            }
            else if (distance < oneLayerHeightInWorldSpace * 2)
            {
                scrollDur *= 0.5f;
            }

            // Each frame computes a step, caps it at the remaining distance, hands it to the base
            // class through addOffsetY and counts it off. distance is counted down by the step
            // sizes rather than measured again.
            while (CatMathUtil.CompareTo(distance, 0f) > 0)
            {
                if (stopAutoScroll)
                {
                    distance = 0;
                    break;
                }
                var offset = 0f;
                if (distance > distanceOnePercent)
                {
                    Vector2 tmp = content.anchoredPosition;
                    float newY = Mathf.SmoothDamp(tmp.y, top, ref currentVelocity, scrollDur, 5000f);
                    offset = newY - content.anchoredPosition.y;
                }
                else
                {
                    Vector2 tmp = content.anchoredPosition;
                    float newY = Mathf.Lerp(tmp.y, top, Time.deltaTime);
                    offset = newY - content.anchoredPosition.y;
                    // Lerp steps shrink as the target nears, so a minimum step of 5 toward the
                    // target makes the loop finish.
                    if (Mathf.Abs(offset) < 5f)
                    {
                        offset = Mathf.Sign(top - tmp.y) * 5f;
                    }
                }

                // Caps the step so the total movement never exceeds the starting distance.
                if (Mathf.Abs(offset) > distance)
                {
                    offset = distance * Mathf.Sign(offset);
                }
                addOffsetY = offset;
                distance -= Mathf.Abs(offset);
                yield return null;
            }
        }
        // Runs whether the loop reached the target or was stopped by a press, so the selection and
        // the callback always happen before dragging is allowed again.
        SelectTowertier(_towerId);
        if (scrollCallBack != null)
        {
            scrollCallBack();
        }
        autoScrolling = false;
        disableDrag = false;
    }

    public void SelectTowertier(int _towerId)
    {
        // Applies only to floors 1 to RefTower.Tiers; for these it refreshes every slot's effect,
        // so exactly one slot shows the selected variant.
        if (_towerId > 0 && _towerId <= RefTower.Tiers)
        {
            ClimbingTowerInfiniteItem cti = null;
            for (int i = infiniteItemList.Count - 1; i >= 0; i--)
            {
                cti = infiniteItemList[i] as ClimbingTowerInfiniteItem;

                if (cti.TowerId == _towerId)
                {
                    cti.Selected(true);
                }
                else
                {
                    cti.Selected(false);
                }
            }
        }
    }

    //根据梯队剩余星星的数量选择梯队下表
    public int SelectMiddleTowertier()
    {
        // Uses queue entry 3 after an upward border move and entry 2 after a downward one, then
        // records it in the biz; the queue needs at least four values.
        if (upordown)
        {
            Biz.SetCurrentTier(__dQueue.Values[3]);
            return __dQueue.Values[3];
        }
        else
        {
            Biz.SetCurrentTier(__dQueue.Values[2]);
            return __dQueue.Values[2];
        }
        
    }

    protected override void ProcessCrossTopBorder()
    {
        // Both flags come from the queue. The base class recycles upward only when the queue can
        // move its upper end to the lower end.
        upable = __dQueue.CanMax2Min();
        downable = __dQueue.CanMin2Max();
        if (upable)
        {
            upordown = true;
            base.ProcessCrossTopBorder();
        }
        
    }

    protected override void ProcessCrossBottomBorder()
    {
        // Downward recycling likewise needs the queue to move its lower end to the upper end.
        upable = __dQueue.CanMax2Min();
        downable = __dQueue.CanMin2Max();
        if (downable)
        {
            upordown = false;
            base.ProcessCrossBottomBorder();
        }
        
    }

    public override void OnCrossBottom(InfiniteItem _item)
    {

        int idx;
        // A successful shift yields the id for the slot just recycled.
        if (__dQueue.Min2Max(out idx))
        {
            (_item as ClimbingTowerInfiniteItem).TowerId = idx;
        }
        // The base and top pieces carry no floor effect, so any effect still running is stopped.
        if (idx == 0 || idx == towerTop)
        {
            (_item as ClimbingTowerInfiniteItem).StopEffect();
        }
        // Resizes the recycled slot for its new piece type.
        ResetGoHeight(_item as ClimbingTowerInfiniteItem, idx);
    }

    public override void OnCrossTop(InfiniteItem _item)
    {
        int idx;
        if (__dQueue.Max2Min(out idx))
        {
            (_item as ClimbingTowerInfiniteItem).TowerId = idx;

        }
        // Same rule as for the bottom crossing: the base and top pieces carry no effect.
        if (idx == 0 || idx == towerTop)
        {
            (_item as ClimbingTowerInfiniteItem).StopEffect();
        }
        ResetGoHeight(_item as ClimbingTowerInfiniteItem, idx);
    }

    private void ResetGoHeight(ClimbingTowerInfiniteItem _item, int _towId)
    {
        //增减高度
        RectTransform rect = _item.GetComponent<RectTransform>();
        // A slot without a RectTransform is left unchanged.
        if (rect == null) return;
        float height = towerLayerHeight;
        // Id 0 gets the base height of 815.7, towerTop gets 1114, and every other id gets 330.
        if (_towId == 0)
        {
            height = towerBottomHeight;
        }
        else if (_towId == towerTop)
        {
            height = towerTopHeight;
        }

        rect.sizeDelta = new Vector2(rect.sizeDelta.x, height);
        return;
    }
}
