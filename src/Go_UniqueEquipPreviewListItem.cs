/*
 * Fills one preview row for a unique weapon: quality-based icon, background and frame, plus up to
 * four attribute strips built from a property dictionary. Each strip is coloured by unlock state
 * and by whether the previewed quality exceeds the configured one.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using System.Linq;
public class Go_UniqueEquipPreviewListItem : MonoBehaviour
{
    private Image Img_Bg;
    private Image Img_Icon;
    private Image Img_Frame;

    /// <summary>
    /// The four strips wrap the children Go_Attribute0 to Go_Attribute3, which Awake looks up.
    /// </summary>
    private AttributeStrip[] attributeStrip = new AttributeStrip[4];
    private List<ActorPropertyType> keys = new List<ActorPropertyType>();
    private void Awake()
    {
        for (int i = 0; i < attributeStrip.Length; i++)
        {
            attributeStrip[i] = new AttributeStrip(transform.Find(string.Format("Go_Attribute{0}",i)).gameObject);
        }
        Img_Bg = UGUITool.GetChildControl<Image>(gameObject, "Go_Equip/Img_Bg");
        Img_Icon = UGUITool.GetChildControl<Image>(gameObject, "Go_Equip/Img_Icon");
        Img_Frame = UGUITool.GetChildControl<Image>(gameObject, "Go_Equip/Img_Frame");
    }

    public void InitInfo(Dictionary<ActorPropertyType, WeapProperty> _allPropertyDic, RefUniqueWeaponConf _conf, int _quality, RefUniformItem _item)
    {
        RefIcon.SetSprite(Img_Icon, _item.Icon);
        RefIcon.SetSprite(Img_Bg, string.Format("equipQualityBG_{0}", _quality));
        RefIcon.SetSprite(Img_Frame, string.Format("equipQualityFrame_{0}", _quality));

        // The keys are copied in the dictionary's enumeration order, and that order decides which
        // strip shows which property.
        keys.Clear();
        keys.AddRange(_allPropertyDic.Keys);
        // When the configured quality is below the previewed quality, every strip is greyed, even
        // for unlocked properties.
        var isleak = _conf.quality < _quality;
        for (int i = 0; i < attributeStrip.Length; i++)
        {
            // Strips beyond the number of properties are hidden; properties beyond the fourth are
            // not shown.
            if (i < keys.Count)
            {
                attributeStrip[i].Parent.SetActive(true);
                attributeStrip[i].Txt_Attribute.color = (_allPropertyDic[keys[i]].isunlock && !isleak ? Color.white : Constant.UniquePropertyGray);
                attributeStrip[i].Txt_Num.color = (_allPropertyDic[keys[i]].isunlock && !isleak ? Color.green : Constant.UniquePropertyGray);
                attributeStrip[i].Txt_Attribute.text = GameMessage.GetLang(_allPropertyDic[keys[i]].name);
                // Some strips have no level text, so it is filled only where it exists.
                if (attributeStrip[i].Txt_Level != null)
                {
                    attributeStrip[i].Txt_Level.color = (_allPropertyDic[keys[i]].isunlock && !isleak ? Color.white : Constant.UniquePropertyGray);
                    attributeStrip[i].Txt_Level.text = string.Format("{0}{1}", GameMessage.GetLang("LvKey"),_allPropertyDic[keys[i]].lv);
                }
                // For percentage properties addValue is scaled by 0.01, so 150 reads "+ 1.5%".
                // Otherwise it is shown raw, as in "+ 150".
                attributeStrip[i].Txt_Num.text = _allPropertyDic[keys[i]].ispercen == 1 ? string.Format("+ {0}%",_allPropertyDic[keys[i]].addValue * 0.01) : string.Format("+ {0}", _allPropertyDic[keys[i]].addValue);
                attributeStrip[i].PropertyType = keys[i];
            }
            else
            {
                attributeStrip[i].Parent.SetActive(false);
            }
        }
    }
}
