/*
 * Pans and zooms the map camera rig: the root transform moves in X and Z toward destMovePos, and
 * the child camera's local Z eases toward destZoomZ. A one-finger drag maps screen X and Y onto
 * world X and Z with no limit, and a pinch changes destZoomZ within its range. On release the
 * target is pulled back inside the drag bounds, so the view can overshoot an edge while dragging
 * and eases back afterward. Input is ignored while a CrossFadeExample is in progress, while inZoom
 * is set, or while IsEditing is true.
 */
using UnityEngine;

public class UGCCloseUpEnviroMgr : SingletonMonoBehaviour<UGCCloseUpEnviroMgr>
{
    ////////////////////////////////////////////////
    // 可配置项目
    ////////////////////////////////////////////////
    
    public float cameraDragXMin = -5000f;   // 镜头拖动的X最小值
    public float cameraDragXMax = -4990.0f; // 镜头拖动的X最大值
    public float cameraDragZMin;    // 镜头拖动的Z最小值
    public float cameraDragZMax = 10f;   // 镜头拖动的Z最大值

    public float maxFingerLengthToMove = 0.1f; 
    public float minFingerLengthToMove = 0.035f;
    public float fingerLengthToZ = 0.1f; 
    public float maxZoomZ = -15f;   // 镜头离得最远的距离
    public float minZoomZ = -76f;   // 镜头离得最近的距离
    public float defaultZoomZ = -15.6f; // 镜头初始位置

    public float moveDamping = 0.2f;
    public float zoomDamping = 0.3f;
    public float moveStartTolerance = 10f;

    ////////////////////////////////////////////////
    // UI使用的状态
    ////////////////////////////////////////////////

    private float curMoveXVel;  // 镜头当前移动到的位置的X速度
    private float curMoveZVel;  // 镜头当前移动到的位置的Z速度
    private Vector3 firstTouchPos;  // 该次触摸的初始位置
    private Vector3 curMovePos; // 镜头当前移动到的位置
    private Vector3 destMovePos;    // 镜头本次移动的目标位置
    private Vector3 lastTouchPos;   // 上次触摸的位置
    private Vector3 curTouchPos;    // 当前触摸的位置
    
    // 100% 由用户状态事件来驱动
    private UGCMapCtrlType ugcMapCtrlType = UGCMapCtrlType.None; // 当前处在的事件类型

    // 用户输入标识
    private bool isTouch = false;

    private float curZoomZVel; // 镜头远近点，当前Z距离，对应的速度
    private Transform ugcZoomTransform;    // 镜头远近点
    private float curZoomZ; // 镜头远近点，当前Z距离
    private float destZoomZ;    // 镜头远近点，目标Z距离
    private System.Action zoomFinishCallBack;    // 镜头远近点，距离调整完成后的通知
    private bool inZoom;    // 镜头远近点，当前镜头是否在镜头远近点配置中

    private Vector2 firstTouchOne; // 双指缩放，第一个手指上次触摸的位置
    private Vector2 firstTouchTwo;  // 双指缩放，第二个手指上次触摸的位置
    private Vector2 lastTouchOne; // 双指缩放，第一个手指上次触摸的位置
    private Vector2 lastTouchTwo;  // 双指缩放，第二个手指上次触摸的位置
    private Vector2 curTouchOne;    // 双指缩放，第一个手指当前触摸的位置
    private Vector2 curTouchTwo;    // 双指缩放，第二个手指当前触摸的位置

    /// <summary>
    /// Filled in Awake with the starting local position, the point ResetCamPosition returns to.
    /// </summary>
    private Vector3 defaultPos = new Vector3();
    private GameObject mGoUGCCameraPivot; // UGCCamreaPivot

    private bool isEditing = false;
    public GameObject GoUGCCameraPivot { get { return mGoUGCCameraPivot; } } // UGCCamreaPivot
    public bool IsEditing { get { return this.isEditing; } set { this.isEditing = value; } }
    
    #region Function

    /// <summary>
    /// 镜头移动到某个建筑上
    /// </summary>
    /// <param name="pos"></param>
    public void LookAtCastle(Vector3 pos)
    {
        // The target is used as given, outside the drag bounds if need be, until the next finger
        // release clamps it. Its Y has no effect because UpdateMove always writes Y as 0.
        destMovePos = pos;
        destZoomZ = defaultZoomZ;
    }

    /// <summary>
    /// 事件结束时，重置镜头位置
    /// </summary>
    public void ResetCamPosition()
    {
        // The root jumps there at once, while the zoom still eases back to defaultZoomZ through
        // UpdateZoom.
        transform.localPosition = defaultPos;
        curMovePos = defaultPos;
        destMovePos = defaultPos;
        destZoomZ = defaultZoomZ;
    }

    #endregion

    
    protected override void Awake()
    {
        base.Awake();

        // The rig is found by fixed child paths under this object. ugcZoomTransform is the camera
        // whose local Z serves as the zoom.
        mGoUGCCameraPivot = transform.Find("CameraPivot").gameObject;
        ugcZoomTransform = UGUITool.GetChildControl<Transform>(gameObject, "CameraPivot/CameraZoom/Main Camera");

        // 初始化数据
        destMovePos = transform.localPosition; // 镜头将要移动的目标位置
        curMovePos = transform.localPosition;  // 镜头当前移动的位置
        curZoomZ = ugcZoomTransform.localPosition.z; // 镜头远近点之类，当前Z距离
        destZoomZ = defaultZoomZ;    // 镜头远近点，将要驻足的Z距离

        defaultPos = transform.localPosition;
    }
    
    void Update()
    {
        OperationHandle();
        UpdateMove();
        UpdateZoom();
    }

    void UpdateMove()
    {
        if(Vector3.Distance(curMovePos, destMovePos) < 0.01f)
        {
            return;
        }

        // X and Z are damped separately, each with its own stored velocity, and Y is forced to 0.
        // curMovePos tracks only what this class writes, not outside changes to the transform.
        float x = Mathf.SmoothDamp(curMovePos.x, destMovePos.x, ref curMoveXVel, moveDamping);
        float z = Mathf.SmoothDamp(curMovePos.z, destMovePos.z, ref curMoveZVel, moveDamping);

        curMovePos = new Vector3(x, 0, z);
        transform.localPosition = curMovePos;
    }

    // 改变观察的远近距离
    void UpdateZoom()
    {
        // 没有值得变化，则不用更新
        if(Mathf.Abs(curZoomZ - destZoomZ) < 0.01)
        {
            if(zoomFinishCallBack != null)
            {
                zoomFinishCallBack();
                zoomFinishCallBack = null;
            }

            return;
        }

        // Only the camera's local Z changes here. The finish callback above fires once when within
        // 0.01 and is then cleared.
        float z = Mathf.SmoothDamp(curZoomZ, destZoomZ, ref curZoomZVel, zoomDamping);
        curZoomZ = z;
        ugcZoomTransform.localPosition = ugcZoomTransform.localPosition.SetZ(curZoomZ);
    }

    void OperationHandle()
    {
        if (SingletonMonoBehaviour<CrossFadeExample>.Instance.InProgress == true)
            return;

        // 打开镜头配置窗口
        if (inZoom)
            return;

        // 镜头工具打开
        if (IsEditing)
            return;

        // isTouch makes ReleaseHandle run once, on the first frame Input.anyKey turns false.
        if (Input.anyKey)
        {
            isTouch = true;
            DownHandle();
        }
        else
        {
            if( isTouch )
            {
                isTouch = false;
                ReleaseHandle();
            }
        }
    }

    void DownHandle()
    {
        // Exactly two touches pinch and exactly one drags; any other count does nothing that
        // frame.
        if(Input.touchCount == 2)
        {
            TwoFingerHandle();
        }

        if(Input.touchCount == 1)
        {
            OneFingerHandle();
        }
    }

    void OneFingerHandle()
    {
        // 用户在进行双指缩放操作
        if(ugcMapCtrlType == UGCMapCtrlType.Scale)
        {
            return;
        }

        // 更新最新位置
        curTouchPos = new Vector3(Input.mousePosition.x, 0, Input.mousePosition.y);

        // 初始化数据
        if(lastTouchPos == Vector3.zero)
        {
            // Screen Y is kept in the Z slot, so a vertical drag moves the rig along world Z. A
            // zero lastTouchPos marks the first frame of a touch, which only records the start.
            firstTouchPos = curTouchPos;
            lastTouchPos = curTouchPos;
            return;
        }

        // 手指距离大于手指门槛值 且状态不在Zoom转时，开始拖动
        if(Vector3.Distance(curTouchPos, firstTouchPos) > moveStartTolerance && ugcMapCtrlType == UGCMapCtrlType.None)
        {
            ugcMapCtrlType = UGCMapCtrlType.Move;
        }

        // 查看当前是否在拖动状态
        switch(ugcMapCtrlType)
        {
            case UGCMapCtrlType.Move:
                // 让手指移动距离与摄像机移动距离成正比
                float fingerToRight = Mathf.Lerp(maxFingerLengthToMove, minFingerLengthToMove, (curZoomZ - minZoomZ) / (maxZoomZ - minZoomZ));
                // At the default Z of -15.6 the factor is about 0.0356, so dragging 100 pixels
                // right and 50 up shifts the target by about (-3.56, 0, -1.78). No bound is
                // applied until release.
                destMovePos -= (curTouchPos - lastTouchPos) * fingerToRight;
                lastTouchPos = curTouchPos;
                break;
        }
    }

    void TwoFingerHandle()
    {
        // Scale mode blocks dragging until ReleaseHandle resets it.
        ugcMapCtrlType = UGCMapCtrlType.Scale;

        Touch theOneTouch = Input.touches[0];
        Touch theTwoTouch = Input.touches[1];

        curTouchOne = theOneTouch.position;
        curTouchTwo = theTwoTouch.position;

        // 初始化数据
        if(lastTouchOne == Vector2.zero)
        {
            firstTouchOne = curTouchOne;
            firstTouchTwo = curTouchTwo;

            lastTouchOne = curTouchOne;
            lastTouchTwo = curTouchTwo;
            return;
        }

        // 计算双指缩放伸长还是缩小
        float lastDistance = Vector2.Distance(lastTouchOne, lastTouchTwo);
        float curDistance = Vector2.Distance(curTouchOne, curTouchTwo);
        float fingerLength = (curDistance - lastDistance);
        
        // For example, fingers moving 50 pixels further apart add 5. The result is held within
        // -76..-15 by default.
        destZoomZ += fingerLength * fingerLengthToZ;
        if (destZoomZ < minZoomZ)
        {
            destZoomZ = minZoomZ;
        }
        else if(destZoomZ > maxZoomZ)
        {
            destZoomZ = maxZoomZ;
        }

        // 更新数据
        lastTouchOne = curTouchOne;
        lastTouchTwo = curTouchTwo;
    }

    void ReleaseHandle()
    {
        // 将手指状态改为普通
        ugcMapCtrlType = UGCMapCtrlType.None;

        // 回到边界部分
        BackToNearestBorder();

        // Resetting these markers makes the next touch and the next pinch each begin with a
        // recording-only frame.
        lastTouchPos = Vector3.zero;
        lastTouchOne = Vector2.zero;
        lastTouchTwo = Vector2.zero;
    }

    /// <summary>
    /// 查找到最近的、可回弹到的边界
    /// </summary>
    private void BackToNearestBorder()
    {
        // Each axis is clamped on its own. With default bounds, a target X of -4980 becomes -4990,
        // and if cameraDragZMin is 0, a target Z of -3 becomes 0.
        if (destMovePos.x > cameraDragXMax)
        {
            destMovePos.x = cameraDragXMax;
        }
        else if (destMovePos.x < cameraDragXMin)
        {
            destMovePos.x = cameraDragXMin;
        }
        if (destMovePos.z > cameraDragZMax)
        {
            destMovePos.z = cameraDragZMax;
        }
        else if (destMovePos.z < cameraDragZMin)
        {
            destMovePos.z = cameraDragZMin;
        }
    }
}
