/*
 * A candidate card in the formation screen, either a monster card or a global skill. Clicking it
 * selects it in the shared UGCBattlePrepareBiz as the pending card or skill, and clicking the same
 * card again clears the selection. A pending card and a pending skill are never held together:
 * choosing one kind clears the other. The card and skill slots then read the pending id when they
 * are clicked. GetIcon is shared with those slots so that all of them resolve icons the same way.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 布阵界面的候选卡牌(怪物卡或全局技能)：点击后成为待上阵的卡，再点一次取消。
/// </summary>
public class UGCEditCard : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// Values of 0 or less mean no card, and the card then ignores clicks.
    /// </summary>
    public int CardId { get; private set; }
    public UGCCardInfoBiz.UGCCardType CardType { get; private set; }

    private UGCBattlePrepareBiz mBiz;
    private Image mImgIcon;
    private GameObject mGoSelected;

    void Awake()
    {
        mImgIcon = UGUITool.GetChildControl<Image>(gameObject, "Img_Icon");
        // Go_Selected is optional; without it the selection marker is simply not shown.
        Transform selected = transform.Find("Go_Selected");
        mGoSelected = selected != null ? selected.gameObject : null;
    }

    public void Init(int _cardId, UGCCardInfoBiz.UGCCardType _type, UGCBattlePrepareBiz _biz)
    {
        CardId = _cardId;
        CardType = _type;
        mBiz = _biz;
        if (mImgIcon != null)
        {
            RefIcon.SetSprite(mImgIcon, GetIcon(_cardId, _type));
        }
        RefreshSelected();
    }

    /// <summary>
    /// Monster cards use the level-1 row, found through CatMathUtil.UGCCardRefDataId. Global skills
    /// use their own id directly. Any other type gets an empty string.
    /// </summary>
    public static string GetIcon(int _cardId, UGCCardInfoBiz.UGCCardType _type)
    {
        switch (_type)
        {
            case UGCCardInfoBiz.UGCCardType.MonsterCard:
                // 卡牌的配置按卡牌id和等级排，各等级同一图标
                return RefMosterCard.GetRefData(CatMathUtil.UGCCardRefDataId(_cardId, 1)).cardIcon;
            case UGCCardInfoBiz.UGCCardType.GlobalSkill:
                return RefUGCGlobalSkill.GetRefData(_cardId).Icon;
        }
        return string.Empty;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (mBiz == null || CardId <= 0)
        {
            return;
        }
        if (CardType == UGCCardInfoBiz.UGCCardType.GlobalSkill)
        {
            // The other kind of pending selection is cleared first, so the biz never holds a card
            // and a skill at once.
            mBiz.AppointAlternativeCard(0);
            // Toggles the selection: if this skill is already pending it sets 0, otherwise it sets
            // this id.
            mBiz.AppointAlternativeSkill(mBiz.AlterNativeSkillId == CardId ? 0 : CardId);
        }
        else
        {
            mBiz.AppointAlternativeSkill(0);
            mBiz.AppointAlternativeCard(mBiz.AlterNativeCardId == CardId ? 0 : CardId);
        }
        // Only this card's marker is refreshed here; other cards' markers keep their old state
        // until their own RefreshSelected runs.
        RefreshSelected();
    }

    private void RefreshSelected()
    {
        if (mGoSelected == null || mBiz == null)
        {
            return;
        }
        // Compares against the pending skill or the pending card, depending on this card's own
        // type.
        int selectedId = CardType == UGCCardInfoBiz.UGCCardType.GlobalSkill ? mBiz.AlterNativeSkillId : mBiz.AlterNativeCardId;
        mGoSelected.SetActive(CardId > 0 && selectedId == CardId);
    }
}
