/*
 * The player's own card slot in the formation screen. Clicking it with a pending card sets the
 * card into the slot, or swaps it with the card already there. Clicking it with no pending card
 * takes the slot's card off. The biz decides whether each move is allowed. After every click the
 * biz broadcasts that a card move ended, whatever the outcome.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 布阵界面自己的卡位(序号从1开始)：有待上阵的卡时点击放入或替换，否则点击把卡撤下。
/// </summary>
public class UGCEditCardContainer : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// Numbered from 1, as passed to the biz's SetCard, SwitchCard and RecycleCard.
    /// </summary>
    public int SlotIndex { get; private set; }
    public int CardId { get; private set; }

    private UGCBattlePrepareBiz mBiz;
    private Image mImgIcon;

    void Awake()
    {
        mImgIcon = UGUITool.GetChildControl<Image>(gameObject, "Img_Icon");
    }

    /// <summary>
    /// The icon is only changed here; the click handler updates CardId but leaves the icon as it
    /// was.
    /// </summary>
    public void Init(int _slotIndex, int _cardId, UGCBattlePrepareBiz _biz)
    {
        SlotIndex = _slotIndex;
        CardId = _cardId;
        mBiz = _biz;
        if (mImgIcon != null)
        {
            mImgIcon.gameObject.SetActive(_cardId > 0);
            if (_cardId > 0)
            {
                RefIcon.SetSprite(mImgIcon, UGCEditCard.GetIcon(_cardId, UGCCardInfoBiz.UGCCardType.MonsterCard));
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
        int newCardId = mBiz.AlterNativeCardId;
        if (newCardId > 0)
        {
            // An occupied slot asks for a swap and an empty one asks for a set. The error id
            // returned is not used here.
            bool done = CardId > 0 ? mBiz.SwitchCard(newCardId, CardId, SlotIndex, out errorId) : mBiz.SetCard(newCardId, SlotIndex, out errorId);
            if (done)
            {
                CardId = newCardId;
                // The pending card is cleared only when the move succeeds, so after a failed move
                // it stays selected.
                mBiz.AppointAlternativeCard(0);
            }
        }
        else if (CardId > 0)
        {
            if (mBiz.RecycleCard(CardId, SlotIndex, out errorId))
            {
                CardId = 0;
            }
        }
        // Broadcast on every click, including failures and clicks that do nothing.
        mBiz.BroadcastCardMoveEnd();
    }
}
