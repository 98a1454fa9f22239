using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 奖励格：物品图标与数量
/// </summary>
public class Go_Reward
{
    public GameObject Go_Root;
    public Image Img_ItemIcon;
    public Text Txt_Num;

    public Go_Reward(GameObject _root)
    {
        Go_Root = _root;
        Img_ItemIcon = UGUITool.GetChildControl<Image>(_root, "Img_ItemIcon");
        Txt_Num = UGUITool.GetChildControl<Text>(_root, "Txt_Num");
    }
}
