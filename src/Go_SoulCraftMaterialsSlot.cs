/*
 * Shows one upgrade material as a recycled row of an infinite-scrolling list, and lets the player
 * toggle it in or out of the parent's pending selection. Init binds a SoulCraftStrengthMaterial
 * and chooses its layout from the last decimal digit of its ID. A suffix of 1 is a plain item
 * looked up in the reference tables, and a suffix of 2 is equipment taken from the backpack. The
 * scroll callbacks refill the row from the scroll view's next or previous data. A click adds or
 * removes the ID in item.parent.tempSelectedPyxUpMaterialList and flips item.IsSelected, so the
 * selection survives the row being reused.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 魂魄打造-升阶材料
/// </summary>
public class Go_SoulCraftMaterialsSlot : InfiniteItem
{
    /// <summary>
    /// The "as" cast yields null both when scrollRect is unset and when it is some other scroll
    /// view type.
    /// </summary>
    private PyxMaterialsScrollView pyxMaterialsScrollRect
    {
        get
        {
            if (scrollRect != null)
            {
                return scrollRect as PyxMaterialsScrollView;
            }

            return null;
        }
    }

    private UnityEngine.UI.Button Btn_EquipSlot;//装备栏按钮
    private UnityEngine.UI.Image Img_ItemIBg;//装备背景
    private UnityEngine.UI.Image Img_ItemIcon;//装备图标
    private UnityEngine.UI.Image Img_QualityFrame;//装备边框
    private UnityEngine.UI.Text Txt_EquipName;//装备名称
    private UnityEngine.UI.Text Txt_StrengthLevel;//升级
    private UnityEngine.UI.Text Txt_EquipType;//品质
    private UnityEngine.UI.Text Txt_RefineLvl;//+X
    private UnityEngine.UI.Text Txt_Num;//经验数
    private UnityEngine.UI.Image Checkmark;//选中标志

    private GameObject Go_Selected;

    /// <summary>
    /// The child paths must match the prefab hierarchy. The Go_Selected lookup dereferences the
    /// result of Find directly, so a missing Img_BG_Selected throws here.
    /// </summary>
    private void GetController()
    {
        Btn_EquipSlot = UGUITool.GetChildControl<UnityEngine.UI.Button>(this.gameObject, "Go_EquipSlot/Img_BG");
        Img_ItemIBg = UGUITool.GetChildControl<UnityEngine.UI.Image>(this.gameObject, "Go_EquipSlot/Go_EquipIcon/Img_ItemIBg");
        Img_ItemIcon = UGUITool.GetChildControl<UnityEngine.UI.Image>(this.gameObject, "Go_EquipSlot/Go_EquipIcon/Img_ItemIcon");
        Img_QualityFrame = UGUITool.GetChildControl<UnityEngine.UI.Image>(this.gameObject, "Go_EquipSlot/Go_EquipIcon/Img_QualityFrame");
        Txt_EquipName = UGUITool.GetChildControl<UnityEngine.UI.Text>(this.gameObject, "Go_EquipSlot/Go_EquipBaseInfo/Txt_EquipName");
        Txt_StrengthLevel = UGUITool.GetChildControl<UnityEngine.UI.Text>(this.gameObject, "Go_EquipSlot/Go_EquipStrengthInfo/Txt_StrengthLevel");
        Txt_EquipType = UGUITool.GetChildControl<UnityEngine.UI.Text>(this.gameObject, "Go_EquipSlot/Go_EquipStrengthInfo/Txt_EquipType");
        Txt_RefineLvl = UGUITool.GetChildControl<UnityEngine.UI.Text>(this.gameObject, "Go_EquipSlot/Go_EquipBaseInfo/Txt_RefineLvl");
        Txt_Num = UGUITool.GetChildControl<UnityEngine.UI.Text>(this.gameObject, "Go_EquipSlot/Go_EquipStrengthExp/Txt_Num");
        Checkmark = UGUITool.GetChildControl<UnityEngine.UI.Image>(this.gameObject, "Go_EquipSlot/Img_ToggleBackground/Checkmark");

        Go_Selected = transform.Find("Go_EquipSlot/Img_BG_Selected").gameObject;
    }

    int Id;
    SoulCraftStrengthMaterial item;
    bool isAlreadyGetController = false;
    /// <summary>
    /// Runs every time the row is reused. The controls are looked up only on the first call,
    /// guarded by isAlreadyGetController.
    /// </summary>
    public void Init(SoulCraftStrengthMaterial _item)
    {
        if (!isAlreadyGetController)
        {
            GetController();
            isAlreadyGetController = true;
        }

        Id = _item.ID;
        item = _item;

        // Listeners are cleared before one is added. Without this, a reused row would stack
        // handlers, and a single click would toggle the selection several times.
        Btn_EquipSlot.onClick.RemoveAllListeners();
        Btn_EquipSlot.onClick.AddListener(Btn_EquipSlot_OnClick);

        // Selection visuals come from the data's IsSelected, not from the row's previous state, so
        // a recycled row does not show its last occupant's checkmark.
        Checkmark.gameObject.SetActive(_item.IsSelected);
        Go_Selected.SetActive(_item.IsSelected);

        //非装备
        if (Id % 10 == 1)
        {
            // Id / 10 drops the type digit. For example, Id 3021 has suffix 1 and reference ID
            // 302, and 302 keys both this lookup and the RefPyxExp experience value. IDs ending in
            // any digit other than 1 or 2 change none of the visuals.
            var _ItemRef = RefUniformItem.GetRefdata(Id / 10);
            RefIcon.SetSprite(Img_ItemIBg, string.Format("equipQualityBG_{0}", _ItemRef.Quality));
            RefIcon.SetSprite(Img_ItemIcon, _ItemRef.Icon);
            RefIcon.SetSprite(Img_QualityFrame, string.Format("equipQualityFrame_{0}", _ItemRef.Quality));
            Txt_EquipName.text = GameMessage.GetLang(_ItemRef.Name);
            Txt_EquipName.color = Constant.QualityColor[_ItemRef.Quality];

            // Plain items have no enhance level, refine level or type. These texts are hidden
            // because the row may last have shown equipment.
            Txt_StrengthLevel.gameObject.SetActive(false);
            Txt_RefineLvl.gameObject.SetActive(false);
            Txt_EquipType.gameObject.SetActive(false);
            Txt_Num.text = RefPyxExp.GetRefData(Id / 10).Exp.ToString();
        }

        //装备
        if (Id % 10 == 2)
        {
            // For equipment, Id / 10 is the backpack key.
            var _HeroEquip = Singleton<ItemManager>.Instance.GetEquipFromBackpack(Id / 10);
            RefIcon.SetSprite(Img_ItemIBg, string.Format("equipQualityBG_{0}", _HeroEquip.Item.UniformRefdata.Quality));
            RefIcon.SetSprite(Img_ItemIcon, _HeroEquip.Item.UniformRefdata.Icon);
            RefIcon.SetSprite(Img_QualityFrame, string.Format("equipQualityFrame_{0}", _HeroEquip.Item.UniformRefdata.Quality));
            Txt_EquipName.text = GameMessage.GetLang(_HeroEquip.Item.UniformRefdata.Name);
            Txt_EquipName.color = Constant.QualityColor[_HeroEquip.Item.UniformRefdata.Quality];
            Txt_RefineLvl.color = Constant.QualityColor[_HeroEquip.Item.UniformRefdata.Quality];

            // A level of 0 hides the text rather than showing "0". The refine "+N" label below
            // follows the same rule.
            if (_HeroEquip.EnchantLvl.Value == 0)
            {
                Txt_StrengthLevel.gameObject.SetActive(false);
            }
            else
            {
                Txt_StrengthLevel.gameObject.SetActive(true);
                Txt_StrengthLevel.text = GameMessage.GetLang("EquipUpgradeLevel", _HeroEquip.EnchantLvl.Value);
            }

            if (_HeroEquip.PyxBreakLv.Value == 0)
            {
                Txt_RefineLvl.gameObject.SetActive(false);
            }
            else
            {
                Txt_RefineLvl.gameObject.SetActive(true);
                Txt_RefineLvl.text = string.Format("+{0}", _HeroEquip.PyxBreakLv.Value);
            }

            Txt_EquipType.text = GameMessage.GetLang(_HeroEquip.refEquipData.TypeName);
            Txt_EquipType.gameObject.SetActive(true);
            // Equipment experience comes from RefPyxUp, keyed by quality and enhance level, not
            // from RefPyxExp.
            Txt_Num.text = RefPyxUp.GetRefData(_HeroEquip.Item.UniformRefdata.Quality, _HeroEquip.EnchantLvl.Value).Exp.ToString();
        }
    }

    /// <summary>
    /// Refills this row from the scroll view's GetNextItem data. DoLastToFirst below does the same
    /// with GetLastItem.
    /// </summary>
    public override void DoFirstToLast()
    {
        base.DoFirstToLast();
        Init(pyxMaterialsScrollRect.GetNextItem());
    }

    public override void DoLastToFirst()
    {
        base.DoLastToFirst();
        Init(pyxMaterialsScrollRect.GetLastItem());
    }

    /// <summary>
    /// The checkmark's activeInHierarchy state serves as the current selection state.
    /// </summary>
    void Btn_EquipSlot_OnClick()
    {
        if (Checkmark.gameObject.activeInHierarchy)
        {
            Checkmark.gameObject.SetActive(false);
            Go_Selected.SetActive(false);
            item.IsSelected = false;
            item.parent.tempSelectedPyxUpMaterialList.Remove(Id);

            for (int i = 0; i < item.parent.tempSelectedPyxUpMaterialList.Count; i++)
            {
                if (item.parent.tempSelectedPyxUpMaterialList[i] == Id)
                {
                    item.parent.tempSelectedPyxUpMaterialList.Remove(item.parent.tempSelectedPyxUpMaterialList[i]);
                    break;
                }
            }
        }
        else
        {
            // The cap counts entries already confirmed in ItemManager together with pending ones.
            // For example, 3 confirmed plus 2 pending makes 5, so a new pick is refused with a
            // tip. Deselecting is never limited.
            if (Singleton<ItemManager>.Instance.SelectedPyxUpMaterialList.Count + item.parent.tempSelectedPyxUpMaterialList.Count >= 5)
            {
                GameMessage.TipsMessage(GameMessage.GetLang("SoulCraftItemLimit"), 200, 1f);
                return;
            }

            item.parent.tempSelectedPyxUpMaterialList.Add(Id);
			Checkmark.gameObject.SetActive(true);
            Go_Selected.SetActive(true);
			item.IsSelected = true;
        }
    }
}
