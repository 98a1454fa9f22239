/*
 * Barrack shown in the edit scene. When no edit mode is active and the base is the player's own,
 * clicking it opens the hero candidate window for this grid cell. Recycling removes either the
 * whole object or only this component, depending on whether it sits on a battle building.
 */
using UnityEngine.EventSystems;

/// <summary>
/// 编辑场景中的兵营，只做展示，不可拆除；自己的基地上点它选英雄驻守。
/// </summary>
public class UGCEditBarrack : UGCBuilding
{
    public override void OnPointerClick(PointerEventData eventData)
    {
        // Clicks are ignored in any edit mode other than None, and on a base whose camp attribute
        // is not owner.
        UGCCastleEditMgr editMgr = Singleton<UGCCastleEditMgr>.Instance;
        if (editMgr.EditState != UGCEditState.None || editMgr.UgcCampAttr != UGCCampAttr.owner)
        {
            return;
        }
        // The window receives the map interface and this barrack's gridIndex, which tells it which
        // cell the chosen hero is for.
        NewUGCCandidateBiz biz = new NewUGCCandidateBiz(Singleton<PersistentMgr>.Instance.GetInterface<IUGCMapInterface>(), gridIndex, null);
        Singleton<UIWindowController>.Instance.OpenWindow("NewUGCCandidateWin", biz);
    }

    public override void Recycle()
    {
        // A null ugcBuilding means this object was created only for editing and is destroyed
        // whole; otherwise only this component is removed, and the battle building stays.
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
