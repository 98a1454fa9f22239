/*
 * Draws one mail attachment cell with the item's icon, a quality frame and background, and a
 * count. Holding a press on it shows the item's tips and releasing closes them; InitInfo must run
 * first to set the item id.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Go_MailItem : MonoBehaviour,IPointerDownHandler,IPointerUpHandler
{
    Text txtItemNum;//物品数量
    Image imgItem;//物品框图片
    Image imgFrame;//物品框
    Image imgItemBg;//物品Bg图片

    int itemID;//物品ID

    void Awake()
    {
        txtItemNum = UGUITool.GetChildControl<Text>(this.gameObject, "Img_NumBase/Txt_ItemNum");
        imgItem = UGUITool.GetChildControl<Image>(this.gameObject, "Img_Item");
        imgFrame = UGUITool.GetChildControl<Image>(this.gameObject, "Img_Frame");
        imgItemBg = UGUITool.GetChildControl<Image>(this.gameObject, "Img_ItemBg");
    }

    /// <summary>
    /// 初始化一个物品
    /// </summary>
    public void InitInfo(int _itemid, int _num)
    {
        // Kept for the press handler; it stays 0 until InitInfo runs.
        itemID = _itemid;
        txtItemNum.text = _num.ToString();
        RefUniformItem uitem=RefUniformItem.GetRefdata(_itemid);
        RefIcon.SetSprite(imgItem, uitem.Icon);
        // Shards get the shard frame; the background always uses the quality, e.g. quality 4 gives
        // equipQualityBG_4.
        if (uitem.FrameType == 1)//碎片
        {
            RefIcon.SetSprite(imgFrame, "shardQualityFrame_" + uitem.Quality);
        }
        else
        {
            RefIcon.SetSprite(imgFrame, "equipQualityFrame_" + uitem.Quality);
        }
        RefIcon.SetSprite(imgItemBg, "equipQualityBG_" + uitem.Quality);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Tips stay open only while the press is held, closed again by OnPointerUp.
        GameMessage.OpenPressTips(itemID);
    }


    public void OnPointerUp(PointerEventData eventData)
    {
        GameMessage.ClosePressTips();
    }
}
