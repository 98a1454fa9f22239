/*
 * Trap in the edit scene. In tear-down mode, clicking it asks the edit manager to remove the trap
 * from its cell. With no edit mode active on the player's own base, pressing on it adds a
 * UGCEditTrapMove, which drags the trap and then drops it into a new cell. Camera input is
 * switched off while dragging and turned back on by the mover's end callback.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 编辑场景中的陷阱：拆除模式下点击它会把它从陷阱位上拆掉；平时按住可以拖到别的陷阱位。
/// </summary>
public class UGCEditTrap : UGCBuilding
{
    /// <summary>
    /// Exposes the trap's cell; a value below 0 means it is not on a trap cell.
    /// </summary>
    public int GridIndex
    {
        get { return gridIndex; }
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        if (Singleton<UGCCastleEditMgr>.Instance.EditState == UGCEditState.TearDown)
        {
            Singleton<UGCCastleEditMgr>.Instance.TearDownTrap(gridIndex);
        }
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        UGCCastleEditMgr editMgr = Singleton<UGCCastleEditMgr>.Instance;
        // Drags start only with no edit mode active, on the player's own base, for a trap that is
        // already on a cell.
        if (editMgr.EditState != UGCEditState.None || editMgr.UgcCampAttr != UGCCampAttr.owner || gridIndex < 0)
        {
            return;
        }
        // Stops the camera from reacting to the same pointer while the trap is being dragged.
        SingletonMonoBehaviour<UGCCloseUpCameraMgr>.Instance.IsAcceptInput = false;
        // AddMissingComponent reuses a mover that is already attached. Passing gridIndex as the
        // from-cell makes the mover move the trap when it is released, instead of placing a new
        // one.
        this.AddMissingComponent<UGCEditTrapMove>().Init(this, Type, Id, delegate ()
        {
            SingletonMonoBehaviour<UGCCloseUpCameraMgr>.Instance.IsAcceptInput = true;
        }, gridIndex);
    }

    /// <summary>
    /// 编辑时新建的对象整个销毁；挂在战斗建筑上的只移除自己
    /// </summary>
    public override void Recycle()
    {
        if (ugcBuilding == null)
        {
            Destroy(gameObject);
        }
        else
        {
            Destroy(this);
        }
    }
}
