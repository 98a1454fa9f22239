/*
 * Fills a block of equipment info controls from one HeroEquip. OnInitGUI must run once with the
 * root object before OnShowEquipment; it finds the icon, quality frame, texts and four property
 * rows beneath that root. OnShowEquipment then writes the reference data and the piece's current
 * levels into them, showing one property row per base attribute and hiding the rest.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 装备信息模块：图标、品质框、名称、部位、强化等级与基础属性，供装备提示和可替换装备界面共用
/// </summary>
public class EquipInfoGroup
{
    /// <summary>
    /// Number of property rows the block holds; base attributes beyond four are not shown.
    /// </summary>
    private const int MAX_PROPERTY_COUNT = 4;

    private Image imgEquipIcon;
    private Image imgQualityFrame;
    private Text txtEquipName;
    private Text txtEquipSlot;
    private Text txtEnhanceLevel;
    private GameObject[] goProperties = new GameObject[MAX_PROPERTY_COUNT];
    private Text[] txtPropertyNames = new Text[MAX_PROPERTY_COUNT];
    private Text[] txtPropertyValues = new Text[MAX_PROPERTY_COUNT];

    public void OnInitGUI(GameObject _root)
    {
        imgEquipIcon = UGUITool.GetChildControl<Image>(_root, "Go_EquipInfo/Img_Icon");
        imgQualityFrame = UGUITool.GetChildControl<Image>(_root, "Go_EquipInfo/Img_QualityFrame");
        txtEquipName = UGUITool.GetChildControl<Text>(_root, "Go_EquipInfo/Txt_Name");
        txtEquipSlot = UGUITool.GetChildControl<Text>(_root, "Go_EquipInfo/Txt_Slot");
        txtEnhanceLevel = UGUITool.GetChildControl<Text>(_root, "Go_EquipInfo/Txt_Level");
        for (int i = 0; i < MAX_PROPERTY_COUNT; i++)
        {
            goProperties[i] = UGUITool.GetChildControl<Transform>(_root, string.Format("Go_PropertyAndButton/Go_Property/Go_Property{0}", i)).gameObject;
            txtPropertyNames[i] = UGUITool.GetChildControl<Text>(goProperties[i], "Txt_Name");
            txtPropertyValues[i] = UGUITool.GetChildControl<Text>(goProperties[i], "Txt_Value");
        }
    }

    /// <summary>
    /// 显示一件装备，null 时保持原样
    /// </summary>
    public void OnShowEquipment(HeroEquip _equip)
    {
        if (_equip == null)
        {
            return;
        }
        RefUniformItem refItem = _equip.Item.UniformRefdata;
        // With no icon name, both the icon and the quality frame keep whatever sprite they had.
        if (!string.IsNullOrEmpty(refItem.Icon))
        {
            RefIcon.SetSprite(imgEquipIcon, refItem.Icon);
            RefIcon.SetSprite(imgQualityFrame, string.Format("equipQualityFrame_{0}", refItem.Quality));
        }
        txtEquipName.text = GameMessage.GetLang(refItem.Name);
        txtEquipName.color = Constant.QualityColor[refItem.Quality];
        txtEquipSlot.text = GameMessage.GetLang(_equip.refEquipData.TypeName);
        // 强化0级不显示
        txtEnhanceLevel.text = _equip.EnchantLvl.Value > 0 ? string.Format("+{0}", _equip.EnchantLvl.Value) : string.Empty;

        RefEquip refEquip = _equip.refEquipData;
        // A null attribute list shows no rows. Six attributes show four rows, and two attributes
        // show rows 0 and 1 and hide rows 2 and 3.
        int count = refEquip.BaseAttributeType == null ? 0 : Mathf.Min(refEquip.BaseAttributeType.Count, MAX_PROPERTY_COUNT);
        for (int i = 0; i < MAX_PROPERTY_COUNT; i++)
        {
            if (i < count)
            {
                goProperties[i].SetActive(true);
                txtPropertyNames[i].text = refEquip.GetBasePropertyName(i);
                // The value uses the enhance, refine, star level, star phase and unlocked-slot
                // count of the piece. The int cast drops any fraction, so 37.8 would show as +37.
                txtPropertyValues[i].text = string.Format("+{0}", (int)refEquip.GetBasePropertyValue(i, _equip.EnchantLvl.Value, _equip.RefineLv.Value, _equip.StarLv.Value, _equip.StarPhase.Value, _equip.UnlockSlotLevel));
            }
            else
            {
                goProperties[i].SetActive(false);
            }
        }
    }
}
