/*
 * Keeps one player's collection of cards, global skills and traps, their summed scores, and the
 * two score levels that can be bought with an upgrade. The constructor builds one entry per
 * configured id and subscribes to each entry's score, so any change re-sums the card total or the
 * trap total. Server card-set, skill-set and trap-set data then fill in fragments and levels, and
 * floating island levels unlock items. Upgrade requests check the level cap, the score and the
 * currency locally, then send a request whose reply sets the level and invokes the stored
 * callback. Red point flags are recomputed from the same checks, and Unint must run to dispose the
 * subscriptions and unregister the gain notify handler.
 */
using System;
using System.Collections.Generic;
using UniRx;
using NetClient;

//玩家的数据和基地的data互通
public class BoUGCItem
{
    // 卡牌总评分
    public ReactiveProperty<int> mCurCardScore = new ReactiveProperty<int>();
    //卡牌评分等级
    public ReactiveProperty<int> mCardScoreLevel = new ReactiveProperty<int>(0);
    // 陷阱总评分
    public ReactiveProperty<int> mCurTrapScore = new ReactiveProperty<int>();
    //陷阱评分等级
    public ReactiveProperty<int> mTrapScoreLevel = new ReactiveProperty<int>(0);
    //陷阱评分升级
    public ReactiveProperty<bool> mTrapScoreUpgrade = new ReactiveProperty<bool>(false);
    //卡牌评分升级
    public ReactiveProperty<bool> mCardScoreUpgrade = new ReactiveProperty<bool>(false);
    //客户端所有卡牌
    private Dictionary<int, UGCItemCard> mUGCItemCardDict = new Dictionary<int, UGCItemCard>();
    //客户端所有全局技能
    private Dictionary<int, UGCItemGlobalSkill> mUGCItemGlobalSkillDict = new Dictionary<int, UGCItemGlobalSkill>();
    //客户端所有陷阱
    private Dictionary<int, UGCItemTrap> mUGCItemTrapDict = new Dictionary<int, UGCItemTrap>();

    /// <summary>
    /// Holds the caller's callback while a card score upgrade is pending; every exit path and the
    /// server reply invoke it once and then clear it, and a second request before the reply
    /// replaces it.
    /// </summary>
    private Action<bool> upgradeCardScoreCallBack;
    private Action<bool> upgradeTrapScoreCallBack;

    /// <summary>
    /// Every subscription this object makes is collected here so Unint can dispose them together.
    /// </summary>
    private List<IDisposable> subscribe = new List<IDisposable>();

    /// <summary>
    /// UniRx ReactiveProperty pushes its current value on Subscribe, so each item subscribed below
    /// triggers an immediate re-sum, and the isMyself subscriptions run their handlers once with
    /// level 0 and the current gold.
    /// </summary>
    public BoUGCItem(List<int> cardIdList, List<int> globalSkillIdList, List<int> trapIdList, bool isMyself)
    {
        //item卡牌初始化
        for (int i = 0; i < cardIdList.Count; i++)
        {
            // The item is built before the duplicate check; when an id repeats, the first entry is
            // kept and the later one is dropped after an error is logged.
            int cardId = cardIdList[i];
            var ugcItemCard = new UGCItemCard(cardId, 1, 0);
            if (mUGCItemCardDict.ContainsKey(cardId))
            {
                CatDebugger.LogError(string.Format("卡牌Id = {0} 重复", cardId));
                continue;
            }
            mUGCItemCardDict.Add(cardId, ugcItemCard);
            subscribe.Add(ugcItemCard.mItemScore.Subscribe(x => RefreshCurCardScore(x)));
        }
        //item全局技能初始化
        for (int i = 0; i < globalSkillIdList.Count; i++)
        {
            int globalSkillId = globalSkillIdList[i];
            var ugcItemGlobalSkill = new UGCItemGlobalSkill(globalSkillId, 1, 0);
            if (mUGCItemGlobalSkillDict.ContainsKey(globalSkillId))
            {
                CatDebugger.LogError(string.Format("全局技能id = {0} 重复", globalSkillId));
                continue;
            }
            mUGCItemGlobalSkillDict.Add(globalSkillId, ugcItemGlobalSkill);
            // Global skill scores feed the card total, not a separate total, so
            // RefreshCurCardScore sums cards and skills together.
            subscribe.Add(ugcItemGlobalSkill.mItemScore.Subscribe(x => RefreshCurCardScore(x)));
        }
        //item陷阱初始化
        for (int i = 0; i < trapIdList.Count; i++)
        {
            int trapId = trapIdList[i];
            var ugcItemTrap = new UGCItemTrap(trapId, 1, 0);
            if (mUGCItemTrapDict.ContainsKey(trapId))
            {
                CatDebugger.LogError(string.Format("陷阱id = {0} 重复", trapId));
                continue;
            }
            // Traps whose config setNum is zero or below never enter the dictionary, so later
            // lookups for that id return null or log "not configured".
            if (ugcItemTrap.GetRefData().setNum <= 0)
            {
                continue;
            }
            mUGCItemTrapDict.Add(trapId, ugcItemTrap);
            subscribe.Add(ugcItemTrap.mItemScore.Subscribe(x => RefreshCurTrapScore(x)));
        }

        // 卡牌评分等级
        if (isMyself)
        {
            // Level and gold listeners exist only for the local player; other players' instances
            // keep scores but never touch hero properties or red points.
            subscribe.Add(mCardScoreLevel.Subscribe(x => OnCardScoreLevelChange(x)));
            subscribe.Add(mTrapScoreLevel.Subscribe(x => OnTrapScoreLevelChange(x)));
            // Any gold change recomputes both upgrade flags, since the upgrade cost may be payable
            // with it.
            subscribe.Add(Singleton<CurrencyMgr>.Instance.GoldCount.Subscribe(x => RefreshRedPoint(x)));
        }

        // The handler is removed in Unint, and also in the finalizer.
        NetClient.LogicSession.Instance.RegNotifyHandler(NetClient.InCodes.UgcGainSourceNotify, OnUgcGainSourceNotify);
    }
    /// <summary>
    /// Disposes the subscriptions from newest to oldest and then clears the list, so a second call
    /// disposes nothing twice.
    /// </summary>
    public void Unint()
    {
        for (int i = subscribe.Count - 1; i >= 0; i--)
        {
            subscribe[i].Dispose();
        }
        subscribe.Clear();
        NetClient.LogicSession.Instance.UnregNotifyHandler(NetClient.InCodes.UgcGainSourceNotify, OnUgcGainSourceNotify);
    }
    /// <summary>
    /// Unregisters the notify handler when the object is collected.
    /// </summary>
    ~BoUGCItem()
    {
        NetClient.LogicSession.Instance.UnregNotifyHandler(NetClient.InCodes.UgcGainSourceNotify, OnUgcGainSourceNotify);
    }

    // 刷新红点
    public void RefreshRedPoint(int _vale = -1)
    {

        // The argument is ignored; both flags are recomputed from the current level, score and
        // currency, so any caller can pass nothing.
        mTrapScoreUpgrade.Value = TrapCanUpgrade();
        mCardScoreUpgrade.Value = CardCanUpgrade();
    }


    #region // 从角色卡组信息协议初始化BoUGCItem
    /// <summary>
    /// Ids the client has no entry for are skipped without a log, unlike the skill and trap
    /// loaders; fragments are added before the level is set.
    /// </summary>
    public void InitPlayerCardSet(List<UgcMobCardSet> cardSet)
    {
        if (cardSet == null)
        {
            CatDebugger.LogError("cardSet = null");
            return;
        }
        for (int i = 0; i < cardSet.Count; i++)
        {
            var mobCardSet = cardSet[i];
            int cardId = mobCardSet._id;
            int mobLevel = mobCardSet._level;
            int mobFragments = mobCardSet._fragments;
            if (!mUGCItemCardDict.ContainsKey(cardId))
                continue;

            var item = mUGCItemCardDict[cardId];
            item.AddFragment(mobFragments);
            item.SetItemLevel(mobLevel);
        }
    }
    public void InitPlayerGlobalSkillSet(List<UgcMapSkillSet> skillSet)
    {
        if (skillSet == null)
        {
            CatDebugger.LogError("skillSet = null");
            return;
        }
        for (int i = 0; i < skillSet.Count; i++)
        {
            var playerMapSkillSet = skillSet[i];
            int globalSkillId = playerMapSkillSet._id;
            int globalSkillLevel = playerMapSkillSet._level;
            int globalSkillFragments = playerMapSkillSet._fragments;
            if (!mUGCItemGlobalSkillDict.ContainsKey(globalSkillId))
            {
                // Server data naming a skill absent from the client config is logged and skipped;
                // the rest of the list still loads.
                CatDebugger.LogError(string.Format("客户端全局技能配置找不到skillId = {0}", globalSkillId));
                continue;
            }
            UGCItemGlobalSkill item = mUGCItemGlobalSkillDict[globalSkillId];
            item.AddFragment(globalSkillFragments);
            item.SetItemLevel(globalSkillLevel);
        }
    }
    public void InitPlayerTrapSet(List<UgcUnitSet> trapSet)
    {
        if (trapSet == null)
        {
            CatDebugger.LogError("trapSet = null");
            return;
        }
        for (int i = 0; i < trapSet.Count; i++)
        {
            var playerUnitSet = trapSet[i];
            int trapId = playerUnitSet._id;
            int trapLevel = playerUnitSet._level;
            // Server data naming a trap absent from the client config is logged and skipped; the
            // rest of the list still loads.
            if (!mUGCItemTrapDict.ContainsKey(trapId))
            {
                CatDebugger.LogError(string.Format("客户端陷阱配置表找不到trapClass = {0}", trapId));
                continue;
            }
            var item = mUGCItemTrapDict[trapId];
            // Traps carry no fragment count in this message, so zero is added and only the level
            // comes from the server.
            item.AddFragment(0);
            item.SetItemLevel(trapLevel);
        }

        // The floating island building level decides which items unlock; subscribing runs the
        // unlock pass at once with the current level and again on every level change.
        IMainCityData mainCityData = Singleton<PersistentMgr>.Instance.GetInterface<IMainCityData>();
        BuildingData buildingData = mainCityData.GetBuildingData(BuildingType.FloatIsland);
        // Each call to this method adds one more subscription to the list, and Unint disposes all
        // of them.
        subscribe.Add(buildingData.level.Subscribe(x => OnCityBuildingDockLevelChange(x)));
    }
    #endregion

    #region // 科研所增加卡牌
    /// <summary>
    /// 增加一个碎片
    /// </summary>
    /// <param name="cardId"></param>
    /// <param name="cardNum"></param>
    public void AddUGCItemCard(int cardId, int cardNum)
    {
        // Fragments are added to an existing entry only; ids missing from the config are logged
        // and ignored.
        if (!mUGCItemCardDict.ContainsKey(cardId))
        {
            CatDebugger.LogError(string.Format("没有配置cardId = {0}", cardId));
            return;
        }
        var item = mUGCItemCardDict[cardId];
        item.AddFragment(cardNum);
    }
    public void AddUGCItemGlobalSkill(int skillId, int num)
    {
        if (!mUGCItemGlobalSkillDict.ContainsKey(skillId))
        {
            CatDebugger.LogError(string.Format("没有配置skillId = {0}", skillId));
            return;
        }
        UGCItemGlobalSkill item = mUGCItemGlobalSkillDict[skillId];
        item.AddFragment(num);
    }

    public void AddUGCItemTrap(int trapId)
    {
        if (!mUGCItemTrapDict.ContainsKey(trapId))
        {
            CatDebugger.LogError(string.Format("没有配置trapClass = {0}", trapId));
            return;
        }
        var item = mUGCItemTrapDict[trapId];
        // A trap is owned or not, so one fragment is added only while it is not yet active; an
        // already active trap is logged and left unchanged.
        if (item.IsActive())
        {
            CatDebugger.LogError(string.Format("已经拥有陷阱trapClass = {0}", trapId));
            return;
        }
        item.AddFragment(1);
    }
    #endregion

    #region // 获取卡牌
    /// <summary>
    /// 获取所有卡牌
    /// key = cardId , val = UGCItem
    /// </summary>
    /// <returns></returns>
    public List<UGCItemCard> GetAllCard(UGCItemSelectType selectedType = UGCItemSelectType.All)
    {
        //默认所有
        var newItemCardDict = new List<UGCItemCard>(mUGCItemCardDict.Values);
        // All returns a fresh list of the dictionary values, so callers can change it without
        // touching the dictionary.
        if (selectedType == UGCItemSelectType.All)
        {
            return newItemCardDict;
        }
        // OnlyActive and OnlyInActive filter by IsActive; any other selection value yields an
        // empty list.
        var ugcCards = new List<UGCItemCard>();
        for (int i = 0; i < newItemCardDict.Count; i++)
        {
            UGCItemCard ugcItemCard = newItemCardDict[i];
            if (selectedType == UGCItemSelectType.OnlyActive)
            {
                if (ugcItemCard.IsActive())
                {
                    ugcCards.Add(ugcItemCard);
                }
            }
            else if (selectedType == UGCItemSelectType.OnlyInActive)
            {
                if (!ugcItemCard.IsActive())
                {
                    ugcCards.Add(ugcItemCard);
                }
            }
        }
        return ugcCards;
    }
    /// <summary>
    /// Same selection rules as GetAllCard, applied to global skills.
    /// </summary>
    public List<UGCItemGlobalSkill> GetAllGlobalSkill(UGCItemSelectType selectedType = UGCItemSelectType.All)
    {
        var newUGCItemGlobalSkillDict = new List<UGCItemGlobalSkill>(mUGCItemGlobalSkillDict.Values);
        if (selectedType == UGCItemSelectType.All)
        {
            return newUGCItemGlobalSkillDict;
        }
        var ugcItemGlobalSkills = new List<UGCItemGlobalSkill>();
        for (int i = 0; i < newUGCItemGlobalSkillDict.Count; i++)
        {
            UGCItemGlobalSkill ugcItemGlobalSkill = newUGCItemGlobalSkillDict[i];
            if (selectedType == UGCItemSelectType.OnlyActive)
            {
                if (ugcItemGlobalSkill.IsActive())
                {
                    ugcItemGlobalSkills.Add(ugcItemGlobalSkill);
                }
            }
            else if (selectedType == UGCItemSelectType.OnlyInActive)
            {
                if (!ugcItemGlobalSkill.IsActive())
                {
                    ugcItemGlobalSkills.Add(ugcItemGlobalSkill);
                }
            }
        }
        return ugcItemGlobalSkills;
    }
    /// <summary>
    /// Same selection rules as GetAllCard, applied to traps.
    /// </summary>
    public List<UGCItemTrap> GetAllTrap(UGCItemSelectType selectedType = UGCItemSelectType.All)
    {
        var newUGCItemTrapDict = new List<UGCItemTrap>(mUGCItemTrapDict.Values);
        if (selectedType == UGCItemSelectType.All)
        {
            return newUGCItemTrapDict;
        }
        var ugcItemTrap = new List<UGCItemTrap>();
        for (int i = 0; i < newUGCItemTrapDict.Count; i++)
        {
            UGCItemTrap itemTrap = newUGCItemTrapDict[i];
            if (selectedType == UGCItemSelectType.OnlyActive)
            {
                if (itemTrap.IsActive())
                {
                    ugcItemTrap.Add(itemTrap);
                }
            }
            else if (selectedType == UGCItemSelectType.OnlyInActive)
            {
                if (!itemTrap.IsActive())
                {
                    ugcItemTrap.Add(itemTrap);
                }
            }
        }
        return ugcItemTrap;
    }
    /// <summary>
    /// Returns null for unknown ids instead of throwing.
    /// </summary>
    public UGCItemCard GetCardById(int cardId)
    {
        if (!mUGCItemCardDict.ContainsKey(cardId))
        {
            return null;
        }
        return mUGCItemCardDict[cardId];
    }
    public UGCItemGlobalSkill GetGlobalSkillById(int globalSkillId)
    {
        if (!mUGCItemGlobalSkillDict.ContainsKey(globalSkillId))
        {
            return null;
        }
        return mUGCItemGlobalSkillDict[globalSkillId];
    }
    public UGCItemTrap GetTrapById(int trapId)
    {
        if (!mUGCItemTrapDict.ContainsKey(trapId))
        {
            return null;
        }
        return mUGCItemTrapDict[trapId];
    }
    #endregion

    #region // 卡牌、陷阱评分
    //是否可以升级卡牌评分
    public bool CardCanUpgrade()
    {
        // Same checks as UpgradeCardScore, with no side effects. If the config key is missing the
        // cap is 0, so any level 0 or above returns false. The cap is checked before the rate row
        // for the current level is looked up.
        int cardScoreMaxLv = RefGeneral.GetIntValue("UGCTotalScoreMaxLevel", 0);
        if (mCardScoreLevel.Value >= cardScoreMaxLv)
        {
            return false;
        }
        // Example: at level 3, a row with PointNeed 500 rejects a card score of 480 before the
        // currency is checked.
        RefUGCRate refUGCRate = RefUGCRate.GetRefData(UGCTotalScoreType.Card, mCardScoreLevel.Value);
        int pointNeed = refUGCRate.PointNeed;
        if (mCurCardScore.Value < pointNeed)
        {
            return false;
        }

        //花费某数量货币
        int cost = refUGCRate.CostNum;
        // The cost item id and amount both come from the rate row, and the amount owned is read
        // from the item manager each time.
        int own = Singleton<ItemManager>.Instance.GetItemNum(refUGCRate.CostId);
        if (cost > own)
        {
            return false;
        }
        return true;
    }
    //是否可以升级陷阱评分
    public bool TrapCanUpgrade()
    {
        // Trap counterpart of CardCanUpgrade, using the trap score, trap level and the Trap rows
        // of the rate table.
        int trapScoreMaxLv = RefGeneral.GetIntValue("UGCTotalScoreMaxLevel", 0);
        if (mTrapScoreLevel.Value >= trapScoreMaxLv)
        {
            return false;
        }
        RefUGCRate refUGCRate = RefUGCRate.GetRefData(UGCTotalScoreType.Trap, mTrapScoreLevel.Value);
        int pointNeed = refUGCRate.PointNeed;
        if (mCurTrapScore.Value < pointNeed)
        {
            return false;
        }

        //是否花费橙币
        int cost = refUGCRate.CostNum;
        int own = Singleton<ItemManager>.Instance.GetItemNum(refUGCRate.CostId);
        if (cost > own)
        {
            return false;
        }
        return true;
    }

    //升级卡牌评分总等级
    public void UpgradeCardScore(Action<bool> _callBack)
    {
        // The callback is stored before any check, so each early return below can report false
        // through it and then clear it.
        upgradeCardScoreCallBack = _callBack;
        int cardScoreMaxLv = RefGeneral.GetIntValue("UGCTotalScoreMaxLevel", 0);
        if (mCardScoreLevel.Value >= cardScoreMaxLv)
        {
            CatDebugger.Log("卡牌评分已达到最大等级");
            if (upgradeCardScoreCallBack != null)
            {
                upgradeCardScoreCallBack(false);
                upgradeCardScoreCallBack = null;
            }
            return;
        }
        RefUGCRate refUGCRate = RefUGCRate.GetRefData(UGCTotalScoreType.Card, mCardScoreLevel.Value);
        int pointNeed = refUGCRate.PointNeed;
        if (mCurCardScore.Value < pointNeed)
        {
            CatDebugger.Log("评分未达到可升级评分");
            if (upgradeCardScoreCallBack != null)
            {
                upgradeCardScoreCallBack(false);
                upgradeCardScoreCallBack = null;
            }
            return;
        }

        //花费某数量货币
        int cost = refUGCRate.CostNum;
        int own = Singleton<ItemManager>.Instance.GetItemNum(refUGCRate.CostId);
        if (cost > own)
        {
            // When currency is short, a confirm dialog offers to buy; one of its two actions is
            // empty and the other opens ResourcePurchaseWin. The callback still reports false at
            // once, without waiting for the dialog.
            GameMessage.ConfirmCancelBox(GameMessage.GetLang("GoldPurchaseTip"), GameMessage.GetLang("Cancel"), GameMessage.GetLang("Confirm"), () => { }, () =>
            {
                IShopData _data = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();
                ItemPurchaseBiz _biz = new ItemPurchaseBiz(_data, 4004);
                Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", _biz);
            });
            CatDebugger.Log(string.Format("货币数量不足, 资源Id = {0}", refUGCRate.CostId));
            if (upgradeCardScoreCallBack != null)
            {
                upgradeCardScoreCallBack(false);
                upgradeCardScoreCallBack = null;
            }
            return;
        }

        #region // 升级卡牌总评分协议
        // The local checks have passed; success is decided only in OnRecv_UpgradeCardScore when
        // the server replies.
        ProtoSender.Send_UgcUpgradeCardScoreLevel(OnRecv_UpgradeCardScore);
        #endregion
    }
    //升级陷阱评分等级
    public void UpgradeTrapScore(Action<bool> _callBack)
    {
        // Trap counterpart of UpgradeCardScore, with the same callback handling, checks and
        // purchase dialog.
        upgradeTrapScoreCallBack = _callBack;
        int trapScoreMaxLv = RefGeneral.GetIntValue("UGCTotalScoreMaxLevel", 0);
        if (mTrapScoreLevel.Value >= trapScoreMaxLv)
        {
            CatDebugger.Log("陷阱评分已达到最大等级");
            if (upgradeTrapScoreCallBack != null)
            {
                upgradeTrapScoreCallBack(false);
                upgradeTrapScoreCallBack = null;
            }
            return;
        }

        RefUGCRate refUGCRate = RefUGCRate.GetRefData(UGCTotalScoreType.Trap, mTrapScoreLevel.Value);
        int pointNeed = refUGCRate.PointNeed;
        if (mCurTrapScore.Value < pointNeed)
        {
            CatDebugger.Log("评分未达到可升级评分");
            if (upgradeTrapScoreCallBack != null)
            {
                upgradeTrapScoreCallBack(false);
                upgradeTrapScoreCallBack = null;
            }
            return;
        }

        //是否花费橙币
        int cost = refUGCRate.CostNum;
        int own = Singleton<ItemManager>.Instance.GetItemNum(refUGCRate.CostId);
        if (cost > own)
        {
            GameMessage.ConfirmCancelBox(GameMessage.GetLang("GoldPurchaseTip"), GameMessage.GetLang("Cancel"), GameMessage.GetLang("Confirm"), () => { }, () =>
            {
                IShopData _data = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();
                ItemPurchaseBiz _biz = new ItemPurchaseBiz(_data, 4004);
                Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", _biz);
            });
            CatDebugger.Log(string.Format("货币数量不足, 资源Id = {0}", refUGCRate.CostId));
            if (upgradeTrapScoreCallBack != null)
            {
                upgradeTrapScoreCallBack(false);
                upgradeTrapScoreCallBack = null;
            }
            return;
        }

        #region // 升级陷阱总评分协议
        ProtoSender.Send_UgcUpgradeTrapScoreLevel(OnRecv_UpgradeTrapScore);
        #endregion
    }
    #endregion

    /// <summary>
    /// ReactiveProperty notifies only when the value differs, so setting the current level again
    /// does not recalculate hero properties.
    /// </summary>
    public void SetCardScoreLevel(int cardScoreLevel)
    {
        mCardScoreLevel.Value = cardScoreLevel;
    }
    public void SetTrapScoreLevel(int trapScoreLevel)
    {
        mTrapScoreLevel.Value = trapScoreLevel;
    }

    #region //协议
    //升级卡牌评分协议
    private void OnRecv_UpgradeCardScore(ProtoSend protoSend, ProtoRecv protoRecv)
    {
        // Reply codes other than OpNg and the Ok code change nothing and leave the stored callback
        // pending.
        switch (protoRecv.InCode)
        {
            // 通用ng
            case InCodes.OpNg:
                CatDebugger.Log("UgcQueryUpgradeCardScore OpNg");
                if (upgradeCardScoreCallBack != null)
                {
                    upgradeCardScoreCallBack(false);
                    upgradeCardScoreCallBack = null;
                }
                break;
            case InCodes.UgcQueryUpgradeCardScoreOk:
                {
                    UgcQueryUpgradeCardScoreOk msgOk = new UgcQueryUpgradeCardScoreOk();
                    protoRecv.UnPack(msgOk);
                    int upgradeCardScoreLevel = msgOk._level;
                    // For the local player, setting the level fires OnCardScoreLevelChange through
                    // the constructor's subscription before the tip and callback below run.
                    this.mCardScoreLevel.Value = upgradeCardScoreLevel;

                    GameMessage.TipsMessage(GameMessage.GetLang("UpgradedSuccessful"), 200, 1.0f);
                    CatDebugger.Log("卡牌评分升级成功");
                    if (upgradeCardScoreCallBack != null)
                    {
                        upgradeCardScoreCallBack(true);
                        upgradeCardScoreCallBack = null;
                    }
                    // Recalculates every hero property once the new level is set.
                    HeroModule.BizHero.CalculateAllProperties();
                }
                break;
        }
    }
    //升级陷阱评分协议
    private void OnRecv_UpgradeTrapScore(ProtoSend protoSend, ProtoRecv protoRecv)
    {
        // Trap counterpart of OnRecv_UpgradeCardScore; other reply codes also leave the stored
        // callback pending.
        switch (protoRecv.InCode)
        {
            // 通用ng
            case InCodes.OpNg:
                CatDebugger.Log("UgcQueryUpgradeTrapScore OpNg");
                if (upgradeTrapScoreCallBack != null)
                {
                    upgradeTrapScoreCallBack(false);
                    upgradeTrapScoreCallBack = null;
                }
                break;
            case InCodes.UgcQueryUpgradeTrapScoreOk:
                {
                    UgcQueryUpgradeTrapScoreOk msgOk = new UgcQueryUpgradeTrapScoreOk();
                    protoRecv.UnPack(msgOk);
                    int upgradeTrapScoreLevel = msgOk._level;
                    this.mTrapScoreLevel.Value = upgradeTrapScoreLevel;

                    GameMessage.TipsMessage(GameMessage.GetLang("UpgradedSuccessful"), 200, 1.0f);
                    CatDebugger.Log("陷阱评分升级成功");
                    if (upgradeTrapScoreCallBack != null)
                    {
                        upgradeTrapScoreCallBack(true);
                        upgradeTrapScoreCallBack = null;
                    }
                    HeroModule.BizHero.CalculateAllProperties();
                }
                break;
        }
    }
    #endregion

    #region // 评分等级改变做的事情
    //每当卡牌评分等级改变，卡牌英雄属性改变
    private void OnCardScoreLevelChange(int cardScoreLevel)
    {
        // Passes the new level to the hero module, which applies the card rating to hero stats.
        HeroModule.BizHero.CalculateUGCCardRateCard(cardScoreLevel);
    }
    //每当卡牌評分等級改變，英雄陷阱属性改变
    private void OnTrapScoreLevelChange(int trapScoreLevel)
    {
        HeroModule.BizHero.CalculateUGCCardRateTrap(trapScoreLevel);
    }
    // 当漂浮岛等级改变，UGCTrap, UGCCard解锁标志会随着改变
    private void OnCityBuildingDockLevelChange(int level)
    {
        // Walks every rank from 0 through the current level inclusive, so level 2 processes ranks
        // 0, 1 and 2 each time. Items that are already active are skipped, and each inactive one
        // gets one fragment via AddFragment(1).
        for (int i = 0; i <= level; i++)
        {
            RefFloatIslandRank refFloatIslandRank = RefFloatIslandRank.GetRefData(i);
            // 当漂浮岛升级，陷阱相应解锁
            List<int> trapIdList = refFloatIslandRank.TrapUnLockList;
            for (int j = 0; j < trapIdList.Count; j++)
            {
                int trapId = trapIdList[j];
                UGCItemTrap refUGCItemTrap = GetTrapById(trapId);
                if (!refUGCItemTrap.IsActive())
                {
                    refUGCItemTrap.AddFragment(1);
                }
            }
            // 当漂浮岛升级，卡牌解锁
            List<int> cardIdList = refFloatIslandRank.CardUnLockList;
            for (int j = 0; j < cardIdList.Count; j++)
            {
                int cardId = cardIdList[j];
                UGCItemCard refUGCItemCard = GetCardById(cardId);
                if (!refUGCItemCard.IsActive())
                {
                    refUGCItemCard.AddFragment(1);
                }
            }
            // 当漂浮岛升级，全局技能解锁
            List<int> skillIdList = refFloatIslandRank.GlobalSkillUnLockList;
            for (int j = 0; j < skillIdList.Count; j++)
            {
                int skillId = skillIdList[j];
                var globalSkill = GetGlobalSkillById(skillId);
                if (!globalSkill.IsActive())
                {
                    globalSkill.AddFragment(1);
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// The emitted value is ignored; the total is rebuilt from all active cards plus all active
    /// global skills. Example: active cards scoring 10 and 20 and one active skill scoring 5 give
    /// 35, and inactive items add nothing.
    /// </summary>
    private void RefreshCurCardScore(int x)
    {
        int curScore = 0;
        var cards = GetAllCard(UGCItemSelectType.OnlyActive);
        for (int i = 0; i < cards.Count; i++)
        {
            curScore += cards[i].mItemScore.Value;
        }
        var globalSkill = GetAllGlobalSkill(UGCItemSelectType.OnlyActive);
        for (int i = 0; i < globalSkill.Count; i++)
        {
            curScore += globalSkill[i].mItemScore.Value;
        }
        mCurCardScore.Value = curScore;
        CardCanUpgrade();
    }

    /// <summary>
    /// Rebuilds the trap total from active traps only, ignoring the emitted value.
    /// </summary>
    private void RefreshCurTrapScore(int x)
    {
        int curScore = 0;
        var traps = GetAllTrap(UGCItemSelectType.OnlyActive);
        for (int i = 0; i < traps.Count; i++)
        {
            curScore += traps[i].mItemScore.Value;
        }
        mCurTrapScore.Value = curScore;
        TrapCanUpgrade();
    }

    #region // 道具获得通知
    /// <summary>
    /// Applies each gain entry from the server to the fragment count of a card or global skill.
    /// </summary>
    private void OnUgcGainSourceNotify(NetClient.ProtoRecv _ugcGainSourceNotify)
    {
        UgcGainSourceNotify notifyOk = new UgcGainSourceNotify();
        _ugcGainSourceNotify.UnPack(notifyOk);

        UGCCard notify = null;
        UGCItemCard ugcItemCard = null;
        UGCItemGlobalSkill ugcItemGlobalSkill = null;
        for (int i = 0; i < notifyOk._source.Count; i++)
        {
            notify = notifyOk._source[i];
            // Type 0 updates cards and type 1 updates global skills; any other type is ignored.
            switch (notify._type)
            {
                // 卡牌
                case 0:
                    if (mUGCItemCardDict.TryGetValue(notify._id, out ugcItemCard))
                    {
                        // The fragment count is overwritten with the server value, not added to
                        // it.
                        ugcItemCard.mFragmentNum.Value = (int)notify._quility;
                    }
                    else
                    {
                        // An id the client lacks gets a new entry at level 1 with the server
                        // fragment count, so later lookups and GetAllCard include it.
                        mUGCItemCardDict[notify._id] = new UGCItemCard(notify._id, 1, (int)notify._quility);
                    }
                    break;
                // 全局技能
                case 1:
                    if (mUGCItemGlobalSkillDict.TryGetValue(notify._id, out ugcItemGlobalSkill))
                    {
                        ugcItemGlobalSkill.mFragmentNum.Value = (int)notify._quility;
                    }
                    else
                    {
                        mUGCItemGlobalSkillDict[notify._id] = new UGCItemGlobalSkill(notify._id, 1, (int)notify._quility);
                    }
                    break;
            }
        }
    }
    #endregion

}
