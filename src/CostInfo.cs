/*
 * Holds the icon and amount text found under one cost object, each looked up by child name when
 * constructed.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 花费信息
/// </summary>
public class CostInfo
{
    //花费UI对象
    public GameObject Go_Coin = null;
    //花费要素
    public Image Img_Icon = null;
    //花费数
    public Text Txt_CoinNum = null;
    
    public CostInfo(GameObject _parent)
    {
        Go_Coin = _parent;
        Img_Icon = UGUITool.GetChildControl<Image>(Go_Coin, "Img_Icon");
        Txt_CoinNum = UGUITool.GetChildControl<Text>(Go_Coin, "Txt_CoinNum");
    }
}
