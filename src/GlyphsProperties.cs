/*
 * Groups the UI controls of one glyph property row. The constructor looks up each control by a
 * path relative to the GameObject it is given, which is kept in Go_Properties. Img_Bg_Activate is
 * nested under Img_Bg.
 */
using UnityEngine;
using UnityEngine.UI;

public class GlyphsProperties
{
    public GameObject Go_Properties;

    public Text Txt_Level;

    public Text Txt_PropertiesName;

    public Text Txt_Num;

    public Image Img_Bg_Activate;

    public Image Img_Bg;  

    #region 构造函数
    public GlyphsProperties(GameObject _parent)
    {
        Go_Properties = _parent;
        Img_Bg_Activate = UGUITool.GetChildControl<Image>(_parent, "Img_Bg/Img_Bg_Activate");
        Img_Bg = UGUITool.GetChildControl<Image>(_parent, "Img_Bg");
        Txt_Level = UGUITool.GetChildControl<Text>(_parent, "Txt_Level");
        Txt_PropertiesName = UGUITool.GetChildControl<Text>(_parent, "Txt_PropertiesName");
        Txt_Num = UGUITool.GetChildControl<Text>(_parent, "Txt_Num");
    }
    #endregion
}
