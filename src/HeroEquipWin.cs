/*
 * Drives the hero equipment window: four gear slot groups (weapon, armor, leg, belt) and two
 * hallows slot groups, each bound once to a child object under Img_Mask/Go_EquipSlots. Each open
 * re-initialises every group with its equipment type and this window, then checks the gear groups
 * against the team level. Subscriptions push each item-manager slot's equip value into the group
 * at the same index and close all button lists when the current hero changes. Closing shuts the
 * related equipment sub-windows, and after close every group is uninitialised.
 */
using static HeroModule;
using UniRx;
using UnityEngine;
using Debugger = UnityEngine.Debug;
using Object = System.Object;

public class HeroEquipWin : UIBaseWindow
{
    /// <summary>
    /// Static, so other code can reach the window's transform; it is reassigned on every open in
    /// OnPreOpen.
    /// </summary>
    public static Transform Transform;

    public static HeroEquip CurEquip = null;
    /// <summary>
    /// 武器 衣甲 战靴 腰带
    /// </summary>
    private EquipSelectGroup[] Equip = new EquipSelectGroup[4];

    /// <summary>
    /// 圣器
    /// </summary>
    private HallowsSelectGroup[] HallowsEquip = new HallowsSelectGroup[2];


    private BoHero __Hero;

    /// <summary>
    /// Points at the same child as Equip[0] (Go_EquipSlot_1), so toggling it shows or hides the
    /// weapon slot.
    /// </summary>
    private GameObject TopEquipSlot;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        // The groups must exist before InitComponent below binds each one to its child object.
        for (int i = 0; i < Equip.Length; i++)
        {
            Equip[i] = new EquipSelectGroup();
        }
        for (int i = 0; i < HallowsEquip.Length; i++)
        {
            HallowsEquip[i] = new HallowsSelectGroup();
        }
        TopEquipSlot = UGUITool.GetChildControl<Transform>(gameObject, "Img_Mask/Go_EquipSlots/Go_EquipSlot_1").gameObject;
        Equip[0].InitComponent(UGUITool.GetChildControl<Transform>(gameObject, "Img_Mask/Go_EquipSlots/Go_EquipSlot_1").gameObject);
        Equip[1].InitComponent(UGUITool.GetChildControl<Transform>(gameObject, "Img_Mask/Go_EquipSlots/Go_EquipSlot_2").gameObject);
        Equip[2].InitComponent(UGUITool.GetChildControl<Transform>(gameObject, "Img_Mask/Go_EquipSlots/Go_EquipSlot_3").gameObject);
        Equip[3].InitComponent(UGUITool.GetChildControl<Transform>(gameObject, "Img_Mask/Go_EquipSlots/Go_EquipSlot_4").gameObject);
        HallowsEquip[0].InitComponent(UGUITool.GetChildControl<Transform>(gameObject, "Img_Mask/Go_EquipSlots/Go_HallowsSlot_1").gameObject);
        HallowsEquip[1].InitComponent(UGUITool.GetChildControl<Transform>(gameObject, "Img_Mask/Go_EquipSlots/Go_HallowsSlot_2").gameObject);
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        // Array index fixes the slot mapping: 0 weapon, 1 armor, 2 leg, 3 belt, and 0/1 for the
        // two hallows slots; AddSubscribe relies on the same order.
        Equip[0].Init(EquipmentType.Weapon, this);
        Equip[1].Init(EquipmentType.Armor, this);
        Equip[2].Init(EquipmentType.Leg, this);
        Equip[3].Init(EquipmentType.Belt, this);

        HallowsEquip[0].Init(EquipmentType.Pyx01, this);
        HallowsEquip[1].Init(EquipmentType.Pyx02, this);
        Transform = this.gameObject.transform;
        // Only the four gear groups get the team-level unlock check; hallows groups are not passed
        // the level.
        for (var i = 0; i < Equip.Length; i++)
	    {
	        Equip[i].IsCanUnLock(Singleton<CharacterMgr>.Instance.TeamLevel.Value);
	    }
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // Entries go into subscribe, the base window's collection, and are expected to be disposed
        // by the base class.
        subscribe.Add(BizHero.SubscribeCurrentHeroId(OnCurrentHeroChange));
        subscribe.Add(Singleton<ItemManager>.Instance.WeaponSlot.Equip.Subscribe(Equip[0].SetGroupValue));
        subscribe.Add(Singleton<ItemManager>.Instance.ArmorSlot.Equip.Subscribe(Equip[1].SetGroupValue));
        subscribe.Add(Singleton<ItemManager>.Instance.LegSlot.Equip.Subscribe(Equip[2].SetGroupValue));
        subscribe.Add(Singleton<ItemManager>.Instance.BeltSlot.Equip.Subscribe(Equip[3].SetGroupValue));

        subscribe.Add(Singleton<ItemManager>.Instance.Pyx01Slot.Equip.Subscribe(HallowsEquip[0].SetGroupValue));
        subscribe.Add(Singleton<ItemManager>.Instance.Pyx02Slot.Equip.Subscribe(HallowsEquip[1].SetGroupValue));
    }
    protected override void OnPreClose()
    {
        base.OnPreClose();
        // Closed before the window shuts so no equipment sub-window stays open without its parent.
        Singleton<UIWindowController>.Instance.CloseWindow("HeroEquipToolTipWin", true);
        Singleton<UIWindowController>.Instance.CloseWindow("EquipStrengthenWin", true);
        Singleton<UIWindowController>.Instance.CloseWindow("EquipUpgradeWin", true);
        Singleton<UIWindowController>.Instance.CloseWindow("EquipRefineWin", true);
        Singleton<UIWindowController>.Instance.CloseWindow("SoulCraftStrengthWin", true);
        Singleton<UIWindowController>.Instance.CloseWindow("EquipGlyphsWin", true);
        Singleton<UIWindowController>.Instance.CloseWindow("SoulCraftBreakWin", true);
    }
    protected override void OnAfterClose()
    {
        base.OnAfterClose();
        // Runs after close, pairing with the Init calls made on each open.
        for (int i = 0; i < Equip.Length; i++ )
        {
            Equip[i].UnInit();
        }
        for (int i = 0; i < HallowsEquip.Length; i++)
        {
            HallowsEquip[i].UnInit();
        }
    }

    private void OnCurrentHeroChange(int _heroId)
    {

        // The hero id is not read; any hero change simply collapses every group's button list.
        for (int i = 0; i < Equip.Length; i++)
        {
            Equip[i].SetButtonList(false);
        }
        for (int i = 0; i < HallowsEquip.Length; i++)
        {
            HallowsEquip[i].SetButtonList(false);
        }
    }
    /// <summary>
    /// Public so callers can collapse every open button list at once, the same loops as a hero
    /// change.
    /// </summary>
    public void HideAllButtonList()
    {
        for (int i = 0; i < Equip.Length; i++)
        {
            Equip[i].SetButtonList(false);
        }
        for (int i = 0; i < HallowsEquip.Length; i++)
        {
            HallowsEquip[i].SetButtonList(false);
        }
    }

    public void SetTopEquipSlotActive(bool _value)
    {
        TopEquipSlot.SetActive(_value);
    }
}
