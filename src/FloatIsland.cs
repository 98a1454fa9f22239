/*
 * Keeps the floating island's red point in step with whether any active card, global skill or trap
 * can be upgraded. The constructor subscribes to cloud iron, gold and the card and trap score
 * levels, and registers for the card-upgrade window message; the finalizer releases them. Every
 * handler recomputes CardUpgradable and TrapUpgradable, then sets redpointState to true only when
 * the island is unlocked and a building, card or trap upgrade is possible. Only the gold and
 * score-level path also refreshes the item's red points and counts the score-upgrade flags.
 */
using System.Collections.Generic;
using System;
using UniRx;

//浮空岛的业务类
public class FloatIsland : UnStableBuilding
{
    List<IDisposable> currencySubscribe = new List<IDisposable>();
    private BoUGCItem m_BoUGCItem;
    public ReactiveProperty<bool> CardUpgradable = new ReactiveProperty<bool>(false);
    public ReactiveProperty<bool> TrapUpgradable = new ReactiveProperty<bool>(false);
    /// <summary>
    /// Fetched on first use and then cached.
    /// </summary>
    BoUGCItem mBoUGCItem { get { return m_BoUGCItem ?? (m_BoUGCItem = Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>().GetBoUGCItem(BoUGCItemType.ME)); } }
    public FloatIsland(BuildingData _bData) : base(_bData)
    {
        currencySubscribe.Add(CurrencyMgr.Instance.CloudIron.Subscribe(OnCloudIronChange));
        currencySubscribe.Add(CurrencyMgr.Instance.GoldCount.Subscribe(OnGoldChange));
        // The score-level changes use the gold handler, so they also include the score-upgrade
        // flags.
        currencySubscribe.Add(mBoUGCItem.mCardScoreLevel.Subscribe(OnGoldChange));
        currencySubscribe.Add(mBoUGCItem.mTrapScoreLevel.Subscribe(OnGoldChange));
        WinMsg.RegisterMsg(WinMsgType.UgcCardUpgrade, OnMonsterCardTrapChange);
    }

    ~FloatIsland()
    {
        UGUITool.DisposeSubscribeList(currencySubscribe);
        WinMsg.UnregisterMsg(WinMsgType.UgcCardUpgrade, OnMonsterCardTrapChange);
    }
    
    protected override void OnBuildingLevelChange(int _level)
    {
        // The base handler runs first. The line below then replaces redpointState with the
        // island's combined value.
        base.OnBuildingLevelChange(_level);
        CardUpgradable.Value = CheckCardUpgradable();
        TrapUpgradable.Value = CheckTrapUpgradable();
        redpointState.Value = isUnLocked && (upgradable.Value || CardUpgradable.Value || TrapUpgradable.Value);
    }

    private void OnMonsterCardTrapChange(params object[] _objs)
    {
        CardUpgradable.Value = CheckCardUpgradable();
        TrapUpgradable.Value = CheckTrapUpgradable();
        redpointState.Value = isUnLocked && (upgradable.Value || CardUpgradable.Value || TrapUpgradable.Value);
    }

    private bool CheckCardUpgradable()
    {
        // Returns on the first active card, or then global skill, that can upgrade; empty lists
        // give false.
        var cards = mBoUGCItem.GetAllCard(UGCItemSelectType.OnlyActive);
        for (int i = 0; i < cards.Count; i++)
            if (cards[i].CanUpgrade()) return true;
        var skills = mBoUGCItem.GetAllGlobalSkill(UGCItemSelectType.OnlyActive);
        for (int i = 0; i < skills.Count; i++)
            if (skills[i].CanUpgrade()) return true;
        return false;
    }

    private bool CheckTrapUpgradable()
    {
        var traps = mBoUGCItem.GetAllTrap(UGCItemSelectType.OnlyActive);
        for (int i = 0; i < traps.Count; i++)
            if (traps[i].CanUpgrade()) return true;
        return false;
    }

    private void OnGoldChange(int _count)
    {
        // Refreshes the item's red points before the score-upgrade flags are read below.
        mBoUGCItem.RefreshRedPoint(-1);
        CardUpgradable.Value = CheckCardUpgradable() || mBoUGCItem.mCardScoreUpgrade.Value;
        TrapUpgradable.Value = CheckTrapUpgradable() || mBoUGCItem.mTrapScoreUpgrade.Value;
        redpointState.Value = isUnLocked && (upgradable.Value || CardUpgradable.Value || TrapUpgradable.Value);
    }

    private void OnCloudIronChange(int _count)
    {
        CardUpgradable.Value = CheckCardUpgradable();
        TrapUpgradable.Value = CheckTrapUpgradable();
        redpointState.Value = isUnLocked && (upgradable.Value || CardUpgradable.Value || TrapUpgradable.Value);
    }
}
