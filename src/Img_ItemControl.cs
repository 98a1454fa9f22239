/*
 * Shows one item slot with icon, background, quality frame, bonus badge and count, and shows a tip
 * for the item while a pointer is held down on it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Img_ItemControl : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{
    private Image Img_ItemIcon, Img_ItemBg, Img_QualityFrame, Img_BonusIcon;
    private Text Txt_Num;
    private int itemID;

    void Awake()
    {
        // The background is the Image on this object itself; the other parts are children.
        Img_ItemBg = gameObject.GetComponent<Image>();
        Img_ItemIcon = UGUITool.GetChildControl<Image>(gameObject, "Img_ItemIcon");
        Img_QualityFrame = UGUITool.GetChildControl<Image>(gameObject, "Img_QualityFrame");
        Img_BonusIcon = UGUITool.GetChildControl<Image>(gameObject, "Img_BonusIcon");
        Txt_Num = UGUITool.GetChildControl<Text>(gameObject, "Txt_Num");

    }

    /// <summary>
    /// With no item data for the id nothing changes, including the stored id used by the press tip.
    /// </summary>
    public void Init(int _itemID, int _count = 1, bool _isShowExtraDrop = false)
    {
        RefUniformItem uniformItem = RefUniformItem.GetRefdata(_itemID);
        if (uniformItem != null)
        {
            itemID = _itemID;
            string iconKey = uniformItem.Icon;
            // Normal and shard items use different frame sprite sets keyed by quality; other frame
            // types keep their current frame sprite.
            switch ((ItemFrameType)uniformItem.FrameType)
            {
                case ItemFrameType.Normal:
                    RefIcon.SetSprite(Img_QualityFrame, string.Format("equipQualityFrame_{0}", uniformItem.Quality));
                    break;
                case ItemFrameType.Shard:
                    RefIcon.SetSprite(Img_QualityFrame, string.Format("shardQualityFrame_{0}", uniformItem.Quality));
                    break;
            }
            RefIcon.SetSprite(Img_ItemBg, "equipQualityBG_" + uniformItem.Quality);
            RefIcon.SetSprite(Img_ItemIcon, iconKey);

            // A count of 1 hides the number; any other count shows it.
            if (_count == 1)
            {
                Txt_Num.gameObject.SetActive(false);
            }
            else
            {
                Txt_Num.gameObject.SetActive(true);
            }
            Txt_Num.text = _count.ToString();
            Img_ItemIcon.gameObject.SetActive(true);
            Img_BonusIcon.gameObject.SetActive(_isShowExtraDrop);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
    }
    /// <summary>
    /// Pressing opens the tip for the stored item id, and releasing closes it.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        GameMessage.OpenPressTips(itemID);
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        GameMessage.ClosePressTips();
    }
}
