/*
 * Keeps red-dot notification flags for each activated hero and rolls them into one hero-list flag.
 * HeroRedPointBiz creates a HeroRedPoint per activated hero, stores it in a static dictionary
 * keyed by hero id, and subscribes to each point's overall flag. A true value lights the list
 * flag, and a false one rescans every point. Each HeroRedPoint owns seven category flags,
 * recomputes them through its Check methods when hero stats, currencies, team level, backpack
 * items, equipment events or messages change, and ORs them into its overall flag. Destroy on both
 * classes must be called to remove event handlers and MsgSender registrations.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;


using static HeroModule;


public class HeroRedPointBiz
{
    public ReactiveProperty<bool> HeroListRedPointState { get; private set; } 
    /// <summary>
    /// Static, so every HeroRedPointBiz instance and the static CheckRedPoint share one map. The
    /// constructor replaces entries only for heroes it finds activated.
    /// </summary>
    private static Dictionary<int, HeroRedPoint> HeroRedPointDict = new Dictionary<int, HeroRedPoint>();
    /// <summary>
    /// Subscriptions to each point's overall flag, disposed in Destroy.
    /// </summary>
    private System.Collections.Generic.List<IDisposable> subscribe = new System.Collections.Generic.List<IDisposable>();

    public HeroRedPointBiz()
    {
        HeroListRedPointState = new ReactiveProperty<bool>(false);
        List<BoHeroInList> allHeros = HeroModule.BizHero.GetHerosForList();
        for (int i = 0; i < allHeros.Count; i++)
        {
            // Heroes not yet activated get no point. NewHeroActive adds them later.
            if (!allHeros[i].actived.Value)continue;
            HeroRedPoint oldPoint;
            if (HeroRedPointDict.TryGetValue(allHeros[i].id, out oldPoint))
            {
                // An existing point for the same id is destroyed before replacement, so its event
                // handlers and message registrations are removed.
                oldPoint.Destroy();
            }
            HeroRedPoint heroPoint = new HeroRedPoint(allHeros[i].id);
            HeroRedPointDict[allHeros[i].id] = heroPoint;
            // UniRx ReactiveProperty emits its current value on Subscribe, so the list flag
            // reflects each point as soon as it is added.
            subscribe.Add(heroPoint.HeroRedPointState.Subscribe(x => OnAnyHeroRedPointStateChanged(x)));
        }
    }

    public static void CheckRedPoint(int _heroId, HeroRedPointType _type)
    {
        // Silently does nothing for ids with no point, such as heroes not activated.
        if (HeroRedPointDict != null && HeroRedPointDict.ContainsKey(_heroId))
        {
            switch (_type)
            {
                case HeroRedPointType.HeroEquip:
                    HeroRedPointDict[_heroId].CheckHeroEquipRedPoint();
                    break;
                case HeroRedPointType.HeroRune:
                    HeroRedPointDict[_heroId].CheckHeroRuneRedPoint();
                    break;
                case HeroRedPointType.HeroUniqueWeapons:
                    HeroRedPointDict[_heroId].CheckUniqueWeaponsRedPoint();
                    break;
                case HeroRedPointType.HeroSkill:
                    HeroRedPointDict[_heroId].CheckHeroSkillRedPoint();
                    break;
                case HeroRedPointType.HeroInfo:
                    HeroRedPointDict[_heroId].CheckHeroInfoRedPoint();
                    break;
                case HeroRedPointType.HeroTrain:
                    HeroRedPointDict[_heroId].CheckHeroTrainRedPoint();
                    break;
                case HeroRedPointType.HeroBreak:
                    HeroRedPointDict[_heroId].CheckHeroBreakRedPoint();
                    break;
            }
        }
    }



    private bool AsyncCheckAllHeroRedPoint()
    {
        // Iterates over a copy of the keys and asks each point to recheck. Always returns true.
        List<int> keys = new List<int>(HeroRedPointDict.Keys);
        for (int i = 0; i < keys.Count; i++)
        {
            HeroRedPointDict[keys[i]].AsyncCheckAllRedPoint();
        }
        return true;
    }


    public void Destroy()
    {
        // Destroys every point and empties the shared static map, so CheckRedPoint and
        // GetHeroRedPoint find nothing afterwards.
        List<int> keys = new List<int>(HeroRedPointDict.Keys);
        for (int i = keys.Count-1; i >= 0; i--)
        {
            HeroRedPointDict[keys[i]].Destroy();
        }
        HeroRedPointDict.Clear();
        UGUITool.DisposeSubscribeList(subscribe);
    }


    /// <summary>
    /// A true value lights the list at once. A false value must scan all points, because other
    /// heroes may still be lit. For example, if A and B are lit and B goes false, the scan finds A
    /// and the list stays true.
    /// </summary>
    private void OnAnyHeroRedPointStateChanged(bool x)
    {
        if (x)
        {
            HeroListRedPointState.Value = true;
        }
        else
        {
            List<int> keys = new List<int>(HeroRedPointDict.Keys);
            for (int i = 0; i < keys.Count; i++)
            {
                if (HeroRedPointDict[keys[i]].HeroRedPointState.Value)
                {
                    HeroListRedPointState.Value = true;
                    return;
                }
            }
            HeroListRedPointState.Value = false;
        }
    }

    public void NewHeroActive(int _heroId)
    {
        // Repeated calls for the same id are no-ops, so a hero gets only one point and one
        // subscription.
        if (!HeroRedPointDict.ContainsKey(_heroId))
        {
            HeroRedPoint heroPoint = new HeroRedPoint(_heroId);
            HeroRedPointDict[_heroId] = heroPoint;
            subscribe.Add(heroPoint.HeroRedPointState.Subscribe(x => OnAnyHeroRedPointStateChanged(x)));
        }
    }

    public HeroRedPoint GetHeroRedPoint(int _heroId)
    {
        if (HeroRedPointDict.ContainsKey(_heroId))
        {
            return HeroRedPointDict[_heroId];
        }
        // Returns null for ids that have no point.
        return null;
    }
}

/// <summary>
/// Red-dot state for one hero, split into seven categories plus their OR in HeroRedPointState.
/// </summary>
public class HeroRedPoint
{
    /// <summary>
    /// Fetched once in the constructor. Every check reads the id, level, rank and shards from it.
    /// </summary>
    private BoHeroInList Hero;
    public int heroID;

    //小红点状态
    public ReactiveProperty<bool> HeroRedPointState { get; private set; }
    public ReactiveProperty<bool> RuneRedPointState { get; private set; }
    public ReactiveProperty<bool> EquipRedPointState { get; private set; }
    public ReactiveProperty<bool> InfoRedPointState { get; private set; }
    public ReactiveProperty<bool> SkillRedPointState { get; private set; }
    public ReactiveProperty<bool> UniqueWeaponsRedPointState { get; private set; }
    public ReactiveProperty<bool> HeroTrainRedPointState { get; private set; } 
    public ReactiveProperty<bool> HeroBreakRedPointState { get; private set; } 

    /// <summary>
    /// Scratch slots, one per equipment type, refilled by CheckHeroEquipRedPoint on every call.
    /// </summary>
    private HeroEquipSlot WeaponSlot = new HeroEquipSlot(EquipmentType.Weapon, null, HeroEquipSlot.SlotState.None);
    private HeroEquipSlot ArmorSlot = new HeroEquipSlot(EquipmentType.Armor, null, HeroEquipSlot.SlotState.None);
    private HeroEquipSlot LegSlot = new HeroEquipSlot(EquipmentType.Leg, null, HeroEquipSlot.SlotState.None);
    private HeroEquipSlot BeltSlot = new HeroEquipSlot(EquipmentType.Belt, null, HeroEquipSlot.SlotState.None);
    private HeroEquipSlot Pyx01Slot = new HeroEquipSlot(EquipmentType.Pyx01, null, HeroEquipSlot.SlotState.None);
    private HeroEquipSlot Pyx02Slot = new HeroEquipSlot(EquipmentType.Pyx02, null, HeroEquipSlot.SlotState.None);

    private List<IDisposable> subscribe = new List<IDisposable>();
    /// <summary>
    /// Stays false until the constructor finishes. Subscribing fires each handler at once with the
    /// current value, and the guard makes those calls return before the redundant rechecks.
    /// </summary>
    private bool isStructured;

    public HeroRedPoint(int _heroID)
    {
        this.heroID = _heroID;
        this.HeroRedPointState = new ReactiveProperty<bool>(false);
        this.RuneRedPointState = new ReactiveProperty<bool>(false);
        this.EquipRedPointState = new ReactiveProperty<bool>(false);
        this.InfoRedPointState = new ReactiveProperty<bool>(false);
        this.SkillRedPointState = new ReactiveProperty<bool>(false);
        this.UniqueWeaponsRedPointState = new ReactiveProperty<bool>(false);
        this.HeroTrainRedPointState = new ReactiveProperty<bool>(false);
        this.HeroBreakRedPointState = new ReactiveProperty<bool>(false);

        Hero = HeroModule.BizHero.GetBoHeroInList(_heroID);

        // All seven categories are computed before any subscription exists. When the category
        // subscriptions below attach, their immediate emissions compute HeroRedPointState from
        // these values.
        this.CheckHeroInfoRedPoint();
        this.CheckHeroEquipRedPoint();
        this.CheckHeroRuneRedPoint();
        this.CheckHeroSkillRedPoint();
        this.CheckUniqueWeaponsRedPoint();
        this.CheckHeroTrainRedPoint();
        this.CheckHeroBreakRedPoint();

        subscribe.Add(Hero.shardCount.Subscribe(x => this.OnHeroShardCountChanged(x)));
        subscribe.Add(Hero.starLevel.Subscribe(x => this.OnHeroStarLevelChanged()));
        subscribe.Add(Hero.phase.Subscribe(x => this.OnHeroPhaseChanged()));
        subscribe.Add(Hero.level.Subscribe(x => this.OnHeroLevelChange(x)));

        subscribe.Add(Singleton<CurrencyMgr>.Instance.GoldCount.Subscribe(x => this.OnGoldCountChanged()));
        subscribe.Add(Singleton<CharacterMgr>.Instance.TeamLevel.Subscribe(x => this.OnTeamLevelChanged()));
        subscribe.Add(Singleton<CurrencyMgr>.Instance.DiamondCount.Subscribe(x => this.OnDiamondCountChange()));

        // Only observed if that item stack exists at construction. If it is null, its count
        // changes never reach this point.
        ItemStack itemStack = Singleton<ItemManager>.Instance.GetItemStack(33);
        if (itemStack != null)
        {
            subscribe.Add(itemStack.Count.Subscribe(x => this.OnTrainStoneChange()));
        }

        // Plain C# events on a singleton, so Destroy must unhook them or the handlers stay
        // registered.
        Singleton<ItemManager>.Instance.ItemStackChangeEvent += this.OnBackPackItemChanged;
        Singleton<ItemManager>.Instance.AddHeroEquipEvent += this.OnEquipEvent;
        Singleton<ItemManager>.Instance.DelHeroEquipEvent += this.OnEquipEvent;

        // Any category change recomputes the overall flag, which HeroRedPointBiz observes.
        subscribe.Add(this.RuneRedPointState.Subscribe(x => {
            this.OnAnyRedPointChanged();
        }));
        subscribe.Add(this.EquipRedPointState.Subscribe(x => {
            this.OnAnyRedPointChanged();
        }));
        subscribe.Add(this.InfoRedPointState.Subscribe(x => {
            this.OnAnyRedPointChanged();
        }));
        subscribe.Add(this.SkillRedPointState.Subscribe(x => {
            this.OnAnyRedPointChanged();
        }));
        subscribe.Add(this.UniqueWeaponsRedPointState.Subscribe(x => {
            this.OnAnyRedPointChanged();
        }));
        subscribe.Add(this.HeroTrainRedPointState.Subscribe(x => {
            this.OnAnyRedPointChanged();
        }));
        subscribe.Add(this.HeroBreakRedPointState.Subscribe(x => {
            this.OnAnyRedPointChanged();
        }));

        // Message handlers skip the isStructured guard and instead filter on the hero id passed as
        // the first argument.
        MsgSender.RegisterMsg(SendType.HeroRankLevelUpSuccess, OnHeroRankLevelUpSuccess);
        MsgSender.RegisterMsg(SendType.HeroTrainSuccess, OnHeroTrainSuccess);
        MsgSender.RegisterMsg(SendType.HeroTrainSaveSuccess, OnHeroTrainSuccess);
        this.isStructured = true;
    }
    
    public void Destroy()
    {
        Singleton<ItemManager>.Instance.ItemStackChangeEvent -= this.OnBackPackItemChanged;
        Singleton<ItemManager>.Instance.AddHeroEquipEvent -= this.OnEquipEvent;
        Singleton<ItemManager>.Instance.DelHeroEquipEvent -= this.OnEquipEvent;

        MsgSender.UnregisterMsg(SendType.HeroRankLevelUpSuccess, OnHeroRankLevelUpSuccess);
        MsgSender.UnregisterMsg(SendType.HeroTrainSuccess, OnHeroTrainSuccess);
        MsgSender.UnregisterMsg(SendType.HeroTrainSaveSuccess, OnHeroTrainSuccess);

        UGUITool.DisposeSubscribeList(subscribe);
    }

    /// <summary>
    /// Rechecks only the info, equipment, rune and skill categories. Unique weapons, train and
    /// break are not refreshed here. Always returns true.
    /// </summary>
    public bool AsyncCheckAllRedPoint()
    {
        this.CheckHeroInfoRedPoint();
        this.CheckHeroEquipRedPoint();
        this.CheckHeroRuneRedPoint();
        this.CheckHeroSkillRedPoint();
        return true;
    }

    private void OnAsyncCheckEnd(Unit _unit)
    {
    }


    private void OnAnyRedPointChanged()
    {
        // The overall flag is the OR of all seven category flags.
        if (InfoRedPointState.Value || EquipRedPointState.Value || RuneRedPointState.Value || SkillRedPointState.Value 
                || UniqueWeaponsRedPointState.Value || HeroTrainRedPointState.Value || HeroBreakRedPointState.Value)
        {
            this.HeroRedPointState.Value = true;
        }
        else
        {
            this.HeroRedPointState.Value = false;
        }
    }

    private void OnHeroShardCountChanged(int _count)
    {
        // Each handler rechecks only the categories that the changed value feeds. A shard count
        // change affects break and star-up.
        if (!this.isStructured) return;
        this.CheckHeroBreakRedPoint();
        this.CheckHeroInfoRedPoint();
    }

    private void OnHeroStarLevelChanged()
    {
        if (!this.isStructured) return;
        this.CheckHeroInfoRedPoint();
    }
    private void OnHeroPhaseChanged()
    {
        if (!this.isStructured) return;
        this.CheckHeroInfoRedPoint();
    }
    /// <summary>
    /// A level change rechecks break, rune (NeedLevel), skill and unique weapons.
    /// </summary>
    private void OnHeroLevelChange(int _level)
    {
        if (!this.isStructured) return;
        this.CheckHeroBreakRedPoint();
        this.CheckHeroRuneRedPoint();
        this.CheckHeroSkillRedPoint();
        this.CheckUniqueWeaponsRedPoint();
    }

    private void OnGoldCountChanged()
    {
        if (!this.isStructured) return;
        this.CheckHeroBreakRedPoint();
        this.CheckHeroInfoRedPoint();
        this.CheckHeroEquipRedPoint();
        this.CheckHeroSkillRedPoint();
        this.CheckUniqueWeaponsRedPoint();
    }
    private void OnTeamLevelChanged()
    {
        if (!this.isStructured) return;
        this.CheckHeroInfoRedPoint();
        this.CheckHeroEquipRedPoint();
    }
    private void OnTrainStoneChange() {
        if (!this.isStructured) return;
        CheckHeroTrainRedPoint();
    }
    private void OnDiamondCountChange() {
        if (!this.isStructured) return;
        this.CheckHeroInfoRedPoint();
        this.CheckHeroTrainRedPoint();
    }

    private void OnEquipEvent()
    {
        if (!this.isStructured) return;
        this.CheckHeroEquipRedPoint();
    }
    private void OnHeroTrainSuccess(params object[] _objs) {
        // Both train success and train save success land here. Messages for other heroes, or with
        // no arguments, are ignored.
        if (_objs != null && _objs.Length > 0 && (int)_objs[0] == this.heroID) {
            this.CheckHeroTrainRedPoint();
        }
    }
    private void OnHeroRankLevelUpSuccess(params object[] _objs) {
        if (_objs != null && _objs.Length > 0 && (int)_objs[0] == this.heroID)
        {
            this.CheckHeroRuneRedPoint();
        }
    }
    private void OnBackPackItemChanged(ItemStack _itemStack)
    {
        if (!this.isStructured) return;
        // The changed item's type selects the single category to recheck. Types not listed trigger
        // nothing.
        switch (_itemStack.Item.UniformRefdata.ItemType)
        {
            case ItemType.RefinedStone:
            case ItemType.GlyphsStone:
            case ItemType.StarStone:
            case ItemType.PyxExp:
            case ItemType.PyxBreakStone:
                this.CheckHeroEquipRedPoint();
                break;
            case ItemType.RuneShard:
            case ItemType.Rune:
                this.CheckHeroRuneRedPoint();
                break;
            case ItemType.ExpBook:
                this.CheckHeroInfoRedPoint();
                break;
            case ItemType.SkillBook:
            case ItemType.SkillBead:
            case ItemType.SkillElite:
                this.CheckHeroSkillRedPoint();
                break;
            case ItemType.BreakStone:
                this.CheckHeroBreakRedPoint();
                break;
            case ItemType.CardShard:
                this.CheckHeroBreakRedPoint();
                break;
            case ItemType.PhysicStone:
            case ItemType.MagicStone:
            case ItemType.TankStone:
            case ItemType.AssistStone:
            case ItemType.CurseStone:
            case ItemType.OnlyScroll:
            case ItemType.WeaponMaterial:
                this.CheckUniqueWeaponsRedPoint();
                break;
        }
    }

    #region CheckRedPoint

    public void CheckHeroRuneRedPoint()
    {
        // Gate on team level: below the requirement of function-open entry 3, the rune flag is
        // forced false.
        if (Singleton<CharacterMgr>.Instance.TeamLevel.Value < RefFunctionOpen.GetRefData(3).TeamLevelNeed)
        {
            this.RuneRedPointState.Value = false;
            return;
        }
        // Rune ids for the hero's current rank are listed by slot index, and a stored slot value
        // of 0 means empty. For example, with RuneID [101,102], slot 1 empty, rune 102 owned,
        // NeedLevel 30 and hero level 35, the flag lights. Failing that, an available rank upgrade
        // lights it.
        RefRankInfo refRankInfo = RefRankInfo.GetRefData(this.Hero.id, this.Hero.rankLevel.Value);
        for (int i = 0; i < refRankInfo.RuneID.Count; i++)
        {
            int runeID = refRankInfo.RuneID[i];
            if (HeroModule.BizHero.GetDataHeroRunsSlotInList(this.Hero.id, i) == 0)
            {
                if (HeroModule.BizRune.HasRune(runeID) || HeroModule.BizRune.IsRuneCanCompose(runeID)) {
                    if (this.IsRuneCanInlay(runeID, this.Hero)) {
                        this.RuneRedPointState.Value = true;
                        return;
                    }
                }
            }
        }
        if (HeroModule.BizHero.IsCanUpgradeRank(this.heroID))
        {
            this.RuneRedPointState.Value = true;
            return;
        }
        this.RuneRedPointState.Value = false;
    }

    /// <summary>
    /// False for a null hero. True when the rune's NeedLevel is at most the hero's level.
    /// </summary>
    private bool IsRuneCanInlay(int _id, BoHeroInList _hero) {
        bool res = false;
        if (_hero == null) {
            return res;
        }
        RefRune runeDef = RefRune.GetRefData(_id);
        if (runeDef.NeedLevel <= _hero.level.Value) {
            res = true;
        }
        return res;
    }

    public void CheckHeroEquipRedPoint()
    {
        // Reset first, so a type absent from the hero's slot list reads as empty rather than
        // keeping the previous call's equipment.
        this.WeaponSlot.Equip.Value = null;
        this.ArmorSlot.Equip.Value = null;
        this.LegSlot.Equip.Value = null;
        this.BeltSlot.Equip.Value = null;
        this.Pyx01Slot.Equip.Value = null;
        this.Pyx02Slot.Equip.Value = null;

        List<HeroEquipSlot> slots = HeroModule.BizHero.GetDataHeroEquipSlotInList(this.Hero.id);
        for (int i = 0; i < slots.Count; i++)
        {
            if (slots[i].type == EquipmentType.Weapon)
                this.WeaponSlot.Equip.Value = slots[i].Equip.Value;
            if (slots[i].type == EquipmentType.Armor)
                this.ArmorSlot.Equip.Value = slots[i].Equip.Value;
            if (slots[i].type == EquipmentType.Leg)
                this.LegSlot.Equip.Value = slots[i].Equip.Value;
            if (slots[i].type == EquipmentType.Belt)
                this.BeltSlot.Equip.Value = slots[i].Equip.Value;
            if (slots[i].type == EquipmentType.Pyx01)
                this.Pyx01Slot.Equip.Value = slots[i].Equip.Value;
            if (slots[i].type == EquipmentType.Pyx02)
                this.Pyx02Slot.Equip.Value = slots[i].Equip.Value;
        }

        // The || short-circuits, so evaluation stops at the first qualifying slot.
        if (this.CheckEquipRedPoint(this.WeaponSlot) ||
            this.CheckEquipRedPoint(this.ArmorSlot) ||
            this.CheckEquipRedPoint(this.LegSlot) ||
            this.CheckEquipRedPoint(this.BeltSlot) ||
            this.CheckEquipRedPoint(this.Pyx01Slot) ||
            this.CheckEquipRedPoint(this.Pyx02Slot))
        {
            this.EquipRedPointState.Value = true;
            return;
        }
        
        this.EquipRedPointState.Value = false;
    }

    /// <summary>
    /// Lights the slot in three cases: it is empty and the backpack holds that equipment type, a
    /// recommended equip exists for it, or the equipped item can improve. Pyx handling is chosen by
    /// the equipped item's reference Slot, not the slot type.
    /// </summary>
    private bool CheckEquipRedPoint(HeroEquipSlot _slot)
    {
        if (_slot.Equip.Value == null && Singleton<ItemManager>.Instance.BackIsHasThisTypeEquip(_slot.type))
        {
            return true;
        }
       
        HeroEquip recommendEquip = Singleton<ItemManager>.Instance.GetRecommendEquip(_slot.type, _slot.Equip.Value, this.Hero.id);
        if (recommendEquip != null)
        {
            return true;
        }
        if (_slot.Equip.Value != null )
        {
            if (_slot.Equip.Value.refEquipData.Slot == (int)EquipmentType.Pyx01 || _slot.Equip.Value.refEquipData.Slot == (int)EquipmentType.Pyx02)
            {
                if (_slot.Equip.Value.CheckPyxCanUpgrade() || _slot.Equip.Value.CheckPyxCanBreak())
                {
                    return true;
                }
            }
            else if (_slot.Equip.Value.CheckCanUpgrade() ||
            _slot.Equip.Value.CheckCanRefine() ||
            _slot.Equip.Value.CheckequipGly() ||
            _slot.Equip.Value.CheckequipUpStar())
            {
                return true;
            }
        }
        return false;
    }

    public void CheckHeroInfoRedPoint()
    {
        // Star-up needs enough shards and a star below the configured maximum (0 when absent, so
        // never true then). For example, shards 60, cost 50, star 3 and max 5 gives true.
        if (this.Hero.shardCount.Value >= HeroModule.BizHero.GetUpgradeStarCost(this.Hero.id) && 
            this.Hero.starLevel.Value < RefGeneral.GetIntValue("MaxHeroStarLevel", 0))
        {
            this.InfoRedPointState.Value = true;
            return;
        }

        // Otherwise usable exp books alone light the info flag.
        if (HeroModule.BizHero.CheckDataHeroCanUseExpBook(this.Hero.id))
        {
            this.InfoRedPointState.Value = true;
            return;
        }
        this.InfoRedPointState.Value = false;
    }

    public void CheckHeroBreakRedPoint()
    {
        // Break and train flags copy their business-layer answers directly.
        this.HeroBreakRedPointState.Value = HeroBreakBiz.CanHeroBreak(this.Hero.id);
    }

    public void CheckHeroTrainRedPoint() {
        this.HeroTrainRedPointState.Value = HeroTrainBiz.IsHeroTrainable(this.Hero.id);
    }

    public void CheckHeroSkillRedPoint()
    {
        // Lights when any skill of this hero can be upgraded.
        if (HeroSkillTrainBiz.IsHeroHasSomeSkillUpable(this.Hero.id))
        {
            this.SkillRedPointState.Value = true;
        }
        else
        {
            this.SkillRedPointState.Value = false;
        }
    }

    public void CheckUniqueWeaponsRedPoint() {
        // Mirrors CheckUniqueWeapon for this hero.
        if (HeroModule.BizHero.CheckUniqueWeapon(this.Hero.id)) {
            this.UniqueWeaponsRedPointState.Value = true;
        } else {
            this.UniqueWeaponsRedPointState.Value = false;
        }
    }

    #endregion

}
