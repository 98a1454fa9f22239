/*
 * Gathers the icon, name, basic and increased value controls found under one given object, so
 * callers can set them without searching the hierarchy again.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 属性信息
/// </summary>
public class AttributeInfo
{
    public GameObject Go_UGCUpgradeAttributeItem;
    //属性要素
    public Image Img_Icon;
    //属性要素名
    public Text Txt_Name;
    //基础属性
    public Text Txt_Basic;
    //提升属性
    public Text Txt_Increased;
    
    public AttributeInfo(GameObject _parent)
    {
        Go_UGCUpgradeAttributeItem = _parent;
        Img_Icon = UGUITool.GetChildControl<Image>(Go_UGCUpgradeAttributeItem, "Img_Icon");
        Txt_Name = UGUITool.GetChildControl<Text>(Go_UGCUpgradeAttributeItem, "Txt_Name");
        // Both value texts are looked up under the Go_Attribute child, so these paths depend on
        // that nesting.
        Txt_Basic = UGUITool.GetChildControl<Text>(Go_UGCUpgradeAttributeItem, "Go_Attribute/Txt_Basic");
        Txt_Increased = UGUITool.GetChildControl<Text>(Go_UGCUpgradeAttributeItem, "Go_Attribute/Txt_Increased");
    }
}
