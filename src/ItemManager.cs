/*
 * Keeps the client's copy of the player's equipment, equipment shards, runes and other items, and
 * runs the equipment operations: star-up with gems placed in slots, enchant upgrade, refine, pyx
 * strengthen and break, smelting, wearing and removing gear, and glyph slots. Most operations
 * follow one pattern. A public method saves the context of the request in fields and sends it
 * through ProtoSender with an OnRecv_/OnResp_ callback. On a success code, the callback updates
 * the HeroEquip reactive values or the dictionaries, recalculates hero properties, rechecks red
 * points and notifies the UI through WinMsg or events. CurShowEquip is the shared focus that most
 * operations act on. Initialize must run first because it creates the reactive properties, and
 * UnInit clears the data and unsubscribes.
 */
using UniRx;
using System;
using System.Text;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NetClient;
using LitJson;

/// <summary>
/// Singleton service split into regions: gem star-up, unique weapon, smelting, wearing and
/// upgrading equipment, glyphs, and general item bookkeeping. All of them share the equipment
/// dictionaries and CurShowEquip.
/// </summary>
public class ItemManager : Singleton<ItemManager>
{
    #region equip strength
    /// <summary>
    /// Handler signature whose argument is a gem item id, the same value stored in a star slot.
    /// </summary>
    public delegate void ItemEquipUpgrade(int _vale);
    /// <summary>
    /// Raised by UnloadGen with the id of the removed gem, after StarFate has already been lowered
    /// by that gem's rate.
    /// </summary>
    public event ItemEquipUpgrade ItemUnloadGen;
    /// <summary>
    /// Raised whenever AutoUpgrade or the post-star-up refill puts a gem into a slot. The argument
    /// is the new slot value, i.e. the gem item id.
    /// </summary>
    public event ItemEquipUpgrade ItemAutoGen;
    /// <summary>
    /// Number of consecutive gem item ids, starting at 16, that GetAllGen and IsHaveGen read. With
    /// 4 they cover ids 16 to 19, and a gem's Genlist index is its id minus 16.
    /// </summary>
    public int MAX_Gen = 4;
    public ReactiveProperty<bool> IsLimit = new ReactiveProperty<bool>();
    public int _costGlod;
    /// <summary>
    /// Target star level for the next star-up, computed by GetNextStarorStarPhase. Together with
    /// NextPphase it selects the RefEquipUpgrade row whose SuccessRate entries are used in
    /// UnloadGen, AutoUpgrade and GetGenSuccessratePoor.
    /// </summary>
    public int NextStar;
    public int NextPphase;
    /// <summary>
    /// Number of phases the current star level has, set by GetNextStarorStarPhase. A value of 1
    /// means each step raises the star directly, with no phases.
    /// </summary>
    public float flat = 1f;
    /// <summary>
    /// Set to true only when a star-up reply raised the star and an EqustarSucceed listener was
    /// attached. Nothing in this class resets it.
    /// </summary>
    public bool isEqustarSucceed;
    public delegate void ItemEqustarFinished(HeroEquip _equip);
    public event ItemEqustarFinished FinishedStar;
    public event ItemEqustarFinished FinishedPhase;
    public delegate void ItemEqustarEffect();
    public event ItemEqustarEffect EqustarSucceed;
    public event ItemEqustarEffect EquPhaseSucceed;
    public event ItemEqustarEffect EquSlotStarFaild;
    public event ItemEqustarEffect EquSlotStarSucceed;
    /// <summary>
    /// Gem slots of the star-up panel. SlotItem.Value 0 marks an empty slot, any other value is a
    /// gem item id, and slot order matters because OldSlotList is matched to it index by index.
    /// </summary>
    public List<Go_EquipSlot> EquipStarList = new List<Go_EquipSlot>();
    /// <summary>
    /// Gem entries indexed by gem id minus 16. The star-up refill reads GenNum from them to decide
    /// whether a gem can be put back.
    /// </summary>
    public List<Go_EquipGenItem> EquipGenItem = new List<Go_EquipGenItem>();
    /// <summary>
    /// Summed success chance of the gems in the slots, as a fraction where 1.0 is 100%. This class
    /// lowers it in UnloadGen, zeroes it after every star-up reply, and AutoUpgrade reads it after
    /// each placement to decide when to stop.
    /// </summary>
    public ReactiveProperty<float> StarFate = new ReactiveProperty<float>(0);
    /// <summary>
    /// Cleared after a star-up reply when at least one previously used gem could not be refilled,
    /// which makes the reply show a tip about changed stones.
    /// </summary>
    bool Isrepeat = true;
    /// <summary>
    /// Working budget of owned gems per index (id minus 16), filled by GetAllGen. AutoUpgrade
    /// decrements an entry when it places a gem and increments it when it takes one out, so it is
    /// not live inventory.
    /// </summary>
    List<int> Genlist = new List<int>();
    /// <summary>
    /// Copy of every slot value, empty ones included, taken when EquipAddStar sends its request.
    /// The reply uses it to refill the same slots.
    /// </summary>
    List<int> OldSlotList = new List<int>();

    /// <summary>
    /// Puts the gem into the first empty slot, in list order. If every slot is filled, nothing
    /// changes, so callers that need to know check IsCanSet first.
    /// </summary>
    public void SettingGen(int _vale)
    {
        for (int i = 0; i < EquipStarList.Count; i++)
        {
            if (EquipStarList[i].SlotItem.Value == 0)
            {
                EquipStarList[i].SlotItem.Value = (ushort)_vale;
                break;
            }
        }
    }

    /// <summary>
    /// Counts slots holding exactly this gem id. Passing 0 counts the empty slots instead.
    /// </summary>
    public int SlotHaveNum(int _vale)
    {
        int count = 0;
        for (int i = 0; i < EquipStarList.Count; i++)
        {
            if (EquipStarList[i].SlotItem.Value == _vale)
            {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// True as soon as any slot holds this gem id. An empty list gives false.
    /// </summary>
    public bool IspairGen(int _vale)
    {
        for (int i = 0; i < EquipStarList.Count; i++)
        {
            if (EquipStarList[i].SlotItem.Value == _vale)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Works out the step after the given star and phase. Phases per star are 1 up to star 2, 2 for
    /// stars 3 and 4, 3 for star 5, 4 for stars 6 to 10, and 5 above that. For example, star 3
    /// phase 0 gives star 3 phase 1, and star 3 phase 1 gives star 4 phase 0. Star 2 gives star 3
    /// directly.
    /// </summary>
    public void GetNextStarorStarPhase(int _vale, int _phaseVale)
    {
        if (_vale <= 2)
        {
            flat = 1f;
        }
        else if (_vale == 3 || _vale == 4)
        {
            flat = 2f;
        }
        else if (_vale == 5)
        {
            flat = 3f;
        }
        else if (_vale >= 6 && _vale <= 10)
        {
            flat = 4f;
        }
        else
        {
            flat = 5f;
        }

        // With a single phase the star rises at once. Otherwise the phase rises until it reaches
        // flat - 1, then the star rises and the phase restarts at 0.
        if (flat == 1f)
        {
            _vale++;
        }
        else if (_phaseVale < flat - 1)
        {
            _phaseVale++;
        }
        else
        {
            _vale++;
            _phaseVale = 0;
        }

        // The star is capped at the configured maximum and the phase at 5, so at max star the
        // result stays on the maximum row instead of going past it.
        NextStar = Mathf.Clamp(_vale, 0, Singleton<GeneralDefine>.Instance.MaxEquStar);
        NextPphase = Mathf.Clamp(_phaseVale, 0, 5);
    }

    /// <summary>
    /// Expects CurShowEquip to hold an equipment. Returns false when that equipment is already at
    /// the maximum star, since no further star-up is possible, or when every gem slot is filled.
    /// </summary>
    public bool IsCanSet()
    {
        if (CurShowEquip.Value.StarLv.Value == Singleton<GeneralDefine>.Instance.MaxEquStar)
        {
            return false;
        }

        bool isCanset = false;
        for (int i = 0; i < EquipStarList.Count; i++)
        {
            if (EquipStarList[i].SlotItem.Value == 0)
            {
                isCanset = true;
                break;
            }
        }

        return isCanset;
    }

    /// <summary>
    /// Lowers StarFate by the rate this gem adds at the NextStar/NextPphase row, indexed by id
    /// minus 16; for example gem 17 subtracts SuccessRate[1]. It does not clear the slot, which
    /// callers do themselves, and a value of 0 is ignored.
    /// </summary>
    public void UnloadGen(int _vale)
    {
        if (_vale == 0)
        {
            return;
        }

        RefEquipUpgrade _data = RefEquipUpgrade.GetRefData(NextStar, NextPphase);
        StarFate.Value -= _data.SuccessRate[_vale - 16];
        if (ItemUnloadGen != null)
        {
            ItemUnloadGen(_vale);
        }
    }

    /// <summary>
    /// Sends a star-up request for the shown equipment with the ids of all filled slots. It does
    /// nothing when no equipment is shown or every slot is empty.
    /// </summary>
    public void EquipAddStar()
    {
        if (CurShowEquip.Value == null)
        {
            return;
        }

        List<ushort> _equipStoneType = new List<ushort>();
        OldSlotList.Clear();
        // The snapshot includes empty slots so that OldSlotList[i] still lines up with
        // EquipStarList[i] when OnRecv_EquipAddStar refills slots.
        for (int i = 0; i < EquipStarList.Count; i++)
        {
            OldSlotList.Add(EquipStarList[i].SlotItem.Value);
            if (EquipStarList[i].SlotItem.Value != 0)
            {
                _equipStoneType.Add(EquipStarList[i].SlotItem.Value);
            }
        }

        // OldSlotList has already been rebuilt at this point, so an early return leaves it holding
        // an all-empty snapshot.
        if (_equipStoneType.Count == 0)
        {
            return;
        }

        ProtoSender.Send_EquipAddStar((uint)CurShowEquip.Value.InstanceId, _equipStoneType, OnRecv_EquipAddStar);
    }

    /// <summary>
    /// Fills the star slots automatically in two phases. The first fills empty slots from the
    /// cheapest gems owned. The second makes up to three passes that either take out gems no longer
    /// needed once StarFate is at or above 1, or swap gems for higher ones while it is still below
    /// 1. Genlist is refreshed first and then treated as the stock the method may spend.
    /// </summary>
    public void AutoUpgrade()
    {
        GetAllGen();
        for (int i = 0; i < EquipStarList.Count; i++)
        {
            // Each empty slot gets the gem with the lowest index that still has stock, and the
            // budget drops by one. After that the method moves on to the next slot.
            for (int j = 0; j < Genlist.Count; j++)
            {
                if (EquipStarList[i].SlotItem.Value == 0 && Genlist[j] != 0)
                {
                    EquipStarList[i].SlotItem.Value = (ushort)(j + 16);
                    // _genlist is only another name for Genlist, so the decrement changes the
                    // shared budget.
                    List<int> _genlist = Genlist;
                    _genlist[j] -= 1;
                    if (ItemAutoGen != null)
                    {
                        ItemAutoGen(j + 16);
                    }

                    break;
                }
            }

            // Filling stops once StarFate reaches 1. This relies on ItemAutoGen listeners having
            // raised StarFate for the gem just placed.
            if (StarFate.Value >= 1f)
            {
                break;
            }
        }

        // At most three passes of trimming or upgrading, so the loop ends even when the target can
        // never be reached.
        for (int i = 0; i < 3; i++)
        {
            float fate = StarFate.Value;
            // The chance is rounded to two decimals and turned into a percentage before comparing.
            // A value such as 0.996 then counts as 100, and float error around 1.0 cannot keep the
            // loop busy.
            fate = (float)(Math.Round(fate, 2) * 100);
            if (fate < 100)
            {
                for (int j = 0; j < EquipStarList.Count; j++)
                {
                    // The branch is chosen from StarFate at each slot, not once per pass. An
                    // upgrade on an earlier slot can therefore move later slots into the trimming
                    // branch within the same pass.
                    if (StarFate.Value >= 1f)
                    {
                        float nextFate = StarFate.Value;
                        if (EquipStarList[j].SlotItem.Value != 0)
                        {
                            // Trimming: if removing this slot's gem still leaves at least 100%,
                            // the gem is taken out. For example, StarFate 1.15 with a 0.10 gem
                            // gives 105, so it is unloaded and returned to the budget.
                            RefEquipUpgrade _data = RefEquipUpgrade.GetRefData(NextStar, NextPphase);
                            nextFate -= _data.SuccessRate[EquipStarList[j].SlotItem.Value - 16];
                            nextFate = (float)(Math.Round(nextFate, 2) * 100);
                            if (nextFate >= 100)
                            {
                                UnloadGen(EquipStarList[j].SlotItem.Value);
                                List<int> _genlist = Genlist;
                                _genlist[EquipStarList[j].SlotItem.Value - 16] += 1;
                                EquipStarList[j].SlotItem.Value = 0;
                            }
                        }
                    }
                    else
                    {
                        // Upgrading covers filled slots, except slot value 19 (index 3, the last
                        // one when MAX_Gen is 4), which is left as it is.
                        if (EquipStarList[j].SlotItem.Value != 0 && EquipStarList[j].SlotItem.Value != 19)
                        {
                            fate = StarFate.Value;
                            fate = (float)(Math.Round(fate, 2) * 100);
                            if (fate >= 100)
                            {
                                break;
                            }
                            // no starts at 15, so value - no is the index of the next higher gem.
                            // If that index has no stock and is below 3, no drops and the next
                            // index is tried. Example: slot 16 with Genlist [0,0,1,0] gives index
                            // 1 with no stock, so no becomes 14 and index 2 has one.
                            int no = 15;
                            for (int y = 0; y < Genlist.Count - 1; y++)
                            {
                                if (Genlist[EquipStarList[j].SlotItem.Value - no] == 0 && EquipStarList[j].SlotItem.Value - no < 3)
                                {
                                    no--;
                                }
                            }

                            // With stock at the target index, the old gem is unloaded and returned
                            // to the budget. The slot value then rises by 16 - no (16 to 18 in the
                            // example), and that gem's budget entry drops by one.
                            if (Genlist[EquipStarList[j].SlotItem.Value - no] != 0)
                            {
                                UnloadGen(EquipStarList[j].SlotItem.Value);
                                List<int> _genlist = Genlist;
                                _genlist[EquipStarList[j].SlotItem.Value - 16] += 1;
                                EquipStarList[j].SlotItem.Value += (ushort)(16 - no);
                                _genlist = Genlist;
                                _genlist[EquipStarList[j].SlotItem.Value - 16] -= 1;
                                if (ItemAutoGen != null)
                                {
                                    ItemAutoGen(EquipStarList[j].SlotItem.Value);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// True when any gem index above _CurID still has stock in Genlist. The loop checks i + 1, so
    /// the last index can never report further gems.
    /// </summary>
    bool IsNextHaveGen(int _CurID)
    {
        for (int i = _CurID; i < Genlist.Count - 1; i++)
        {
            if (Genlist[i + 1] != 0)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Passes the shown equipment to FinishedStar listeners. The value may be null if nothing is
    /// shown.
    /// </summary>
    public void RefreshStar()
    {
        if (FinishedStar != null)
        {
            FinishedStar(CurShowEquip.Value);
        }
    }

    /// <summary>
    /// Same as RefreshStar but for FinishedPhase listeners.
    /// </summary>
    public void RefreshPhase()
    {
        if (FinishedPhase != null)
        {
            FinishedPhase(CurShowEquip.Value);
        }
    }

    /// <summary>
    /// Called by the star-up reply when the attempt failed.
    /// </summary>
    public void RefreshStarFaild()
    {
        if (EquSlotStarFaild != null)
        {
            EquSlotStarFaild();
        }
    }

    /// <summary>
    /// Called by the star-up reply when the attempt succeeded, after the star or phase event.
    /// </summary>
    public void RefreshSlotStarSucceed()
    {
        if (EquSlotStarSucceed != null)
        {
            EquSlotStarSucceed();
        }
    }

    /// <summary>
    /// Checks whether moving a gem up by _next steps would still leave StarFate under 1. The gain
    /// is the difference in SuccessRate between the target index, clamped to 0..3, and the current
    /// one. For example, gem 17 with _next 1 gains SuccessRate[2] - SuccessRate[1]. With no shown
    /// equipment the gain is 0.
    /// </summary>
    bool GetGenSuccessratePoor(int _vale, int _next)
    {
        float _Succeed = 0;
        if (CurShowEquip.Value != null)
        {
            RefEquipUpgrade _data = RefEquipUpgrade.GetRefData(NextStar, NextPphase);
            int _up = Mathf.Clamp(_vale - 16 + _next, 0, 3);
            _Succeed = _data.SuccessRate[_up] - _data.SuccessRate[_vale - 16];
        }

        float _value = StarFate.Value;
        return _value + _Succeed < 1f;
    }

    /// <summary>
    /// Rebuilds Genlist from inventory so that index i holds the owned count of item 16 + i.
    /// GetItemNum decides where to look from the item type in the reference data.
    /// </summary>
    void GetAllGen()
    {
        int _value = 16;
        Genlist.Clear();
        for (int i = 0; i < MAX_Gen; i++)
        {
            Genlist.Add(Singleton<ItemManager>.Instance.GetItemNum(_value));
            _value++;
        }
    }

    /// <summary>
    /// Sums owned counts over the same id range as GetAllGen. It is true when at least one gem of
    /// any kind is owned.
    /// </summary>
    public bool IsHaveGen()
    {
        int _value = 16;
        int _have = 0;
        for (int i = 0; i < MAX_Gen; i++)
        {
            _have += Singleton<ItemManager>.Instance.GetItemNum(_value);
            _value++;
        }

        return _have > 0;
    }

    /// <summary>
    /// Asks the server to raise the enchant level _times times. OnRecv_HeroEquipUpgrage applies the
    /// new level from the reply.
    /// </summary>
    public void StrengthenEquipment(HeroEquip _heroEquip, byte _times)
    {
        ProtoSender.Send_EquipUpgrade((uint)_heroEquip.InstanceId, _times, OnRecv_HeroEquipUpgrage);
    }

    /// <summary>
    /// Counts how many more enchant levels the shown equipment can afford, stopping at the lower of
    /// team level and the table maximum. Costs add up cumulatively, and level 0 is skipped without
    /// counting. Example: level 5, cap 8, costs 100, 200, 300 and 350 gold give 2, because the
    /// third step needs 600 in total.
    /// </summary>
    public int CanStrngthenToHigh(int _CurLeve)
    {
        int CanStrengthenTime = 0;
        int costGold = 0;
        for (int i = CurShowEquip.Value.EnchantLvl.Value, m = Mathf.Min(Singleton<CharacterMgr>.Instance.TeamLevel.Value, RefEquUp.GetMaxUpLevel()); i < m; i++)
        {
            if (i == 0)
            {
                continue;
            }

            costGold += RefEquUp.GetEquUpInfo(i, true).UpgradeCostGold;
            if (Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Gold) < costGold)
            {
                break;
            }
            CanStrengthenTime++;
        }

        return CanStrengthenTime;
    }

    /// <summary>
    /// Runs on the enchant upgrade reply. The instance id comes from the request body that was
    /// sent, because the reply carries only the new level.
    /// </summary>
    void OnRecv_HeroEquipUpgrage(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.OpNg:
                CatDebugger.Log("无法强化");
                break;
            case InCodes.EquipUpgradeOk:
                EquipUpgrade _sendInfo = (EquipUpgrade)_protoSend.ProtoBody;
                int instanceID = (int)_sendInfo._inst_id;
                EquipUpgradeOk _info = new EquipUpgradeOk();
                _protoRecv.UnPack(_info);
                if (CurShowEquip.Value != null && instanceID == CurShowEquip.Value.InstanceId)
                {
                    // EquipOldLvl is saved before EnchantLvl changes, so EnchantLvl subscribers
                    // can compare old and new levels.
                    CurShowEquip.Value.EquipOldLvl = CurShowEquip.Value.EnchantLvl.Value;
                    CurShowEquip.Value.EnchantLvl.Value = _info._new_level;
                    HeroModule.BizHero.CalculateProperties(CurShowEquip.Value.ActorID, false);
                    HeroRedPointBiz.CheckRedPoint(CurShowEquip.Value.ActorID, HeroRedPointType.HeroEquip);
                }
                else if (HeroEquipDict.ContainsKey(instanceID))
                {
                    HeroEquip hero = HeroEquipDict[instanceID];
                    hero.EquipOldLvl = hero.EnchantLvl.Value;
                    hero.EnchantLvl.Value = _info._new_level;
                    HeroModule.BizHero.CalculateProperties(hero.ActorID, false);
                    HeroRedPointBiz.CheckRedPoint(hero.ActorID, HeroRedPointType.HeroEquip);
                }
                break;
        }

        // Both messages are sent for every reply code, failure included, so open windows can stop
        // waiting; the second one carries the code.
        WinMsg.SendMsg(WinMsgType.onEquipUpgradeFinish);
        WinMsg.SendMsg(WinMsgType.OnRecv_HeroUpgrage, _protoRecv.InCode);
    }

    /// <summary>
    /// Runs on the star-up reply. It applies the new star and phase, raises the success, phase or
    /// failure effects, resets StarFate, computes the next target and clears the slots. When the
    /// general setting allows it, it then refills the slots with the same gems as before.
    /// </summary>
    void OnRecv_EquipAddStar(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.OpNg:
                CatDebugger.Log("无法升星");
                break;
            case InCodes.EquipAddStarOk:
                EquipAddStar _sendInfo = (EquipAddStar)_protoSend.ProtoBody;
                int _inst_id = (int)_sendInfo._inst_id;
                EquipAddStarOk _info = new EquipAddStarOk();
                _protoRecv.UnPack(_info);
                Isrepeat = true;
                int star = 0;
                int starphase = 0;
                bool revcalc = false;
                int actorId = 0;
                // The previous star and phase are saved before they are overwritten so the success
                // branches can tell a star rise from a phase rise. If neither the shown nor a worn
                // equipment matches, both stay 0.
                if (CurShowEquip.Value != null && _inst_id == CurShowEquip.Value.InstanceId)
                {
                    // Hero properties are recalculated only when the star actually changed; a
                    // phase-only change leaves them as they are.
                    if (CurShowEquip.Value.StarLv.Value != _info._star)
                    {
                        revcalc = true;
                    }

                    star = CurShowEquip.Value.StarLv.Value;
                    starphase = CurShowEquip.Value.StarPhase.Value;
                    CurShowEquip.Value.StarLv.Value = _info._star;
                    CurShowEquip.Value.StarPhase.Value = _info._star_phase;
                    actorId = CurShowEquip.Value.ActorID;
                }
                else if (HeroEquipDict.ContainsKey(_inst_id))
                {
                    HeroEquip _equip = HeroEquipDict[_inst_id];
                    if (_equip.StarLv.Value != _info._star)
                    {
                        revcalc = true;
                    }
                    star = _equip.StarLv.Value;
                    starphase = _equip.StarPhase.Value;
                    _equip.StarLv.Value = _info._star;
                    _equip.StarPhase.Value = _info._star_phase;
                    actorId = _equip.ActorID;
                }

                if (_info._success)
                {
                    // On success with the same star, only the phase rose. A new star sets
                    // isEqustarSucceed, but only if a listener exists.
                    if (star == _info._star)
                    {
                        if (EquPhaseSucceed != null)
                        {
                            EquPhaseSucceed();
                        }
                    }
                    else
                    {
                        if (EqustarSucceed != null)
                        {
                            isEqustarSucceed = true;
                            EqustarSucceed();
                        }
                    }

                    RefreshSlotStarSucceed();
                }
                else
                {
                    // Even a failed attempt can change the phase, and that change still plays the
                    // phase effect before the failure effect.
                    if (starphase != _info._star_phase)
                    {
                        if (EquPhaseSucceed != null)
                        {
                            EquPhaseSucceed();
                        }
                    }

                    RefreshStarFaild();
                }

                // Same object as this.StarFate. It is reset because every slot is cleared next.
                Singleton<ItemManager>.Instance.StarFate.Value = 0;
                // The next target is computed from the reply's values, so rates used during
                // refilling come from the row for the following step.
                GetNextStarorStarPhase(_info._star, _info._star_phase);
                // Refilling requires the general setting, a shown equipment below the maximum star
                // and a non-empty previous slot. It also needs at least one of that gem according
                // to EquipGenItem[id - 16].GenNum. Any slot that cannot be refilled clears
                // Isrepeat.
                bool _isTrue = RefGeneral.GetBoolValue("StarUpAutoRefill", false);
                for (int i = 0; i < EquipStarList.Count; i++)
                {
                    // Each slot is emptied first, so a slot that is not refilled stays empty.
                    // OldSlotList[i] must be as long as EquipStarList, which EquipAddStar ensures.
                    EquipStarList[i].SlotItem.Value = 0;
                    if (_isTrue && CurShowEquip.Value != null && CurShowEquip.Value.StarLv.Value != Singleton<GeneralDefine>.Instance.MaxEquStar && OldSlotList[i] != 0)
                    {
                        if (EquipGenItem[OldSlotList[i] - 16].GenNum.Value >= 1)
                        {
                            EquipStarList[i].SlotItem.Value = (ushort)OldSlotList[i];
                            // Refilling does not touch StarFate directly. ItemAutoGen listeners
                            // are how the chance of the refilled gem gets counted again.
                            if (ItemAutoGen != null)
                            {
                                ItemAutoGen(OldSlotList[i]);
                            }
                        }
                        else
                        {
                            Isrepeat = false;
                        }
                    }
                }

                if (!Isrepeat)
                {
                    if (_isTrue)
                    {
                        // The tip appears only when refilling was enabled and at least one gem was
                        // missing.
                        GameMessage.TipsMessage(GameMessage.GetLang("EquipStarLvlStoneChange"), 200, 1);
                    }
                }

                WinMsg.SendMsg(WinMsgType.EquipStarLevelUpSuccess);

                if (revcalc)
                {
                    HeroModule.BizHero.CalculateProperties(actorId, false);
                }

                if (CurShowEquip.Value != null)
                {
                    HeroRedPointBiz.CheckRedPoint(CurShowEquip.Value.ActorID, HeroRedPointType.HeroEquip);
                }

                break;
        }
    }

    #endregion

    #region hero unique weapon

    public const int EQUIPSLOT_COUNT = 8;
    public delegate void UniqueWeaponUpgrade(int _vale);
    public event UniqueWeaponUpgrade WeaponUpgrade;

    int oldUniqueWeaponLevel;
    int curHero;
    Action<bool> uniqueUpCallBack;
    /// <summary>
    /// Saves the callback and hero id in fields for the reply, then sends the current unique weapon
    /// level read from BizHero. A second call before the reply replaces the saved callback.
    /// </summary>
    public void UpUniqueWeapon(int _heroid, Action<bool> _callBack)
    {
        uniqueUpCallBack = _callBack;
        oldUniqueWeaponLevel = HeroModule.BizHero.GetUniqueWeapon();
        curHero = _heroid;
        ProtoSender.Send_HeroWeaponUp((ushort)curHero, (ushort)oldUniqueWeaponLevel,
            OnRecv_UniqueWeapon);
    }

    /// <summary>
    /// On success, stores the new level in BizHero, raises WeaponUpgrade and calls the saved
    /// callback with true. On failure the callback is not called at all.
    /// </summary>
    void OnRecv_UniqueWeapon(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.OpNg:
                CatDebugger.Log("专属无法升级");
                break;
            case InCodes.HeroWeaponUpOk:
                HeroWeaponUpOk _info = new HeroWeaponUpOk();
                _protoRecv.UnPack(_info);
                HeroModule.BizHero.SetUniqueWeapon(_info._new_level);
                if (WeaponUpgrade != null)
                {
                    WeaponUpgrade(_info._new_level);
                }

                HeroRedPointBiz.CheckRedPoint(curHero, HeroRedPointType.HeroUniqueWeapons);
                if (uniqueUpCallBack != null)
                {
                    uniqueUpCallBack(true);
                }
                break;
        }
    }

    #endregion

    #region Compound Equip 
    /// <summary>
    /// Context for one smelt request plus the result of the last one: the item or equipment to
    /// display, its count, and the raw sets returned.
    /// </summary>
    Action<bool> compoundEquipCallBack;
    List<HeroEquip> Compoundequip = new List<HeroEquip>();
    List<int> CompoundequipID = new List<int>();
    int CompoundItemID = 0;
    int CompoundItemNum = 0;
    int AllItemNum = 0;
    List<OtherItem2> compoundItem = new List<OtherItem2>();
    List<EquipInfo1> compoundequip = new List<EquipInfo1>();
    public List<OtherItem2> GetCompoundItem()
    {
        return compoundItem;
    }

    public List<EquipInfo1> GetCompoundequip()
    {
        return compoundequip;
    }

    /// <summary>
    /// Builds a display stack from the last smelt result. Before any smelt has succeeded, both id
    /// and count are 0.
    /// </summary>
    public ItemStack GetCompoundItemID()
    {
        Item _item = new Item(CompoundItemID);
        return new ItemStack(CompoundItemNum, _item);
    }


    /// <summary>
    /// Keeps the given list itself, not a copy, so the reply deletes exactly these equipment
    /// objects. Only their instance ids go to the server.
    /// </summary>
    public void CompoundEquip(List<HeroEquip> _equipList, Action<bool> _callBack)
    {
        compoundEquipCallBack = _callBack;
        Compoundequip = _equipList;
        CompoundequipID.Clear();
        for (int i = 0; i < _equipList.Count; i++)
        {
            CompoundequipID.Add(_equipList[i].InstanceId);
        }
        ProtoSender.Send_EquipSmelt(CompoundequipID, OnRecv_EquipSmelt);
    }

    /// <summary>
    /// On success, removes the consumed equipment, stores the raw result sets and picks one result
    /// to display. The first item whose FrameType is 1 is chosen, but any returned equipment
    /// replaces it with count 1. If nothing matched, the first item of any kind is used.
    /// </summary>
    void OnRecv_EquipSmelt(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.OpNg:
                CatDebugger.Log("无法合成");
                break;
            case InCodes.EquipSmeltOk:
                EquipSmeltOk _info = new EquipSmeltOk();
                _protoRecv.UnPack(_info);
                CompoundItemID = 0;
                CompoundItemNum = 0;
                compoundItem = _info._result._item_set;
                compoundequip = _info._result._equip_set;
                // The consumed equipment is deleted before new equipment is added, so deletion and
                // addition each raise their own event.
                Singleton<ItemManager>.Instance.DeleteEquipmentList(Compoundequip);
                for (int i = 0; i < _info._result._item_set.Count; i++)
                {
                    RefUniformItem _refitem = RefUniformItem.GetRefdata((int)_info._result._item_set[i]._item_id);
                    if (_refitem.FrameType == 1)
                    {
                        CompoundItemID = (int)_info._result._item_set[i]._item_id;
                        CompoundItemNum = (int)_info._result._item_set[i]._quantity;
                        break;
                    }
                }

                // Only the first returned equipment is shown, but AddEquipList adds every returned
                // piece to inventory.
                if (_info._result._equip_set.Count != 0)
                {
                    CompoundItemID = _info._result._equip_set[0]._item_id;
                    Singleton<ItemManager>.Instance.AddEquipList(_info._result._equip_set);
                    CompoundItemNum = 1;
                }

                if (CompoundItemID == 0 && _info._result._item_set.Count != 0)
                {
                    CompoundItemID = (int)_info._result._item_set[0]._item_id;
                    CompoundItemNum = (int)_info._result._item_set[0]._quantity;
                }

                if (compoundEquipCallBack != null)
                {
                    compoundEquipCallBack(true);
                }

                break;
        }
    }

    #endregion

    #region 穿戴装备
    /// <summary>
    /// Equipment in focus for tooltip, upgrade and glyph windows; most operations in this class act
    /// on it. It is created in InitEquipPart, so it is null until Initialize runs.
    /// </summary>
    public ReactiveProperty<HeroEquip> CurShowEquip { get; private set; }
    /// <summary>
    /// Shard stack in focus, set by DoShowAnEquipShard.
    /// </summary>
    public ReactiveProperty<ItemStack> CurShowEquipShard { get; private set; }
    /// <summary>
    /// Candidates for the replace window, filled by GetEquipListByType.
    /// </summary>
    public ReactiveProperty<List<HeroEquip>> CandidateEquipList { get; private set; }
    /// <summary>
    /// Best recommended backpack item for the slot being viewed, from GetRecommendEquip. It is
    /// cleared when that item gets worn.
    /// </summary>
    public ReactiveProperty<HeroEquip> RecommendEquip { get; private set; }
    //选择项中的物品
    public ReactiveProperty<HeroEquip> SelectedCandidateEquip { get; private set; }

    /// <summary>
    /// The six equipment slots of the current hero. OnCurrentHeroChange and the wear and unfix
    /// replies set their Equip, and UpdateHeroEquipSlotState sets their State.
    /// </summary>
    public HeroEquipSlot WeaponSlot;
    public HeroEquipSlot ArmorSlot;
    public HeroEquipSlot LegSlot;
    public HeroEquipSlot BeltSlot;
    public HeroEquipSlot Pyx01Slot;
    public HeroEquipSlot Pyx02Slot;

    //包括已装备和背包新获得的装备
    public Dictionary<int, HeroEquip> HeroEquipDict = new Dictionary<int, HeroEquip>();

    // 仅新获得的装备
    public Dictionary<int, HeroEquip> EquipBackpackDict = new Dictionary<int, HeroEquip>();

    /// <summary>
    /// Equipment shard stacks keyed by item id. An entry exists only while its count is above 0.
    /// </summary>
    public Dictionary<int, ItemStack> EquipShardDict = new Dictionary<int, ItemStack>();

    HeroEquip beCoverHeroEquip;
    List<IDisposable> subscribe = new List<IDisposable>();
    public List<int> SelectedPyxUpMaterialList = new List<int>();

    /// <summary>
    /// Puts each incoming equipment into HeroEquipDict if worn, otherwise into EquipBackpackDict,
    /// replacing any entry with the same instance id. AddHeroEquipEvent is raised once per batch,
    /// even for an empty one.
    /// </summary>
    public void AddEquipment(Dictionary<int, HeroEquip> _equipDict)
    {
        List<int> keyList = new List<int>(_equipDict.Keys);

        HeroEquip heroEquip = new HeroEquip();
        for (int i = 0; i < keyList.Count; i++)
        {
            // TryGetValue overwrites the HeroEquip created above on every pass, so that initial
            // instance is never used.
            _equipDict.TryGetValue(keyList[i], out heroEquip);
            if (heroEquip.IsEquiped)
            {
                HeroEquipDict[keyList[i]] = heroEquip;
            }
            else
            {
                EquipBackpackDict[keyList[i]] = heroEquip;
            }
        }
        if (this.AddHeroEquipEvent != null)
        {
            this.AddHeroEquipEvent();
        }
    }

    /// <summary>
    /// Events raised after equipment is added or removed. InitEquipPart subscribes OnAddHeroEquip
    /// and OnDeleteHeroEquip to them.
    /// </summary>
    public delegate void EquipHandler();
    public event EquipHandler AddHeroEquipEvent;
    public event EquipHandler DelHeroEquipEvent;

    /// <summary>
    /// Removes worn equipment from HeroEquipDict and all other equipment from EquipBackpackDict.
    /// Ids missing from the dictionary are passed over, since Dictionary.Remove returns false for
    /// them. The delete event is raised once after the whole list.
    /// </summary>
    public void DeleteEquipmentList(List<HeroEquip> heroEquipList)
    {
        HeroEquip heroEquip = null;
        for (int i = 0; i < heroEquipList.Count; i++)
        {
            heroEquip = heroEquipList[i];
            if (heroEquip.IsEquiped && HeroEquipDict.ContainsKey(heroEquip.InstanceId))
            {
                HeroEquipDict.Remove(heroEquip.InstanceId);
            }
            else
            {
                EquipBackpackDict.Remove(heroEquip.InstanceId);
            }
        }
        if (this.DelHeroEquipEvent != null)
        {
            this.DelHeroEquipEvent();
        }
    }

    /// <summary>
    /// Single-item form of DeleteEquipmentList, with the same dictionary choice and one delete
    /// event.
    /// </summary>
    public void DeleteOneEquipment(HeroEquip heroEquip)
    {
        if (heroEquip.IsEquiped && HeroEquipDict.ContainsKey(heroEquip.InstanceId))
        {
            HeroEquipDict.Remove(heroEquip.InstanceId);
        }
        else
        {
            EquipBackpackDict.Remove(heroEquip.InstanceId);
        }
        if (this.DelHeroEquipEvent != null)
        {
            this.DelHeroEquipEvent();
        }
    }

    /// <summary>
    /// Sets the absolute count of a shard stack. A count of 0 or less removes the entry, a new id
    /// creates one, and an existing one has its Count updated. ItemStackChangeEvent fires whenever
    /// a stack was found or made; a removed stack keeps its last count.
    /// </summary>
    public void SetEquipShardCount(int _id, int _count)
    {
        ItemStack _itemStack = null;
        if (_count <= 0)
        {
            if (EquipShardDict.TryGetValue(_id, out _itemStack))
            {
                EquipShardDict.Remove(_id);
            }
        }
        else
        {
            if (EquipShardDict.TryGetValue(_id, out _itemStack))
            {
                _itemStack.Count.Value = _count;
            }
            else
            {
                _itemStack = new ItemStack(_count, new Item(_id));
                EquipShardDict[_id] = _itemStack;
            }
        }

        if (this.ItemStackChangeEvent != null && _itemStack != null)
        {
            this.ItemStackChangeEvent(_itemStack);
        }
    }

    /// <summary>
    /// Total of worn and backpack equipment; shards are not counted.
    /// </summary>
    public int GetEquipCount()
    {
        int _count = 0;
        _count += HeroEquipDict.Count;
        _count += EquipBackpackDict.Count;
        return _count;
    }

    /// <summary>
    /// Counts equipment, worn or not, whose quality is at least _quality.
    /// </summary>
    public int GetEquipCountByQuality(QualityType _quality)
    {
        int _count = 0;
        foreach (int _key in HeroEquipDict.Keys)
        {
            if (HeroEquipDict[_key].Item.UniformRefdata.Quality >= (int)_quality)
            {
                _count++;
            }
        }
        foreach (int _key in EquipBackpackDict.Keys)
        {
            if (EquipBackpackDict[_key].Item.UniformRefdata.Quality >= (int)_quality)
            {
                _count++;
            }
        }

        return _count;
    }

    /// <summary>
    /// Counts equipment, worn or not, whose star level is at least _starLevel.
    /// </summary>
    public int GetEquipCountByStarLevel(int _starLevel)
    {
        int _count = 0;
        foreach (int _key in HeroEquipDict.Keys)
        {
            if (HeroEquipDict[_key].StarLv.Value >= _starLevel)
            {
                _count++;
            }
        }
        foreach (int _key in EquipBackpackDict.Keys)
        {
            if (EquipBackpackDict[_key].StarLv.Value >= _starLevel)
            {
                _count++;
            }
        }

        return _count;
    }

    /// <summary>
    /// Counts equipment, worn or not, whose enchant level is at least _strengthenLevel.
    /// </summary>
    public int GetEquipCountByStrengthenLevel(int _strengthenLevel)
    {
        int _count = 0;
        foreach (int _key in HeroEquipDict.Keys)
        {
            if (HeroEquipDict[_key].EnchantLvl.Value >= _strengthenLevel)
            {
                _count++;
            }
        }
        foreach (int _key in EquipBackpackDict.Keys)
        {
            if (EquipBackpackDict[_key].EnchantLvl.Value >= _strengthenLevel)
            {
                _count++;
            }
        }

        return _count;
    }

    /// <summary>
    /// Adds up enchant levels above 1 across all equipment, so level 1 counts as nothing. For
    /// example, levels 1, 3 and 5 give 0 + 2 + 4 = 6.
    /// </summary>
    public int GetEquipAllStrengthenLevel()
    {
        int _count = 0;
        foreach (int _key in HeroEquipDict.Keys)
        {
            _count += HeroEquipDict[_key].EnchantLvl.Value - 1;
        }
        foreach (int _key in EquipBackpackDict.Keys)
        {
            _count += EquipBackpackDict[_key].EnchantLvl.Value - 1;
        }

        return _count;
    }

    /// <summary>
    /// Counts equipment, worn or not, whose refine level is at least _refineLevel.
    /// </summary>
    public int GetEquipCountByRefineLevel(int _refineLevel)
    {
        int _count = 0;
        foreach (int _key in HeroEquipDict.Keys)
        {
            if (HeroEquipDict[_key].RefineLv.Value >= _refineLevel)
            {
                _count++;
            }
        }
        foreach (int _key in EquipBackpackDict.Keys)
        {
            if (EquipBackpackDict[_key].RefineLv.Value >= _refineLevel)
            {
                _count++;
            }
        }

        return _count;
    }

    /// <summary>
    /// Counts every unlocked glyph slot across all equipment, worn and backpack.
    /// </summary>
    public int GetUnLockGlyphsSlotCount()
    {
        int _count = 0;

        HeroEquip _heroEquip = null;
        foreach (int _key in HeroEquipDict.Keys)
        {
            _heroEquip = HeroEquipDict[_key];
            for (int i = 0; i < _heroEquip.EquipGlyphs.Count; i++)
            {
                if (_heroEquip.EquipGlyphs[i].IsUnlock == true)
                {
                    _count++;
                }
            }
        }

        foreach (int _key in EquipBackpackDict.Keys)
        {
            _heroEquip = EquipBackpackDict[_key];
            for (int i = 0; i < _heroEquip.EquipGlyphs.Count; i++)
            {
                if (_heroEquip.EquipGlyphs[i].IsUnlock == true)
                {
                    _count++;
                }
            }
        }

        return _count;
    }

    /// <summary>
    /// Counts stored glyphs, from EquipGlyphsTemp rather than inlaid slots, whose reference quality
    /// is at least _quality. Entries with id 0 or less are empty storage and are skipped before the
    /// table lookup.
    /// </summary>
    public int GetGlyphsCountByQuality(QualityType _quality)
    {
        int _count = 0;

        HeroEquip _heroEquip = null;
        RefGlyphs _ref;
        foreach (int _key in HeroEquipDict.Keys)
        {
            _heroEquip = HeroEquipDict[_key];
            for (int i = 0; i < _heroEquip.EquipGlyphsTemp.Count; i++)
            {
                if (_heroEquip.EquipGlyphsTemp[i].SlotItemID <= 0)
                {
                    continue;
                }
                _ref = RefGlyphs.GetRefData(_heroEquip.EquipGlyphsTemp[i].SlotItemID);
                if (_ref.quality >= (int)_quality)
                {
                    _count++;
                }
            }
        }
        foreach (int _key in EquipBackpackDict.Keys)
        {
            _heroEquip = EquipBackpackDict[_key];
            for (int i = 0; i < _heroEquip.EquipGlyphsTemp.Count; i++)
            {
                if (_heroEquip.EquipGlyphsTemp[i].SlotItemID <= 0)
                {
                    continue;
                }
                _ref = RefGlyphs.GetRefData(_heroEquip.EquipGlyphsTemp[i].SlotItemID);
                if (_ref.quality >= (int)_quality)
                {
                    _count++;
                }
            }
        }

        return _count;
    }

    /// <summary>
    /// Counts EquipGlyphsTemp entries whose Level is at least _level. Unlike the quality count,
    /// entries are not filtered by item id here.
    /// </summary>
    public int GetGlyphsCountByLevel(int _level)
    {
        int _count = 0;

        HeroEquip _heroEquip = null;
        foreach (int _key in HeroEquipDict.Keys)
        {
            _heroEquip = HeroEquipDict[_key];
            for (int i = 0; i < _heroEquip.EquipGlyphsTemp.Count; i++)
            {
                if (_heroEquip.EquipGlyphsTemp[i].Level >= _level)
                {
                    _count++;
                }
            }
        }
        foreach (int _key in EquipBackpackDict.Keys)
        {
            _heroEquip = EquipBackpackDict[_key];
            for (int i = 0; i < _heroEquip.EquipGlyphsTemp.Count; i++)
            {
                if (_heroEquip.EquipGlyphsTemp[i].Level >= _level)
                {
                    _count++;
                }
            }
        }

        return _count;
    }

    //获得已穿装备数量
    public int GetWearedEquipCount()
    {
        // HeroEquipDict holds only worn equipment, across all heroes, so its size is the worn
        // count.
        return this.HeroEquipDict.Count;
    }

    //获得已穿攻击圣器数量
    public int GetWearedAtkPyx()
    {
        // Counts worn equipment in the Pyx01 slot type, across all heroes.
        int count = 0;
        HeroEquip _heroEquip = null;
        foreach (int _key in HeroEquipDict.Keys)
        {
            _heroEquip = HeroEquipDict[_key];
            if (_heroEquip.refEquipData.Slot == (int)EquipmentType.Pyx01)
            {
                count++;
            }
        }
        return count;
    }

    //获得已穿防御圣器数量
    public int GetWearedDefPyx()
    {
        // Counts worn equipment in the Pyx02 slot type, across all heroes.
        int count = 0;
        HeroEquip _heroEquip = null;
        foreach (int _key in HeroEquipDict.Keys)
        {
            _heroEquip = HeroEquipDict[_key];
            if (_heroEquip.refEquipData.Slot == (int)EquipmentType.Pyx02)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Returns null for ids that are not in the backpack, including worn equipment.
    /// </summary>
    public HeroEquip GetEquipFromBackpack(int _instID)
    {
        if (EquipBackpackDict.ContainsKey(_instID))
        {
            return EquipBackpackDict[_instID];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Raises the delete event even when the id was not in the backpack.
    /// </summary>
    public void DeleteEquipFromBackpack(int _instID)
    {
        if (EquipBackpackDict.ContainsKey(_instID))
        {
            EquipBackpackDict.Remove(_instID);
        }
        if (this.DelHeroEquipEvent != null)
        {
            this.DelHeroEquipEvent();
        }
    }

    //显示装备
    public bool DoShowAnEquip(HeroEquip _heroEquip)
    {
        // A null argument leaves the current focus unchanged and returns false.
        if (_heroEquip == null)
        {
            return false;
        }

        CurShowEquip.Value = _heroEquip;
        return true;
    }

    /// <summary>
    /// A null argument leaves the current shard focus unchanged and returns false.
    /// </summary>
    public bool DoShowAnEquipShard(ItemStack _equipShard)
    {
        if (_equipShard == null)
        {
            return false;
        }

        CurShowEquipShard.Value = _equipShard;

        return true;
    }

    //打开替换列表
    public void DoOpenReplaceEquipList()
    {
        // Expects CurShowEquip to be set. It fills the recommendation and candidates for that
        // equipment's slot type; if both are empty it shows a tip and opens nothing.
        EquipmentType _type = (EquipmentType)CurShowEquip.Value.refEquipData.Slot;
        RecommendEquip.Value = GetRecommendEquip(_type, CurShowEquip.Value);
        CandidateEquipList.Value = GetEquipListByType(_type, HeroModule.BizHero.GetCurrentHero(), CurShowEquip.Value);

        if (RecommendEquip.Value == null && CandidateEquipList.Value.Count <= 0)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("ThereIsNotAnyEquipmentCanEquip"));
            return;
        }

        Singleton<UIWindowController>.Instance.OpenWindow("CandidateEquipWin");
        Singleton<UIWindowController>.Instance.CloseWindow("HeroEquipToolTipWin");
    }

    /// <summary>
    /// Instance ids saved by DoReplaceEquip and DoUnfixEquip for their responses. A value of -1
    /// means no equipment is being replaced.
    /// </summary>
    int instanceId_beCoverEquip = -1;
    int instanceId_WearEquip = -1;
    int instanceId_UnfixEquip = -1;
    /// <summary>
    /// Allows only one wear or unfix request at a time. Each response clears it first, whatever the
    /// reply code, so a failed request does not block later ones.
    /// </summary>
    bool isInquiring;
    //替换装备
    public void DoReplaceEquip()
    {
        // Equipment already worn by some hero goes through the occupied request, which moves it
        // from that hero's slot. Free backpack equipment is sent by instance id. Either way the
        // current hero is the receiver.
        if (SelectedCandidateEquip.Value == null || isInquiring)
        {
            return;
        }

        isInquiring = true;
        if (CurShowEquip.Value != null)
        {
            instanceId_beCoverEquip = CurShowEquip.Value.InstanceId;
        }
        else
        {
            instanceId_beCoverEquip = -1;
        }

        instanceId_WearEquip = SelectedCandidateEquip.Value.InstanceId;
        if (SelectedCandidateEquip.Value.IsEquiped)
        {
            ushort _otherActorId = (ushort)SelectedCandidateEquip.Value.ActorID;
            ushort _currentActorId = (ushort)HeroModule.BizHero.GetCurrentHero();
            byte _slot = (byte)SelectedCandidateEquip.Value.refEquipData.Slot;
            ProtoSender.Send_EquipWearOccupied(_otherActorId, _currentActorId, _slot, OnResp_EquipWearOccupied);
        }
        else
        {
            uint _equipInstId = (uint)SelectedCandidateEquip.Value.InstanceId;
            ushort _currentActorId = (ushort)HeroModule.BizHero.GetCurrentHero();
            ProtoSender.Send_EquipWearFree(_equipInstId, _currentActorId, OnResp_EquipWearFree);
        }
    }

    //卸下装备
    public void DoUnfixEquip()
    {
        // Saves the shown equipment's id for the response and asks the server to empty that slot
        // on its wearer.
        if (CurShowEquip.Value == null || isInquiring)
        {
            return;
        }
        isInquiring = true;
        instanceId_UnfixEquip = CurShowEquip.Value.InstanceId;
        ushort _actorId = (ushort)CurShowEquip.Value.ActorID;
        byte _slot = (byte)CurShowEquip.Value.refEquipData.Slot;
        ProtoSender.Send_EquipUnfix(_actorId, _slot, OnResp_EquipWearUnfix);
    }

    //穿装备
    public bool DoEquip(HeroEquipSlot _equipSlot)
    {
        // A filled slot simply becomes the shown equipment. An empty slot in state None returns
        // false. An empty Equipable slot closes the equipment windows, clears the focus and opens
        // the candidate list for that slot type.
        beCoverHeroEquip = _equipSlot.Equip.Value;
        if (_equipSlot.Equip.Value == null)
        {
            if (_equipSlot.State.Value == HeroEquipSlot.SlotState.None)
            {
                return false;
            }

            if (_equipSlot.State.Value == HeroEquipSlot.SlotState.Equipable)
            {
                Singleton<UIWindowController>.Instance.CloseWindow("HeroEquipToolTipWin");
                Singleton<UIWindowController>.Instance.CloseWindow("EquipStrengthenWin");
                Singleton<UIWindowController>.Instance.CloseWindow("EquipRefineWin");
                Singleton<UIWindowController>.Instance.CloseWindow("EquipUpgradeWin");
                Singleton<UIWindowController>.Instance.CloseWindow("SoulCraftStrengthWin");
                Singleton<UIWindowController>.Instance.CloseWindow("EquipGlyphsWin");
                Singleton<UIWindowController>.Instance.CloseWindow("SoulCraftBreakWin");
                CurShowEquip.Value = null;
                RecommendEquip.Value = this.GetRecommendEquip(_equipSlot.type, null);
                CandidateEquipList.Value = GetEquipListByType(_equipSlot.type, HeroModule.BizHero.GetCurrentHero(), null);
                Singleton<UIWindowController>.Instance.OpenWindow("CandidateEquipWin");
            }
        }
        else
        {
            CurShowEquip.Value = _equipSlot.Equip.Value;
        }
        return true;
    }

    /// <summary>
    /// True if any backpack equipment has this slot type. Items without reference data are skipped.
    /// </summary>
    public bool BackIsHasThisTypeEquip(EquipmentType _slot)
    {
        HeroEquip _hero = null;
        List<HeroEquip> _list = new List<HeroEquip>(EquipBackpackDict.Values);
        for (int i = 0; i < _list.Count; i++)
        {
            _hero = _list[i];
            if (_hero.refEquipData != null && _slot == (EquipmentType)_hero.refEquipData.Slot)
            {
                return true;
            }
        }

        return false;
    }

    //根据硬件类型获取EquipSlot
    public HeroEquipSlot GetEquipSlotByType(EquipmentType _type)
    {
        // Any type not listed falls back to the weapon slot.
        switch (_type)
        {
            case EquipmentType.Weapon:
                return Singleton<ItemManager>.Instance.WeaponSlot;
            case EquipmentType.Armor:
                return Singleton<ItemManager>.Instance.ArmorSlot;
            case EquipmentType.Leg:
                return Singleton<ItemManager>.Instance.LegSlot;
            case EquipmentType.Belt:
                return Singleton<ItemManager>.Instance.BeltSlot;
            case EquipmentType.Pyx01:
                return Singleton<ItemManager>.Instance.Pyx01Slot;
            case EquipmentType.Pyx02:
                return Singleton<ItemManager>.Instance.Pyx02Slot;
            default:
                return Singleton<ItemManager>.Instance.WeaponSlot;
        }
    }

    bool isInit;

    /// <summary>
    /// The reactive properties and slots are created only on the first call, so later calls keep
    /// existing subscribers. Shard counts are reset and the handlers are subscribed on every call,
    /// which is why UnInitEquipPart must run between two calls to avoid double handlers.
    /// </summary>
    void InitEquipPart()
    {
        if (!isInit)
        {
            CurShowEquip = new ReactiveProperty<HeroEquip>();
            CurShowEquipShard = new ReactiveProperty<ItemStack>();
            CandidateEquipList = new ReactiveProperty<List<HeroEquip>>(new List<HeroEquip>());
            SelectedCandidateEquip = new ReactiveProperty<HeroEquip>(new HeroEquip());
            RecommendEquip = new ReactiveProperty<HeroEquip>();

            WeaponSlot = new HeroEquipSlot(EquipmentType.Weapon, null);
            ArmorSlot = new HeroEquipSlot(EquipmentType.Armor, null);
            LegSlot = new HeroEquipSlot(EquipmentType.Leg, null);
            BeltSlot = new HeroEquipSlot(EquipmentType.Belt, null);
            Pyx01Slot = new HeroEquipSlot(EquipmentType.Pyx01, null);
            Pyx02Slot = new HeroEquipSlot(EquipmentType.Pyx02, null);
        }

        foreach (ItemStack _itemStack in EquipShardDict.Values)
        {
            _itemStack.ResetCount();
        }

        this.AddHeroEquipEvent += OnAddHeroEquip;
        this.DelHeroEquipEvent += OnDeleteHeroEquip;
        curHeroScribe = HeroModule.BizHero.SubscribeCurrentHeroId(OnCurrentHeroChange);
        isInit = true;
    }

    /// <summary>
    /// Clears the equipment data and unsubscribes. oldHeroId goes back to -1 so the next
    /// hero-change event refills the slots, even if it is for the same hero.
    /// </summary>
    void UnInitEquipPart()
    {
        HeroEquipDict.Clear();
        EquipBackpackDict.Clear();
        EquipShardDict.Clear();
        UGUITool.DisposeSubscribeList(subscribe);
        curHeroScribe.Dispose();
        AddHeroEquipEvent -= OnAddHeroEquip;
        DelHeroEquipEvent -= OnDeleteHeroEquip;
        oldHeroId = -1;
        isInit = false;
    }

    /// <summary>
    /// Refreshes the backpack view, and the slot states when a current hero exists (not -1).
    /// </summary>
    void OnAddHeroEquip()
    {
        BackpackManager.Instance.RefreshCurCategory();
        if (HeroModule.BizHero.GetCurrentHero() != -1)
        {
            UpdateHeroEquipSlotState();
        }
    }

    /// <summary>
    /// Same refresh as after an addition.
    /// </summary>
    void OnDeleteHeroEquip()
    {
        BackpackManager.Instance.RefreshCurCategory();
        if (HeroModule.BizHero.GetCurrentHero() != -1)
        {
            UpdateHeroEquipSlotState();
        }
    }

    public int oldHeroId = -1;
    IDisposable curHeroScribe;
    /// <summary>
    /// Ignores ids of 0 or less and repeats of the last hero. Otherwise it empties all six slots
    /// and puts back each worn equipment whose ActorID matches, by its slot type, before updating
    /// slot states.
    /// </summary>
    void OnCurrentHeroChange(int _currentHero)
    {
        if (_currentHero <= 0 || oldHeroId == _currentHero)
        {
            return;
        }
        oldHeroId = _currentHero;
        HeroEquip heroEquip = new HeroEquip();
        List<HeroEquip> list = new List<HeroEquip>(HeroEquipDict.Values);
        WeaponSlot.Equip.Value = null;
        ArmorSlot.Equip.Value = null;
        LegSlot.Equip.Value = null;
        BeltSlot.Equip.Value = null;
        Pyx01Slot.Equip.Value = null;
        Pyx02Slot.Equip.Value = null;
        for (int i = 0; i < list.Count; i++)
        {
            heroEquip = list[i];
            if (heroEquip.IsEquiped && _currentHero == heroEquip.ActorID)
            {
                this.GetEquipSlotByType((EquipmentType)heroEquip.refEquipData.Slot).Equip.Value = heroEquip;
            }
        }
        this.UpdateHeroEquipSlotState();
    }

    /// <summary>
    /// ClassRequirement 0 means any class may wear the item. Any other value must equal the current
    /// hero's class from RefActor.
    /// </summary>
    bool JudgeEquipable(HeroEquip _heroEquip)
    {
        HeroModule.BoHero _actorData =
            HeroModule.BizHero.GetBoHero(HeroModule.BizHero.GetCurrentHero());

        int _type = _heroEquip.refEquipData.ClassRequirement;
        RefActor _refActor = RefActor.GetRefData(_actorData.id);
        
        if(_type != 0 && _type != _refActor.Class)
        {
            return false;
        }

        return true;
    }

    //update
    void UpdateHeroEquipSlotState()
    {
        // Every slot starts at None. The backpack scan then lets the first wearable item that
        // qualifies set a slot's state, and the scan ends early once all six slots have one.
        WeaponSlot.State.Value = HeroEquipSlot.SlotState.None;
        ArmorSlot.State.Value = HeroEquipSlot.SlotState.None;
        LegSlot.State.Value = HeroEquipSlot.SlotState.None;
        BeltSlot.State.Value = HeroEquipSlot.SlotState.None;
        Pyx01Slot.State.Value = HeroEquipSlot.SlotState.None;
        Pyx02Slot.State.Value = HeroEquipSlot.SlotState.None;

        //是否可穿戴
        bool weaponEquipable = false;
        bool armorEquipable = false;
        bool legEquipable = false;
        bool beltEquipable = false;
        bool pyx1Equipable = false;
        bool pyx2Equipable = false;

        HeroEquip heroEquip = null;
        List<HeroEquip> list = new List<HeroEquip>(EquipBackpackDict.Values);
        for (int i = 0; i < list.Count; i++)
        {
            heroEquip = list[i];
            if (!JudgeEquipable(heroEquip))//判断英雄是否有装备的资格
            {
                continue;
            }
            switch ((EquipmentType)heroEquip.refEquipData.Slot)
            {
                case EquipmentType.Weapon:
                    if (!weaponEquipable)
                    {
                        weaponEquipable = AnalyzeSlotState(WeaponSlot, heroEquip);
                    }
                    break;
                case EquipmentType.Armor:
                    if (!armorEquipable)
                    { 
                        armorEquipable = AnalyzeSlotState(ArmorSlot, heroEquip);
                    }
                    break;
                case EquipmentType.Leg:
                    if (!legEquipable)
                    {
                        legEquipable = AnalyzeSlotState(LegSlot, heroEquip);
                    }
                    break;
                case EquipmentType.Belt:
                    if (!beltEquipable)
                    {
                        beltEquipable = AnalyzeSlotState(BeltSlot, heroEquip);
                    }
                    break;
                case EquipmentType.Pyx01:
                    if (!pyx1Equipable)
                    {
                        pyx1Equipable = AnalyzeSlotState(Pyx01Slot, heroEquip);
                    }
                    break;
                case EquipmentType.Pyx02:
                    if (!pyx2Equipable)
                    {
                        pyx2Equipable = AnalyzeSlotState(Pyx02Slot, heroEquip);
                    }
                    break;
            }
            if ((weaponEquipable && armorEquipable && legEquipable && beltEquipable && pyx1Equipable && pyx2Equipable))
            {
                break;
            }
        }
        // Slots for which nothing qualified are set to None again. The value is already None from
        // the reset above.
        if (!weaponEquipable)
        {
            WeaponSlot.State.Value = HeroEquipSlot.SlotState.None;
        }

        if (!armorEquipable)
        {
            ArmorSlot.State.Value = HeroEquipSlot.SlotState.None;
        }
        if (!legEquipable)
        {
            LegSlot.State.Value = HeroEquipSlot.SlotState.None;
        }
        if (!beltEquipable)
        {
            BeltSlot.State.Value = HeroEquipSlot.SlotState.None;
        }
        if (!pyx1Equipable)
        {
            Pyx01Slot.State.Value = HeroEquipSlot.SlotState.None;
        }
        if (!pyx2Equipable)
        {
            Pyx02Slot.State.Value = HeroEquipSlot.SlotState.None;
        }
    }

    /// <summary>
    /// Sends a single refine for the shown equipment; OnRecv_EquipRefine applies the result.
    /// </summary>
    public void DoEquipRefine()
    {
        if (CurShowEquip.Value == null)
        {
            return;
        }
        
        ProtoSender.Send_EquipRefine((ushort)CurShowEquip.Value.InstanceId, OnRecv_EquipRefine);
    }

    /// <summary>
    /// Sends a one-key refine; OnRecv_EquipRefineOneKey applies the result and also reports the
    /// stones and experience used.
    /// </summary>
    public void DoEquipRefineOneKey()
    {
        if (CurShowEquip.Value == null)
        {
            return;
        }

        ProtoSender.Send_EquipRefineOnekey((ushort)CurShowEquip.Value.InstanceId, OnRecv_EquipRefineOneKey);
    }

    /// <summary>
    /// Sends pyx strengthening with the stone ids and equipment instances to consume. The reply
    /// removes those instances from the backpack.
    /// </summary>
    public void DoPyxStrengthening(List<uint> _cost_stone_ids, List<uint> _cost_inst_ids)
    {
        if (CurShowEquip.Value == null)
        {
            return;
        }

        ProtoSender.Send_PyxStrengthening((ushort)CurShowEquip.Value.InstanceId, _cost_stone_ids, _cost_inst_ids, OnRecv_DoPyxStrengthening);
    }

    /// <summary>
    /// Sends a pyx break that consumes the listed equipment instances. The reply removes them from
    /// the backpack.
    /// </summary>
    public void DoPyxBreak(List<uint> _cost_inst_ids)
    {
        if (CurShowEquip.Value == null)
        {
            return;
        }

        ProtoSender.Send_PyxBreak((ushort)CurShowEquip.Value.InstanceId, _cost_inst_ids, OnRecv_DoPyxBreak);
    }

    /// <summary>
    /// An empty slot becomes Equipable. A filled slot becomes UpQualityable only when the
    /// candidate's quality is strictly higher. Otherwise the method returns false and leaves the
    /// state unchanged.
    /// </summary>
    bool AnalyzeSlotState(HeroEquipSlot _slot, HeroEquip _heroEquip)
    {
        if (_slot.Equip.Value == null)
        {
            _slot.State.Value = HeroEquipSlot.SlotState.Equipable;
            return true;
        }

        if (_heroEquip.Item.UniformRefdata.Quality > _slot.Equip.Value.Item.UniformRefdata.Quality)
        {
            _slot.State.Value = HeroEquipSlot.SlotState.UpQualityable;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Builds the replace list for one slot type. Backpack items of that type come first, minus the
    /// current recommendation, followed by the same type worn by other heroes. Both parts are
    /// sorted best first, and equipment worn by _selectHero is left out.
    /// </summary>
    public List<HeroEquip> GetEquipListByType(EquipmentType _type, int _selectHero, HeroEquip _selectEquip)
    {
        List<HeroEquip> _list = new List<HeroEquip>();
        List<HeroEquip> _otherList = new List<HeroEquip>();

        foreach (HeroEquip _hero in ItemManager.Instance.HeroEquipDict.Values)
        {
            if (_hero.refEquipData.Slot == (int)_type)
            {
                if (_hero.ActorID == _selectHero)
                {
                    continue;
                }

                _otherList.Add(_hero);
            }
        }
        HeroEquip recommendHero = GetRecommendEquip(_type, _selectEquip);

        foreach (HeroEquip _equip in ItemManager.Instance.EquipBackpackDict.Values)
        {
            if (_equip.refEquipData.Slot == (int)_type)
            {
                if(_equip == recommendHero)
                {
                    continue;
                }
                _list.Add(_equip);
            }
        }
        // Sort order: quality, star, total gem level, refine, pyx break and enchant, all
        // descending. Worn items come before unworn ones on a full tie. Every backpack item here
        // is unworn, so that last key only matters for the other list.
        _list.Sort((HeroEquip a, HeroEquip b) =>
        {
            if (a.Item.UniformRefdata.Quality > b.Item.UniformRefdata.Quality)
            {
                return -1;
            }
            else if (a.Item.UniformRefdata.Quality == b.Item.UniformRefdata.Quality)
            {
                if (a.StarLv.Value > b.StarLv.Value)
                {
                    return -1;
                }
                else if (a.StarLv.Value == b.StarLv.Value)
                {
                    if (a.GemTotalLevel > b.GemTotalLevel)
                    {
                        return -1;
                    }
                    else if(a.GemTotalLevel == b.GemTotalLevel)
                    {
                        if (a.RefineLv.Value > b.RefineLv.Value)
                        {
                            return -1;
                        }
                        else if (a.RefineLv.Value == b.RefineLv.Value)
                        {
                            if (a.PyxBreakLv.Value > b.PyxBreakLv.Value)
                            {
                                return -1;
                            }
                            else if (a.PyxBreakLv.Value == b.PyxBreakLv.Value)
                            {
                                if (a.EnchantLvl.Value > b.EnchantLvl.Value)
                                {
                                    return -1;
                                }
                                else if (a.EnchantLvl.Value == b.EnchantLvl.Value)
                                {
                                    if (a.IsEquiped && !b.IsEquiped)
                                    {
                                        return -1;
                                    }
                                    else if (!a.IsEquiped && b.IsEquiped)
                                    {
                                        return 1;
                                    }
                                    else
                                    {
                                        return 0;
                                    }
                                }
                                else
                                {
                                    return 1;
                                }
                            }
                            else
                            {
                                return 1;
                            }
                        }
                        else
                        {
                            return 1;
                        }
                    }
                    else 
                    {
                        return 1;
                    }
                }
                else
                {
                    return 1;
                }
            }
            else
            {
                return 1;
            }
        });

    // Same ordering as the backpack list, applied to equipment worn by other heroes.
    _otherList.Sort((HeroEquip a, HeroEquip b) =>
    {
        if (a.Item.UniformRefdata.Quality > b.Item.UniformRefdata.Quality)
        {
            return -1;
        }
        else if (a.Item.UniformRefdata.Quality == b.Item.UniformRefdata.Quality)
        {
            if (a.StarLv.Value > b.StarLv.Value)
            {
                return -1;
            }
            else if (a.StarLv.Value == b.StarLv.Value)
            {
                if (a.GemTotalLevel > b.GemTotalLevel)
                {
                    return -1;
                }
                else if (a.GemTotalLevel == b.GemTotalLevel)
                {
                    if (a.RefineLv.Value > b.RefineLv.Value)
                    {
                        return -1;
                    }
                    else if (a.RefineLv.Value == b.RefineLv.Value)
                    {
                        if (a.PyxBreakLv.Value > b.PyxBreakLv.Value)
                        {
                            return -1;
                        }
                        else if (a.PyxBreakLv.Value == b.PyxBreakLv.Value)
                        {
                            if (a.EnchantLvl.Value > b.EnchantLvl.Value)
                            {
                                return -1;
                            }
                            else if (a.EnchantLvl.Value == b.EnchantLvl.Value)
                            {
                                if (a.IsEquiped && !b.IsEquiped)
                                {
                                    return -1;
                                }
                                else if (!a.IsEquiped && b.IsEquiped)
                                {
                                    return 1;
                                }
                                else
                                {
                                    return 0;
                                }
                            }
                            else
                            {
                                return 1;
                            }
                        }
                        else
                        {
                            return 1;
                        }
                    }
                    else
                    {
                        return 1;
                    }
                }
                else
                {
                    return 1;
                }
            }
            else
            {
                return 1;
            }
        }
        else
        {
            return 1;
        }
    });

        // The backpack part comes first, so free items are offered before items that would be
        // taken from another hero.
        _list.AddRange(_otherList);
        return _list;
    }

    /// <summary>
    /// Backpack items of one slot type with quality at most _quality, sorted like the replace list
    /// but without the worn key.
    /// </summary>
    public List<HeroEquip> GetEquipListByTypeFromBackpack(EquipmentType _type, int _quality)
    {
        List<HeroEquip> _list = new List<HeroEquip>();

        foreach (HeroEquip _equip in ItemManager.Instance.EquipBackpackDict.Values)
        {
            if (_equip.refEquipData.Slot == (int)_type)
            {
                if (_equip.Item.UniformRefdata.Quality <= _quality)
                {
                    _list.Add(_equip);
                }
            }
        }

        _list.Sort((HeroEquip a, HeroEquip b) =>
        {
            if (a.Item.UniformRefdata.Quality > b.Item.UniformRefdata.Quality)
            {
                return -1;
            }
            else if (a.Item.UniformRefdata.Quality == b.Item.UniformRefdata.Quality)
            {
                if (a.StarLv.Value > b.StarLv.Value)
                {
                    return -1;
                }
                else if (a.StarLv.Value == b.StarLv.Value)
                {
                    if (a.GemTotalLevel > b.GemTotalLevel)
                    {
                        return -1;
                    }
                    else if (a.GemTotalLevel == b.GemTotalLevel)
                    {
                        if (a.RefineLv.Value > b.RefineLv.Value)
                        {
                            return -1;
                        }
                        else if (a.RefineLv.Value == b.RefineLv.Value)
                        {
                            if (a.PyxBreakLv.Value > b.PyxBreakLv.Value)
                            {
                                return -1;
                            }
                            else if (a.PyxBreakLv.Value == b.PyxBreakLv.Value)
                            {
                                if (a.EnchantLvl.Value > b.EnchantLvl.Value)
                                {
                                    return -1;
                                }
                                else if (a.EnchantLvl.Value == b.EnchantLvl.Value)
                                {
                                    return 0;
                                }
                                else
                                {
                                    return 1;
                                }
                            }
                            else
                            {
                                return 1;
                            }
                        }
                        else
                        {
                            return 1;
                        }
                    }
                    else
                    {
                        return 1;
                    }
                }
                else
                {
                    return 1;
                }
            }
            else
            {
                return 1;
            }
        });

        return _list;
    }

    /// <summary>
    /// Backpack items of either pyx slot type with quality at most _quality, sorted by quality and
    /// then enchant level, both descending.
    /// </summary>
    public List<HeroEquip> GetPyx1AndPyx2ListFromBackpack(int _quality)
    {
        List<HeroEquip> _list = new List<HeroEquip>();

        foreach (HeroEquip _equip in ItemManager.Instance.EquipBackpackDict.Values)
        {
            if (_equip.refEquipData.Slot == (int)EquipmentType.Pyx01 || _equip.refEquipData.Slot == (int)EquipmentType.Pyx02)
            {
                if(_equip.Item.UniformRefdata.Quality <= _quality)
                {
                    _list.Add(_equip);
                }
            }
        }

        _list.Sort((HeroEquip a, HeroEquip b) =>
        {
            if (a.Item.UniformRefdata.Quality > b.Item.UniformRefdata.Quality)
            {
                return -1;
            }
            else if (a.Item.UniformRefdata.Quality == b.Item.UniformRefdata.Quality)
            {
                if (a.EnchantLvl.Value > b.EnchantLvl.Value)
                {
                    return -1;
                }
                else if (a.EnchantLvl.Value == b.EnchantLvl.Value)
                {
                    return 0;
                }
                else
                {
                    return 1;
                }
            }
            else
            {
                return 1;
            }
        });

        return _list;
    }

    //_heroId : defualt refValue = -1
    public HeroEquip GetRecommendEquip(EquipmentType _type, HeroEquip _CurrentSelect, int _heroId = -1)
    {
        // _heroId -1 means the current hero. Candidates are backpack items of the type whose
        // RecommendHeroList contains the hero, sorted best first with the smaller ItemID winning a
        // full tie.
        HeroEquip _recommendEquip = null;
        int _heroNildId = -1;
        if (_heroId == -1)
        {
            _heroNildId = HeroModule.BizHero.GetCurrentHero();
        }
        else
        {
            _heroNildId = _heroId;
        }

        List<HeroEquip> _list = new List<HeroEquip>();
        foreach (HeroEquip _equip in ItemManager.Instance.EquipBackpackDict.Values)
        {
            RefEquip _staticData = _equip.refEquipData;
            if (_staticData.Slot != (int)_type)
            {
                continue;
            }
            if (_staticData.RecommendHeroList.Contains(_heroNildId))
            {
                _list.Add(_equip);
            }
        }

        _list.Sort((HeroEquip x, HeroEquip y) =>
        {
            if (x.Item.UniformRefdata.Quality > y.Item.UniformRefdata.Quality)
            {
                return -1;
            }
            else if (x.Item.UniformRefdata.Quality == y.Item.UniformRefdata.Quality)
            {
                if (x.StarLv.Value > y.StarLv.Value)
                {
                    return -1;
                }
                else if (x.StarLv.Value == y.StarLv.Value)
                {
                    if (x.GemTotalLevel > y.GemTotalLevel)
                    {
                        return -1;
                    }
                    else if (x.GemTotalLevel == y.GemTotalLevel)
                    {
                        if (x.RefineLv.Value > y.RefineLv.Value)
                        {
                            return -1;
                        }
                        else if (x.RefineLv.Value == y.RefineLv.Value)
                        {
                            if (x.PyxBreakLv.Value > y.PyxBreakLv.Value)
                            {
                                return -1;
                            }
                            else if (x.PyxBreakLv.Value == y.PyxBreakLv.Value)
                            {
                                if (x.EnchantLvl.Value > y.EnchantLvl.Value)
                                {
                                    return -1;
                                }
                                else if (x.EnchantLvl.Value == y.EnchantLvl.Value)
                                {
                                    if (x.Item.UniformRefdata.ItemID < y.Item.UniformRefdata.ItemID)
                                    {
                                        return -1;
                                    }
                                    else if (x.Item.UniformRefdata.ItemID > y.Item.UniformRefdata.ItemID)
                                    {
                                        return 1;
                                    }
                                    else
                                    {
                                        return 0;
                                    }
                                }
                                else
                                {
                                    return 1;
                                }
                            }
                            else
                            {
                                return 1;
                            }
                        }
                        else
                        {
                            return 1;
                        }
                    }
                    else
                    {
                        return 1;
                    }
                }
                else
                {
                    return 1;
                }
            }
            else
            {
                return 1;
            }
        });
        // The best candidate is returned when nothing is selected or the selection is not
        // recommended for this hero. It is also returned when it has higher quality, higher
        // enchant at equal quality, or a smaller ItemID when both match. Otherwise the result is
        // null, meaning keep the selection.
        if (_list.Count > 0)
        {
            if (_CurrentSelect == null)
            {
                _recommendEquip = _list[0];
                return _recommendEquip;
            }

            if (!_CurrentSelect.refEquipData.RecommendHeroList.Contains(_heroNildId))
            {
                _recommendEquip = _list[0];
                return _recommendEquip;
            }

            if (_CurrentSelect.Item.UniformRefdata.Quality < _list[0].Item.UniformRefdata.Quality)
            {
                _recommendEquip = _list[0];
                return _recommendEquip;
            }
            else if (_CurrentSelect.Item.UniformRefdata.Quality == _list[0].Item.UniformRefdata.Quality)
            {
                if (_CurrentSelect.EnchantLvl.Value < _list[0].EnchantLvl.Value)
                {
                    _recommendEquip = _list[0];
                    return _recommendEquip;
                }
                else if (_CurrentSelect.EnchantLvl.Value == _list[0].EnchantLvl.Value)
                {
                    if (_CurrentSelect.Item.UniformRefdata.ItemID > _list[0].Item.UniformRefdata.ItemID)
                    {
                        _recommendEquip = _list[0];
                        return _recommendEquip;
                    }
                }
            }
        }
        return _recommendEquip;
    }
    #endregion

    /// <summary>
    /// Response to wearing free equipment. It moves the item from backpack to worn, sends any
    /// covered item back to the backpack, and updates the slot, hero data, recommendation and UI.
    /// _wearEquip is expected to be in the backpack under the saved id.
    /// </summary>
    void OnResp_EquipWearFree(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        isInquiring = false;
        switch (_protoRecv.InCode)
        {
            case InCodes.OpOk:
                HeroEquip _wearEquip = null;
                HeroEquip _coverEquip = null;
                if (HeroEquipDict.ContainsKey(instanceId_beCoverEquip))
                {
                    _coverEquip = HeroEquipDict[instanceId_beCoverEquip];
                }

                if (EquipBackpackDict.ContainsKey(instanceId_WearEquip))
                {
                    _wearEquip = EquipBackpackDict[instanceId_WearEquip];
                }

                if (!_wearEquip.IsEquiped)
                {
                    _wearEquip.IsEquiped = true;
                    HeroEquipDict[_wearEquip.InstanceId] = _wearEquip;
                    EquipBackpackDict.Remove(_wearEquip.InstanceId);
                    // Once worn, the item can no longer be the backpack recommendation; it is
                    // replaced a few lines below.
                    if (_wearEquip == RecommendEquip.Value)
                    {
                        RecommendEquip.Value = null;
                    }
                }

                _wearEquip.ActorID = HeroModule.BizHero.GetCurrentHero();

                if (_coverEquip != null)
                {
                    _coverEquip.ActorID = 0;
                    _coverEquip.IsEquiped = false;
                    HeroEquipDict.Remove(_coverEquip.InstanceId);
                    EquipBackpackDict[_coverEquip.InstanceId] = _coverEquip;
                    _coverEquip = null;
                }

                RecommendEquip.Value = GetRecommendEquip((EquipmentType)_wearEquip.refEquipData.Slot, _wearEquip);
                HeroEquipSlot _heroSlot = Singleton<ItemManager>.Instance.GetEquipSlotByType((EquipmentType)_wearEquip.refEquipData.Slot);
                // The old slot content is passed before the slot is overwritten on the next line,
                // so the attribute tip compares the two pieces.
                SingletonMonoBehaviour<CoDelegator>.Instance.StartCoroutine(EquipChangeTip(_wearEquip, _heroSlot.Equip.Value));
                _heroSlot.Equip.Value = _wearEquip;
                // The slot is emptied in hero data before the new item is added to it.
                HeroModule.BizHero.DataHeroUnfixEquip((EquipmentType)_wearEquip.refEquipData.Slot, _wearEquip.ActorID);
                HeroModule.BizHero.DataHeroWearEquip(_wearEquip, _wearEquip.ActorID);
                AddHeroEquipEvent();
                HeroRedPointBiz.CheckRedPoint(_wearEquip.ActorID, HeroRedPointType.HeroEquip);
                SelectedCandidateEquip.Value = null;
                Singleton<UIWindowController>.Instance.CloseWindow("CandidateEquipWin");
                WinMsg.SendMsg(WinMsgType.PutOnEquip, _heroSlot.Equip.Value.InstanceId);
                break;
            case InCodes.OpNg:
                break;
        }
    }

    /// <summary>
    /// Response to taking equipment worn by another hero. The covered item returns to the backpack,
    /// and the taken item moves to the current hero's slot. Both heroes' properties and red points
    /// are refreshed.
    /// </summary>
    void OnResp_EquipWearOccupied(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        isInquiring = false;
        CatDebugger.Log(_protoRecv.InCode);
        switch (_protoRecv.InCode)
        {
            case InCodes.OpOk:
                HeroEquip _wearEquip = null;
                HeroEquip _coverEquip = null;
                if (HeroEquipDict.ContainsKey(instanceId_beCoverEquip))
                {
                    _coverEquip = HeroEquipDict[instanceId_beCoverEquip];
                }
                if (HeroEquipDict.ContainsKey(instanceId_WearEquip))
                {
                    _wearEquip = HeroEquipDict[instanceId_WearEquip];
                }

                // The previous owner is saved before ActorID is overwritten; the recalculation and
                // red point for that hero need it.
                int oldActorId = _wearEquip.ActorID;
                if (_coverEquip != null)
                {
                    HeroModule.BizHero.DataHeroUnfixEquip((EquipmentType)_coverEquip.refEquipData.Slot, _coverEquip.ActorID);
                    _coverEquip.ActorID = 0;
                    _coverEquip.IsEquiped = false;
                    HeroEquipDict.Remove(_coverEquip.InstanceId);
                    EquipBackpackDict[_coverEquip.InstanceId] = _coverEquip;
                }

                HeroEquipSlot _heroSlot = Singleton<ItemManager>.Instance.GetEquipSlotByType((EquipmentType)_wearEquip.refEquipData.Slot);
                SingletonMonoBehaviour<CoDelegator>.Instance.StartCoroutine(EquipChangeTip(_wearEquip, _heroSlot.Equip.Value));
                _heroSlot.Equip.Value = _wearEquip;

                // The item is added to the current hero first. It is then removed from its
                // previous owner's slot, which works because ActorID still holds the old owner
                // until the next assignment.
                HeroModule.BizHero.DataHeroWearEquip(_wearEquip, HeroModule.BizHero.GetCurrentHero());
                HeroModule.BizHero.DataHeroUnfixEquip(_heroSlot.type, _wearEquip.ActorID);

                _wearEquip.ActorID = HeroModule.BizHero.GetCurrentHero();
                AddHeroEquipEvent();

                HeroModule.BizHero.CalculateProperties(oldActorId, false);
                HeroRedPointBiz.CheckRedPoint(_wearEquip.ActorID, HeroRedPointType.HeroEquip);
                HeroRedPointBiz.CheckRedPoint(oldActorId, HeroRedPointType.HeroEquip);
                SelectedCandidateEquip.Value = null;
                Singleton<UIWindowController>.Instance.CloseWindow("CandidateEquipWin");
                WinMsg.SendMsg(WinMsgType.PutOnEquip, _heroSlot.Equip.Value.InstanceId);
                break;
            case InCodes.OpNg:
                break;
        }
    }

    /// <summary>
    /// Response to removing equipment. The item moves back to the backpack, its slot is emptied,
    /// the recommendation is recomputed with no selection, and a tip shows only the lost
    /// attributes.
    /// </summary>
    void OnResp_EquipWearUnfix(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        isInquiring = false;
        switch (_protoRecv.InCode)
        {
            case InCodes.OpOk:
                if (HeroEquipDict.ContainsKey(instanceId_UnfixEquip))
                {
                    // The wearer is read before ActorID is set to 0 so hero data and red points
                    // can be updated for that hero.
                    int oldActorID = HeroEquipDict[instanceId_UnfixEquip].ActorID;
                    if (HeroEquipDict[instanceId_UnfixEquip].IsEquiped)
                    {
                        HeroEquipDict[instanceId_UnfixEquip].IsEquiped = false;
                        HeroEquipDict[instanceId_UnfixEquip].ActorID = 0;
                        EquipBackpackDict[instanceId_UnfixEquip] = HeroEquipDict[instanceId_UnfixEquip];
                        RecommendEquip.Value = GetRecommendEquip((EquipmentType)EquipBackpackDict[instanceId_UnfixEquip].refEquipData.Slot, null);
                        HeroEquipDict.Remove(instanceId_UnfixEquip);
                    }
                    switch ((EquipmentType)EquipBackpackDict[instanceId_UnfixEquip].refEquipData.Slot)
                    {
                        case EquipmentType.Weapon:
                            WeaponSlot.Equip.Value = null;
                            break;
                        case EquipmentType.Armor:
                            ArmorSlot.Equip.Value = null;
                            break;
                        case EquipmentType.Leg:
                            LegSlot.Equip.Value = null;
                            break;
                        case EquipmentType.Belt:
                            BeltSlot.Equip.Value = null;
                            break;
                        case EquipmentType.Pyx01:
                            Pyx01Slot.Equip.Value = null;
                            break;
                        case EquipmentType.Pyx02:
                            Pyx02Slot.Equip.Value = null;
                            break;
                    }
                    SingletonMonoBehaviour<CoDelegator>.Instance.StartCoroutine(EquipChangeTip(null, EquipBackpackDict[instanceId_UnfixEquip]));
                    HeroModule.BizHero.DataHeroUnfixEquip((EquipmentType)EquipBackpackDict[instanceId_UnfixEquip].refEquipData.Slot, oldActorID);
                    AddHeroEquipEvent();
                    HeroRedPointBiz.CheckRedPoint(oldActorID, HeroRedPointType.HeroEquip);
                    Singleton<UIWindowController>.Instance.CloseWindow("HeroEquipToolTipWin");
                }
                break;
            case InCodes.OpNg:
                break;
        }
    }

    /// <summary>
    /// Refine reply. For the shown equipment it computes how far the bar moved in levels, then
    /// applies the new level and experience. Example: level 3 at 40 of 100 rising to level 4 at 30
    /// of 200 gives 1 - 0.4 + 0.15 = 0.75.
    /// </summary>
    void OnRecv_EquipRefine(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.OpNg:
                CatDebugger.Log("无法精练");
                break;
            case InCodes.EquipRefineOk:
                EquipRefine _reqInfo = (EquipRefine)_protoSend.ProtoBody;
                int _instanceId = (int)_reqInfo._inst_id;
                EquipRefineOk _info = new EquipRefineOk();
                _protoRecv.UnPack(_info);
                if (CurShowEquip.Value != null && _instanceId == CurShowEquip.Value.InstanceId)
                {
                    RefEqurefine _refMy = RefEqurefine.GetRefData(CurShowEquip.Value.Item.UniformRefdata.Quality, CurShowEquip.Value.refEquipData.Slot, CurShowEquip.Value.RefineLv.Value);
                    float _value = 0;
                    if (CurShowEquip.Value.RefineLv.Value < _info._refine_level)
                    {
                        RefEqurefine _refLevelUp = RefEqurefine.GetRefData(CurShowEquip.Value.Item.UniformRefdata.Quality, CurShowEquip.Value.refEquipData.Slot, _info._refine_level);
                        _value = 1 - (float)CurShowEquip.Value.RefineExp.Value / (float)_refMy.refineExp + (float)_info._refine_exp / (float)_refLevelUp.refineExp;
                        // Each level strictly between the old and the new one adds a full 1. Going
                        // from 3 to 6 adds 2 for levels 4 and 5.
                        for (int i = CurShowEquip.Value.RefineLv.Value + 1; i < _info._refine_level; i++)
                        {
                            _value += 1;
                        }
                    }
                    else
                    {
                        // Without a level change, the progress is just the experience difference
                        // over the current level's requirement.
                        _value = (float)_info._refine_exp / (float)_refMy.refineExp - (float)CurShowEquip.Value.RefineExp.Value / (float)_refMy.refineExp;
                    }

                    int _refineOld = CurShowEquip.Value.RefineLv.Value;
                    bool changeRefineLv = false;
                    if (CurShowEquip.Value.RefineLv.Value != _info._refine_level)
                    {
                        changeRefineLv = true;
                    }
                    CurShowEquip.Value.RefineLv.Value = _info._refine_level;
                    CurShowEquip.Value.RefineExp.Value = _info._refine_exp;

                    WinMsg.SendMsg(WinMsgType.EquipRefineSuccess, new object[] { _value, _refineOld, _info._rate_list });

                    // Properties are recalculated only when the refine level changed; experience
                    // alone does not change them.
                    if (changeRefineLv)
                    {
                        HeroModule.BizHero.CalculateProperties(CurShowEquip.Value.ActorID, false);
                    }

                    HeroRedPointBiz.CheckRedPoint(CurShowEquip.Value.ActorID, HeroRedPointType.HeroEquip);
                }
                else if (HeroEquipDict.ContainsKey(_instanceId))
                {
                    // Worn equipment that is not on show only gets its values updated. The message
                    // carries no payload because no progress was computed.
                    HeroEquip _hero = HeroEquipDict[_instanceId];
                    bool changeRefineLv = false;
                    if (_hero.RefineLv.Value != _info._refine_level)
                    {
                        changeRefineLv = true;
                    }
                    _hero.RefineLv.Value = _info._refine_level;
                    _hero.RefineExp.Value = _info._refine_exp;

                    WinMsg.SendMsg(WinMsgType.EquipRefineSuccess, null);
                    if (changeRefineLv)
                    {
                        HeroModule.BizHero.CalculateProperties(_hero.ActorID, false);
                    }
                    HeroRedPointBiz.CheckRedPoint(_hero.ActorID, HeroRedPointType.HeroEquip);
                }

                break;
        }
    }

    /// <summary>
    /// One-key refine reply. It computes progress in levels as the single refine does, and also the
    /// experience used. That is what remained of the current level, plus the new experience, plus
    /// the full requirement of every level in between.
    /// </summary>
    void OnRecv_EquipRefineOneKey(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.OpNg:
                CatDebugger.Log("无法精练");
                break;
            case InCodes.EquipRefineOk:
                EquipRefineOnekey _reqInfo = (EquipRefineOnekey)_protoSend.ProtoBody;
                int _instanceId = (int)_reqInfo._inst_id;
                EquipRefineOk _info = new EquipRefineOk();
                _protoRecv.UnPack(_info);
                if (CurShowEquip.Value != null && _instanceId == CurShowEquip.Value.InstanceId)
                {
                    RefEqurefine _refMy = RefEqurefine.GetRefData(CurShowEquip.Value.Item.UniformRefdata.Quality, CurShowEquip.Value.refEquipData.Slot, CurShowEquip.Value.RefineLv.Value);
                    float _value = 0;
                    int _costExp = 0;
                    if (CurShowEquip.Value.RefineLv.Value < _info._refine_level)
                    {
                        RefEqurefine _refLevelUp = RefEqurefine.GetRefData(CurShowEquip.Value.Item.UniformRefdata.Quality, CurShowEquip.Value.refEquipData.Slot, _info._refine_level);
                        // On reaching level 50 a fixed 0.1 is added instead of a fraction of the
                        // new level's requirement.
                        if (_info._refine_level == 50)
                        {
                            _value = 1 - (float)CurShowEquip.Value.RefineExp.Value / (float)_refMy.refineExp + 0.1f;
                        }
                        else
                        {
                            _value = 1 - (float)CurShowEquip.Value.RefineExp.Value / (float)_refMy.refineExp + (float)_info._refine_exp / (float)_refLevelUp.refineExp;
                        }
                        // Example: level 3 at 40 of 100 reaching level 5 at 30 costs 60 + 30, plus
                        // level 4's requirement added in the loop.
                        _costExp = _refMy.refineExp - CurShowEquip.Value.RefineExp.Value + _info._refine_exp;
                        for (int i = CurShowEquip.Value.RefineLv.Value + 1; i < _info._refine_level; i++)
                        {
                            _value += 1;
                            _costExp += (RefEqurefine.GetRefData(CurShowEquip.Value.Item.UniformRefdata.Quality, CurShowEquip.Value.refEquipData.Slot, i)).refineExp;
                        }
                    }
                    else
                    {
                        _value = (float)_info._refine_exp / (float)_refMy.refineExp - (float)CurShowEquip.Value.RefineExp.Value / (float)_refMy.refineExp;
                        _costExp = _info._refine_exp - CurShowEquip.Value.RefineExp.Value;
                    }

                    int _refineOld = CurShowEquip.Value.RefineLv.Value;
                    CurShowEquip.Value.RefineLv.Value = _info._refine_level;
                    CurShowEquip.Value.RefineExp.Value = _info._refine_exp;

                    WinMsg.SendMsg(WinMsgType.EquipRefineSuccess, new object[] { _value, _refineOld, _info._rate_list, (int)_info._stone_cost, _costExp });
                    HeroModule.BizHero.CalculateProperties(CurShowEquip.Value.ActorID, false);
                    HeroRedPointBiz.CheckRedPoint(CurShowEquip.Value.ActorID, HeroRedPointType.HeroEquip);
                }
                else if (HeroEquipDict.ContainsKey(_instanceId))
                {
                    HeroEquip _hero = HeroEquipDict[_instanceId];
                    _hero.RefineLv.Value = _info._refine_level;
                    _hero.RefineExp.Value = _info._refine_exp;   

                    WinMsg.SendMsg(WinMsgType.EquipRefineSuccess, null);
                    HeroModule.BizHero.CalculateProperties(_hero.ActorID, false);
                    HeroRedPointBiz.CheckRedPoint(_hero.ActorID, HeroRedPointType.HeroEquip);
                }

                break;
        }
    }

    /// <summary>
    /// Pyx strengthening reply. Experience used is the new minus old experience plus the CostExp of
    /// each level passed. Example: level 2 at 50 to level 3 at 20, with level 2 costing 100, gives
    /// 70. Progress is new experience over the new level's cost, plus 1 if the level rose at all.
    /// </summary>
    void OnRecv_DoPyxStrengthening(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.OpNg:
                CatDebugger.Log("无法强化圣器");
                break;
            case InCodes.EquipHallowsUpOk:
                EquipHallowsUp _reqInfo = (EquipHallowsUp)_protoSend.ProtoBody;
                int _instanceId = (int)_reqInfo._inst_id;
                EquipHallowsUpOk _info = new EquipHallowsUpOk();
                _protoRecv.UnPack(_info);
                if (CurShowEquip.Value != null && _instanceId == CurShowEquip.Value.InstanceId)
                {
                    int _costExp = (int)_info._exp - CurShowEquip.Value.PyxExp.Value;
                    int _lv = _info._level - CurShowEquip.Value.EnchantLvl.Value;
                    float _value = (float)_info._exp / (float)(RefPyxUp.GetRefData(CurShowEquip.Value.Item.UniformRefdata.Quality, _info._level).CostExp);
                    if (_lv > 0)
                    {
                        _value += 1;
                    }

                    if (_lv != 0)
                    {
                        for (int i = CurShowEquip.Value.EnchantLvl.Value; i < _info._level; i++)
                        {
                            RefPyxUp _ref = RefPyxUp.GetRefData(CurShowEquip.Value.Item.UniformRefdata.Quality, i);
                            _costExp += _ref.CostExp;
                        }
                    }
                    CurShowEquip.Value.PyxExp.Value = (int)_info._exp;
                    CurShowEquip.Value.EnchantLvl.Value = _info._level;

                    // The consumed instances come from the sent request and are removed from the
                    // backpack one by one. Each removal raises its own delete event.
                    for (int i = 0; i < _reqInfo._cost_inst_ids.Count; i++)
                    {
                        ItemManager.Instance.DeleteEquipFromBackpack((int)_reqInfo._cost_inst_ids[i]);
                    }

                    WinMsg.SendMsg(WinMsgType.PyxUpSuccess, new object[] { _reqInfo._cost_inst_ids, _costExp, _lv, _value });
                    HeroModule.BizHero.CalculateProperties(CurShowEquip.Value.ActorID, false);
                    HeroRedPointBiz.CheckRedPoint(CurShowEquip.Value.ActorID, HeroRedPointType.HeroEquip);
                }
                else if (HeroEquipDict.ContainsKey(_instanceId))
                {
                    HeroEquip _hero = HeroEquipDict[_instanceId];
                    _hero.PyxExp.Value = (int)_info._exp;
                    _hero.EnchantLvl.Value = _info._level;

                    for (int i = 0; i < _reqInfo._cost_inst_ids.Count; i++)
                    {
                         ItemManager.Instance.DeleteEquipFromBackpack((int)_reqInfo._cost_inst_ids[i]);
                    }

                    WinMsg.SendMsg(WinMsgType.PyxUpSuccess, null);
                    HeroModule.BizHero.CalculateProperties(_hero.ActorID, false);
                    HeroRedPointBiz.CheckRedPoint(_hero.ActorID, HeroRedPointType.HeroEquip);
                }
                break;
        }
    }

    /// <summary>
    /// Pyx break reply. The consumed instances are removed first, and the break level of the
    /// matching equipment is raised by one locally.
    /// </summary>
    void OnRecv_DoPyxBreak(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch(_protoRecv.InCode)
        {
            case InCodes.OpNg:
                CatDebugger.Log("无法强化圣器");
                break;
            case InCodes.EquipHallowsBreakOk:
                EquipHallowsBreak _reqInfo = (EquipHallowsBreak)_protoSend.ProtoBody;
                int _instanceId = (int)_reqInfo._inst_id;
                EquipHallowsBreakOk _info = new EquipHallowsBreakOk();
                _protoRecv.UnPack(_info);

                for (int i = 0; i < _reqInfo._cost_inst_ids.Count; i++)
                {
                    ItemManager.Instance.DeleteEquipFromBackpack((int)_reqInfo._cost_inst_ids[i]);
                }

                if (CurShowEquip.Value != null && _instanceId == CurShowEquip.Value.InstanceId)
                {
                    CurShowEquip.Value.PyxBreakLv.Value += 1;
                    WinMsg.SendMsg(WinMsgType.PyxBreakSuccess, new object[] { true });
                    HeroModule.BizHero.CalculateProperties(CurShowEquip.Value.ActorID, false);
                    HeroRedPointBiz.CheckRedPoint(CurShowEquip.Value.ActorID, HeroRedPointType.HeroEquip);
                }
                else if (HeroEquipDict.ContainsKey(_instanceId))
                {
                    HeroEquip _hero = HeroEquipDict[_instanceId];
                    _hero.PyxBreakLv.Value += 1;
                    WinMsg.SendMsg(WinMsgType.PyxBreakSuccess);
                    HeroModule.BizHero.CalculateProperties(_hero.ActorID, false);
                    HeroRedPointBiz.CheckRedPoint(_hero.ActorID, HeroRedPointType.HeroEquip);
                }
                break;
        }
    }
    
    /// <summary>
    /// Coroutine that floats attribute changes when equipment in the hero window changes, and does
    /// nothing if that window is closed. It adds up the new item's base attributes and set bonus
    /// and subtracts the old item's, matching entries by display name. It then shows one message
    /// per entry, waiting 0.8 seconds after each.
    /// </summary>
    IEnumerator EquipChangeTip(HeroEquip newEquip = null, HeroEquip oldEquip = null)
    {
        if(!Singleton<UIWindowController>.Instance.IsWindowOpened("HeroEquipWin"))
        {
            yield break;
        }
        GameObject HeroExhibition = GameObject.Find("HeroExhibition");
        GameObject ShowPoint = HeroExhibition.transform.Find("ShowPoint").gameObject;
        Camera camera = HeroExhibition.transform.Find("HeroCamera").GetComponent<Camera>();

        //用于存储属性名字
        List<string> attributeName = new List<string>();
        //用于存储属性值
        List<int> attributeValue = new List<int>();
        //用于存储属性类型
        List<ActorPropertyType> attributeType = new List<ActorPropertyType>();
        // When both pieces share an ItemID, set bonuses are skipped on both sides because the set
        // count does not change.
        bool isSameEquip = false;
        if (newEquip != null && oldEquip != null)
        {
            if(newEquip.refEquipData.ItemID == oldEquip.refEquipData.ItemID)
            {
                isSameEquip = true;
            }
        }
        if (newEquip != null)
        {
            for (int i = 0; i < newEquip.refEquipData.BaseAttributeValue.Count; i++)
            {
                attributeValue.Add((int)newEquip.refEquipData.GetBasePropertyValue(i, newEquip.EnchantLvl.Value,
                      newEquip.RefineLv.Value, newEquip.StarLv.Value, newEquip.StarPhase.Value, newEquip.UnlockSlotLevel));
                attributeName.Add(newEquip.refEquipData.GetBasePropertyName(i));
                attributeType.Add(newEquip.refEquipData.BaseAttributeType[i]);
            }

            //装备套装计算
            if (newEquip.refEquipData.SuitID != 0 && !isSameEquip)
            {
                RefEquipSuit _suitData = RefEquipSuit.GetRefData(newEquip.refEquipData.SuitID);
                // The count comes from hero data as it is when StartCoroutine is called, since the
                // coroutine runs straight through until its first yield. Adding 1 gives the count
                // after wearing. Reaching 2, 3 or 4 adds that bonus tier.
                int suitNum = HeroModule.BizHero.GetHeroEquipSuitNum(HeroModule.BizHero.GetCurrentHero(), _suitData.suitId);
                suitNum += 1;
                if (suitNum == 2)
                {
                    for (int i = 0; i < _suitData.twoSuitKey.Count; i++)
                    {
                        bool isFind = false;
                        for (int j = 0; j < attributeName.Count; j++)
                        {
                            if (attributeName[j] == RefLanguage.GetLanguage(_suitData.twoSuitKey[i].ToString()).Content)
                            {
                                attributeValue[j] += _suitData.twoSuitItem[i];
                                isFind = true;
                                break;
                            }
                        }
                        if (!isFind)
                        {
                            attributeValue.Add(_suitData.twoSuitItem[i]);
                            attributeName.Add(RefLanguage.GetLanguage(_suitData.twoSuitKey[i].ToString()).Content);
                            attributeType.Add(_suitData.twoSuitKey[i]);
                        }
                    }
                }
                else if (suitNum == 3)
                {
                    for (int i = 0; i < _suitData.threeSuitKey.Count; i++)
                    {
                        bool isFind = false;
                        for (int j = 0; j < attributeName.Count; j++)
                        {
                            if (attributeName[j] == RefLanguage.GetLanguage(_suitData.threeSuitKey[i].ToString()).Content)
                            {
                                attributeValue[j] += _suitData.threeSuitItem[i];
                                isFind = true;
                                break;
                            }
                        }
                        if (!isFind)
                        {
                            attributeValue.Add(_suitData.threeSuitItem[i]);
                            attributeName.Add(RefLanguage.GetLanguage(_suitData.threeSuitKey[i].ToString()).Content);
                            attributeType.Add(_suitData.threeSuitKey[i]);
                        }
                    }
                }
                else if (suitNum == 4)
                {
                    for (int i = 0; i < _suitData.fourSuitKey.Count; i++)
                    {
                        bool isFind = false;
                        for (int j = 0; j < attributeName.Count; j++)
                        {
                            if (attributeName[j] == RefLanguage.GetLanguage(_suitData.fourSuitKey[i].ToString()).Content)
                            {
                                attributeValue[j] += _suitData.fourSuitItem[i];
                                isFind = true;
                                break;
                            }
                        }
                        if (!isFind)
                        {
                            attributeValue.Add(_suitData.fourSuitItem[i]);
                            attributeName.Add(RefLanguage.GetLanguage(_suitData.fourSuitKey[i].ToString()).Content);
                            attributeType.Add(_suitData.fourSuitKey[i]);
                        }
                    }
                }
            }
        }
        if (oldEquip != null)
        {
            //循环遍历，如果属性名相同，则去掉，并增加相反数
            for (int i = 0; i < oldEquip.refEquipData.BaseAttributeValue.Count; i++)
            {
                bool isFind = false;
                for (int j = 0; j < attributeName.Count; j++)
                {
                    if (attributeName[j] == oldEquip.refEquipData.GetBasePropertyName(i))
                    {
                        attributeValue[j] -= (int)oldEquip.refEquipData.GetBasePropertyValue(i, oldEquip.EnchantLvl.Value,
                            oldEquip.RefineLv.Value, oldEquip.StarLv.Value, oldEquip.StarPhase.Value, oldEquip.UnlockSlotLevel);
                        isFind = true;
                        break;
                    }
                }
                //如果不相同则直接添加相反的值
                if (!isFind)
                {
                    attributeValue.Add(-(int)oldEquip.refEquipData.GetBasePropertyValue(i, oldEquip.EnchantLvl.Value,
                         oldEquip.RefineLv.Value, oldEquip.StarLv.Value, oldEquip.StarPhase.Value, oldEquip.UnlockSlotLevel));
                    attributeName.Add(oldEquip.refEquipData.GetBasePropertyName(i));
                    attributeType.Add(oldEquip.refEquipData.BaseAttributeType[i]);
                }
            }
            //装备套装计算
            if (oldEquip.refEquipData.SuitID != 0 && !isSameEquip)
            {
                RefEquipSuit _suitData = RefEquipSuit.GetRefData(oldEquip.refEquipData.SuitID);
                // Subtracting 1 gives the count after removal. Falling to 1, 2 or 3 takes away the
                // two, three or four piece tier that was lost.
                int suitNum = HeroModule.BizHero.GetHeroEquipSuitNum(HeroModule.BizHero.GetCurrentHero(), _suitData.suitId);
                suitNum -= 1;
                if (suitNum == 1)
                {
                    for (int i = 0; i < _suitData.twoSuitKey.Count; i++)
                    {
                        bool isFind = false;
                        for (int j = 0; j < attributeName.Count; j++)
                        {
                            if (attributeName[j] == RefLanguage.GetLanguage(_suitData.twoSuitKey[i].ToString()).Content)
                            {
                                attributeValue[j] -= _suitData.twoSuitItem[i];
                                isFind = true;
                                break;
                            }
                        }
                        if (!isFind)
                        {
                            attributeValue.Add(-_suitData.twoSuitItem[i]);
                            attributeName.Add(RefLanguage.GetLanguage(_suitData.twoSuitKey[i].ToString()).Content);
                            attributeType.Add(_suitData.twoSuitKey[i]);
                        }
                    }
                }
                else if (suitNum == 2)
                {
                    for (int i = 0; i < _suitData.threeSuitKey.Count; i++)
                    {
                        bool isFind = false;
                        for (int j = 0; j < attributeName.Count; j++)
                        {
                            if (attributeName[j] == RefLanguage.GetLanguage(_suitData.threeSuitKey[i].ToString()).Content)
                            {
                                attributeValue[j] -= _suitData.threeSuitItem[i];
                                isFind = true;
                                break;
                            }
                        }
                        if (!isFind)
                        {
                            attributeValue.Add(-_suitData.threeSuitItem[i]);
                            attributeName.Add(RefLanguage.GetLanguage(_suitData.threeSuitKey[i].ToString()).Content);
                            attributeType.Add(_suitData.threeSuitKey[i]);
                        }
                    }
                }
                else if (suitNum == 3)
                {
                    for (int i = 0; i < _suitData.fourSuitKey.Count; i++)
                    {
                        bool isFind = false;
                        for (int j = 0; j < attributeName.Count; j++)
                        {
                            if (attributeName[j] == RefLanguage.GetLanguage(_suitData.fourSuitKey[i].ToString()).Content)
                            {
                                attributeValue[j] -= _suitData.fourSuitItem[i];
                                isFind = true;
                                break;
                            }
                        }
                        if (!isFind)
                        {
                            attributeValue.Add(-_suitData.fourSuitItem[i]);
                            attributeName.Add(RefLanguage.GetLanguage(_suitData.fourSuitKey[i].ToString()).Content);
                            attributeType.Add(_suitData.fourSuitKey[i]);
                        }
                    }
                }
            }
        }
        
        // Attribute types 21 and above are shown as percentages using integer division by 100, so
        // 250 shows as +2%. Entries that net to 0 show nothing but still wait.
        for (int i = 0; i < attributeValue.Count; i++)
        {
            if(attributeValue[i] > 0)
            {
                if ((int)attributeType[i] >= 21)
                {
                    GameMessage.NotifyMessage(string.Format("{0} +{1}%", attributeName[i], attributeValue[i] / 100),
                        ShowPoint.transform.position, RefGeneral.GetIntValue("HeroEquipAttributeUp"), camera);

                }
                else
                {
                    GameMessage.NotifyMessage(string.Format("{0} +{1}", attributeName[i], attributeValue[i]),
                        ShowPoint.transform.position, RefGeneral.GetIntValue("HeroEquipAttributeUp"), camera);
                }
            }
            else if(attributeValue[i] < 0)
            {
                if ((int)attributeType[i] >= 21)
                {
                    GameMessage.NotifyMessage(string.Format("{0} {1}%", attributeName[i], attributeValue[i] / 100),
                        ShowPoint.transform.position, RefGeneral.GetIntValue("HeroEquipAttributeDown"), camera);

                }
                else
                {
                    GameMessage.NotifyMessage(string.Format("{0} {1}", attributeName[i], attributeValue[i]),
                        ShowPoint.transform.position, RefGeneral.GetIntValue("HeroEquipAttributeDown"), camera);
                }
            }
            yield return new WaitForSeconds(0.8f);
        }
    }
    #region 符文
    /// <summary>
    /// Glyph state shared between the glyph windows and the replies below. CurGlyphs is the slot
    /// being upgraded. CurUnlock is the slot id the unlock reply marks as unlocked, so it must be
    /// set before SlotUnlock is called.
    /// </summary>
    public EquipSlotGlyphs CurGlyphs = null;
    public int CurUnlock = 1;
    /// <summary>
    /// Pending request context: the slot being inlaid, whether temporary storage is for an inlaid
    /// glyph, and the count of unlocked slots used by the replace reply.
    /// </summary>
    int CurInlayID;
    bool IsInlayTemporary;
    public int CurAlreadyunlock;
    /// <summary>
    /// UI copy of the shown equipment's pending random glyph. It is updated together with
    /// GlyphsRandom in every reply, and 0 means none is pending.
    /// </summary>
    public ReactiveProperty<int> WinGlyphsRandom = new ReactiveProperty<int>(0);
    /// <summary>
    /// Slot ids saved by TakeOut, InlayTemporaryStorage and Replace for their replies.
    /// </summary>
    int TakeOutSlot;
    int TemporaryStorageID;
    int ReplaceOnID;
    RefGlyphsUnlock Unlockinfo;

    /// <summary>
    /// Counts unlocked slots on the shown equipment into CurAlreadyunlock. The replace reply scans
    /// only that many entries, so this must be current.
    /// </summary>
    public void GetAlreadyunlock()
    {
        CurAlreadyunlock = 0;
        for (int i = 0; i < CurShowEquip.Value.EquipGlyphs.Count; i++)
        {
            if (CurShowEquip.Value.EquipGlyphs[i].IsUnlock)
            {
                CurAlreadyunlock++;
            }
        }
    }

    /// <summary>
    /// The maximum level table is indexed by quality minus 2, so quality 2 reads entry 0. Item id 0
    /// always gives false.
    /// </summary>
    public bool IsGlyMax(int _itemid, int _leven)
    {
        if (_itemid != 0)
        {
            RefGlyphs _ref = RefGlyphs.GetRefData(_itemid);
            return _leven == Singleton<GeneralDefine>.Instance.GlyphyMaxLevel[_ref.quality - 2];
        }

        return false;
    }

    /// <summary>
    /// True when any inlaid glyph shares its attribute with the pending random glyph. With no
    /// pending glyph it is false.
    /// </summary>
    public bool GetAllIsSame()
    {
        RefGlyphs _ref = null;
        if (CurShowEquip.Value.GlyphsRandom.Value != 0)
        {
            _ref = RefGlyphs.GetRefData(CurShowEquip.Value.GlyphsRandom.Value);
        }
        for (int i = 0; i < CurShowEquip.Value.EquipGlyphs.Count; i++)
        {
            if (CurShowEquip.Value.GlyphsRandom.Value != 0 && CurShowEquip.Value.EquipGlyphs[i].SlotItemID != 0)
            {
                RefGlyphs _refAll = RefGlyphs.GetRefData(CurShowEquip.Value.EquipGlyphs[i].SlotItemID);
                if (_refAll.attr == _ref.attr)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// True when this glyph shares its attribute with the pending random glyph. Item 0 or no
    /// pending glyph gives false.
    /// </summary>
    public bool GetItemSame(int _item)
    {
        if (_item == 0)
        {
            return false;
        }
        if (CurShowEquip.Value.GlyphsRandom.Value != 0)
        {
            RefGlyphs _ref = RefGlyphs.GetRefData(CurShowEquip.Value.GlyphsRandom.Value);
            RefGlyphs _itemRef = RefGlyphs.GetRefData(_item);
            if (_itemRef.attr == _ref.attr)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Single random roll for the shown equipment. The reply sets the pending glyph.
    /// </summary>
    public void RandomGlyphs()
    {
        ProtoSender.Send_EquipGlyphsRandom((uint)CurShowEquip.Value.InstanceId, OnRecv_EquipGlyphsRandom);
    }

    /// <summary>
    /// Sends a quick roll with a count of 10; it uses the same reply handler as the single roll.
    /// </summary>
    public void RandomGlyphstimes()
    {
        ProtoSender.Send_EquipGlyphsQuickRandom((uint)CurShowEquip.Value.InstanceId, 10, OnRecv_EquipGlyphsRandom);
    }

    /// <summary>
    /// Upgrades the glyph in CurGlyphs, sending its slot and item id.
    /// </summary>
    public void GlyphsUp()
    {
        ProtoSender.Send_EquipGlyphsUp((uint)CurShowEquip.Value.InstanceId, (byte)CurGlyphs.SlotID, (ushort)CurGlyphs.SlotItemID, OnRecv_EquipGlyphsUp);
    }

    /// <summary>
    /// Recycles the pending random glyph, passing the fixed slot argument 200 that several glyph
    /// calls use.
    /// </summary>
    public void Recycle()
    {
        ProtoSender.Send_EquipGlyphsDelete((uint)CurShowEquip.Value.InstanceId, 200, (ushort)CurShowEquip.Value.GlyphsRandom.Value, OnRecv_EquipGlyphsDelete);
    }

    /// <summary>
    /// Inlays the pending glyph into _SlotID, saving the slot for the reply.
    /// </summary>
    public void Inlay(int _SlotID)
    {
        CurInlayID = _SlotID;
        ProtoSender.Send_EquipGlyphsInlay((uint)CurShowEquip.Value.InstanceId, (byte)(_SlotID), 200, OnRecv_EquipGlyphsInlay);
    }

    /// <summary>
    /// Takes the glyph in storage slot _SlotID back out as the pending glyph.
    /// </summary>
    public void TakeOut(int _SlotID)
    {
        TakeOutSlot = _SlotID;
        ProtoSender.Send_EquipGlyphsTakeout((uint)CurShowEquip.Value.InstanceId, (byte)_SlotID, OnRecv_EquipGlyphsTakeout);
    }

    public delegate void EquGlyphs();

    public event EquGlyphs GetEquGlyphsRandomEvent;

    /// <summary>
    /// Notifies the window that a new random glyph is pending.
    /// </summary>
    public void GetRandomGlyphs()
    {
        if (GetEquGlyphsRandomEvent != null)
        {
            GetEquGlyphsRandomEvent();
        }
    }

    public event EquGlyphs GetEquGlyphsSlotEvent;

    /// <summary>
    /// Notifies the glyph windows that slot contents changed; most glyph replies call it.
    /// </summary>
    public void SlotChangGlyphs()
    {
        if (GetEquGlyphsSlotEvent != null)
        {
            GetEquGlyphsSlotEvent();
        }
    }

    public event EquGlyphs EquGlyphsUpWin;

    public void EquGlyphsUpOk()
    {
        if (EquGlyphsUpWin != null)
        {
            EquGlyphsUpWin();
        }
    }

    public event EquGlyphs EquGlyphsUnlock;

    public event EquGlyphs EquGlyphsTakeout;

    public event EquGlyphs EquTakeorInEffect;

    public void EquTakeorInEffectShow()
    {
        if (EquTakeorInEffect != null)
        {
            EquTakeorInEffect();
        }
    }

    public event EquGlyphs EquChipShow;

    public void EquChipShowEffect()
    {
        if (EquChipShow != null)
        {
            EquChipShow();
        }
    }

    /// <summary>
    /// Moves the pending random glyph into temporary storage. The flag set after sending makes the
    /// reply use its pending-glyph branch.
    /// </summary>
    public void TemporaryStorage()
    {
        ProtoSender.Send_EquipGlyphsTemporary((uint)CurShowEquip.Value.InstanceId, 200, (ushort)CurShowEquip.Value.GlyphsRandom.Value, OnRecv_EquipGlyphsTemporary);
        IsInlayTemporary = false;
    }

    /// <summary>
    /// Moves the glyph inlaid in _SlotID into temporary storage; the flag makes the reply use its
    /// inlaid branch.
    /// </summary>
    public void InlayTemporaryStorage(int _SlotItem, int _SlotID)
    {
        TemporaryStorageID = _SlotID;
        ProtoSender.Send_EquipGlyphsTemporary((uint)CurShowEquip.Value.InstanceId, (byte)_SlotID, (ushort)_SlotItem, OnRecv_EquipGlyphsTemporary);
        IsInlayTemporary = true;
    }

    /// <summary>
    /// Returns the number of occupied storage entries, not a flag; callers compare it with the
    /// capacity themselves.
    /// </summary>
    public int IsTemporaryStorageIdfull()
    {
        int _count = 0;
        for (int i = 0; i < CurShowEquip.Value.EquipGlyphsTemp.Count; i++)
        {
            if (CurShowEquip.Value.EquipGlyphsTemp[i].SlotItemID != 0)
            {
                _count++;
            }
        }
        return _count;
    }

    /// <summary>
    /// Sends only the target slot. _OffID is accepted but not sent or stored.
    /// </summary>
    public void Replace(int _OnID, int _OffID)
    {
        ReplaceOnID = _OnID;
        ProtoSender.Send_EquipGlyphsReplace((uint)CurShowEquip.Value.InstanceId, 200, (byte)_OnID, OnRecv_EquipGlyphsReplace);
    }

    /// <summary>
    /// Sends the unlock for _slot. The reply marks the slot named by CurUnlock and raises
    /// UnlockSlotLevel by one.
    /// </summary>
    public void SlotUnlock(int _slot, RefGlyphsUnlock _unlock)
    {
        Unlockinfo = _unlock;
        ProtoSender.Send_EquipGlyphsSlotUnlock((uint)CurShowEquip.Value.InstanceId, (byte)_slot, OnRecv_EquipGlyphsSlotUnlock);
    }

    /// <summary>
    /// On success, unlocks the matching slot, notifies the glyph windows, closes the unlock window,
    /// shows a tip, signals a stage change and recalculates the wearer's properties.
    /// </summary>
    void OnRecv_EquipGlyphsSlotUnlock(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.OpNg:
                CatDebugger.Log("无法解锁");
                break;
            case InCodes.OpOk:
                CurShowEquip.Value.UnlockSlotLevel++;
                for (int i = 0; i < CurShowEquip.Value.EquipGlyphs.Count; i++)
                {
                    if (CurUnlock == CurShowEquip.Value.EquipGlyphs[i].SlotID)
                    {
                        CurShowEquip.Value.EquipGlyphs[i].IsUnlock = true;
                    }
                }

                if (EquGlyphsUnlock != null)
                {
                    EquGlyphsUnlock();
                }

                SlotChangGlyphs();
                Singleton<UIWindowController>.Instance.CloseWindow("EquipGlyphsUnlockWin");
                GameMessage.TipsMessage(GameMessage.GetLang("GlyphsUnlockSuccessTip"));

                //判断是否开启装备打孔高级解锁
                MsgSender.SendMsg(SendType.EquipGlyStageChange);

                //计算英雄属性
                HeroModule.BizHero.CalculateProperties(CurShowEquip.Value.ActorID, false);
                break;
        }
    }


    #region 协议
    /// <summary>
    /// Random roll reply. A failure shows the chance tip. On success, the rolled id becomes the
    /// pending glyph on the equipment and in the window copy, shards gained play an effect, free or
    /// diamond roll counters change, and the random event fires for a non-zero id.
    /// </summary>
    void OnRecv_EquipGlyphsRandom(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {

        switch (_protoRecv.InCode)
        {
            case InCodes.OpNg:
                GameMessage.TipsMessage(GameMessage.GetLang("GlyphsRandomChanceTip"));
                CatDebugger.Log("随机失败");

                break;
            case InCodes.EquipGlyphsRandomOk:
                EquipGlyphsRandomOk _info = new EquipGlyphsRandomOk();
                _protoRecv.UnPack(_info);
                CurShowEquip.Value.GlyphsRandom.Value = _info._slot_glyphs_id;
                WinGlyphsRandom.Value = _info._slot_glyphs_id;
                if (_info._shard_quantity != 0)
                {
                    EquChipShowEffect();

                }
                //消耗
                CatDebugger.Log("免费使用" + _info._free_tms + "石头" + _info._stone_tms + "钻石" + _info._dia_tms);
                Expend(_info._free_tms, _info._stone_tms, _info._dia_tms);

                if (CurShowEquip.Value.GlyphsRandom.Value != 0)
                {
                    GetRandomGlyphs();
                }
                MsgSender.SendMsg(SendType.EquipGlyStageChange);
                break;
        }
    }
    //随机消耗钻石
    public int GetRandomDiamond(int _vale)
    {
        // Finds the row whose order range contains _vale and returns its diamond cost. Rows from 1
        // to GetMaxCount() - 1 are checked, and 0 is returned when none matches.
        for (int i = 1; i < RefGlyphsDia.GetMaxCount(); i++)
        {
            RefGlyphsDia _dia = RefGlyphsDia.GetRefData(i);
            if (_vale >= _dia.orderMin && _vale <= _dia.orderMax)
            {
                return _dia.costDia;
            }
        }

        return 0;
    }
    //随机术消耗道具
    void Expend(int _free_tms, int _stone_tms, int _dia_tms)
    {
        //先计算免费次数
        if (Singleton<CharacterMgr>.Instance.GlyphsRandom.Value > 0)
        {
            // While free rolls remain, the free count drops by the free rolls used. Otherwise the
            // diamond roll counter rises by the diamond rolls. The stone count appears only in the
            // log.
            Singleton<CharacterMgr>.Instance.GlyphsRandom.Value -= _free_tms;
        }
        else
        {
            Singleton<CharacterMgr>.Instance.GlyphsDiamondRandom.Value += _dia_tms;
        }

    }

    /// <summary>
    /// Recycle reply; its success code is EquipGlyphsShardAdd. It plays the shard effect and clears
    /// the pending glyph on the equipment and in the window copy.
    /// </summary>
    void OnRecv_EquipGlyphsDelete(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {

        switch (_protoRecv.InCode)
        {
            case InCodes.OpNg:
                CatDebugger.Log("回收失败");
                break;

            case InCodes.EquipGlyphsShardAdd:
                EquipGlyphsShardAdd _info = new EquipGlyphsShardAdd();
                _protoRecv.UnPack(_info);
                CatDebugger.Log("回收" + _info._quantity);
                EquChipShowEffect();
                CurShowEquip.Value.GlyphsRandom.Value = 0;
                WinGlyphsRandom.Value = 0;
                SlotChangGlyphs();
                MsgSender.SendMsg(SendType.EquipGlyStageChange);
                break;
        }
    }

    /// <summary>
    /// Inlay reply. The first slot matching CurInlayID gets the pending glyph at level 1, but only
    /// if one is pending. The pending glyph is then cleared.
    /// </summary>
    void OnRecv_EquipGlyphsInlay(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {

        switch (_protoRecv.InCode)
        {
            case InCodes.OpNg:
                CatDebugger.Log("镶嵌失败");
                break;
            case InCodes.OpOk:
                for (int i = 0; i < CurShowEquip.Value.EquipGlyphs.Count; i++)
                {
                    if (CurInlayID == CurShowEquip.Value.EquipGlyphs[i].SlotID && CurShowEquip.Value.GlyphsRandom.Value != 0)
                    {
                        CurShowEquip.Value.EquipGlyphs[i].SlotItemID = CurShowEquip.Value.GlyphsRandom.Value;
                        CurShowEquip.Value.EquipGlyphs[i].Level = 1;
                        CurShowEquip.Value.GlyphsRandom.Value = 0;
                        WinGlyphsRandom.Value = 0;
                        break;
                    }
                }
                SlotChangGlyphs();
                EquTakeorInEffectShow();
                //计算英雄属性
                HeroModule.BizHero.CalculateProperties(CurShowEquip.Value.ActorID, false);
                break;
        }
    }

    /// <summary>
    /// Temporary storage reply, with two branches chosen by IsInlayTemporary. The pending glyph
    /// goes into the first empty storage entry and pending is cleared; if no entry is empty,
    /// nothing is stored but pending is still cleared. Otherwise the glyph inlaid in
    /// TemporaryStorageID is moved into the first empty entry.
    /// </summary>
    void OnRecv_EquipGlyphsTemporary(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {

        switch (_protoRecv.InCode)
        {
            case InCodes.OpNg:
                CatDebugger.Log("暂存失败");
                break;

            case InCodes.EquipGlyphsShardAdd:
                EquipGlyphsShardAdd _info = new EquipGlyphsShardAdd();
                _protoRecv.UnPack(_info);
                CatDebugger.Log("回收" + _info._quantity);

                if (_info._quantity != 0)
                {
                    EquChipShowEffect();

                }
                int glyphItemid = 0;
                //暂存
                if (!IsInlayTemporary)
                {
                    int _id = CurShowEquip.Value.GlyphsRandom.Value;
                    for (int i = 0; i < CurShowEquip.Value.EquipGlyphsTemp.Count; i++)
                    {
                        if (CurShowEquip.Value.EquipGlyphsTemp[i].SlotItemID == 0)
                        {
                            CurShowEquip.Value.EquipGlyphsTemp[i].SlotItemID = _id;
                            break;
                        }
                    }
                    CurShowEquip.Value.GlyphsRandom.Value = 0;
                    WinGlyphsRandom.Value = 0;
                }
                else
                {
                    // Every slot matching TemporaryStorageID is emptied. glyphItemid ends up with
                    // the last match's id, or 0 if none matched.
                    for (int i = 0; i < CurShowEquip.Value.EquipGlyphs.Count; i++)
                    {
                        if (TemporaryStorageID == CurShowEquip.Value.EquipGlyphs[i].SlotID)
                        {
                            glyphItemid = CurShowEquip.Value.EquipGlyphs[i].SlotItemID;
                            CurShowEquip.Value.EquipGlyphs[i].SlotItemID = 0;
                        }


                    }

                    for (int i = 0; i < CurShowEquip.Value.EquipGlyphsTemp.Count; i++)
                    {
                        if (CurShowEquip.Value.EquipGlyphsTemp[i].SlotItemID == 0)
                        {
                            CurShowEquip.Value.EquipGlyphsTemp[i].SlotItemID = glyphItemid;
                            break;
                        }
                    }

                }
                SlotChangGlyphs();
                EquGlyphsUpOk();
                if (EquGlyphsTakeout != null)
                {
                    EquGlyphsTakeout();
                }

                //判断是否开启装备打孔高级解锁
                MsgSender.SendMsg(SendType.EquipGlyStageChange);

                //计算英雄属性
                HeroModule.BizHero.CalculateProperties(CurShowEquip.Value.ActorID, false);
                break;
        }
    }

    /// <summary>
    /// Upgrade reply. It stores the new level on CurGlyphs and on every inlaid slot with the same
    /// slot id, then signals and recalculates.
    /// </summary>
    void OnRecv_EquipGlyphsUp(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {

        switch (_protoRecv.InCode)
        {
            case InCodes.OpNg:
                CatDebugger.Log("升级失败");
                break;
            case InCodes.EquipGlyphsUpOk:
                EquipGlyphsUpOk _info = new EquipGlyphsUpOk();
                _protoRecv.UnPack(_info);
                Singleton<ItemManager>.Instance.CurGlyphs.Level = _info._level;
                for (int i = 0; i < CurShowEquip.Value.EquipGlyphs.Count; i++)
                {
                    if (CurGlyphs.SlotID == CurShowEquip.Value.EquipGlyphs[i].SlotID)
                    {
                        CurShowEquip.Value.EquipGlyphs[i].Level = _info._level;
                    }
                }
                EquGlyphsUpOk();
                GameMessage.TipsMessage(GameMessage.GetLang("GlyphsLvUpTip"));

                //判断是否开启装备打孔高级解锁
                MsgSender.SendMsg(SendType.EquipGlyStageChange);
                //计算英雄属性
                HeroModule.BizHero.CalculateProperties(CurShowEquip.Value.ActorID, false);
                break;
        }
    }

    /// <summary>
    /// Replace reply. Among the first CurAlreadyunlock slots, the one matching ReplaceOnID takes
    /// the pending glyph at level 1. Then shards are reported and pending is cleared.
    /// </summary>
    void OnRecv_EquipGlyphsReplace(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {

        switch (_protoRecv.InCode)
        {
            case InCodes.OpNg:
                CatDebugger.Log("替换失败");
                break;

            case InCodes.EquipGlyphsShardAdd:
                for (int i = 0; i < CurAlreadyunlock; i++)
                {
                    if (CurShowEquip.Value.EquipGlyphs[i].SlotID == ReplaceOnID)
                    {
                        CurShowEquip.Value.EquipGlyphs[i].SlotItemID = CurShowEquip.Value.GlyphsRandom.Value;
                        CurShowEquip.Value.EquipGlyphs[i].Level = 1;
                    }
                }

                EquipGlyphsShardAdd _info = new EquipGlyphsShardAdd();
                _protoRecv.UnPack(_info);
                CatDebugger.Log("回收" + _info._quantity);

                if (_info._quantity != 0)
                {
                    EquChipShowEffect();

                }
                CurShowEquip.Value.GlyphsRandom.Value = 0;
                WinGlyphsRandom.Value = 0;
                SlotChangGlyphs();
                EquTakeorInEffectShow();

                //判断是否开启装备打孔高级解锁
                MsgSender.SendMsg(SendType.EquipGlyStageChange);

                //计算英雄属性
                HeroModule.BizHero.CalculateProperties(CurShowEquip.Value.ActorID, false);
                break;
        }
    }

    /// <summary>
    /// Take-out reply. The storage entry matching TakeOutSlot is emptied and its glyph becomes
    /// pending; if none matched, pending becomes 0.
    /// </summary>
    void OnRecv_EquipGlyphsTakeout(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {

        switch (_protoRecv.InCode)
        {
            case InCodes.OpNg:
                CatDebugger.Log("取出失败");
                break;
            case InCodes.OpOk:
                int _id = 0;
                for (int i = 0; i < CurShowEquip.Value.EquipGlyphsTemp.Count; i++)
                {

                    if (CurShowEquip.Value.EquipGlyphsTemp[i].SlotID == TakeOutSlot)
                    {
                        _id = CurShowEquip.Value.EquipGlyphsTemp[i].SlotItemID;
                        CurShowEquip.Value.EquipGlyphsTemp[i].SlotItemID = 0;
                        break;
                    }
                }
                CurShowEquip.Value.GlyphsRandom.Value = _id;
                WinGlyphsRandom.Value = _id;
                SlotChangGlyphs();
                if (EquGlyphsTakeout != null)
                {
                    EquGlyphsTakeout();
                }
                Singleton<UIWindowController>.Instance.CloseWindow("EquipGlyphsTemporaryStorageWin");

                //计算英雄属性
                HeroModule.BizHero.CalculateProperties(CurShowEquip.Value.ActorID, false);
                break;
        }
    }
    #endregion
    #endregion

    //任意物品共享
    public ReactiveProperty<ItemStack> CurCommonItem { get; private set; }

    /// <summary>
    /// Equipment, runes and other items are set up first. The shared item focus is created next,
    /// and the server notification handlers come last.
    /// </summary>
    public void Initialize()
    {
        InitEquipPart();
        InitRunePart();
        InitOtherPart();
        CurCommonItem = new ReactiveProperty<ItemStack>();
        RegNotify();
    }

    /// <summary>
    /// Reverses Initialize. The shared item focus is left as it is.
    /// </summary>
    public void UnInit()
    {
        UnInitEquipPart();
        UnInitRunePart();
        UnInitOtherPart();
        UnRegNotify();
    }

    /// <summary>
    /// Handlers for server pushes of item batches and item count updates; UnRegNotify removes the
    /// same pair.
    /// </summary>
    public void RegNotify()
    {
        LogicSession.Instance.RegNotifyHandler(InCodes.GainItemBatch, OnRecv_GainItemBatchNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.UpdateOtherItemNotify, OnOtherItemNotify);
    }

    public void UnRegNotify()
    {
        LogicSession.Instance.UnregNotifyHandler(InCodes.GainItemBatch, OnRecv_GainItemBatchNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.UpdateOtherItemNotify, OnOtherItemNotify);
    }

    /// <summary>
    /// Each entry sets an absolute count through SetOneItem, which sends it to the right dictionary
    /// by item type. A null set is ignored.
    /// </summary>
    void OnOtherItemNotify(ProtoRecv _protoRecv)
    {
        UpdateOtherItemNotify _recvInfo = new UpdateOtherItemNotify();
        _protoRecv.UnPack(_recvInfo);
        int _itemID = 0;
        int _count = 0;
        if (_recvInfo._item_set != null)
        {
            for (int i = 0; i < _recvInfo._item_set.Count; i++)
            {
                _itemID = _recvInfo._item_set[i]._item_id;
                _count = (int)_recvInfo._item_set[i]._quantity;
                this.SetOneItem(_itemID, _count);
            }
        }
    }

    /// <summary>
    /// A null stack leaves the focus unchanged and returns false.
    /// </summary>
    public bool DoShowAnConmmonItem(ItemStack _itemStack)
    {
        if (_itemStack == null)
        {
            return false;
        }

        CurCommonItem.Value = _itemStack;
        return true;
    }

    /// <summary>
    /// Only the hero and equipment sets of the batch are applied here.
    /// </summary>
    void OnRecv_GainItemBatchNotify(ProtoRecv _protoRecv)
    {
        GainItemBatch _recvInfo = new GainItemBatch();
        _protoRecv.UnPack(_recvInfo);

        AddHeroList(_recvInfo._hero_set);
        AddEquipList(_recvInfo._equip_set);
    }

    //获取背包格子总数
    public int GetItemStackCount()
    {
        // Backpack slots used: unworn equipment, rune stacks, shard stacks and other item stacks.
        // Worn equipment does not count.
        int _count = 0;
        _count += EquipBackpackDict.Count;
        _count += RuneDict.Count;
        _count += EquipShardDict.Count;
        _count += OtherItemDict.Count;
        return _count;
    }

    /// <summary>
    /// True only when usage is strictly above the configured limit, so reaching the limit exactly
    /// is still allowed.
    /// </summary>
    public bool IsMoreThanItemStackCountLimit()
    {
        int _count = this.GetItemStackCount();
        return _count > Singleton<GeneralDefine>.Instance.ItemStackLimit;
    }

    //根据道具类型和付 ID 获取物品数量
    /// <summary>
    /// 按类型取数量，用于道具id与类型值相同的道具（如培养石33）
    /// </summary>
    public int GetItemNum(ItemType _type)
    {
        // Only valid for items whose item id equals their ItemType value.
        return GetItemNum((int)_type);
    }

    /// <summary>
    /// Looks up the item type in reference data and reads the count from the matching store.
    /// Currencies come from CurrencyMgr, UGC cards and skills from their fragment counts, equipment
    /// from the number of backpack pieces with that item id, and shards, runes and others from
    /// their dictionaries. Absent entries give 0.
    /// </summary>
    public int GetItemNum(int itemId)
    {
        int _count = 0;
        ItemStack itemStack;

        RefUniformItem refitem = RefUniformItem.GetRefdata(itemId);
        switch (refitem.ItemType)
        {
            case ItemType.Diamond:
            case ItemType.Gold:
            case ItemType.Energy:
            case ItemType.Crystal:
            case ItemType.Vigour:
            case ItemType.Reputation:
            case ItemType.DuelistCoin:
            case ItemType.MagicSpar:
            case ItemType.GuildMedal:
            case ItemType.BossCoin:
            case ItemType.TowerCoin:
            case ItemType.CloudIron:
                _count = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(refitem.ItemType);
                break;
            case ItemType.UGCCard:
                // UGC card type 1 reads a card and type 2 a global skill; any other type, or a
                // missing entry, counts as 0.
                RefUgcCardId ugcCardIdRef = RefUgcCardId.GetRefdata(itemId);
                int ugcCardId = ugcCardIdRef.ugcCardId;
                BoUGCItem boUGCItem=Singleton<PersistentMgr>.Instance.
                    GetInterface<IUGCMapInterface>().GetBoUGCItem(BoUGCItemType.ME);
                if (ugcCardIdRef.ugcCardType==1)
                {
                    UGCItemCard item = boUGCItem.GetCardById(ugcCardId);
                    _count = item == null ? 0 : item.mFragmentNum.Value;
                }
                else if(ugcCardIdRef.ugcCardType==2)
                {
                    UGCItemGlobalSkill item = boUGCItem.GetGlobalSkillById(ugcCardId);
                     _count = item == null ? 0 : item.mFragmentNum.Value;
                }
                else
                {
                    _count = 0;
                }
               
                break;
            case ItemType.VigourDan:
                if (OtherItemDict.TryGetValue(itemId, out itemStack))
                {
                    _count = itemStack.Count.Value;
                }
                else
                {
                    _count = 0;
                }
                break;
            case ItemType.EnergyDan:
                if (OtherItemDict.TryGetValue(itemId, out itemStack))
                {
                    _count = itemStack.Count.Value;
                }
                else
                {
                    _count = 0;
                }
                break;
            case ItemType.Equip:
                // Only backpack pieces are counted, so worn copies of the same item are not
                // included.
                foreach (var equipItemStackKey in EquipBackpackDict.Keys)
                {
                    if (EquipBackpackDict[equipItemStackKey].Item.UniformRefdata.ItemID == itemId)
                    {
                        _count++;
                    }
                }
                break;
            case ItemType.EquipShard:
                if (EquipShardDict.ContainsKey(itemId))
                {
                    _count = EquipShardDict[itemId].Count.Value;
                }
                else
                {
                    _count = 0;
                }
                break;
            case ItemType.Rune:
            case ItemType.RuneShard:
                if (RuneDict.ContainsKey(itemId))
                {
                    _count = RuneDict[itemId].Count.Value;
                }
                else
                {
                    _count = 0;
                }
                break;
            default:
                if (OtherItemDict.ContainsKey(itemId))
                {
                    _count = OtherItemDict[itemId].Count.Value;
                }
                else
                {
                    _count = 0;
                }
                break;
        }

        return _count;
    }

    /// <summary>
    /// Picks the dictionary by item type (runes, shards, or everything else). A missing stack is
    /// logged and null is returned.
    /// </summary>
    public ItemStack GetItemStack(int _itemId)
    {
        ItemStack stack = null;
        RefUniformItem _item = RefUniformItem.GetRefdata(_itemId);
        switch (_item.ItemType)
        {
            case ItemType.Rune:
            case ItemType.RuneShard:
                RuneDict.TryGetValue(_itemId, out stack);
                break;
            case ItemType.EquipShard:
                EquipShardDict.TryGetValue(_itemId, out stack);
                break;
            case ItemType.Gem:
            default:
                OtherItemDict.TryGetValue(_itemId, out stack);
                break;
        }
        if (stack == null)
        {
            CatDebugger.Log(String.Format("找不到Id为 {0} 的物品堆!", _itemId));
        }

        return stack;
    }

    /// <summary>
    /// Activates each hero with the id, experience, level and star from the server. A null or empty
    /// set does nothing.
    /// </summary>
    public void AddHeroList(List<HeroInfo1> heroSet)
    {
        if (heroSet == null)
        {
            return;
        }

        if (heroSet.Count == 0)
        {
            return;
        }

        HeroInfo1 _heroInfo = null;

        for (int i = 0; i < heroSet.Count; i++)
        {
            _heroInfo = heroSet[i];
            HeroModule.BizHero.ActiveHero((int)_heroInfo._hero_id, (int)_heroInfo._exp,
                (int)_heroInfo._level, _heroInfo._star);
            
            
            CatDebugger.Log(String.Format("获得英雄 : {0}, 等级 ： {1} , 经验 : {2} , 星级 : {3}", _heroInfo._hero_id, _heroInfo._level, (int)_heroInfo._exp, _heroInfo._star));
        }
    }

    /// <summary>
    /// Builds one HeroEquip per entry, using fixed constructor arguments apart from instance id,
    /// item and random attributes. The whole batch then goes through AddEquipment. A null list does
    /// nothing.
    /// </summary>
    public void AddEquipList(List<EquipInfo1> equipInfoList)
    {
        if (equipInfoList == null)
        {
            return;
        }

        EquipInfo1 _equipInfo = null;
        Dictionary<int, HeroEquip> _equipDict = new Dictionary<int, HeroEquip>();

        for (int i = 0; i < equipInfoList.Count; i++)
        {
            _equipInfo = equipInfoList[i];
            _equipDict[(int)_equipInfo._inst_id] = new HeroEquip((int)_equipInfo._inst_id,
                new Item((int)_equipInfo._item_id),0,0,0,1,0,0,0, 0, null, false, null, _equipInfo._rand_attr);
        }

        Singleton<ItemManager>.Instance.AddEquipment(_equipDict);
    }


    /// <summary>
    /// Sends an absolute count to the right store by item type. Card shards go both to hero data
    /// and to OtherItemDict. Ids with no reference data are ignored.
    /// </summary>
    public void SetOneItem(int _id, int _count)
    {
        RefUniformItem _item = RefUniformItem.GetRefdata(_id);
        if (_item == null)
        {
            return;
        }
        switch (_item.ItemType)
        {
            case ItemType.Rune:
            case ItemType.RuneShard:
                Singleton<ItemManager>.Instance.SetRuneCount(_id, _count);
                break;
            case ItemType.EquipShard:
                Singleton<ItemManager>.Instance.SetEquipShardCount(_id, _count);
                break;
            case ItemType.CardShard:
                HeroModule.BizHero.SetCardShard(_id, _count);
                Singleton<ItemManager>.Instance.SetOtherItemCount(_id, _count);
                break;
            default:
                Singleton<ItemManager>.Instance.SetOtherItemCount(_id, _count);
                break;
        }
    }

    /// <summary>
    /// Looks up the item's type and name, which the default branch needs for its tip.
    /// </summary>
    public void PopupGoodPurchaseTip(int _id)
    {
        RefUniformItem _item = RefUniformItem.GetRefdata(_id);

        ProcessGoodPurchase(_item.ItemType, _item.Name);
    }

    public void PopupGoodPurchaseTip(ItemType _type)
    {
        ProcessGoodPurchase(_type);
    }

    /// <summary>
    /// 货币的值即其物品ID
    /// </summary>
    public void PopupGoodPurchaseTip(CurrencyType _type)
    {
        PopupGoodPurchaseTip((int)_type);
    }

    /// <summary>
    /// Gold asks for confirmation, then opens the resource purchase window with a shop biz for
    /// entry 4004. Diamond asks for confirmation, then opens the recharge screen. Any other type
    /// shows a tip naming the item, and the ItemType overload passes no name.
    /// </summary>
    void ProcessGoodPurchase(ItemType _type, string _itemName = null)
    {
        switch (_type)
        {
            case ItemType.Gold:
                GameMessage.ConfirmCancelBox(GameMessage.GetLang("GoldPurchaseTip"), GameMessage.GetLang("Cancel"),
                    GameMessage.GetLang("Confirm"), () => { }, () =>
                    {
                        IShopData _shopData = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();
                        ItemPurchaseBiz _biz = new ItemPurchaseBiz(_shopData, 4004);
                        Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", _biz);
                    });
                break;
            case ItemType.Diamond:
                string _text = RefLanguage.GetLanguage("DiamondPurchaseTip").Content;
                GameMessage.ConfirmCancelBox(_text, GameMessage.GetLang("Cancel"),
                    GameMessage.GetLang("Confirm"), () => { }, () =>
                    {
                        Singleton<UIWindowController>.Instance.CloseWindow("ResourcePurchaseWin");
                        Singleton<ThirdPlatformManager>.Instance.OpenRechargeScreen();
                    }, GameMessage.GetLang("DiamondBuyWndTitle"), true);
                break;
            default:
                GameMessage.TipsMessage(String.Format(GameMessage.GetLang("GoToMysteriousPurchase"), GameMessage.GetLang(_itemName)));
                break;
        }
    }

    //物品使用
    Action<bool> itemUseCallBack;
    /// <summary>
    /// The requested count is clamped to what is owned. If nothing is owned, no request is sent and
    /// the callback is never called.
    /// </summary>
    public void ItemUse(int _itemId, int _count, Action<bool> _callBack)
    {
        int _have = GetItemNum(_itemId);
        _count = Mathf.Clamp(_count, 0, _have);
        if (_count > 0)
        {
            itemUseCallBack = _callBack;
            ProtoSender.Send_UseItem(_itemId, _count, UseItemCallBack);
        }
    }

    /// <summary>
    /// On success, the gained heroes and equipment are added, the award window opens and the
    /// callback gets true. On failure the callback gets false.
    /// </summary>
    void UseItemCallBack(ProtoSend _send, ProtoRecv _recv)
    {
        switch (_recv.InCode)
        {
            case InCodes.GainItemBatch:
                GainItemBatch _proto = new GainItemBatch();
                _recv.UnPack(_proto);

                AddHeroList(_proto._hero_set);
                AddEquipList(_proto._equip_set);
                AwardReceiveBiz _award = 
                    new AwardReceiveBiz(_proto._hero_set, _proto._equip_set, _proto._item_set);
                Singleton<UIWindowController>.Instance.OpenWindow("AwardReceiveWin", _award);
                if (itemUseCallBack != null)
                {
                    itemUseCallBack(true);
                }
                break;
            case InCodes.OpNg:
                if (itemUseCallBack != null)
                {
                    itemUseCallBack(false);
                }
                break;
        }
    }

    //购买经验书
    public void BuyExpBook(int _itemId, int _count)
    {
        // Saves the book id for the success message, then sends the purchase.
        expBookId = _itemId;
        ProtoSender.Send_BuyExpBook(_itemId, _count, OnResp_BuyExpBook);
    }

    int expBookId;
    /// <summary>
    /// Success uses the OtherItem2 code. The reply is unpacked, but item counts are not changed
    /// here.
    /// </summary>
    void OnResp_BuyExpBook(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.OtherItem2:
                OtherItem2 _proto = new OtherItem2();
                _protoRecv.UnPack(_proto);

                GameMessage.TipsMessage(GameMessage.GetLang("PurchaseSucceeded"));
                MsgSender.SendMsg(SendType.BuyExpBookSuccess, expBookId);
                Singleton<UIWindowController>.Instance.CloseWindow("HeroAttributeExpbookPurchaseWin");
                break;
            case InCodes.OpNg:
                break;
        }
    }

    //购买VIP返回
    public void GetVipBuyGift(int _level)
    {
        // Saves the VIP level for the Lua notification sent after the reply.
        curVipLevel = _level;
        ProtoSender.Send_VipBuyGift(_level, OnResp_VipBuyGift);
    }

    int curVipLevel;
    /// <summary>
    /// On success, adds the gained heroes and equipment, opens the award window, then calls the Lua
    /// OnGiftbar method with the saved level.
    /// </summary>
    void OnResp_VipBuyGift(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.GainItemBatch:
                GainItemBatch _proto = new GainItemBatch();
                _protoRecv.UnPack(_proto);

                Singleton<ItemManager>.Instance.AddHeroList(_proto._hero_set);
                Singleton<ItemManager>.Instance.AddEquipList(_proto._equip_set);
                AwardReceiveBiz _award =
                    new AwardReceiveBiz(_proto._hero_set, _proto._equip_set, _proto._item_set);
                Singleton<UIWindowController>.Instance.OpenWindow("AwardReceiveWin", _award);
                LuaFramework.Util.CallMethod("PrivilegeController", "OnGiftbar", curVipLevel);
                break;
            case InCodes.OpNg:
                break;
        }
    }

    /// <summary>
    /// Stacks for item types without a dedicated store, keyed by item id; an entry exists only
    /// while its count is above 0.
    /// </summary>
    public Dictionary<int, ItemStack> OtherItemDict = new Dictionary<int, ItemStack>();
    /// <summary>
    /// A count of 0 or less sets Count to 0 before removing the entry, so anything bound to the
    /// stack sees it empty. A new id creates its item through ItemFactory; if that fails, the error
    /// is logged and no event fires.
    /// </summary>
    public void SetOtherItemCount(int _id, int _count)
    {
        ItemStack _itemStack;

        if (_count <= 0)
        {
            if (OtherItemDict.TryGetValue(_id, out _itemStack))
            {
                _itemStack.Count.Value = 0;
                OtherItemDict.Remove(_id);
            }
        }
        else
        {
            if (!OtherItemDict.TryGetValue(_id, out _itemStack))
            {
                Item item = ItemFactory.CreateItem(_id);
                if (item == null)
                {
                    CatDebugger.LogError("添加物品失败");
                    return;
                }
                _itemStack = new ItemStack(_count, item);
                OtherItemDict.Add(_id, _itemStack);
            }
            else
            {
                _itemStack.Count.Value = _count;
            }
        }

        if (this.ItemStackChangeEvent != null && _itemStack != null)
        {
            this.ItemStackChangeEvent(_itemStack);
        }
    }

    /// <summary>
    /// Returns the card shard stacks from OtherItemDict; null entries are skipped.
    /// </summary>
    public List<ItemStack> GetCardShardList()
    {
        List<ItemStack> _list = new List<ItemStack>();
        foreach (ItemStack _itemStack in OtherItemDict.Values)
        {
            if (_itemStack == null)
            {
                continue;
            }
            if (_itemStack.Item.UniformRefdata.ItemType == ItemType.CardShard)
            {
                _list.Add(_itemStack);
            }
        }
        return _list;
    }

    /// <summary>
    /// Existing stacks have their counts reset. OnOtherItemChange is then subscribed to
    /// ItemStackChangeEvent, which shard, rune and other-item updates all raise.
    /// </summary>
    void InitOtherPart()
    {
        foreach (ItemStack _itemStack in OtherItemDict.Values)
        {
            _itemStack.ResetCount();
        }
        this.ItemStackChangeEvent += OnOtherItemChange;
    }

    /// <summary>
    /// Clears the dictionary and removes the handler InitOtherPart added.
    /// </summary>
    void UnInitOtherPart()
    {
        OtherItemDict.Clear();
        this.ItemStackChangeEvent -= OnOtherItemChange;
    }

    /// <summary>
    /// Any stack change refreshes the open backpack category.
    /// </summary>
    void OnOtherItemChange(ItemStack _itemStack)
    {
        BackpackManager.Instance.RefreshCurCategory();
    }

    /// <summary>
    /// Rune and rune shard stacks keyed by item id, filled through SetRuneCount.
    /// </summary>
    public Dictionary<int, ItemStack> RuneDict = new Dictionary<int, ItemStack>();
    public delegate void ItemStackChangeHandler(ItemStack _itemStack);
    public event ItemStackChangeHandler ItemStackChangeEvent;

    /// <summary>
    /// Same rules as SetOtherItemCount, except that a removed stack keeps the given count of 0 or
    /// less and new items are built directly. Every call is logged.
    /// </summary>
    void SetRuneCount(int _id, int _count)
    {
        ItemStack _itemStack = null;

        if (_count <= 0)
        {
            if (RuneDict.TryGetValue(_id, out _itemStack))
            {
                _itemStack.Count.Value = _count;
                RuneDict.Remove(_id);
            }
        }
        else
        {
            if (!RuneDict.TryGetValue(_id, out _itemStack))
            {
                Item item = new Item(_id);
                _itemStack = new ItemStack(_count, item);
                RuneDict.Add(_id, _itemStack);
            }
            else
            {
                _itemStack.Count.Value = _count;
            }
        }

        if (this.ItemStackChangeEvent != null && _itemStack != null)
        {
            this.ItemStackChangeEvent(_itemStack);
        }
        CatDebugger.Log(String.Format("增加了符文 => ID : {0}, 数量 : {1}", _id, _count));
    }

    /// <summary>
    /// Resets counts of the rune stacks already held; no handlers are added.
    /// </summary>
    void InitRunePart()
    {
        foreach (ItemStack _itemStack in RuneDict.Values)
        {
            _itemStack.ResetCount();
        }
    }

    /// <summary>
    /// Drops all rune stacks; Initialize does not refill them.
    /// </summary>
    void UnInitRunePart()
    {
        RuneDict.Clear();
    }
}
