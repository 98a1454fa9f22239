/*
 * Holds the player's currencies as reactive integers, keeps them in step with server notifications
 * and runs energy and vigor regeneration. Init must run first: it creates every property,
 * recomputes the energy and vigor caps whenever TeamLevel changes and registers one network
 * handler per update message. UnInit disposes that subscription and unregisters the same handlers.
 * Each handler unpacks its message and writes the value, which CurrencyReactiveProperty floors at
 * zero. Callers go through the lazily created Data, which reads and sets values by ItemType, and
 * Editor, whose StartRecoverCountDown coroutine ticks once a second to refill energy and, past an
 * unlock level, vigor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NetClient;
using LuaFramework;
using UniRx;
using UnityEngine;

//道具类，货币管理
public class CurrencyMgr : Singleton<CurrencyMgr>
{

    private CurrencyData data;
    /// <summary>
    /// Created on first access and then reused. It wraps the singleton instance, so reads reach the
    /// same properties that Init created.
    /// </summary>
    public ICurrencyData Data
    {
        get
        {
            if (data == null)
            {
                data = new CurrencyData(Singleton<CurrencyMgr>.Instance);
            }
            return data;
        }

    }

    private CurrencyEditor editor;
    /// <summary>
    /// Same lazy pattern as Data; the editor holds the recovery timing and the capped additions.
    /// </summary>
    public ICurrencyEditor Editor
    {
        get
        {
            if (editor == null)
            {
                editor = new CurrencyEditor(Singleton<CurrencyMgr>.Instance);
            }
            return editor;
        }
    }

    /// <summary>
    /// Null until Init runs, like the other properties that are assigned only there.
    /// </summary>
    public CurrencyReactiveProperty GoldCount { get; private set; }
    public CurrencyReactiveProperty DiamondCount { get; private set; }
    public CurrencyReactiveProperty CrystalCount { get; private set; }

    public CurrencyReactiveProperty Vigor { get; private set; }
    public CurrencyReactiveProperty Energy { get; private set; }
    public CurrencyReactiveProperty ReputationCount { get; private set; }
    public ReactiveProperty<int> EnergyUpperLimit { get; private set; }
    public ReactiveProperty<int> VigorUpperLimit { get; private set; }
    /// <summary>
    /// Seconds until the next energy regeneration, refreshed by the Editor's recover methods. A
    /// value at or below zero makes the next tick add energy.
    /// </summary>
    public ReactiveProperty<int> EnergyRecoverTimeLeft = new ReactiveProperty<int>();
    public ReactiveProperty<int> VigorRecoverTimeLeft = new ReactiveProperty<int>();
    public ReactiveProperty<DateTime> EnergyNextRecoverTime { get; private set; }
    public ReactiveProperty<DateTime> VigorNextRecoverTime { get; private set; }

    public CurrencyReactiveProperty CloudIron { get; private set; }
    public CurrencyReactiveProperty BossCoin { get; private set; }
    public CurrencyReactiveProperty TowerCoin { get; private set; }
    public CurrencyReactiveProperty DuelistCoin { get; private set; }
    public CurrencyReactiveProperty MagicSpar { get; private set; }

    public CurrencyReactiveProperty GuildMedal { get; private set; }

    private List<IDisposable> subscribe = new List<IDisposable>();

    public void Init()
    {
        // The parameterless constructor leaves max at 0, so these counts are floored at zero but
        // have no upper clamp.
        GoldCount = new CurrencyReactiveProperty();
        DiamondCount = new CurrencyReactiveProperty();
        Vigor = new CurrencyReactiveProperty();
        Energy = new CurrencyReactiveProperty();
        CrystalCount = new CurrencyReactiveProperty();
        ReputationCount = new CurrencyReactiveProperty();
        CloudIron = new CurrencyReactiveProperty();
        BossCoin = new CurrencyReactiveProperty();
        TowerCoin = new CurrencyReactiveProperty();
        DuelistCoin = new CurrencyReactiveProperty();
        MagicSpar = new CurrencyReactiveProperty();
        GuildMedal = new CurrencyReactiveProperty();

        // Both caps start at 0 and are filled from RefPlayerExp when the TeamLevel subscription
        // below reports a level.
        VigorUpperLimit = new ReactiveProperty<int>(0);
        EnergyUpperLimit = new ReactiveProperty<int>(0);

        // The first recovery tick that runs for each resource replaces these values. The time-left
        // values start at 0, and either branch of EnergyRecover or VigorRecover then resets the
        // timer.
        EnergyNextRecoverTime = new ReactiveProperty<DateTime>(DateTime.Now);
        VigorNextRecoverTime = new ReactiveProperty<DateTime>(DateTime.Now);

        subscribe.Add(Singleton<CharacterMgr>.Instance.TeamLevel.Subscribe(x => { OnTeamLevelChange(x); }));

        RegNotify();
    }
   

    public void UnInit()
    {
        // Mirrors Init: the TeamLevel subscription is disposed, then each handler registered in
        // RegNotify is removed with the same delegate.
        UGUITool.DisposeSubscribeList(subscribe);
        UnRegNotify();
    }

    private void RegNotify()
    {
        // Each handler reacts to one message code. UnRegNotify must list the same pairs, or a
        // handler stays registered after UnInit.
        LogicSession.Instance.RegNotifyHandler(InCodes.UpdateGoldNotify, GoldNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.UpdateDiamondNotify, DiamondNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.UpdateCrystalNotify, CrystalNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.UpdateCloudIronNotify, CloudIronNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.UpdateBossCoinNotify, BossCoinNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.UpdateTowerCoinNotify, TowerCoinNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.UpdateDuelistCoinNotify, DuelistCoinNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.UpdateReputationNotify, ReputionNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.UpdateMagicSparNotify, MagicSparNotify);

        LogicSession.Instance.RegNotifyHandler(InCodes.UpdateVigourNotify, VigourNotify);
        LogicSession.Instance.RegNotifyHandler(InCodes.UpdateEnergyNotify, EnergyNotify);

        LogicSession.Instance.RegNotifyHandler(InCodes.ChargeOkNotify, DiamondChargeNotify);

        LogicSession.Instance.RegNotifyHandler(InCodes.UpdateOtherCurrency, OtherCurrencyNotify);
    }

    private void UnRegNotify()
    {
        LogicSession.Instance.UnregNotifyHandler(InCodes.UpdateGoldNotify, GoldNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.UpdateDiamondNotify, DiamondNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.UpdateCrystalNotify, CrystalNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.UpdateCloudIronNotify, CloudIronNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.UpdateBossCoinNotify, BossCoinNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.UpdateTowerCoinNotify, TowerCoinNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.UpdateDuelistCoinNotify, DuelistCoinNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.UpdateReputationNotify, ReputionNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.UpdateMagicSparNotify, MagicSparNotify);

        LogicSession.Instance.UnregNotifyHandler(InCodes.UpdateVigourNotify, VigourNotify);
        LogicSession.Instance.UnregNotifyHandler(InCodes.UpdateEnergyNotify, EnergyNotify);

        LogicSession.Instance.UnregNotifyHandler(InCodes.ChargeOkNotify, DiamondChargeNotify);

        LogicSession.Instance.UnregNotifyHandler(InCodes.UpdateOtherCurrency, OtherCurrencyNotify);
    }

    /// <summary>
    /// Each single-currency handler follows one pattern: create the message type, unpack the
    /// received payload into it, then assign the cast value to its property, which notifies
    /// subscribers only when the value changes.
    /// </summary>
    private void GoldNotify(ProtoRecv _protoRecv)
    {
        UpdateGoldNotify _notify = new UpdateGoldNotify();
        _protoRecv.UnPack(_notify);
        // The unpacked value is cast to int before assignment, and the property then floors
        // negatives at zero.
        GoldCount.Value = (int)(_notify._value);
    }

    private void DiamondNotify(ProtoRecv _protoRecv)
    {
        UpdateDiamondNotify _notify = new UpdateDiamondNotify();
        // Routed through SetDiamondValue so the Lua-side mirror is updated too, unlike the other
        // currencies.
        _protoRecv.UnPack(_notify);
        SetDiamondValue((int)_notify._value);
    }

    private void SetDiamondValue(int _value)
    {
        DiamondCount.Value = _value;
        // Besides setting the C# property, pushes the new count to the Lua-side CharacterMgr
        // through Util.CallMethod so both sides hold the same diamond count.
        Util.CallMethod("CharacterMgr", "SetDiamondCount", DiamondCount.Value);
    }

    private void DiamondChargeNotify(ProtoRecv _protoRecv)
    {
        ChargeOkNotify _notify = new ChargeOkNotify();
        _protoRecv.UnPack(_notify);

        OtherItem2 _good = new OtherItem2();
        _good._item_id = 1;
        // The amount shown is the gained plus the extra diamonds, e.g. 60 + 6 = 66; a total of
        // zero skips the award window.
        _good._quantity = (uint)_notify._gain_diamond + (uint)_notify._extra_diamond;

        if (_good._quantity != 0)
        {
            GainItemBatch _batch = new GainItemBatch();
            _batch._item_set.Add(_good);
            AwardReceiveBiz _biz = new AwardReceiveBiz(null, null, _batch._item_set, null);
            Singleton<UIWindowController>.Instance.OpenWindow("AwardReceiveWin", _biz, null);
        }
        // The balance comes from the message's final total, not from adding the gain to the old
        // count.
        SetDiamondValue((int)(_notify._final_diamond));

        // Only while the recharge window is open, a ChargeQueryShopInfo request is packed into a
        // body stream sized by the query and sent to the server.
        if (Singleton<UIWindowController>.Instance.IsWindowOpened("RechargeWin"))
        {
            ChargeQueryShopInfo _query = new ChargeQueryShopInfo();
            ProtoBodyStream _bodyStream = new ProtoBodyStream(_query.Size);
            _query.Pack(_bodyStream);
            LuaHelper.GetNetManager().SendPotocolToServer(11050, _bodyStream);
        }
    }


    private void CrystalNotify(ProtoRecv _protoRecv)
    {
        UpdateCrystalNotify _notify = new UpdateCrystalNotify();
        _protoRecv.UnPack(_notify);
        CrystalCount.Value = (int)(_notify._value);
    }

    private void CloudIronNotify(ProtoRecv _protoRecv)
    {
        UpdateCloudIronNotify _notify = new UpdateCloudIronNotify();
        _protoRecv.UnPack(_notify);
        CloudIron.Value = (int)(_notify._value);
    }


    private void TowerCoinNotify(ProtoRecv _protoRecv)
    {
        UpdateTowerCoinNotify _notify = new UpdateTowerCoinNotify();
        _protoRecv.UnPack(_notify);
        TowerCoin.Value = (int)(_notify._value);
    }


    private void BossCoinNotify(ProtoRecv _protoRecv)
    {
        UpdateBossCoinNotify _notify = new UpdateBossCoinNotify();
        _protoRecv.UnPack(_notify);
        BossCoin.Value = (int)(_notify._value);
    }

    private void DuelistCoinNotify(ProtoRecv _protoRecv)
    {
        UpdateDuelistCoinNotify _notify = new UpdateDuelistCoinNotify();
        _protoRecv.UnPack(_notify);
        DuelistCoin.Value = (int)(_notify._value);
    }

    private void ReputionNotify(ProtoRecv _protoRecv)
    {
        UpdateReputationNotify _notify = new UpdateReputationNotify();
        _protoRecv.UnPack(_notify);
        ReputationCount.Value = (int)(_notify._value);
    }
    private void MagicSparNotify(ProtoRecv _protoRecv)
    {
        UpdateMagicSparNotify _notify = new UpdateMagicSparNotify();
        _protoRecv.UnPack(_notify);
        MagicSpar.Value = (int)(_notify._value);
    }

    private void EnergyNotify(ProtoRecv _protoRecv)
    {
        UpdateEnergyNotify _notify = new UpdateEnergyNotify();
        _protoRecv.UnPack(_notify);
        Energy.Value = (int)(_notify._value);
    }

    private void VigourNotify(ProtoRecv _protoRecv)
    {
        UpdateVigourNotify _notify = new UpdateVigourNotify();
        _protoRecv.UnPack(_notify);
        Vigor.Value = (int)(_notify._value);
    }

    private void OtherCurrencyNotify(ProtoRecv _protoRecv)
    {
        UpdateOtherCurrency _notify = new UpdateOtherCurrency();
        _protoRecv.UnPack(_notify);
        // Currencies without a dedicated message arrive here by item id. RefUniformItem maps the
        // id to an ItemType, and Data.InitCurrencyValue writes the value, ignoring any type it has
        // no case for.
        int _itemId = _notify._other_currency_id;
        int _value = (int)_notify._quantity;
        RefUniformItem refItem = RefUniformItem.GetRefdata(_itemId);
        Singleton<CurrencyMgr>.Instance.Data.InitCurrencyValue(_value, refItem.ItemType);
    }

    private void OnTeamLevelChange(int teamLevel)
    {
        // Both caps are looked up again from the RefPlayerExp row for the current team level.
        CalcVigorUpperLimit();
        CalcEnergyUpperLimit();
    }

    private void CalcVigorUpperLimit()
    {
        int teamLevel = Singleton<CharacterMgr>.Instance.TeamLevel.Value;
        RefPlayerExp refPlayerExp = RefPlayerExp.GetRefdata(teamLevel);
        VigorUpperLimit.Value = refPlayerExp.VigourMax;
    }


    private void CalcEnergyUpperLimit()
    {
        int teamLevel = Singleton<CharacterMgr>.Instance.TeamLevel.Value;
        RefPlayerExp refPlayerExp = RefPlayerExp.GetRefdata(teamLevel);
        EnergyUpperLimit.Value = refPlayerExp.energyMax;
    }

    /// <summary>
    /// Read and write access keyed by ItemType over the manager's properties. It keeps the manager
    /// passed in rather than looking up the singleton on each call.
    /// </summary>
    private class CurrencyData : ICurrencyData
    {
        private CurrencyMgr mgr;
        public CurrencyData(CurrencyMgr _mgr)
        {
            mgr = _mgr;
        }

        public int GetCurrency(ItemType _type)
        {
            switch (_type)
            {
                case ItemType.Diamond:
                    return mgr.DiamondCount.Value;
                case ItemType.Gold:
                    return mgr.GoldCount.Value;
                case ItemType.Crystal:
                    return mgr.CrystalCount.Value;
                case ItemType.Vigour:
                    return mgr.Vigor.Value;
                case ItemType.Energy:
                    return mgr.Energy.Value;
                case ItemType.BossCoin:
                    return mgr.BossCoin.Value;
                case ItemType.TowerCoin:
                    return mgr.TowerCoin.Value;
                case ItemType.DuelistCoin:
                    return mgr.DuelistCoin.Value;
                case ItemType.Reputation:
                    return mgr.ReputationCount.Value;
                case ItemType.CloudIron:
                    return mgr.CloudIron.Value;
                case ItemType.MagicSpar:
                    return mgr.MagicSpar.Value;
                case ItemType.GuildMedal:
                    return mgr.GuildMedal.Value;
            }
            return 0;
        }

        public void InitCurrencyValue(int _value, ItemType _type)
        {
            switch (_type)
            {
                case ItemType.Diamond:
                    {
                        mgr.DiamondCount.Value = _value;
                        // Only diamonds are also mirrored to the Lua side, matching
                        // SetDiamondValue.
                        Util.CallMethod("CharacterMgr", "SetDiamondCount", _value);
                        break;
                    }
                case ItemType.Gold:
                    {
                        mgr.GoldCount.Value = _value;
                        break;
                    }
                case ItemType.Crystal:
                    {
                        mgr.CrystalCount.Value = _value;
                        break;
                    }
                case ItemType.Vigour:
                    {
                        mgr.Vigor.Value = _value;
                        break;
                    }
                case ItemType.Energy:
                    {
                        mgr.Energy.Value = _value;
                        break;
                    }
                case ItemType.BossCoin:
                    {
                        mgr.BossCoin.Value = _value;
                        break;
                    }
                case ItemType.TowerCoin:
                    {
                        mgr.TowerCoin.Value = _value;
                        break;
                    }
                case ItemType.DuelistCoin:
                    {
                        mgr.DuelistCoin.Value = _value;
                        break;
                    }
                case ItemType.Reputation:
                    {
                        mgr.ReputationCount.Value = _value;
                        break;
                    }
                case ItemType.CloudIron:
                    {
                        mgr.CloudIron.Value = _value;
                        break;
                    }
                case ItemType.MagicSpar:
                    {
                        mgr.MagicSpar.Value = _value;
                        break;
                    }
                case ItemType.GuildMedal:
                    {
                        mgr.GuildMedal.Value = _value;
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Regeneration timing and capped additions for energy and vigor; its private Add methods are
    /// driven by the recovery ticks.
    /// </summary>
    private class CurrencyEditor : ICurrencyEditor
    {
        private CurrencyMgr mgr;
        public CurrencyEditor(CurrencyMgr _mgr)
        {
            mgr = _mgr;
        }

        /// <summary>
        /// Natural regeneration clamps the sum to the range 0 to VigorUpperLimit. Other gains are
        /// refused only when the current vigor already meets VigorAbsoluteValue and are otherwise
        /// added unclamped. With a cap of 100 and vigor 95, a natural +10 gives 100; with an
        /// absolute value of 500 and vigor 495, +10 gives 505.
        /// </summary>
        private void AddVigor(int _count, bool _isNatural)
        {
            int _value = mgr.Vigor.Value + _count;
            if (_isNatural)
            {
                _value = Mathf.Clamp(_value, 0, mgr.VigorUpperLimit.Value);
            }
            else
            {
                if (mgr.Vigor.Value >= RefGeneral.GetIntValue("VigorAbsoluteValue", 0))
                {
                    return;
                }
            }
            mgr.Vigor.Value = _value;
        }

        public bool VigorCanAdd(int count, bool _isNatural)
        {
            if (_isNatural)
                if (mgr.Vigor.Value < mgr.VigorUpperLimit.Value) return true;
            if (!_isNatural)
                if (mgr.Vigor.Value < RefGeneral.GetIntValue("VigorAbsoluteValue", 0)) return true;
            return false;
        }

        /// <summary>
        /// Same rules as AddVigor, using EnergyUpperLimit and EnergyAbsoluteValue.
        /// </summary>
        private void AddEnergy(int _count, bool _isNatural)
        {
            int _value = mgr.Energy.Value + _count;
            if (_isNatural)
            {
                _value = Mathf.Clamp(_value, 0, mgr.EnergyUpperLimit.Value);
            }
            else
            {
                if (mgr.Energy.Value >= RefGeneral.GetIntValue("EnergyAbsoluteValue", 0))
                {
                    return;
                }
            }
            mgr.Energy.Value = _value;
        }

        private void ReduceEnergy(int _count)
        {
            // The property floors the result at zero, so subtracting more than is held leaves 0.
            mgr.Energy.Value -= _count;
        }

        /// <summary>
        /// Same logic as VigorCanAdd, using the energy cap and EnergyAbsoluteValue.
        /// </summary>
        public bool EnergyCanAdd(int count, bool _isNatural)
        {
            if (_isNatural)
                if (mgr.Energy.Value < mgr.EnergyUpperLimit.Value) return true;
            if (!_isNatural)
                if (mgr.Energy.Value < RefGeneral.GetIntValue("EnergyAbsoluteValue", 0)) return true;
            return false;
        }

        public void SetEnergyNextRecoverTime(DateTime lastRecoverDateTime)
        {
            // The next recovery is the given moment plus the configured minutes. A last recovery
            // at T with an offset of 6 gives T plus 6 minutes, and the time left is then
            // recomputed against now.
            int addedMinutes = RefGeneral.GetIntValue("EnergyRecoverTimeOffset", 0);
            mgr.EnergyNextRecoverTime.Value = lastRecoverDateTime.AddMinutes(addedMinutes);
            mgr.EnergyRecoverTimeLeft.Value = (int)TimeUtil.GetDeltaTimeInSeconds(mgr.EnergyNextRecoverTime.Value, DateTime.Now);
        }

        /// <summary>
        /// Returns the stored deadline without recomputing it.
        /// </summary>
        public DateTime GetEnergyNextRecoverTime()
        {
            return mgr.EnergyNextRecoverTime.Value;
        }

        public void SetVigorNextRecoverTime(DateTime lastRecoverDateTime)
        {
            int addedMinutes = RefGeneral.GetIntValue("VigorRecoverTimeOffset", 0);
            mgr.VigorNextRecoverTime.Value = lastRecoverDateTime.AddMinutes(addedMinutes);
            mgr.VigorRecoverTimeLeft.Value = (int)TimeUtil.GetDeltaTimeInSeconds(mgr.VigorNextRecoverTime.Value, DateTime.Now);
        }

        public DateTime GetVigorNextRecoverTime()
        {
            return mgr.VigorNextRecoverTime.Value;
        }
        
        /// <summary>
        /// Runs until the caller stops the coroutine, ticking once per second with one shared
        /// timestamp. Vigor regenerates only once TeamLevel reaches AsyncArenaUnlockLevel, so below
        /// that level the vigor timer is left untouched.
        /// </summary>
        public IEnumerator StartRecoverCountDown()
        {
            while (true)
            {
                DateTime now = DateTime.Now;
                EnergyRecover(now);
                if(Singleton<CharacterMgr>.Instance.TeamLevel.Value >= RefGeneral.GetIntValue("AsyncArenaUnlockLevel", 0))
                VigorRecover(now);

                yield return new WaitForSeconds(1);
            }
        }
        private void EnergyRecover(DateTime now)
        {
            // At or above the cap, the timer restarts from now on each tick, so after energy is
            // spent a full interval must pass before the first point returns.
            if (mgr.Energy.Value >= mgr.EnergyUpperLimit.Value)
            {
                SetEnergyNextRecoverTime(now);
                return;
            }

            // When due, the timer restarts before energy is added, so the next point comes one
            // full interval after this tick rather than after the missed deadline.
            if (mgr.EnergyRecoverTimeLeft.Value <= 0)
            {
                SetEnergyNextRecoverTime(now);
                int recoverNum = RefGeneral.GetIntValue("EnergyRecoverNumPer", 0);
                AddEnergy(recoverNum, true);
            }
            // Recomputed on each tick from the stored deadline, so observers of
            // EnergyRecoverTimeLeft see it count down.
            mgr.EnergyRecoverTimeLeft.Value = (int)TimeUtil.GetDeltaTimeInSeconds(mgr.EnergyNextRecoverTime.Value, now); ;
        }


        private void VigorRecover(DateTime now)
        {
            // Mirrors EnergyRecover with the vigor cap, VigorRecoverTimeLeft and
            // VigorRecoverNumPer.
            if (mgr.Vigor.Value >= mgr.VigorUpperLimit.Value)
            {
                SetVigorNextRecoverTime(now);
                return;
            }
            // With VigorRecoverNumPer at 1 and vigor at 49 of a cap of 50, one due tick brings
            // vigor to 50. From then on the at-cap branch keeps resetting the timer.
            if (mgr.VigorRecoverTimeLeft.Value <= 0)
            {
                SetVigorNextRecoverTime(now);
                int recoverNum = RefGeneral.GetIntValue("VigorRecoverNumPer", 0);
                AddVigor(recoverNum, true);
            }
            mgr.VigorRecoverTimeLeft.Value = (int)TimeUtil.GetDeltaTimeInSeconds(mgr.VigorNextRecoverTime.Value, now); ;
        }
    }

    /// <summary>
    /// Integer currency value that never stores a negative. A max of 0, which the parameterless
    /// constructor leaves, means there is no upper bound.
    /// </summary>
    public class CurrencyReactiveProperty : ReactiveProperty<int>
    {
        private int max;
        public CurrencyReactiveProperty(int _max)
        {
            max = _max;
        }
        public CurrencyReactiveProperty()
        {

        }
        /// <summary>
        /// Negatives become 0 first. With max 100, setting 150 stores 100 and setting -5 stores 0;
        /// with max 0, setting 150 stores 150.
        /// </summary>
        protected override void SetValue(int _value)
        {
            if (_value < 0)
                _value = 0;

            if (max == 0)
            {
                base.SetValue(_value);
            }
            else
            {
                int value = Mathf.Clamp(_value, 0, max);
                base.SetValue(value);
            }
        }
    }
}
