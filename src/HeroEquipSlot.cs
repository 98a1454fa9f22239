/*
 * UI model of one equipment slot: its equipment type, the equip in it and a hint state, with the
 * equip and state reactive so views can follow changes.
 */
using UniRx;

/// <summary>
/// 界面装备信息结构
/// </summary>
public class HeroEquipSlot
{
    public EquipmentType type;

    public ReactiveProperty<HeroEquip> Equip { get; private set; }

    public ReactiveProperty<SlotState> State { get; private set; }

    public HeroEquipSlot(EquipmentType _type, HeroEquip _equip, SlotState _state = SlotState.None)
    {
        type = _type;
        Equip = new ReactiveProperty<HeroEquip>(_equip);
        State = new ReactiveProperty<SlotState>(_state);
    }

    /// <summary>
    /// Hint for a slot; HeroEquipSlotControl.ShowTips maps each value to at most one marker.
    /// </summary>
    public enum SlotState
    {
        None,//默认状态，没有箭头
        Equipable,//可装备状态
        UpQualityable,//可提升品质状态
        UpStarLvable,//可提升星级状态
        Enchantable,//可强化状态
        UpGemable,        //可以升级宝石
    }
}
