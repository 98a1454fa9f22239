/*
 * Drives one accessory slot in the hero equipment window. InitComponent must run first to find the
 * controls. Init then stores the slot type and parent window, wires the buttons and registers for
 * the upgrade and break success messages, and UnInit undoes both. SetGroupValue receives the
 * equipped item, or null, and redraws the icon, name, frame, break level and red dots. Clicking
 * the slot either equips from the bag or toggles the Info/Strength/Break list. Each of those
 * buttons sets ItemManager's CurShowEquip before opening its window and closes the other two, so
 * only one of them is shown.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 圣器（饰品）槽位：显示装备的圣器，点击展开按钮组（简介 / 强化 / 突破）。
/// Init 与 UnInit 成对调用，SetGroupValue 在槽位装备变化时调用，null 表示空槽。
/// </summary>
public class HallowsSelectGroup
{
    private HeroEquipWin ParentWin;

    private Button __EventBg;//背景按钮
    private Button __BtnAdd;//添加装备按钮
    private Image __EquipIcon;//装备Icon
    private Image __EquipBg;//装备背景
    private Image imgQualityFrame;//品质框
    private GameObject __LevelRoot;//装备信息根节点
    private Text __EquipName;//装备名称
    private Text Txt_BreakLevel;//突破等级
    private GameObject __BtnRoot;//按钮根节点
    private GameObject __BtnRootBg;
    private Button __BtnInfo;//简介按钮
    private Button __BtnStrength;//强化按钮
    private Button __BtnBreak;//突破按钮
    private GameObject __RedTagSlot;//此条装备红点提示
    private GameObject __RedTagStrength;//可强化红点
    private GameObject __RedTagBreak;//可突破红点

    /// <summary>
    /// Null while the slot is empty. Every click handler checks it before use.
    /// </summary>
    private HeroEquip __HeroEquip;
    private EquipmentType __Slot;

    public void InitComponent(GameObject _parent)
    {
        // The slot background is used as a Button and wired to the same handler as the add button,
        // so clicking either one does the same thing.
        __EventBg = UGUITool.AddMissingComponent<Button>(UGUITool.GetChildControl<Transform>(_parent, "Go_EquipSlot/Img_BG"));
        __BtnAdd = UGUITool.GetChildControl<Button>(_parent, "Go_EquipSlot/Btn_Add");
        __EquipIcon = UGUITool.GetChildControl<Image>(_parent, "Go_EquipSlot/Go_EquipIcon/Img_ItemIcon");
        __EquipBg = UGUITool.GetChildControl<Image>(_parent, "Go_EquipSlot/Go_EquipIcon/Img_ItemIBg");
        imgQualityFrame = UGUITool.GetChildControl<Image>(_parent, "Go_EquipSlot/Go_EquipIcon/Img_QualityFrame");
        __LevelRoot = UGUITool.GetChildControl<Transform>(_parent, "Go_EquipSlot/Go_EquipBaseInfo").gameObject;
        __EquipName = UGUITool.GetChildControl<Text>(_parent, "Go_EquipSlot/Go_EquipBaseInfo/Txt_EquipName");
        Txt_BreakLevel = UGUITool.GetChildControl<Text>(_parent, "Go_EquipSlot/Go_EquipBaseInfo/Txt_RefineLvl");
        __BtnRoot = UGUITool.GetChildControl<Transform>(_parent, "Go_EquipBtnList").gameObject;
        // Found directly under _parent rather than through UGUITool. It is always shown and hidden
        // together with the button list.
        __BtnRootBg = _parent.transform.Find("Img_BG").gameObject;
        __BtnInfo = UGUITool.GetChildControl<Button>(_parent, "Go_EquipBtnList/Btn_Info");
        __BtnStrength = UGUITool.GetChildControl<Button>(_parent, "Go_EquipBtnList/Btn_Strength");
        __BtnBreak = UGUITool.GetChildControl<Button>(_parent, "Go_EquipBtnList/Btn_Break");
        __RedTagSlot = UGUITool.GetChildControl<Transform>(_parent, "Go_EquipSlot/Img_RedPoint").gameObject;
        __RedTagStrength = UGUITool.GetChildControl<Transform>(_parent, "Go_EquipBtnList/Btn_Strength/Img_RedPoint").gameObject;
        __RedTagBreak = UGUITool.GetChildControl<Transform>(_parent, "Go_EquipBtnList/Btn_Break/Img_RedPoint").gameObject;
    }

    public void Init(EquipmentType _slot, HeroEquipWin _parentWin)
    {
        ParentWin = _parentWin;
        __Slot = _slot;
        __EventBg.onClick.AddListener(Btn_Bg_OnClick);
        __BtnAdd.onClick.AddListener(Btn_Bg_OnClick);
        __BtnInfo.onClick.AddListener(ClickInfo);
        __BtnStrength.onClick.AddListener(ClickStrength);
        __BtnBreak.onClick.AddListener(ClickBreak);
        // Any successful upgrade or break raises these messages, not only one for this slot's
        // item. The handler only redraws, so extra calls change nothing else.
        WinMsg.RegisterMsg(WinMsgType.PyxUpSuccess, OnPyxChange);
        WinMsg.RegisterMsg(WinMsgType.PyxBreakSuccess, OnPyxChange);
    }

    public void UnInit()
    {
        __EventBg.onClick.RemoveAllListeners();
        __BtnAdd.onClick.RemoveAllListeners();
        __BtnInfo.onClick.RemoveAllListeners();
        __BtnStrength.onClick.RemoveAllListeners();
        __BtnBreak.onClick.RemoveAllListeners();
        WinMsg.UnregisterMsg(WinMsgType.PyxUpSuccess, OnPyxChange);
        WinMsg.UnregisterMsg(WinMsgType.PyxBreakSuccess, OnPyxChange);
    }

    /// <summary>
    /// Called with null when the slot is emptied. The item is stored first because both refresh
    /// methods at the end read __HeroEquip.
    /// </summary>
    public void SetGroupValue(HeroEquip _equip)
    {
        __HeroEquip = _equip;
        if (_equip == null)
        {
            // 背包里有此部位的圣器时才显示添加按钮
            __BtnAdd.gameObject.SetActive(Singleton<ItemManager>.Instance.BackIsHasThisTypeEquip(__Slot));
            // An empty slot cannot keep its button list open, so the list is hidden here along
            // with the two windows below.
            SetButtonList(false);
            Singleton<UIWindowController>.Instance.CloseWindow("SoulCraftStrengthWin", true);
            Singleton<UIWindowController>.Instance.CloseWindow("SoulCraftBreakWin", true);
        }
        else
        {
            __BtnAdd.gameObject.SetActive(false);
        }
        __EquipIcon.gameObject.SetActive(_equip != null);
        __EquipBg.gameObject.SetActive(_equip != null);
        __LevelRoot.SetActive(_equip != null);
        // The frame is first reset to quality 1 and is only overwritten below when an item is
        // present. An empty slot therefore shows the quality 1 frame.
        RefIcon.SetSprite(imgQualityFrame, string.Format("equipQualityFrame_{0}", 1));
        if (_equip != null)
        {
            RefUniformItem refBase = _equip.Item.UniformRefdata;
            __EquipName.text = GameMessage.GetLang(refBase.Name);
            // Quality indexes Constant.QualityColor directly, so it must lie within that array.
            __EquipName.color = Constant.QualityColor[refBase.Quality];
            RefIcon.SetSprite(__EquipIcon, refBase.Icon);
            RefIcon.SetSprite(__EquipBg, string.Format("equipQualityBG_{0}", refBase.Quality));
            RefIcon.SetSprite(imgQualityFrame, string.Format("equipQualityFrame_{0}", refBase.Quality));
        }
        RefreshBreakLevel();
        RefreshRedTag();
    }

    public void SetButtonList(bool _display)
    {
        // The list and its background always switch together. Hiding them also closes the
        // strengthen and break windows.
        __BtnRoot.SetActive(_display);
        __BtnRootBg.SetActive(_display);
        if (!_display)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("SoulCraftStrengthWin", false);
            Singleton<UIWindowController>.Instance.CloseWindow("SoulCraftBreakWin", false);
        }
    }

    //突破等级，0级不显示
    private void RefreshBreakLevel()
    {
        if (__HeroEquip == null)
        {
            Txt_BreakLevel.gameObject.SetActive(false);
            return;
        }
        int breakLv = __HeroEquip.PyxBreakLv.Value;
        Txt_BreakLevel.gameObject.SetActive(true);
        // At break level 0 the text object stays active but shows nothing. At level 3 it shows
        // "+3".
        Txt_BreakLevel.text = breakLv <= 0 ? string.Empty : "+" + breakLv;
        Txt_BreakLevel.color = Constant.QualityColor[__HeroEquip.Item.UniformRefdata.Quality];
    }

    private void RefreshRedTag()
    {
        // Both checks become false on an empty slot, which hides all three dots.
        bool canUp = __HeroEquip != null && __HeroEquip.CheckPyxCanUpgrade();
        bool canBreak = __HeroEquip != null && __HeroEquip.CheckPyxCanBreak();
        // The slot's own dot shows whenever either button dot does.
        __RedTagSlot.SetActive(canUp || canBreak);
        __RedTagStrength.SetActive(canUp);
        __RedTagBreak.SetActive(canBreak);
    }

    //空槽点击穿戴，有装备时展开或收起按钮组
    private void Btn_Bg_OnClick()
    {
        if (__HeroEquip == null)
        {
            HeroEquipSlot _slot = Singleton<ItemManager>.Instance.GetEquipSlotByType(__Slot);
            // A false result from DoEquip is treated as nothing to equip and shows the NoEquip
            // tip.
            if (!Singleton<ItemManager>.Instance.DoEquip(_slot))
            {
                GameMessage.TipsMessage(GameMessage.GetLang("NoEquip"), 200f, 1f);
            }
            return;
        }
        // A second click on an open slot collapses the list and closes the tooltip.
        if (__BtnRoot.activeSelf)
        {
            SetButtonList(false);
            Singleton<UIWindowController>.Instance.CloseWindow("HeroEquipToolTipWin", false);
            return;
        }
        // Both the static HeroEquipWin.CurEquip and CurShowEquip are set before the tooltip opens,
        // so the tooltip reads this item.
        HeroEquipWin.CurEquip = __HeroEquip;
        Singleton<ItemManager>.Instance.CurShowEquip.Value = __HeroEquip;
        // This runs before this slot's list is turned on, so hiding the other lists cannot undo
        // the SetButtonList(true) that follows.
        ParentWin.HideAllButtonList();
        SetButtonList(true);
        Singleton<UIWindowController>.Instance.OpenWindow("HeroEquipToolTipWin");
    }

    private void ClickInfo()
    {
        if (__HeroEquip == null)
        {
            return;
        }
        Singleton<ItemManager>.Instance.CurShowEquip.Value = __HeroEquip;
        // Info closes the strengthen and break windows and then opens the tooltip, matching what
        // ClickStrength and ClickBreak do for their windows.
        Singleton<UIWindowController>.Instance.CloseWindow("SoulCraftStrengthWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("SoulCraftBreakWin", false);
        Singleton<UIWindowController>.Instance.OpenWindow("HeroEquipToolTipWin");
    }

    private void ClickStrength()
    {
        if (__HeroEquip == null)
        {
            return;
        }
        // 目标窗口读取 CurShowEquip，需在打开前设置
        Singleton<ItemManager>.Instance.CurShowEquip.Value = __HeroEquip;
        Singleton<UIWindowController>.Instance.CloseWindow("HeroEquipToolTipWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("SoulCraftBreakWin", false);
        Singleton<UIWindowController>.Instance.OpenWindow("SoulCraftStrengthWin");
    }

    private void ClickBreak()
    {
        if (__HeroEquip == null)
        {
            return;
        }
        Singleton<ItemManager>.Instance.CurShowEquip.Value = __HeroEquip;
        Singleton<UIWindowController>.Instance.CloseWindow("HeroEquipToolTipWin", false);
        Singleton<UIWindowController>.Instance.CloseWindow("SoulCraftStrengthWin", false);
        Singleton<UIWindowController>.Instance.OpenWindow("SoulCraftBreakWin");
    }

    /// <summary>
    /// The message arguments are ignored. Only the stored item is read again.
    /// </summary>
    private void OnPyxChange(params object[] _objs)
    {
        RefreshBreakLevel();
        RefreshRedTag();
    }
}
