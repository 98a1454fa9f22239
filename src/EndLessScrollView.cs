/*
 * Lays this object's direct children out in evenly spaced slots along one axis and lets the user
 * drag them as an endless loop. Each drag frame moves every item by the pointer's world-space
 * movement. When the item at the leading edge passes a boundary, it is moved to the other end: its
 * sibling order changes and its position jumps by the length of the whole strip. Init must run
 * first, from Awake. It computes the slot positions, the half-spacing deltaX/deltaY and the
 * boundaries. On release, AdjustPosition may recycle one more item and then tweens every child
 * into the slot for its sibling index.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EndLessScrollView : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    [System.NonSerialized]
    public float deltaY;//偏移量
    [System.NonSerialized]
    public float deltaX;

    public enum SlideType
    {
        HORIZONTAL = 0,
        VERTICAL = 1,
    }
    public SlideType slideType = SlideType.VERTICAL;
    public float MedItemScale = 1f;
    /// <summary>
    /// Init overwrites this with -1 whatever the Inspector holds. It multiplies a two-delta (one
    /// slot) shift of the rest positions.
    /// </summary>
    public int stopOffsetIndex = 1;
    /// <summary>
    /// Gathered once in Init, inactive ones included. OnDrag moves items by array index, but wrap
    /// checks follow sibling order, so the two orders can differ after a recycle.
    /// </summary>
    protected EndLessScrollViewItem[] items;//节点数组
    /// <summary>
    /// Replaced by transform.childCount in Init. It is the slot count in the wrap jump and gives
    /// the last sibling index.
    /// </summary>
    private int childCount = 5;//子节点数量

    private RectTransform m_rectT;//父节点

    private float scrollAreaWidth;//滚动区域的宽，即整个横条的宽度
    private float scrollAreaHeight;
    /// <summary>
    /// Wrap boundaries lie one slot spacing (two deltaY or deltaX) beyond the outermost slots.
    /// </summary>
    private float ceilingY;//天花板
    private float groundY;
    private float ceilingX;//天花板
    private float groundX;
    private float mouseOffsetY;//鼠标每一帧移动的像素
    private float mouseOffsetX;//鼠标每一帧水平移动的像素
    private float curMouseY;//当前鼠标的位置
    private float curMouseX;//当前鼠标的水平位置
    private float lastMouseY;//上一次鼠标的位置
    private float lastMouseX;//上一次鼠标的水平位置
    private float beginMouseY;//第一次按下鼠标的位置
    private float beginMouseX;
    private float endMouseY;//松手的时候鼠标的位置
    private float endMouseX;
    protected bool isMove = false;//是否已经开始滑动

    /// <summary>
    /// Slot i is the rest position for the child at sibling index i, and AdjustPosition relies on
    /// that pairing.
    /// </summary>
    private Vector3[] gridPos;//每个节点的位置索引， 左右移动的时候更换节点都会根据这里相对位置定位
    private Transform lastChild;//最后一个节点
    private Transform firstChild;//第一个节点
    /// <summary>
    /// Converts Input.mousePosition to world space for every drag position and delta.
    /// </summary>
    private Camera uicamera;

    // Use this for initialization
    protected virtual void Awake()
    {
        Init();
    }
    protected virtual void OnEnable(){}
    protected virtual void OnDisable(){}
    protected virtual void Start()
    {
    }

    
    public virtual void OnBeginDrag(PointerEventData eventData)
    {
        //记录鼠标位置
        this.beginMouseY = this.uicamera.ScreenToWorldPoint(Input.mousePosition).y;
        // Seeding lastMouse makes the first OnDrag delta start from where the drag began. isMove
        // lets OnEndDrag snap only after a begun drag.
        this.lastMouseY = this.uicamera.ScreenToWorldPoint(Input.mousePosition).y;
        this.beginMouseX = this.uicamera.ScreenToWorldPoint(Input.mousePosition).x;
        this.lastMouseX = this.uicamera.ScreenToWorldPoint(Input.mousePosition).x;

        this.isMove = true;
    }

    public virtual void OnDrag(PointerEventData eventData)
    {
        if (this.slideType == SlideType.VERTICAL)
        {
            //大于0，上滑，小于0，下滑
            this.curMouseY = this.uicamera.ScreenToWorldPoint(Input.mousePosition).y;
            // Movement since the previous OnDrag call, in world units; it is added to
            // transform.position, while wrap tests read localPosition.
            this.mouseOffsetY = this.curMouseY - this.lastMouseY;
            if (this.mouseOffsetY > 0f)
            {
                // Moving up walks forward and re-reads sibling 0 after each item moves, so at most
                // one item is recycled per iteration.
                for (int i = 0; i < this.childCount; i++)
                {
                    items[i].transform.position += new Vector3(0f, this.mouseOffsetY, 0f);

                    this.firstChild = transform.GetChild(0);
                    if (this.firstChild.localPosition.y > this.ceilingY)//边界超出天花板循环
                    {
                        FromFirstToLast(this.firstChild);
                    }
                }
            }
            else
            {
                // Moving down mirrors this from the end, watching the last sibling against
                // groundY.
                for (int i = this.childCount - 1; i >= 0; i--)
                {
                    items[i].transform.position += new Vector3(0f, this.mouseOffsetY, 0f);

                    this.lastChild = transform.GetChild(this.childCount - 1);
                    if (this.lastChild.localPosition.y < this.groundY)//边界超出地面循环
                    {
                        FromLastToFirst(this.lastChild);
                    }
                }
            }
            this.lastMouseY = this.curMouseY;
        }
        else if (this.slideType == SlideType.HORIZONTAL)
        {
            //小于0，左滑，大于0，右滑
            this.curMouseX = this.uicamera.ScreenToWorldPoint(Input.mousePosition).x;
            this.mouseOffsetX = this.curMouseX - this.lastMouseX;
            // Negative means left. Left motion watches the first sibling against groundX; right
            // motion watches the last sibling against ceilingX.
            if (this.mouseOffsetX < 0f)
            {
                for (int i = 0; i < this.childCount; i++)
                {
                    // The horizontal offset is applied to the X component here, matching the wrap
                    // test below that reads localPosition.x.
                    items[i].transform.position += new Vector3(this.mouseOffsetX, 0f, 0f);

                    this.firstChild = transform.GetChild(0);
                    if (this.firstChild.localPosition.x < this.groundX)//边界超出地面循环
                    {
                        FromFirstToLast(this.firstChild);
                    }
                }
            }
            else
            {
                for (int i = this.childCount - 1; i >= 0; i--)
                {
                    items[i].transform.position += new Vector3(this.mouseOffsetX, 0f, 0f);

                    this.lastChild = transform.GetChild(this.childCount - 1);
                    if (this.lastChild.localPosition.x > this.ceilingX)//边界超出天花板循环
                    {
                        FromLastToFirst(this.lastChild);
                    }
                }
            }
            this.lastMouseX = this.curMouseX;
        }
    }

    public virtual void OnEndDrag(PointerEventData eventData)
    {
        this.endMouseY = this.uicamera.ScreenToWorldPoint(Input.mousePosition).y;//记录松手时鼠标的位置
        this.endMouseX = this.uicamera.ScreenToWorldPoint(Input.mousePosition).x;

        // Snaps only when a drag was begun; isMove is reset so a repeated end event does nothing.
        if (this.isMove)
        {
            this.AdjustPosition();//松开手指情况下，就矫正位置
            this.isMove = false;
        }
    }

    protected virtual void Init()
    {
        // With -1, vertical mode shifts every start slot down one spacing, since deltaX is 0
        // there. Horizontal mode shifts every start slot left one spacing, since deltaY is 0
        // there.
        stopOffsetIndex = -1;
        
        //参数初始化
        this.childCount = transform.childCount;
        this.m_rectT = transform.GetComponent<RectTransform>();
        this.scrollAreaWidth = m_rectT.rect.width;
        this.scrollAreaHeight = m_rectT.rect.height;
        this.items = transform.GetComponentsInChildren<EndLessScrollViewItem>(true);
        // If the camera manager has no UI camera, falls back to a scene lookup by path.
        this.uicamera = CameraManager.UGUICamera;
        
        //获取UI相机，UI做法是不一样的，需要注意！
        if (uicamera == null)
            //用UGUI的相机坐标系计算
            uicamera = GameObject.Find("UIRoot/UICamera").GetComponent<Camera>();

        

        this.gridPos = new Vector3[this.items.Length];
        //计算对应的位置
        CalculateGridPos(scrollAreaWidth, scrollAreaHeight);
        
        for (int i = 0; i < this.items.Length; i++)
        {
            // Example: 5 children, height 400 gives slots 266.7, 133.3, 0, -133.3, -266.7. With
            // the -1 shift, the items start at 133.3 down to -400.
            items[i].transform.localPosition = gridPos[i] + stopOffsetIndex * new Vector3(deltaX * 2, deltaY * 2, 0f);
        }
    }

    //在滚动条下滑的时候，将顶部的元素移动到末尾
    protected virtual void FromFirstToLast(Transform _transform)
    {
        // Sibling order changes first so the item becomes the new last. The jump of
        // 2*delta*childCount is childCount spacings, the whole strip length, so spacing is kept.
        // Example with deltaY 66.7: an item pushed to 400.1 lands at -266.6.
        _transform.SetAsLastSibling();
        //移动Y
        if (slideType == SlideType.VERTICAL)
        {
            _transform.localPosition = _transform.localPosition - new Vector3(0f, deltaY * this.childCount * 2, 0f);
        }
        else if (slideType == SlideType.HORIZONTAL)
        {
            //滚动条往左，移动图片往右，并且将图片坐标移动到最前
            _transform.localPosition = _transform.localPosition + new Vector3(deltaX * this.childCount * 2, 0f, 0f);
        }
    }

    //在滚动条上滑的时候，将末尾的元素移动到顶部
    protected virtual void FromLastToFirst(Transform _transform)
    {
        // Mirror of FromFirstToLast: the item becomes sibling 0 and jumps one strip length the
        // other way.
        _transform.SetAsFirstSibling();
        //移动Y
        if (slideType == SlideType.VERTICAL)
        {
            _transform.localPosition = _transform.localPosition + new Vector3(0f, deltaY * this.childCount * 2, 0f);
        }
        else if (slideType == SlideType.HORIZONTAL)
        {
            //往右滑，移动图片往左，并且将图片坐标移动到最后
            _transform.localPosition = _transform.localPosition - new Vector3(deltaX * this.childCount * 2, 0f, 0f);
        }
    }

    //矫正位置
    private void AdjustPosition()
    {
        // Middle sibling index, integer division: 5 children give 2.
        int index = this.transform.childCount / 2;
        if (this.slideType == SlideType.VERTICAL)
        {
            // If the centre item is more than half a spacing off centre, one item is recycled
            // toward that side before snapping, so the nearer neighbour takes the centre slot.
            if (transform.GetChild(index).localPosition.y > deltaY)
                this.FromFirstToLast(this.transform.GetChild(0));
            else if (transform.GetChild(index).localPosition.y < -deltaY)
                this.FromLastToFirst(this.transform.GetChild(this.childCount - 1));
            for (int i = 0; i < this.transform.childCount; i++)
            {
                // Each child tweens over 0.5 s with cubic ease-out, in local space, to its sibling
                // slot. The slot is shifted by stopOffsetIndex spacings, matching the vertical
                // start positions from Init.
                iTween.MoveTo(transform.GetChild(i).gameObject, iTween.Hash("position", gridPos[i] + stopOffsetIndex * new Vector3(0f, deltaY * 2, 0f),
                                                                      "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutCubic));
            }
        }
        else if (this.slideType == SlideType.HORIZONTAL)
        {
            if (transform.GetChild(index).localPosition.x > deltaX)
                this.FromLastToFirst(this.transform.GetChild(this.childCount - 1));
            else if (transform.GetChild(index).localPosition.x < -deltaX)
                this.FromFirstToLast(this.transform.GetChild(0));
            for (int i = 0; i < this.transform.childCount; i++)
            {
                // Horizontal snapping targets gridPos without the stopOffsetIndex shift.
                iTween.MoveTo(transform.GetChild(i).gameObject, iTween.Hash("position", gridPos[i],
                                                                      "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutCubic));
            }
        }
    }

    //根据宽度计算每一个格的宽度
    //因为格子个数是基本固定的，所以刷新deltaX和pos是很有必要
    private void CalculateGridPos(float _width, float _height)
    {
        if (this.slideType == SlideType.VERTICAL)
        {
            // The area is split into (childCount-2)*2 half-spacings, so childCount must exceed 2
            // or the divisor is zero. Example: height 400 and 5 children give deltaY 66.7.
            deltaY = _height / ((childCount - 2) * 2);
            for (int i = 0; i < gridPos.Length; i++)
            {
                if (i == 0)
                {
                    // childCount / 2 is integer division, so 5 children place the top slot at
                    // 4*deltaY, centring the middle slot on 0.
                    gridPos[i] = new Vector3(0, childCount / 2 * 2 * deltaY, 0);
                }
                else
                {
                    gridPos[i] = this.gridPos[0] - new Vector3(0f, deltaY * 2 * i, 0f);
                }

            }
            this.ceilingY = this.gridPos[0].y + deltaY * 2;
            this.groundY = this.gridPos[this.gridPos.Length - 1].y - deltaY * 2;
        }
        else if (this.slideType == SlideType.HORIZONTAL)
        {
            // Reads the scrollAreaWidth field rather than _width; Init passes the same value.
            deltaX = scrollAreaWidth / ((childCount - 2)*2);
            for (int i = 0; i < gridPos.Length; i++)
            {
                if (i == 0)
                {
                    // Unary minus binds before the integer division: -5/2 is -2 in C#, so the
                    // first slot sits at -4*deltaX.
                    gridPos[i] = new Vector3(-childCount / 2 * 2 * deltaX, 0, 0);
                }
                else
                {
                    gridPos[i] = this.gridPos[0] + new Vector3(deltaX * 2 * i, 0f, 0f);
                }

            }
            this.ceilingX = this.gridPos[this.gridPos.Length - 1].x + deltaX * 2;
            this.groundX = this.gridPos[0].x - deltaX * 2;
        }
    }
}
