/*
 * Shows the equipment held in ItemManager's CurShowEquip and strengthens it by the number of
 * levels that CanStrngthenToHigh returns. Three subscriptions drive the view. The equipment sets
 * the name, colour and icon. Its enchant level fills the current attribute texts and caches
 * refEquip. The IsLimit flag recomputes the level step, the after-strengthen values and the gold
 * cost. The strengthen button checks team level and gold, then passes the equipment and the cached
 * step to ItemManager.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class EquipmentPromoteWin : UIBaseWindow
{
    /// <summary>
    /// Sets how many base attributes the window can show; the three text arrays are sized by it,
    /// and any attribute past the second is not displayed.
    /// </summary>
    private const int MAX_BASICPROPERTY_COUNT = 2;
    private Button btnIntensify;
    private Button btnStrongInterface;
    private Button btnUpStarInterface;
    private Button btnMarquetryInterface;
    private Text[] txtBasicPropertyNameArray = new Text[MAX_BASICPROPERTY_COUNT];
    private Text[] txtBasicPropertyArray = new Text[MAX_BASICPROPERTY_COUNT];
    private Text[] txtBasicPropertyAfterArray = new Text[MAX_BASICPROPERTY_COUNT];
    private Text txtUsegoldNum;
    private Text txtEquipmentAddition;
    private Text txtEquipmentName;
    private Text txtIntensify;
    private GameObject goEquipmentInformation;
    private GameObject goEquipmentPicture;
    private Image imgEquipmentImage;
    private Toggle toggleIsHigh;
    private RefEquip refEquip;
    /// <summary>
    /// Number of levels the next strengthen adds; the preview, the team-level check, the button
    /// label and the StrengthenEquipment call all read it.
    /// </summary>
    private int _equipLeven;
    private int _CostGlod;
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        goEquipmentInformation = transform.Find("Go_EquipmentInformation").gameObject;
        txtEquipmentName = UGUITool.GetChildControl<Text>(goEquipmentInformation, "Go_EquipmentName/Text_EquipmentName");
        btnIntensify = UGUITool.GetChildControl<Button>(goEquipmentInformation, "Button_Intensify");
        txtIntensify = UGUITool.GetChildControl<Text>(btnIntensify.gameObject, "Text_Intensify");
        txtUsegoldNum = UGUITool.GetChildControl<Text>(goEquipmentInformation, "Go_cost/Text_UsegoldNum");
        txtEquipmentAddition = UGUITool.GetChildControl<Text>(goEquipmentInformation, "Go_EquipmentName/Text_EquipmentAddition");
        toggleIsHigh = UGUITool.GetChildControl<Toggle>(goEquipmentInformation, "Toggle_IsHigh");
        goEquipmentPicture = transform.Find("Go_EquipmentPicture").gameObject;
        imgEquipmentImage = UGUITool.GetChildControl<Image>(goEquipmentPicture, "Image_EquipmentImageBg/Image_EquipmentImage");
        btnStrongInterface = UGUITool.GetChildControl<Button>(gameObject, "Button_StrongInterface");
        btnUpStarInterface = UGUITool.GetChildControl<Button>(gameObject, "Button_UpStarInterface");
        btnMarquetryInterface = UGUITool.GetChildControl<Button>(gameObject, "Button_MarquetryInterface");
        // Child names are built as _01 and _02 from the loop index; the single "0" prefix gives
        // two-digit names only while the count stays below 10.
        for (int i = 0; i < txtBasicPropertyNameArray.Length; i++)
        {
            txtBasicPropertyNameArray[i] = UGUITool.GetChildControl<Text>(goEquipmentInformation, string.Format("Go_AfterInformation/Go_PropertyNames/Txt_BasicPropertyName_0{0}", (i + 1).ToString()));
        }
        for (int i = 0; i < txtBasicPropertyArray.Length; i++)
        {
            txtBasicPropertyArray[i] = UGUITool.GetChildControl<Text>(goEquipmentInformation, string.Format("Go_AfterInformation/Go_Properties/Txt_BasicProperty_0{0}", (i + 1).ToString()));
        }
        for (int i = 0; i < txtBasicPropertyAfterArray.Length; i++)
        {
            txtBasicPropertyAfterArray[i] = UGUITool.GetChildControl<Text>(goEquipmentInformation, string.Format("Go_AfterInformation/Go_AddProperties/Txt_AddBasicProperty_0{0}", (i + 1).ToString()));
        }
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        // Listeners are added on every open and all removed in OnPreClose, so reopening the window
        // does not stack duplicate handlers.
        btnIntensify.onClick.AddListener(OnStrengthen_OnClick);
        btnStrongInterface.onClick.AddListener(OnStrongInterface_OnClick);
        btnUpStarInterface.onClick.AddListener(OnUpStarInterface_OnClick);
        btnMarquetryInterface.onClick.AddListener(OnMarquetryInterface_OnClick);
        toggleIsHigh.onValueChanged.AddListener(OnToggleIsHigh_Onclick);
    }
    protected override void OnPreClose()
    {
        base.OnPreClose();
        DisposeSubscribe();
        btnIntensify.onClick.RemoveAllListeners();
        btnStrongInterface.onClick.RemoveAllListeners();
        btnUpStarInterface.onClick.RemoveAllListeners();
        btnMarquetryInterface.onClick.RemoveAllListeners();
        toggleIsHigh.onValueChanged.RemoveAllListeners();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // OnShowEquipmentAdd reads refEquip, which only OnShowEquipmentLeven assigns, so the level
        // handler must have run before any IsLimit update can show correct values.
        subscribe.Add(Singleton<ItemManager>.Instance.CurShowEquip.Subscribe(x =>
        {
            OnShowEquipment(x);
        }));
        // This follows the EnchantLvl of whichever equipment CurShowEquip currently holds.
        // A null equipment is skipped.
        subscribe.Add(Singleton<ItemManager>.Instance.CurShowEquip.Where(e => e != null).Select(e => e.EnchantLvl).Switch().Subscribe(x =>
        {
            // x is the equipment's enchant level, not the strengthen step kept in the _equipLeven
            // field.
            OnShowEquipmentLeven(x);
        }));
        // IsLimit is also written by the toggle and by OnShowEquipment, so each of those writes
        // recomputes the step, the preview and the cost.
        subscribe.Add(Singleton<ItemManager>.Instance.IsLimit.Subscribe(x =>
        {
            OnShowEquipmentAdd(x);
        }));
    }
    private void OnShowEquipmentAdd(bool _isLimit)
    {
        // The step plus the current enchant level selects the RefEquUp row for the target level.
        _equipLeven = Singleton<ItemManager>.Instance.CanStrngthenToHigh(Singleton<ItemManager>.Instance.CurShowEquip.Value.EnchantLvl.Value);
        RefEquUp equup = RefEquUp.GetEquUpInfo(_equipLeven + Singleton<ItemManager>.Instance.CurShowEquip.Value.EnchantLvl.Value, true);
        for (int i = 0; i < txtBasicPropertyAfterArray.Length; i++)
        {
            if (i < refEquip.BaseAttributeValue.Count)
            {
                txtBasicPropertyAfterArray[i].gameObject.SetActive(true);
                // UpgradeCoefficient is in ten-thousandths: base 100 with coefficient 2500 gives
                // 100 × (1 + 0.25) = 125. The product is a float, so values that are not whole
                // show decimals.
                txtBasicPropertyAfterArray[i].text = (refEquip.BaseAttributeValue[i] * (1 + equup.UpgradeCoefficient / 10000f)).ToString();
            }
            else
            {
                txtBasicPropertyAfterArray[i].gameObject.SetActive(false);
            }
        }
        // This is the same _costGlod value that OnStrengthen_OnClick compares against the gold
        // balance.
        txtUsegoldNum.text = Singleton<ItemManager>.Instance._costGlod.ToString();
    }


    /// <summary>
    /// The parameter shadows the _equipLeven field; here it holds the enchant level, and the field
    /// keeps the strengthen step.
    /// </summary>
    private void OnShowEquipmentLeven(int _equipLeven)
    {
        // Level 5 shows "+ 5"; level 0 shows nothing.
        txtEquipmentAddition.text = _equipLeven != 0 ? string.Format("+ {0}", _equipLeven) : string.Empty;

        // refEquip is cached before the empty check, so OnShowEquipmentAdd sees this equipment's
        // data. When there are no values, the method returns without refreshing the attribute
        // texts or the preview.
        refEquip = Singleton<ItemManager>.Instance.CurShowEquip.Value.refEquipData;
        if (refEquip.BaseAttributeValue == null || refEquip.BaseAttributeValue.Count == 0)
        {
            return;
        }

        for (int i = 0; i < txtBasicPropertyNameArray.Length; i++)
        {
            // Names follow BaseAttributeType's count and values follow BaseAttributeValue's count,
            // so the two rows can hide different numbers of slots.
            if (i < refEquip.BaseAttributeType.Count)
            {
                txtBasicPropertyNameArray[i].gameObject.SetActive(true);
                txtBasicPropertyNameArray[i].text = refEquip.BaseAttributeType[i].ToString();
            }
            else
            {
                txtBasicPropertyNameArray[i].gameObject.SetActive(false);
            }

        }

        for (int i = 0; i < txtBasicPropertyArray.Length; i++)
        {
            if (i < refEquip.BaseAttributeValue.Count)
            {
                txtBasicPropertyArray[i].gameObject.SetActive(true);
                txtBasicPropertyArray[i].text = refEquip.BaseAttributeValue[i].ToString();
            }
            else
            {
                txtBasicPropertyArray[i].gameObject.SetActive(false);
            }
        }
        // Refreshes the preview for the new level using the current limit flag.
        OnShowEquipmentAdd(Singleton<ItemManager>.Instance.IsLimit.Value);
    }

    private void OnShowEquipment(HeroEquip _equip)
    {
        // A null equipment leaves the previous name and icon on screen.
        if (_equip == null)
        {
            return;
        }
        RefUniformItem data = _equip.Item.UniformRefdata;
        txtEquipmentName.text = data.Name;
        // Quality indexes Constant.QualityColor directly, so it has to be a valid index into that
        // array.
        txtEquipmentName.color = Constant.QualityColor[_equip.Item.UniformRefdata.Quality];
        RefIcon.SetSprite(imgEquipmentImage, data.Icon);
        // Copies the toggle state into the shared IsLimit flag so the limit matches what the
        // toggle shows.
        Singleton<ItemManager>.Instance.IsLimit.Value = toggleIsHigh.isOn;

    }

    private void OnStrengthen_OnClick()
    {
        if (Singleton<ItemManager>.Instance.CurShowEquip.Value == null)
        {
            return;
        }
        // Rejects any target level above team level: enchant 10 with a step of 3 gives 13, which
        // is refused while the team is level 12.
        if (Singleton<ItemManager>.Instance.CurShowEquip.Value.EnchantLvl.Value + _equipLeven > Singleton<CharacterMgr>.Instance.TeamLevel.Value)
        {
            GameMessage.TipsMessage(RefLanguage.GetLanguage("EquipLvlLimit").Content, 200f, 1f);
            return;
        }

        if (Singleton<ItemManager>.Instance._costGlod > Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Gold))
        {
            GameMessage.TipsMessage(RefLanguage.GetLanguage("GoldLack").Content, 200f, 1f);
            return;
        }
        // The step is narrowed to byte, so it must stay within 0 to 255 to reach
        // StrengthenEquipment unchanged.
        Singleton<ItemManager>.Instance.StrengthenEquipment(Singleton<ItemManager>.Instance.CurShowEquip.Value, (byte)_equipLeven);
    }

    private void OnStrongInterface_OnClick()
    {
    }

    private void OnUpStarInterface_OnClick()
    {
    }

    private void OnMarquetryInterface_OnClick()
    {
    }

    /// <summary>
    /// 点击Toggle：“强化至高”
    /// </summary>
    /// <param name="Ison"></param>
    private void OnToggleIsHigh_Onclick(bool Ison)
    {
        // Setting IsLimit notifies the IsLimit subscription, so the preview and the cost follow
        // the toggle.
        Singleton<ItemManager>.Instance.IsLimit.Value = Ison;
        if (Ison)
        {
            // A step above 1 is appended to the button label; a step of 4 adds "+4".
            if (_equipLeven > 1)
            {
                txtIntensify.text += "+" + _equipLeven;
            }
        }
        else
        {
            // Keeps only the first two characters, which drops the "+N" suffix added when the
            // toggle was turned on; the label must be at least two characters long or Substring
            // throws.
            txtIntensify.text = txtIntensify.text.Substring(0, 2);
        }
    }
}
