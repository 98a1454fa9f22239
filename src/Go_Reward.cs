/*
 * Holds one reward cell's root with its icon image and count text, found by child name when
 * constructed.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 一个奖励格子：物品图标和数量
/// </summary>
public struct Go_Reward
{
    public GameObject goReward;
    public Image Img_ItemIcon;
    public Text Txt_Num;

    public Go_Reward(GameObject _goReward)
    {
        goReward = _goReward;
        Img_ItemIcon = UGUITool.GetChildControl<Image>(goReward, "Img_ItemIcon");
        Txt_Num = UGUITool.GetChildControl<Text>(goReward, "Txt_Num");
    }
}
