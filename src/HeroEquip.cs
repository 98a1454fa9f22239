/*
 * Holds one equipment instance as a single-item stack. Its state covers the wearer, the star,
 * enhancement, refine and pyx values as reactive properties, inlaid gems, glyph slots and random
 * refine attributes. The constructor builds the glyph slot lists from GeneralDefine sizes, spreads
 * incoming glyph info over them and totals gem ranks. The Check and Get methods compare this state
 * with team level, function-open rows, stock from ItemManager and CurrencyMgr, and reference
 * tables. They report whether an enhance, refine, pyx upgrade, star-up, glyph unlock or pyx break
 * is currently possible, without changing anything.
 */
using System;
using System.Collections.Generic;
using ProtobufMsg;
using UniRx;
using UnityEngine;
using NetClient;


/// <summary>
/// One glyph slot: which glyph item sits in it, its level and whether it is unlocked. It starts
/// empty and locked.
/// </summary>
public class EquipSlotGlyphs
{
    public int SlotItemID;
    public bool IsUnlock;
    public int SlotID;
    public int Level;

    public EquipSlotGlyphs(int _id)
    {
        this.SlotItemID = 0;
        this.IsUnlock = false;
        this.SlotID = _id;
        this.Level = 0;
    }

}

public class HeroEquip : ItemStack
{
    public int InstanceId;
    public RefEquip refEquipData;
    public int ActorID;

    public ReactiveProperty<int> StarLv;
    public ReactiveProperty<int> StarPhase;
    public List<int> InlayGemList;
    public ReactiveProperty<int> EnchantLvl;
    public bool IsEquiped;
    public int EquipOldLvl;
    /// <summary>
    /// Number of glyph info entries that matched a regular slot with the unlock flag set at
    /// construction; a duplicate entry for the same slot counts again.
    /// </summary>
    public int UnlockSlotLevel;
    /// <summary>
    /// Sum of RefGem Rank over the inlaid gem IDs; for example, gems of rank 2 and 3 give 5.
    /// </summary>
    public int GemTotalLevel;


    public ReactiveProperty<int> RefineLv;//洗炼等级
    public ReactiveProperty<int> RefineExp;//洗炼经验

    public List<EquipSlotGlyphs> EquipGlyphs;
    public List<EquipSlotGlyphs> EquipGlyphsTemp;


    /// <summary>
    /// Set from the glyph info entry whose slot is 200.
    /// </summary>
    public ReactiveProperty<int> GlyphsRandom;

    public ReactiveProperty<int> PyxExp;
    public ReactiveProperty<int> PyxBreakLv;

    //洗练属性
    public List<EquipRandAttr> equipRandAttrList;

    /// <summary>
    /// 内部数据缓存
    /// </summary>
    /// <param name="_actorId">英雄ID</param>
    /// <param name="_equip">装备模型</param>
    /// <param name="_starLv">星级等级</param>
    /// <param name="_enchantLvl">强化等级</param>
    public HeroEquip(int _instanceID, Item _equip, int _actorId, int _star_phase, int _starLv, int _enchantLvl, int _refinelv, int _refineExp, int _pyxExp, int _pyxBreakLv, List<int> _gemList = null, bool _isEquiped = false, List<GlyphsInfo> _EquipGlyphs = null, List<EquipRandAttr> _EquipRandArrt = null)
        : base(1, _equip)
    {
        InstanceId = _instanceID;

        // When the item has no reference data, the constructor stops here, leaving refEquipData,
        // the reactive properties and the lists null.
        if (this.Item.UniformRefdata == null)
            return;

        this.refEquipData = RefEquip.GetRefData(this.Item.UniformRefdata.ItemID);

        this.ActorID = _actorId;

        this.StarLv = new ReactiveProperty<int>();
        this.StarLv.Value = _starLv;

        this.StarPhase = new ReactiveProperty<int>();
        this.StarPhase.Value = _star_phase;

        this.EnchantLvl = new ReactiveProperty<int>();
        this.EnchantLvl.Value = _enchantLvl;
        this.InlayGemList = _gemList;
        this.IsEquiped = _isEquiped;


        this.RefineLv = new ReactiveProperty<int>();
        this.RefineExp = new ReactiveProperty<int>();
        this.RefineLv.Value = _refinelv;
        this.RefineExp.Value = _refineExp;

        this.EquipGlyphs = new List<EquipSlotGlyphs>();
        this.GlyphsRandom = new ReactiveProperty<int>();

        this.EquipGlyphsTemp = new List<EquipSlotGlyphs>();

        int i;
        EquipSlotGlyphs _tmpEquipSlotGlyphs;

        // Regular glyph slots get IDs 1 to GlyphyMaxCount.
        for (i = 0; i < Singleton<GeneralDefine>.Instance.GlyphyMaxCount; i++)
        {
            _tmpEquipSlotGlyphs = new EquipSlotGlyphs(i + 1);
            this.EquipGlyphs.Add(_tmpEquipSlotGlyphs);
        }


        // Temporary slots get IDs from 100 up to GlyTempMaxCount - 1, so GlyTempMaxCount is an
        // upper ID bound rather than a count; for example, 105 gives slots 100 to 104.
        for (i = 100; i < Singleton<GeneralDefine>.Instance.GlyTempMaxCount; i++)
        {
            EquipSlotGlyphs _tmpEquipSlotGlyph = new EquipSlotGlyphs(i);
            this.EquipGlyphsTemp.Add(_tmpEquipSlotGlyph);
        }

        if (_EquipGlyphs != null)
        {
            for (i = 0; i < _EquipGlyphs.Count; i++)
            {
                // Slot 200 carries the random glyph value. Slots of 100 and above set only the
                // item of the matching temporary slot. Every slot other than 200 is also matched
                // against regular slot IDs, and a match copies level, item and unlock state.
                if (_EquipGlyphs[i]._slot == 200)
                    this.GlyphsRandom.Value = _EquipGlyphs[i]._glyphs_id;
                else
                {
                    if (_EquipGlyphs[i]._slot >= 100)
                    {
                        for (int j = 0; j < this.EquipGlyphsTemp.Count; j++)
                        {
                            if (_EquipGlyphs[i]._slot == this.EquipGlyphsTemp[j].SlotID)
                            {
                                this.EquipGlyphsTemp[j].SlotItemID = _EquipGlyphs[i]._glyphs_id;
                            }
                        }
                    }

                    for (int j = 0; j < this.EquipGlyphs.Count; j++)
                    {
                        if (this.EquipGlyphs[j].SlotID == _EquipGlyphs[i]._slot)
                        {
                            this.EquipGlyphs[j].Level = _EquipGlyphs[i]._glyphs_level;
                            this.EquipGlyphs[j].SlotID = _EquipGlyphs[i]._slot;
                            this.EquipGlyphs[j].SlotItemID = _EquipGlyphs[i]._glyphs_id;
                            this.EquipGlyphs[j].IsUnlock = _EquipGlyphs[i]._unlock;

                            if (this.EquipGlyphs[j].IsUnlock == true)
                                this.UnlockSlotLevel += 1;
                        }
                    }
                }
            }
        }

        this.GemTotalLevel = 0;

        if (_gemList != null)
        {
            for (i = 0; i < _gemList.Count; i++)
            {
                RefGem _gemData = RefGem.GetRefData(_gemList[i]);
                this.GemTotalLevel += _gemData.Rank;
            }
        }


        this.PyxExp = new ReactiveProperty<int>();
        this.PyxBreakLv = new ReactiveProperty<int>();
        this.PyxExp.Value = _pyxExp;
        this.PyxBreakLv.Value = _pyxBreakLv;

        this.equipRandAttrList = new List<EquipRandAttr>();

        // Entries are added one by one into a list owned by this equip, so later adds or removes
        // on the caller's list do not affect it.
        if (_EquipRandArrt != null)
        {
            foreach (var attr in _EquipRandArrt)
            {
                this.equipRandAttrList.Add(attr);
            }
        }
    }

    /// <summary>
    /// refEquipData is looked up only if the base constructor left an Item set.
    /// </summary>
    public HeroEquip()
    {
        if (this.Item != null)
            this.refEquipData = RefEquip.GetRefData(this.Item.UniformRefdata.ItemID);
    }

    /// <summary>
    /// The enhancement cap is the smaller of the team level's equipMax and the highest level in
    /// RefEquUp; this returns true while EnchantLvl is below it.
    /// </summary>
    public bool CheckUpgradeLevelLimit()
    {
        RefPlayerExp _data = RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value);
        int _currentMaxLevel = Mathf.Min(_data.equipMax, RefEquUp.GetMaxUpLevel());

        return _currentMaxLevel > this.EnchantLvl.Value;
    }

    public bool CheckUpgradeCost()
    {
        return Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Gold) >= GetUpgradeNextLevelCost();
    }

    /// <summary>
    /// Levels left up to that cap, never negative; for example, equipMax 40, table max 60 and
    /// EnchantLvl 35 give 5.
    /// </summary>
    public int GetUpgardeNum()
    {
        RefPlayerExp _data = RefPlayerExp.GetRefdata(Singleton<CharacterMgr>.Instance.TeamLevel.Value);
        int _currentMaxLevel = Mathf.Min(_data.equipMax, RefEquUp.GetMaxUpLevel());
        return Mathf.Max(_currentMaxLevel - this.EnchantLvl.Value, 0);
    }

    /// <summary>
    /// Gold for one step only, from EnchantLvl to EnchantLvl + 1.
    /// </summary>
    public int GetUpgradeNextLevelCost()
    {
        int _cost = 0;

        _cost += RefEquUp.GetEquUpInfo(EnchantLvl.Value + 1, true).UpgradeCostGold;

        return _cost;
    }

    public bool CheckCanUpgrade()
    {
        return CheckUpgradeLevelLimit() && CheckUpgradeCost();
    }

    public bool CheckCanRefine()
    {
        //洗练功能开启判断
        if (Singleton<CharacterMgr>.Instance.TeamLevel.Value < RefFunctionOpen.GetRefData(25).TeamLevelNeed)
            return false;

        //如果象饰品没有洗练功能
        if (refEquipData.Slot == 4 || refEquipData.Slot == 5)
        {
            return false;
        }
        else
        {
            // Row for the current quality, slot and refine level; only its first cost item is
            // checked below.
            RefEqurefine _data = RefEqurefine.GetRefData(this.Item.UniformRefdata.Quality, refEquipData.Slot, RefineLv.Value);

            // The refine level is capped at half the team level, rounded down. For example, team
            // level 31 allows up to 15, so RefineLv 15 fails because the next level would be 16.
            if (Mathf.FloorToInt(Singleton<CharacterMgr>.Instance.TeamLevel.Value / 2.0f) < (RefineLv.Value + 1))
                return false;

            else
            {
                //判断材料
                if (Singleton<ItemManager>.Instance.GetItemNum(_data.costId[0]) < _data.costNum[0])
                    return false;

                else
                    return true;
            }
        }
    }

    public bool CheckPyxCanUpgrade()
    {
        // Half the team level, rounded down, must exceed EnchantLvl; for example, team level 20
        // with EnchantLvl 10 fails.
        if (Mathf.FloorToInt(Singleton<CharacterMgr>.Instance.TeamLevel.Value / 2.0f) <= EnchantLvl.Value)
            return false;

        int[] _turnValArr = new int[] { 36, 37, 38, 39 };

        bool _canUpgrade = false;
        // Having any of these item IDs in stock is enough. Otherwise, a backpack pyx of the same
        // quality from GetPyx1AndPyx2ListFromBackpack is needed.
        for (int i = _turnValArr.Length - 1; i >= 0; i--)
        {
            if (Singleton<ItemManager>.Instance.GetItemNum(_turnValArr[i]) > 0)
            {
                _canUpgrade = true;
                return _canUpgrade;
            }
        }

        List<HeroEquip> _heroEquipList = Singleton<ItemManager>.Instance.GetPyx1AndPyx2ListFromBackpack(this.Item.UniformRefdata.Quality);

        if (_heroEquipList.Count > 0)
        {
            _canUpgrade = true;
            return _canUpgrade;
        }
        return _canUpgrade;
    }

    public bool CheckequipUpStar()
    {
        //开启星级功能
        if (Singleton<CharacterMgr>.Instance.TeamLevel.Value < RefFunctionOpen.GetRefData(46).TeamLevelNeed)
            return false;

        //当前装备等级已满，无法进阶
        if (this.StarLv.Value == Singleton<GeneralDefine>.Instance.MaxEquStar)
        {
            return false;
        }

        //检测是否拥有月神之泪
        if (!Singleton<ItemManager>.Instance.IsHaveGen())
        {
            return false;
        }

        return true;
    }

    public bool CheckequipGly()
    {
        //开启符印功能
        if (Singleton<CharacterMgr>.Instance.TeamLevel.Value < RefFunctionOpen.GetRefData(51).TeamLevelNeed)
            return false;

        //当前装备品质满足开启符印的基本要求（紫色）
        if (this.Item.UniformRefdata.Quality < 4)
        {
            return false;
        }

        // Walks the slots in order and lets the first locked one decide: the result is true only
        // if team level and every unlock cost for that slot are met. If all GlySlotMax slots are
        // unlocked, it returns false. EquipGlyphs must hold at least GlySlotMax entries.
        for (int i = 0; i < RefGeneral.GetIntValue("GlySlotMax", 0); i++)
        {
            if (this.EquipGlyphs[i].IsUnlock == false)
            {
                RefGlyphsUnlock _tmpData = RefGlyphsUnlock.GetRefData(this.Item.UniformRefdata.Quality, i + 1);

                if (Singleton<CharacterMgr>.Instance.TeamLevel.Value < _tmpData.teamLv)
                    return false;
                else
                {
                    for (int j = 0; j < _tmpData.costid.Count; j++)
                    {
                        RefUniformItem _data = RefUniformItem.GetRefdata(_tmpData.costid[j]);
                        if (Singleton<ItemManager>.Instance.GetItemNum(_data.ItemID) < _tmpData.costNum[j])
                        {
                            return false;
                        }
                    }

                    return true;
                }
            }
        }
        return false;
    }

    public bool CheckPyxCanBreak()
    {
        // Quality must be above 3 and PyxBreakLv below 7; the break row is keyed by quality and
        // the current break level.
        if (this.Item.UniformRefdata.Quality <= 3)
        {
            return false;
        }

        if (this.PyxBreakLv.Value >= 7)
        {
            return false;
        }
        RefPyxBreak _refPyxBreakData = RefPyxBreak.GetRefData(this.Item.UniformRefdata.Quality, this.PyxBreakLv.Value);

        if (_refPyxBreakData.teamLvNeed > Singleton<CharacterMgr>.Instance.TeamLevel.Value)
        {
            return false;
        }

        List<uint> _uints = new List<uint>();

        // Collects up to samePyxCost backpack equips that have the same item ID and PyxBreakLv 0;
        // the scan stops once enough are found.
        if (_refPyxBreakData.samePyxCost > 0)
        {
            foreach (var pair in Singleton<ItemManager>.Instance.EquipBackpackDict)
            {
                if (pair.Value.Item.UniformRefdata.ItemID == this.Item.UniformRefdata.ItemID)
                {
                    if (pair.Value.PyxBreakLv.Value == 0)
                    {
                        _uints.Add((uint)pair.Value.InstanceId);
                    }
                    if (_uints.Count >= _refPyxBreakData.samePyxCost)
                    {
                        break;
                    }
                }
            }
        }

        if (_refPyxBreakData.costNum > Singleton<ItemManager>.Instance.GetItemNum(_refPyxBreakData.costId))
        {
            return false;
        }

        // Fails when fewer unbroken duplicates were found than the row requires.
        if (_refPyxBreakData.samePyxCost > _uints.Count)
        {
            return false;
        }

        return true;
    }
}
