/*
 * Drives a close-up camera between view points read from the current terrain's scene data. Each
 * frame, OperationHandle turns input into targets, UpdateMove eases the zoom transform toward
 * destMovePos, and UpdateZoom eases its local Z toward destZoomZ. A one-finger horizontal drag
 * shifts the target X and a pinch shifts destZoomZ. On release, the camera steps to the next or
 * previous view point after a quick swipe, or otherwise to the nearest one. The registered
 * callback is told whether the current point is the first or the last.
 */
using System;
using UnityEngine;

/// <summary>
/// 镜头移动需要满足的条件：
/// 1. 有视点配置
/// 2. 镜头允许的可拉近距离
/// 3. 镜头可拉近的范围
/// 4. 手指松开后，镜头停留在视点配置位置
/// </summary>
public class UGCCloseUpCameraMgr : SingletonMonoBehaviour<UGCCloseUpCameraMgr>
{
    ////////////////////////////////////////////////
    // 可配置项目
    ////////////////////////////////////////////////

    public float cameraDragXMin = -5000f;   // 镜头拖动的X最小值
    public float cameraDragXMax = -4990.0f; // 镜头拖动的X最大值
    public float cameraDragZMax = 10f;   // 镜头拖动的Z最大值
    public Transform poivt; // 镜头绑点
    public Transform zoom;  // 镜头远近点
    public GrayscaleEffect PostEffectGrayscale;
    public float maxFingerLengthToMove = 0.1f;
    public float minFingerLengthToMove = 0.035f;
    public float fingerLengthToZ = 0.1f;
    public float maxZoomZ = -15f;   // 镜头离得最远的距离
    public float minZoomZ = -76f;   // 镜头离得最近的距离
    public float defaultZoomZ = -15.6f; // 镜头初始位置
    public float cameraDragZMin;    // 镜头拖动的Z最小值
    public float moveDamping = 0.2f;
    public float zoomDamping = 0.3f;
    private float smoothTime = 0.4f;
    public float moveStartTolerance = 10f;
    public float quickSlideSensitivity = 0.02f;

    ////////////////////////////////////////////////
    // UI使用的状态
    ////////////////////////////////////////////////

    private float curMoveXVel;  // 镜头当前移动到的位置的X速度
    private float curMoveZVel;  // 镜头当前移动到的位置的Z速度
    private Vector3 firstTouchPos;  // 该次触摸的初始位置
    private Vector3 lastTouchPos;   // 上次触摸的位置
    private Vector3 curTouchPos;    // 当前触摸的位置
    /// <summary>
    /// UpdateMove and UpdateZoom both write zoom.localPosition, so this reads whatever the last
    /// write left, including a Z set by the zoom.
    /// </summary>
    private Vector3 curMovePos { get { return zoom.localPosition; } }   // 当前镜头位置

    // 100% 由用户状态事件来驱动
    private UGCMapCtrlType ugcMapCtrlType = UGCMapCtrlType.None; // 当前处在的事件类型

    // 用户输入标识
    private bool isTouch = false;

    private float curZoomZVel; // 镜头远近点，当前Z距离，对应的速度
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

    private Vector3 destMovePos;    // 镜头移动的目标位置
    private Vector3 refMovePos;     // 镜头移动的速度

    /// <summary>
    /// Index into the ViewPointX/Y/Z lists. Only the first count entries are used, count being the
    /// length of the shortest of the three lists.
    /// </summary>
    int cameraPointIndex = 0;   // 当前镜头点(配置在配置表)索引

    System.Action<bool, bool> cameraMoveCallBack;
    /// <summary>
    /// Cleared by MoveToNextViewPoint and MoveToLastViewPoint so that the next finger release does
    /// not replace their target with the nearest view point. ReleaseHandle sets it back.
    /// </summary>
    bool allowMoveToNearest = true;

    /// <summary>
    /// 是否可以接受玩家输入
    /// </summary>
    bool isAcceptInput = true;
    public bool IsAcceptInput{get{ return isAcceptInput; } set{ isAcceptInput = value; }}

    bool leftMoveStrong = false;
    bool rightMoveStrong = false;

    #region Function

    /// <summary>
    /// Places the camera on view point 0 at once, without easing, and clears the registered
    /// callback, so a caller must register again after this. With no view points configured it logs
    /// and leaves position and targets unchanged.
    /// </summary>
    public void ResetState()
    {
        cameraPointIndex = 0;
        PostEffectGrayscale.enabled = false;
        isAcceptInput = true;
        cameraMoveCallBack = null;

        CastleTerrain terrain = Singleton<UGCCastleEditMgr>.Instance.GetCurTerrain();
        RefUGCSceneData sceneData = terrain.sceneData;
        int count = Mathf.Min(new int[] { sceneData.ViewPointX.Count, sceneData.ViewPointY.Count, sceneData.ViewPointZ.Count });
        
        if (count <= 0)
        {
            CatDebugger.Log("请配置相机位置!");
            return;
        }

        float x = sceneData.ViewPointX[cameraPointIndex];
        float y = sceneData.ViewPointY[cameraPointIndex];
        float z = sceneData.ViewPointZ[cameraPointIndex];
        Vector3 ap = new Vector3(x, y, z);

        // Writing both the transform and the target leaves UpdateMove with no distance to cover.
        // curZoomZ is not touched, so UpdateZoom still eases from its old value toward
        // defaultZoomZ.
        zoom.localPosition = destMovePos = ap;
        destZoomZ = defaultZoomZ;
    }

    /// <summary>
    /// 注册镜头回调
    /// </summary>
    /// <param name="_callBack">first:是否是第一个点，second:是否是最后一个点</param>
    public void RegCameraMoveCallBack(Action<bool,bool> _callBack)
    {
        cameraMoveCallBack = _callBack;
    }

    public void UnRegCameraMoveCallBack()
    {
        cameraMoveCallBack = null;
    }

    /// <summary>
    /// 移动到下一个镜头焦点
    /// </summary>
    public void MoveToNextViewPoint()
    {
        allowMoveToNearest = false;

        CastleTerrain terrain = Singleton<UGCCastleEditMgr>.Instance.GetCurTerrain();

        RefUGCSceneData sceneData = terrain.sceneData;
        int count = Mathf.Min(new int[] { sceneData.ViewPointX.Count, sceneData.ViewPointY.Count, sceneData.ViewPointZ.Count });
        
        // 没有配置视点
        if (count <= 0)
        {
            CatDebugger.Log("请配置相机位置!");
            return;
        }

        cameraPointIndex++;
        // The index is clamped rather than wrapped: with three view points, a call at index 2
        // keeps 2 and reports isLast true. The actual move happens over later frames through
        // UpdateMove.
        cameraPointIndex = Mathf.Clamp(cameraPointIndex, 0, count - 1);

        // 计算得到下一个视点的位置
        float x = sceneData.ViewPointX[cameraPointIndex];
        float y = sceneData.ViewPointY[cameraPointIndex];
        float z = sceneData.ViewPointZ[cameraPointIndex];
        Vector3 ap = new Vector3(x, y, z);
        destMovePos = ap;
        destZoomZ = defaultZoomZ;

        bool isLastPoint = cameraPointIndex >= count - 1;
        bool isFirstPoint = cameraPointIndex <= 0;
        if(cameraMoveCallBack != null)
        {
            cameraMoveCallBack(isFirstPoint, isLastPoint);
        }
    }

    /// <summary>
    /// 移动到上一个镜头焦点
    /// </summary>
    public void MoveToLastViewPoint()
    {
        allowMoveToNearest = false;

        CastleTerrain terrain = Singleton<UGCCastleEditMgr>.Instance.GetCurTerrain();
        
        RefUGCSceneData sceneData = terrain.sceneData;
        int count = Mathf.Min(new int[] { sceneData.ViewPointX.Count, sceneData.ViewPointY.Count, sceneData.ViewPointZ.Count });
        
        // 没有配置视点
        if (count <= 0)
        {
            CatDebugger.Log("请配置相机位置!");
            return;
        }

        cameraPointIndex--;
        // Clamped the same way, so at index 0 it stays 0 and the callback reports isFirst true.
        cameraPointIndex = Mathf.Clamp(cameraPointIndex, 0, count - 1);

        // 计算得到上一个视点的位置
        float x = sceneData.ViewPointX[cameraPointIndex];
        float y = sceneData.ViewPointY[cameraPointIndex];
        float z = sceneData.ViewPointZ[cameraPointIndex];
        Vector3 ap = new Vector3(x, y, z);
        destMovePos = ap;
        destZoomZ = defaultZoomZ;

        bool isLastPoint = cameraPointIndex >= count - 1;
        bool isFirstPoint = cameraPointIndex <= 0;
        if(cameraMoveCallBack != null)
        {
            cameraMoveCallBack(isFirstPoint, isLastPoint);
        }
    }
    public void EnterBgGrayMode()
    {
        PostEffectGrayscale.enabled= true;
    }
    public void ExitBgGrayMode()
    {
        PostEffectGrayscale.enabled = false;
    }
    #endregion

    protected override void Awake()
    {
        base.Awake();
        // A PhysicsRaycaster is added to the grayscale effect's object if it has none.
        if (PostEffectGrayscale)
        {
            UGUITool.AddMissingComponent<UnityEngine.EventSystems.PhysicsRaycaster>(PostEffectGrayscale.transform);
        }

        transform.position = Vector3.zero;

        // curZoomZ starts from the zoom's scene Z while destZoomZ starts at defaultZoomZ, so if
        // they differ UpdateZoom eases from one to the other over the first frames.
        curZoomZ = zoom.localPosition.z; // 镜头远近点之类，当前Z距离
        destZoomZ = defaultZoomZ;    // 镜头远近点，将要驻足的Z距离
    }

    void Update()
    {
        // Input is handled first, so the move and zoom steps in the same frame already use the new
        // targets.
        OperationHandle();
        UpdateMove();
        UpdateZoom();
    }

    void UpdateMove()
    {
        // While a pinch is under way Z is left to the zoom. After the release Z settles on the
        // view point again.
        Vector3 dest = ugcMapCtrlType == UGCMapCtrlType.Scale ? destMovePos.SetZ(curMovePos.z) : destMovePos;
        if (Vector3.Distance(curMovePos, dest) < 0.01f)
        {
            return;
        }

        // SmoothDamp keeps its velocity in refMovePos between frames. Only X is clamped, to
        // cameraDragXMin..cameraDragXMax (by default -5000 to -4990), so a view point outside that
        // X range is reached only up to the nearest edge.
        Vector3 pos = Vector3.SmoothDamp(curMovePos, dest, ref refMovePos, moveDamping);
        pos = new Vector3(Mathf.Clamp(pos.x, cameraDragXMin, cameraDragXMax), pos.y, pos.z);

        zoom.localPosition = pos;
    }

    // 改变观察的远近距离
    void UpdateZoom()
    {
        // 没有值得变化，则不用更新
        if (Mathf.Abs(curZoomZ - destZoomZ) < 0.01)
        {
            // Once within 0.01, the pending finish callback runs once and is cleared.
            if(zoomFinishCallBack != null)
            {
                zoomFinishCallBack();
                zoomFinishCallBack = null;
            }

            return;
        }

        // While curZoomZ is still moving, this step overwrites Z after UpdateMove in the same
        // frame. Once it settles, Z is left to UpdateMove.
        float z = Mathf.SmoothDamp(curZoomZ, destZoomZ, ref curZoomZVel, zoomDamping);
        curZoomZ = z;
        zoom.localPosition = zoom.localPosition.SetZ(curZoomZ);
    }

    void OperationHandle()
    {
        // 暂停接受用户输入
        if( ! isAcceptInput )
        {
            return;
        }

        // 打开镜头配置窗口
        if( inZoom )
        {
            return;
        }

        // Input.anyKey is taken as the finger being down. isTouch makes ReleaseHandle run exactly
        // once, on the first frame it turns false.
        if (Input.anyKey)
        {
            isTouch = true;
            DownHandle();
        }
        else
        {
            if (isTouch)
            {
                isTouch = false;
                ReleaseHandle();
            }
        }
    }

    void DownHandle()
    {
        // Exactly two touches pinch and exactly one drags. With zero touches, or three or more,
        // neither handler runs.
        if (Input.touchCount == 2)
        {
            TwoFingerHandle();
        }

        if (Input.touchCount == 1)
        {
            OneFingerHandle();
        }
    }

    void OneFingerHandle()
    {
        // 用户在进行双指缩放操作
        if (ugcMapCtrlType == UGCMapCtrlType.Scale)
        {
            return;
        }

        // 更新最新位置
        curTouchPos = new Vector3(Input.mousePosition.x, 0, 0);

        // 初始化数据
        if (lastTouchPos == Vector3.zero)
        {
            // Only screen X is stored in curTouchPos, so vertical finger motion never moves the
            // camera. A zero lastTouchPos marks the first frame of a touch, which only records the
            // start.
            firstTouchPos = curTouchPos;
            lastTouchPos = curTouchPos;
            return;
        }

        // 手指距离大于手指门槛值 且状态不在Zoom转时，开始拖动
        if (Vector3.Distance(curTouchPos, firstTouchPos) > moveStartTolerance && ugcMapCtrlType == UGCMapCtrlType.None)
        {
            ugcMapCtrlType = UGCMapCtrlType.Move;
        }

        // 查看当前是否在拖动状态
        switch (ugcMapCtrlType)
        {
            case UGCMapCtrlType.Move:
                // 让手指移动距离与摄像机移动距离成正比
                float fingerToRight = Mathf.Lerp(maxFingerLengthToMove, minFingerLengthToMove, (curZoomZ - minZoomZ) / (maxZoomZ - minZoomZ));
                // The factor falls from maxFingerLengthToMove at minZoomZ to minFingerLengthToMove
                // at maxZoomZ. At the default Z of -15.6, t = 60.4 / 61 ≈ 0.99 and the factor is
                // about 0.0356, so a 100-pixel drag to the right moves the target about 3.56 units
                // toward lower X.
                destMovePos -= (curTouchPos - lastTouchPos) * fingerToRight;

                //计算当前两帧之间的距离差,如果大于临界值且是向右滑动就判定为快转屏幕向右
                //如果大于临界值且是向左滑动就判定为快转屏幕向左
                if ((curTouchPos.x - lastTouchPos.x) / Screen.width > quickSlideSensitivity * 30 / Application.targetFrameRate)
                {
                    // The threshold is a share of screen width per frame, scaled by the target
                    // frame rate. With sensitivity 0.02 at 30 fps it is 0.02, so on a
                    // 1080-pixel-wide screen a move of more than 21.6 pixels in one frame sets
                    // this flag. Only the last drag frame before release decides the flags.
                    rightMoveStrong = true;
                    leftMoveStrong = false;
                }
                else if ((curTouchPos.x - lastTouchPos.x) / Screen.width < -quickSlideSensitivity * 30 / Application.targetFrameRate)
                {
                    leftMoveStrong = true;
                    rightMoveStrong = false;
                }
                else
                {
                    leftMoveStrong = false;
                    rightMoveStrong = false;
                }
                lastTouchPos = curTouchPos;

                break;
        }
    }

    void TwoFingerHandle()
    {
        // Setting Scale here blocks OneFingerHandle until ReleaseHandle resets the mode, even if
        // one finger is lifted first.
        ugcMapCtrlType = UGCMapCtrlType.Scale;

        Touch theOneTouch = Input.touches[0];
        Touch theTwoTouch = Input.touches[1];

        curTouchOne = theOneTouch.position;
        curTouchTwo = theTwoTouch.position;

        // 初始化数据
        if (lastTouchOne == Vector2.zero)
        {
            // lastTouchOne at zero marks the first pinch frame, which only records positions.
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

        // Spreading the fingers raises destZoomZ toward maxZoomZ. For example, fingers moving 50
        // pixels further apart add 50 × 0.1 = 5. The result is held within minZoomZ..maxZoomZ (-76
        // to -15 by default).
        destZoomZ += fingerLength * fingerLengthToZ;
        if (destZoomZ < minZoomZ)
        {
            destZoomZ = minZoomZ;
        }
        else if (destZoomZ > maxZoomZ)
        {
            destZoomZ = maxZoomZ;
        }

        // 更新数据
        lastTouchOne = curTouchOne;
        lastTouchTwo = curTouchTwo;
    }

    void ReleaseHandle()
    {
        ugcMapCtrlType = UGCMapCtrlType.None;

        lastTouchPos = Vector3.zero;
        // After an explicit MoveToNextViewPoint or MoveToLastViewPoint, the first release only
        // re-arms snapping and keeps that call's target.
        if( allowMoveToNearest == false )
        {
            allowMoveToNearest = true;
        }
        else if ( rightMoveStrong == true && cameraPointIndex > 0 )
        {
            // A fast rightward swipe steps to the previous point. The target is first set to the
            // current position so that, if no view points are configured and the step returns
            // early, the camera rests where it is. The step clears allowMoveToNearest, so it is
            // set back here.
            destMovePos = zoom.localPosition;
            MoveToLastViewPoint();
            allowMoveToNearest = true;
            rightMoveStrong = false;
            leftMoveStrong = false;
        }
        else if ( leftMoveStrong == true && cameraPointIndex < 2 )
        {
            // A fast leftward swipe steps to the next point, but only while the index is below 2.
            destMovePos = zoom.localPosition;
            MoveToNextViewPoint();
            allowMoveToNearest = true;
            rightMoveStrong = false;
            leftMoveStrong = false;
        }
        else
        {
            // Otherwise the target becomes the closest view point, which also updates
            // cameraPointIndex and fires the callback.
            destMovePos = GetNearestViewPoint();
        }
        
        // Clearing the pinch positions makes the next pinch begin with a recording-only frame.
        lastTouchOne = Vector2.zero;
        lastTouchTwo = Vector2.zero;
    }

    private Vector3 GetNearestViewPoint()
    {
        CastleTerrain terrain = Singleton<UGCCastleEditMgr>.Instance.GetCurTerrain();
        RefUGCSceneData sceneData = terrain.sceneData;
        int count = Mathf.Min(new int[] { sceneData.ViewPointX.Count, sceneData.ViewPointY.Count, sceneData.ViewPointZ.Count });
        float distance = float.MaxValue;
        Vector3 restPoint = Vector3.zero;
        // Linear search by 3D distance from the current local position. On ties the earlier index
        // wins because the comparison is strict. With no view points the loop is skipped and
        // Vector3.zero is returned.
        for (int i = 0; i < count; i++)
        {
            Vector3 testPoint = new Vector3(sceneData.ViewPointX[i], sceneData.ViewPointY[i], sceneData.ViewPointZ[i]);

            float dis = Vector3.Distance(zoom.localPosition, testPoint);
            if (dis < distance)
            {
                distance = dis;
                cameraPointIndex = i;
                restPoint = testPoint;
            }
        }

        cameraPointIndex = Mathf.Clamp(cameraPointIndex, 0, count - 1);
        bool isLastPoint = cameraPointIndex >= count - 1;
        bool isFirstPoint = cameraPointIndex <= 0;
        if (cameraMoveCallBack != null)
        {
            cameraMoveCallBack(isFirstPoint, isLastPoint);
        }

        return restPoint;
    }
}
