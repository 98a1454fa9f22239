/*
 * One of the two global skill slots in an attack formation. Clicking it with a pending skill sets
 * that skill into the slot, or swaps it with the skill already there. Clicking it with no pending
 * skill takes the slot's skill off. The biz decides whether each move is allowed. After every
 * click the biz broadcasts that a skill move ended, whatever the outcome.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 进攻布阵的全局技能位(1或2)：有待上阵的技能时点击放入或替换，否则点击把技能撤下。
/// </summary>
public class UGCEditSkillContainer : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// Slot number 1 or 2, passed to the biz's skill calls.
    /// </summary>
    public int SlotIndex { get; private set; }
    public int SkillId { get; private set; }

    private UGCBattlePrepareBiz mBiz;
    private Image mImgIcon;

    void Awake()
    {
        mImgIcon = UGUITool.GetChildControl<Image>(gameObject, "Img_Icon");
    }

    /// <summary>
    /// The icon is only changed here; a successful click updates SkillId but leaves the icon as it
    /// was.
    /// </summary>
    public void Init(int _slotIndex, int _skillId, UGCBattlePrepareBiz _biz)
    {
        SlotIndex = _slotIndex;
        SkillId = _skillId;
        mBiz = _biz;
        if (mImgIcon != null)
        {
            mImgIcon.gameObject.SetActive(_skillId > 0);
            if (_skillId > 0)
            {
                RefIcon.SetSprite(mImgIcon, UGCEditCard.GetIcon(_skillId, UGCCardInfoBiz.UGCCardType.GlobalSkill));
            }
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (mBiz == null)
        {
            return;
        }
        int errorId;
        int newSkillId = mBiz.AlterNativeSkillId;
        if (newSkillId > 0)
        {
            // An occupied slot asks for a swap and an empty one asks for a set. The error id
            // returned is not used here.
            bool done = SkillId > 0 ? mBiz.SwitchSkill(newSkillId, SkillId, SlotIndex, out errorId) : mBiz.SetSkill(newSkillId, SlotIndex, out errorId);
            if (done)
            {
                SkillId = newSkillId;
                // The pending skill is cleared only when the move succeeds, so after a failure the
                // player can try another slot.
                mBiz.AppointAlternativeSkill(0);
            }
        }
        else if (SkillId > 0)
        {
            if (mBiz.RecycleSkill(SkillId, SlotIndex, out errorId))
            {
                SkillId = 0;
            }
        }
        // Sent on every click, including failures and clicks that do nothing.
        mBiz.BroadcastSkillMoveEnd();
    }
}
