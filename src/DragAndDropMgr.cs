/*
 * Static shared drag state between the dragged item, its handle object and the drop target.
 * StartDrag clears the previous target and stores the handle; EndDrag clears the target and the
 * flag and destroys the handle. The target item and slot are set separately by whatever the
 * pointer is over.
 */
using UnityEngine;
/// <summary>
/// All members are static, so only one drag can be tracked at a time across the whole UI.
/// </summary>
public class DragAndDropMgr
{
    // 判断是否进入拖拽状态
    private static bool mStartDrag = false;
    // 被指向的UGCItem
    private static UGCItem mTargetUGCItem = null;
    // 被指向的插槽
    private static int targetSlotIndex = 0;
    // 拖拽设置父物体
    private static GameObject mGoParent = null;
    // 拖拽卡牌
    private static GameObject mGoDragHandle = null;
    // 开始拖拽横幅
    public static void StartDrag(GameObject dragHandle)
    {
        mTargetUGCItem = null;
        mStartDrag = true;
        mGoDragHandle = dragHandle;
    }

    // 结束拖拽横幅
    public static void EndDrag()
    {
        mTargetUGCItem = null;
        mStartDrag = false;
        if (mGoDragHandle != null)
        {
            // The field keeps its reference after Destroy; a later SetDragHandle or StartDrag
            // replaces it.
            GameObject.Destroy(mGoDragHandle);
        }
    }
    public static void SetTargetUGCItem(UGCItem targetUGCItem)
    {
        mTargetUGCItem = targetUGCItem;
    }
    public static UGCItem GetTargetUGCItem()
    {
        return mTargetUGCItem;
    }
    public static void SetTargetSlot(int _targetSlotIndex)
    {
        // Neither StartDrag nor EndDrag resets the slot index, so it keeps its last value between
        // drags.
        targetSlotIndex = _targetSlotIndex;
    }
    public static int GetTargetSlot()
    {
        return targetSlotIndex;
    }
    public static GameObject GetDragItemParent()
    {
        return mGoParent;
    }
    public static void SetDragItemParent(GameObject go)
    {
        mGoParent = go;
    }
    public static bool CheckInDrag()
    {
        return mStartDrag;
    }
    public static GameObject GetDragHandle()
    {
        return mGoDragHandle;
    }
    public static void SetDragHandle(GameObject handle)
    {
        mGoDragHandle = handle;
    }
}
