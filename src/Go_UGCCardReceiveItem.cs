/*
 * Shows one received card or global skill: the icon is looked up by id in the player's UGC item
 * data, and the text shows the amount.
 */
using UnityEngine.UI;
using UnityEngine;
using NetClient;
public class Go_UGCCardReceiveItem : MonoBehaviour {
    /// <summary>
    /// 图标
    /// </summary>
    private Image Img_Icon;
    /// <summary>
    /// 数量
    /// </summary>
    private Text Txt_Num;

    private void Awake()
    {
        Img_Icon = UGUITool.GetChildControl<Image>(gameObject, "Go_Card/Img_Icon");
        Txt_Num = UGUITool.GetChildControl<Text>(gameObject, "Go_Card/Txt_Num");
    }

    public void Init(UGCCard _card)
    {
        IUGCMapInterface boitem = Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>();
        // Any type other than CARD is looked up as a global skill. An amount of 3 shows as "x3".
        if (_card._type == UGCType.CARD)
        {
            RefIcon.SetSprite(Img_Icon, boitem.GetBoUGCItem(BoUGCItemType.ME).GetCardById(_card._id).GetRefData().cardIcon);
        }
        else
        {
            RefIcon.SetSprite(Img_Icon, boitem.GetBoUGCItem(BoUGCItemType.ME).GetGlobalSkillById(_card._id).GetRefData().Icon);
        }
        Txt_Num.text = string.Format("x{0}",_card._quility);
    }
}
