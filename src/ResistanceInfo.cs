/*
 * Holds the frame, icon and level text found under one resistance icon object, each looked up by
 * child name once in the constructor.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 阻力信息
/// </summary>
public class ResistanceInfo
{
    //阻力UI对象
    public GameObject Go_Icon = null;
    //阻力边框
    public Image Img_Frame = null;
    //阻力要素
    public Image Img_Icon = null;
    //阻力要素等级
    public Text Txt_Level = null;

    public ResistanceInfo(GameObject _parent)
    {
        Go_Icon = _parent;
        // The frame and the icon are separate Image children, so each needs its own lookup by
        // name.
        Img_Frame = UGUITool.GetChildControl<Image>(Go_Icon, "Img_Frame");
        Img_Icon = UGUITool.GetChildControl<Image>(Go_Icon, "Img_Icon");
        Txt_Level = UGUITool.GetChildControl<Text>(Go_Icon, "Txt_Level");
    }
}
