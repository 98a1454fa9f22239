/*
 * Moves a trap while the left mouse button is held, and settles it when the button is released.
 * Each frame a ray from the close-up camera is cast at the ground, and the building is set to the
 * hit point in terrain space. On release, OnMoveEnd finds the trap cell under the trap's position.
 * A trap that was already placed is moved from its old cell; a new trap is placed on the cell, or
 * destroyed if placing fails. The edit manager then leaves trap-tile mode, the callback runs, and
 * this component destroys itself.
 */
using System;
using UnityEngine;

/// <summary>
/// 拖动中的陷阱：跟随指针在地面上移动，松开时放到指针下的陷阱位上；新放的放不下就销毁，移动的放不下回到原位。
/// </summary>
public class UGCEditTrapMove : MonoBehaviour
{
    private UGCBuilding mBuilding;
    private UGC_BUILDING_TYPE mType;
    private int mTrapId;
    private Action mMoveEndCallBack;
    // 移动已摆好的陷阱时为它原来的陷阱位，新放的陷阱为-1
    private int mFromIndex = -1;

    /// <summary>
    /// Must be called right after the component is added; until then mBuilding is null and Update
    /// does nothing.
    /// </summary>
    public void Init(UGCBuilding _building, UGC_BUILDING_TYPE _type, int _trapId, Action _moveEndCallBack, int _fromIndex = -1)
    {
        mFromIndex = _fromIndex;
        mBuilding = _building;
        mType = _type;
        mTrapId = _trapId;
        mMoveEndCallBack = _moveEndCallBack;
    }

    void Update()
    {
        if (mBuilding == null)
        {
            return;
        }
        CastleTerrain terrain = Singleton<UGCCastleEditMgr>.Instance.GetCurTerrain();
        // The drag lasts while button 0 is held; the first frame without it ends the move.
        if (Input.GetMouseButton(0))
        {
            Ray ray = CameraManager.UGCCloseUpCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            // The ray only hits ground-layer colliders within 200 units. If it misses, the trap
            // stays where it was in the previous frame.
            if (Physics.Raycast(ray, out hit, 200, Layer.GroundMask))
            {
                // Converted to the terrain's local space and lifted 0.3 up, so the trap sits above
                // the ground while dragged.
                mBuilding.transform.localPosition = terrain.transform.InverseTransformPoint(hit.point) + new Vector3(0, 0.3f, 0);
            }
            return;
        }
        OnMoveEnd();
    }

    /// <summary>
    /// 松开指针：落位成功则留在陷阱位上，否则销毁；都会退出摆放模式
    /// </summary>
    public void OnMoveEnd()
    {
        UGCCastleEditMgr editMgr = Singleton<UGCCastleEditMgr>.Instance;
        // The cell is looked up from where the trap was last dragged to, not from the pointer
        // position at release.
        int index = editMgr.FindTrapSlot(mBuilding.transform.localPosition);
        if (mFromIndex >= 0)
        {
            // A moved trap is always passed to MoveTrap, whatever index FindTrapSlot returns, and
            // is never destroyed here.
            editMgr.MoveTrap(mFromIndex, index, mBuilding);
        }
        else if (mType != UGC_BUILDING_TYPE.TYPE_TRAP || !editMgr.TileTrap(index, mTrapId, mBuilding))
        {
            Destroy(mBuilding.gameObject);
        }
        editMgr.ExitTrapTileMode();
        if (mMoveEndCallBack != null)
        {
            mMoveEndCallBack();
        }
        // mBuilding is cleared because Destroy(this) only takes effect at the end of the frame;
        // until then Update sees null and returns early.
        mBuilding = null;
        Destroy(this);
    }
}
