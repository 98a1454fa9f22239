/*
 * Shows one global skill's icon and level label from its reference data, and on click passes the
 * skill item found in the given BoUGCItem to UGCBiz as the current selection. InitCtrl must run
 * before any click, because it fills the fields that OnPointerClick reads.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 技能列表中的一个全局技能：图标和等级，点击选中它。
/// </summary>
public class UGCSkillItemCtrl : MonoBehaviour, IPointerClickHandler
{
    private UGCItemCtrlState mState;
    private UGCBiz mUGCBiz;
    private UGCItemGlobalSkill mSkillItem;

    public void InitCtrl(UGCItemCtrlState _state, int _skillId, UGCBiz _ugcBiz, BoUGCItem _bo)
    {
        mState = _state;
        mUGCBiz = _ugcBiz;
        // This can be null when the bo has no skill with this id, and clicks on the cell are then
        // ignored.
        mSkillItem = _bo.GetGlobalSkillById(_skillId);

        RefUGCGlobalSkill refData = RefUGCGlobalSkill.GetRefData(_skillId);
        Image imgIcon = UGUITool.GetChildControl<Image>(gameObject, "Img_Icon");
        if (imgIcon != null)
        {
            RefIcon.SetSprite(imgIcon, refData.Icon);
        }
        Text txtLevel = UGUITool.GetChildControl<Text>(gameObject, "Img_Levelbase/Txt_Level");
        if (txtLevel != null)
        {
            txtLevel.text = GameMessage.GetLang("LvKey") + refData.skillLv;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // In View state the cell only displays, so a click never changes the selection.
        if (mState == UGCItemCtrlState.View || mSkillItem == null)
        {
            return;
        }
        mUGCBiz.SetCurSelectedUGCItem(mSkillItem);
    }
}
