/*
 * Fills one reward slot from an item stack: its icon, localized name and count, plus a frame and
 * background chosen by the item's quality, showing each child as it is set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DrawItem : MonoBehaviour 
{
    private Text txtItemNum;
    private Text txtName;
    private Image imgItem;
    private Image imgFrame;
    private Image imgBg;

    private void Awake()
    {
        txtItemNum = UGUITool.GetChildControl<Text>(this.gameObject, "Txt_ItemNum");
        imgItem = UGUITool.GetChildControl<Image>(this.gameObject, "Img_Item");
        txtName = UGUITool.GetChildControl<Text>(this.gameObject, "Txt_Name");
        imgFrame = UGUITool.GetChildControl<Image>(this.gameObject, "Img_Frame");
        imgBg = UGUITool.GetChildControl<Image>(this.gameObject, "Img_Bg");
    }

    public void Init(ItemStack _item)
    {
        // A null stack leaves every child as it was.
        if (_item == null)
        {
            return;
        }
        RefIcon.SetSprite(imgItem, _item.Item.UniformRefdata.Icon);
        imgItem.gameObject.SetActive(true);

        txtName.text = GameMessage.GetLang(_item.Item.UniformRefdata.Name);
        txtName.gameObject.SetActive(true);

        // Quality selects the sprite by name, so quality 3 gives equipQualityFrame_3; the
        // background below uses the same value.
        RefIcon.SetSprite(imgFrame, string.Format("equipQualityFrame_{0}", _item.Item.UniformRefdata.Quality));
        imgFrame.gameObject.SetActive(true);

        txtItemNum.text = string.Format("{0}", _item.Count);
        txtItemNum.gameObject.SetActive(true);

        RefIcon.SetSprite(imgBg, string.Format("equipQualityBG_{0}", _item.Item.UniformRefdata.Quality));
        imgBg.gameObject.SetActive(true);
    }
}
