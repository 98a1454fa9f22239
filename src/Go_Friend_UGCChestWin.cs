/*
 * Holds the view of a friend entry for the chest window; Awake looks up its selection frame,
 * background, avatar, avatar frame and name by path under this object, while Init, the click
 * handler and OnDestroy have empty bodies.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UniRx;

public class Go_Friend_UGCChestWin : MonoBehaviour,IPointerClickHandler
{
    private UGCChestWin parent;

    private Image Img_Selected;//选中框
    private Image Img_Bg;//框背景
    private Image Img_Icon;//自定义头像
    private Image Img_Frame;//头像框
    private Text Txt_Name;//名字

    public int playerID;

    void Awake()
    {
        Img_Selected = UGUITool.GetChildControl<Image>(this.gameObject, "Img_Selected");
        Img_Bg = UGUITool.GetChildControl<Image>(this.gameObject, "Img_Bg");
        Img_Icon = UGUITool.GetChildControl<Image>(this.gameObject, "Img_Icon");
        Img_Frame = UGUITool.GetChildControl<Image>(this.gameObject, "Img_Frame");
        Txt_Name = UGUITool.GetChildControl<Text>(this.gameObject, "Txt_Name");
    }

    void OnDestroy()
    {
        
    }

    public void Init(UGCChestWin _parent,int _playerID,string _playerName,int _icon)
    {
        
    }

    public void OnPointerClick(PointerEventData eventData)
    {

    }
}
