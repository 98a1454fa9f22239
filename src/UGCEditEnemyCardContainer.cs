/*
 * Shows one of the opponent's cards in an attack formation; it has no click handling. Init stores
 * the slot and card id and shows the monster card's icon. Slots with no card, where the id is 0 or
 * less, hide the icon.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 进攻布阵界面对手的卡位，只做展示。
/// </summary>
public class UGCEditEnemyCardContainer : MonoBehaviour
{
    public int SlotIndex { get; private set; }
    public int CardId { get; private set; }

    private Image mImgIcon;

    void Awake()
    {
        mImgIcon = UGUITool.GetChildControl<Image>(gameObject, "Img_Icon");
    }

    /// <summary>
    /// The biz argument is accepted but not stored, so this slot has no link back to the biz.
    /// </summary>
    public void Init(int _slotIndex, int _cardId, UGCBattlePrepareBiz _biz)
    {
        SlotIndex = _slotIndex;
        CardId = _cardId;
        if (mImgIcon != null)
        {
            // The icon object is hidden when the slot is empty, so no stale sprite shows.
            mImgIcon.gameObject.SetActive(_cardId > 0);
            if (_cardId > 0)
            {
                RefIcon.SetSprite(mImgIcon, UGCEditCard.GetIcon(_cardId, UGCCardInfoBiz.UGCCardType.MonsterCard));
            }
        }
    }
}
