/*
 * Watches a pressed UI element and decides whether the press becomes a drag. Once the pointer
 * leaves the element's rectangle, a move within 40 degrees of straight up from the press point
 * starts a drag, and any other direction cancels the press. During a drag the shared drag handle
 * from DragAndDropMgr follows the pointer. The drag ends when no input is held or the component is
 * disabled. InitCtrl must set both callbacks before a press, since they are invoked without null
 * checks.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class DragAndDropItem : MonoBehaviour, IPointerDownHandler
{
    #region // 判断UP、DOWN、InDrag
    /// <summary>
    /// Starts true so that the end callback can fire only after a drag has started, and only once
    /// per drag.
    /// </summary>
    private bool up = true;
    private bool down = false;
    private bool inDrag = false;
    #endregion

    // 判断是否是拖拽的角度
    private Vector3 mFirstDragPos = Vector3.zero;
    private Vector3 mCurPos = Vector3.zero;
    // 事件发出来的是哪个像机
    private Camera mPointerCam = null;
    // 发送开始拖拽横幅事件
    private Action mActionStartDrag;
    // 发送结束拖拽横幅事件
    private Action mActionEndDrag;
    // 自己的RectTrans
    private RectTransform mRectTrans;
    // 初始化函数
    private void Awake()
    {
        mRectTrans = GetComponent<RectTransform>();
    }

    /// <summary>
    /// Ends a drag in progress when the object is disabled, since Update will no longer run to end
    /// it.
    /// </summary>
    private void OnDisable()
    {
        down = false;
        if (inDrag == false)
        {
            return;
        }
        inDrag = false;
        mActionEndDrag();
        up = true;
    }
    // 由外部调用接口，初始化控制器
    public void InitCtrl(Action actionStartDrag, Action actionEndDrag)
    {
        mActionStartDrag = actionStartDrag;
        mActionEndDrag = actionEndDrag;
    }

    // 按下横幅
    public void OnPointerDown(PointerEventData eventData)
    {
        mPointerCam = eventData.pressEventCamera;
        down = true;
        mFirstDragPos = eventData.position;
        inDrag = false;
    }

    // 鼠标或手指移动，检测按下移动事件
    private void Update()
    {
        if (down == true && Input.anyKey)
        {
            // Example: a press at (100,100) moved to (120,200) gives the vector (20,100), about
            // 11.3 degrees from up, so a drag starts; moving to (200,110) gives about 84 degrees
            // and cancels the press.
            mCurPos = Input.mousePosition;
            // 如果鼠标指针在RectTrans事件不处理
            if (!RectTransformUtility.RectangleContainsScreenPoint(mRectTrans, mCurPos, mPointerCam))
            {
                // 鼠标/手指向量
                Vector3 curVec = mCurPos - mFirstDragPos;
                // 计算向量与V3.up(0, 1, 0)的角度
                float angle = Vector3.Angle(curVec, Vector3.up);
                // 保证角度为正，表示与V3.up的夹角
                float curAngle = Mathf.Abs(angle);
                // 如果向量与V3.up夹角大于40度，不进入拖拽
                if (curAngle > 40)
                {
                    // Either branch clears down, so the direction is judged only once per press.
                    down = false;
                }
                else
                {
                    // 向量和竖直方向的夹角在40度之内，进入拖拽状态
                    down = false;
                    inDrag = true;
                    up = false;
                    // 开始执行拖拽事件
                    mActionStartDrag();
                }
            }
        }
        else if (down == true && Input.anyKey == false)
        {
            // 按下后在没有进入拖拽状态用户选择离开
            down = false;
        }

        // 如果已经进入了拖拽状态
        if (inDrag == true && Input.anyKey == true)
        {
            // 逻辑层跟随鼠标或手指移动
            Vector3 v3 = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 100);
            // Uses the camera from the press event; with a null camera, as on overlay canvases,
            // the screen position is used directly.
            Vector3 target = mPointerCam != null ? mPointerCam.ScreenToWorldPoint(v3) : new Vector3(v3.x, v3.y, 0);
            // The handle comes from the shared manager, so StartDrag must have stored one before
            // this runs.
            GameObject goDragHandle = DragAndDropMgr.GetDragHandle();
            RectTransform goDragHandleTrans = goDragHandle.GetComponent<RectTransform>();
            goDragHandleTrans.position = target;
        }
        else if (Input.anyKey == false && up == false)// 没有点击，解除拖动、触摸状态
        {
            // Ending clears inDrag and restores up, so the next frame neither moves the handle nor
            // fires the end callback again.
            inDrag = false;
            mActionEndDrag();
            up = true;
        }
    }
}
