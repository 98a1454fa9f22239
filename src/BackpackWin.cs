/*
 * Shows the player's backpack items in a scrolling grid, filtered by five category toggles, with
 * an empty-state panel when a category has nothing. OnInitGUI caches the controls and hides the
 * grid, and OnPreOpen stops the home camera from taking input. AddSubscribe selects the All tab
 * and fills the grid. OnAfterOpen attaches the toggle, back-button and BackpackManager
 * category-refresh handlers, which OnPreClose detaches again before closing side windows and
 * giving input back to the camera. Every redraw goes through RefreshContent, which asks
 * BackpackManager for the category's item list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BackpackWin : UIBaseWindow, IEscapeClickHandler
{
    private BackpackScrollRect backpackScrollRect;

    private GameObject goBackpackEmpty;

    private Button btnBack;

    private Toggle togAll;

    private Toggle togEquipment;

    private Toggle togRune;

    private Toggle togOther;

    private Toggle togHeroes;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        this.backpackScrollRect = UGUITool.GetChildControl<BackpackScrollRect>(base.gameObject, "Go_Grid/Go_ItemSlot");
        this.goBackpackEmpty = base.transform.Find("Go_BackpackEmpty").gameObject;
        this.btnBack = UGUITool.GetChildControl<Button>(base.gameObject, "Go_Back/Btn_Back");
        this.togAll = UGUITool.GetChildControl<Toggle>(base.gameObject, "Go_Toggle/Go_ToggleGroup/Tog_All");
        this.togEquipment = UGUITool.GetChildControl<Toggle>(base.gameObject, "Go_Toggle/Go_ToggleGroup/Tog_Items");
        this.togRune = UGUITool.GetChildControl<Toggle>(base.gameObject, "Go_Toggle/Go_ToggleGroup/Tog_Runic");
        this.togOther = UGUITool.GetChildControl<Toggle>(base.gameObject, "Go_Toggle/Go_ToggleGroup/Tog_Supplies");
        this.togHeroes = UGUITool.GetChildControl<Toggle>(base.gameObject, "Go_Toggle/Go_ToggleGroup/Tog_HeroShard");
        // The grid starts hidden and only becomes visible once RefreshContent finds a non-empty
        // list.
        this.backpackScrollRect.HideContent();
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        // Paired with OnPreClose, which sets this back to true while the window closes.
        SingletonMonoBehaviour<HomeCameraMgr>.Instance.IsAcceptOperation = false;
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        this.InitInfo();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        this.togAll.onValueChanged.AddListener(new UnityAction<bool>(this.TogAll_OnValueChanged));
        this.togEquipment.onValueChanged.AddListener(new UnityAction<bool>(this.TogEquipment_OnValueChanged));
        this.togRune.onValueChanged.AddListener(new UnityAction<bool>(this.TogRune_OnValueChanged));
        this.togOther.onValueChanged.AddListener(new UnityAction<bool>(this.TogOther_OnValueChanged));
        this.togHeroes.onValueChanged.AddListener(new UnityAction<bool>(this.TogHeroes_OnValueChanged));
        this.btnBack.onClick.AddListener(new UnityAction(this.BtnBack_OnClick));
        // The manager can also push a category through this event, which redraws the grid with
        // that category whatever tab is selected.
        Singleton<BackpackManager>.Instance.CategoryRefreshEvent += new BackpackManager.CategoryHandler(this.RefreshContent);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        this.togAll.onValueChanged.RemoveAllListeners();
        this.togEquipment.onValueChanged.RemoveAllListeners();
        this.togRune.onValueChanged.RemoveAllListeners();
        this.togOther.onValueChanged.RemoveAllListeners();
        this.togHeroes.onValueChanged.RemoveAllListeners();
        this.btnBack.onClick.RemoveAllListeners();
        this.CloseAuxiliaryWindow();

        // Removing a new delegate for the same instance method takes away the one added in
        // OnAfterOpen, since delegate equality compares target and method.
        Singleton<BackpackManager>.Instance.CategoryRefreshEvent -= new BackpackManager.CategoryHandler(this.RefreshContent);

        // Input is only restored if the camera manager singleton is still valid; OnPreOpen, by
        // contrast, reads Instance without this check.
        if (SingletonMonoBehaviour<HomeCameraMgr>.IsValid())
        {
            SingletonMonoBehaviour<HomeCameraMgr>.Instance.IsAcceptOperation = true;
        }
    }

    protected override void OnAfterClose()
    {
        // Leaves the grid hidden, so the next open starts from the same state as after OnInitGUI.
        this.backpackScrollRect.HideContent();
        base.OnAfterClose();
    }

    /// <summary>
    /// Only the true call acts, so a toggle being turned off does nothing; each tab handler first
    /// closes the tooltip, compound and sale windows, then shows its own category.
    /// </summary>
    private void TogAll_OnValueChanged(bool _value)
    {
        if (_value)
        {
            this.CloseAuxiliaryWindow();
            this.RefreshContent(BackpackManager.Category.All);
        }
    }

    private void TogEquipment_OnValueChanged(bool _value)
    {
        if (_value)
        {
            this.CloseAuxiliaryWindow();
            this.RefreshContent(BackpackManager.Category.Equip);
        }
    }

    private void TogRune_OnValueChanged(bool _value)
    {
        if (_value)
        {
            this.CloseAuxiliaryWindow();
            this.RefreshContent(BackpackManager.Category.Rune);
        }
    }

    private void TogOther_OnValueChanged(bool _value)
    {
        if (_value)
        {
            this.CloseAuxiliaryWindow();
            this.RefreshContent(BackpackManager.Category.Other);
        }
    }

    private void TogHeroes_OnValueChanged(bool _value)
    {
        if (_value)
        {
            this.CloseAuxiliaryWindow();
            this.RefreshContent(BackpackManager.Category.Heroes);
        }
    }

    /// <summary>
    /// Closes this window, then reopens the windows for the current main stage area; for example,
    /// AirShip opens ResourceWin and then MainWin, and an area not listed in the switch opens
    /// nothing.
    /// </summary>
    private void BtnBack_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("BackpackWin", true);
        switch (MainStageAreaConverter.CurrentMainStageArea)
        {
            case MainStageAreaType.ChapterMap:
                Singleton<UIWindowController>.Instance.OpenWindow("ChapterMapWin", null, null);
                Singleton<UIWindowController>.Instance.OpenWindow("MainWin", null, null);
                break;
            case MainStageAreaType.AirShip:
                Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin", null, null);
                Singleton<UIWindowController>.Instance.OpenWindow("MainWin", null, null);
                break;
            case MainStageAreaType.WorldMap:
                Singleton<UIWindowController>.Instance.OpenWindow("MainWin", null, null);
                break;
            case MainStageAreaType.UGCOverLook:
                Singleton<UIWindowController>.Instance.OpenWindow("MainWin", null, null);
                Singleton<UIWindowController>.Instance.OpenWindow("UGCResourceWin", null, null);
                break;
        }
    }

    private void RefreshContent(BackpackManager.Category _category)
    {
        List<ItemStack> itemListByCategory = Singleton<BackpackManager>.Instance.GetItemListByCategory(_category);
        // A null list is treated the same as an empty one: the placeholder shows, the grid hides,
        // and the equip and common item tooltip windows are closed as well.
        if (itemListByCategory == null || itemListByCategory.Count == 0)
        {
            this.goBackpackEmpty.SetActive(true);
            this.backpackScrollRect.gameObject.SetActive(false);
            Singleton<UIWindowController>.Instance.CloseWindow("BackpackEquipToolTipWin", true);
            Singleton<UIWindowController>.Instance.CloseWindow("CommonItemToolTipWin", true);
            return;
        }
        this.goBackpackEmpty.SetActive(false);
        this.backpackScrollRect.gameObject.SetActive(true);
        this.backpackScrollRect.RefreshContent(itemListByCategory);
    }

    /// <summary>
    /// Closes the four side windows by name; every tab switch and the window's own close go through
    /// here.
    /// </summary>
    private void CloseAuxiliaryWindow()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("BackpackEquipToolTipWin", true);
        Singleton<UIWindowController>.Instance.CloseWindow("EquipCompoundWin", true);
        Singleton<UIWindowController>.Instance.CloseWindow("CommonItemToolTipWin", true);
        Singleton<UIWindowController>.Instance.CloseWindow("BackPackItemSaleWin", true);
    }

    /// <summary>
    /// Sets the All toggle on and then refreshes explicitly instead of relying on its value-changed
    /// callback, because the toggle listeners are only added in OnAfterOpen.
    /// </summary>
    private void InitInfo()
    {
        this.togAll.isOn = true;
        this.RefreshContent(BackpackManager.Category.All);
    }

    /// <summary>
    /// Acts only while the window is fully opened, behaving like the back button and returning
    /// true; in any other state it returns false and does nothing.
    /// </summary>
    public bool OnEscapeClick()
    {
        if (this.windowState == UIBaseWindow.WindowState.Opened)
        {
            this.BtnBack_OnClick();
            return true;
        }
        return false;
    }
}
