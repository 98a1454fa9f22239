/*
 * A trap item that can be levelled up. Its config row id comes from its trap id and level through
 * CatMathUtil.UGCTrapRefDataId. Levels are limited both by whether a config row exists and by the
 * floating island rank's TrapLevelLimit. The upgrade path is CanUpgrade or CanUpgradeTip first,
 * then Upgrade, which sends the request. The level only rises when the server's OK reply reaches
 * OnRecv_Upgrade, which also broadcasts a WinMsg. Its item score is computed from the config row
 * and the team level.
 */
using UniRx;
using UnityEngine;

/// <summary>
/// 陷阱。行数据由陷阱类型(trapClass)和等级组成，等级上限受漂浮岛等级限制。
/// </summary>
public class UGCItemTrap : UGCItem, IUGCUpgradableItem
{
    // 还可以放置的数量
    public ReactiveProperty<int> mCanSetNum = new ReactiveProperty<int>(0);

    public UGCItemTrap(int itemId, int level, int itemNum) :
        base(itemId, level, itemNum)
    {
        mCanSetNum.Value = GetRefData().setNum;
    }

    /// <summary>
    /// 根据id和等级生成行数据id
    /// </summary>
    public override int GetRefDataId()
    {
        return CatMathUtil.UGCTrapRefDataId(mItemId, mLevel.Value);
    }

    public RefUGCTrap GetRefData()
    {
        return RefUGCTrap.GetRefData(GetRefDataId());
    }

    /// <summary>
    /// Reads the row whose id is one above the current row's id.
    /// </summary>
    public RefUGCTrap GetNextData()
    {
        return RefUGCTrap.GetRefData(GetRefDataId() + 1);
    }

    /// <summary>
    /// 还有下一级配置，即陷阱未到顶级
    /// </summary>
    public bool IsMaxLevel()
    {
        return RefUGCTrap.HasRefUGCTrap(mItemId, mLevel.Value + 1);
    }

    /// <summary>
    /// Checks the level limits first, then every cost of the current level row. costId and costNum
    /// are paired by index, and the check fails as soon as any item is short.
    /// </summary>
    public bool CanUpgrade()
    {
        if (!CanAddItemLevel(1))
            return false;
        RefUGCTrap trapData = GetRefData();
        for (int i = 0; i < trapData.costId.Count; i++)
        {
            if (Singleton<ItemManager>.Instance.GetItemNum(trapData.costId[i]) < trapData.costNum[i])
                return false;
        }
        return true;
    }

    /// <summary>
    /// Same check as CanUpgrade, but at the first item that is short it opens the purchase window
    /// for that item and returns false.
    /// </summary>
    public bool CanUpgradeTip()
    {
        if (!CanAddItemLevel(1))
            return false;
        RefUGCTrap trapData = GetRefData();
        for (int i = 0; i < trapData.costId.Count; i++)
        {
            if (Singleton<ItemManager>.Instance.GetItemNum(trapData.costId[i]) < trapData.costNum[i])
            {
                var shopData = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();
                var purchaseBiz = new ItemPurchaseBiz(shopData, trapData.costId[i]);
                Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", purchaseBiz, null);
                return false;
            }
        }
        return true;
    }

    public void Upgrade()
    {
        if (!CanUpgrade())
            return;
        // The item id is sent as a byte. The level does not change here; only a successful reply
        // changes it.
        ProtoSender.Send_UGCGlobalUpgradeTrap((byte)GetItemId(), OnRecv_Upgrade);
    }

    /// <summary>
    /// 陷阱等级不能超过当前漂浮岛等级允许的上限，也不能超过配置的最高等级
    /// </summary>
    public override bool CanAddItemLevel(int addLevel)
    {
        // For example, at level 3 with addLevel 1: if level 4 has no config row, or the island
        // rank's TrapLevelLimit is 3, the result is false.
        int newLevel = mLevel.Value + addLevel;
        if (!RefUGCTrap.HasRefUGCTrap(mItemId, newLevel))
            return false;
        IMainCityData mainCityData = Singleton<PersistentMgr>.Instance.GetInterface<IMainCityData>();
        BuildingData buildingData = mainCityData.GetBuildingData(BuildingType.FloatIsland);
        // Looks up the rank row by the floating island's current level. If that row is missing, no
        // level can be added.
        RefFloatIslandRank rank = RefFloatIslandRank.GetRefData(buildingData.level.Value);
        if (rank == null || newLevel > rank.TrapLevelLimit)
            return false;
        return true;
    }

    protected override void RefreshItemScore()
    {
        RefUGCTrap refData = GetRefData();
        var baseScore = RefGeneral.GetIntValue("UGCTrapScoreBase");
        var teamLevel = Singleton<CharacterMgr>.Instance.TeamLevel.Value;
        var teamFactor = RefGeneral.GetFloatValue("UGCScoreTeamLevelFactor");
        // score = floor(base × trapLvl × (1 + growFix) × (1 + teamLevel/100 × teamFactor)). For
        // example, base 100, trapLvl 2, growFix 0.5, team level 50 and factor 0.5 give 100 × 2 ×
        // 1.5 × 1.25 = 375.
        this.mItemScore.Value = Mathf.FloorToInt(baseScore * refData.trapLvl * (1f + refData.growFix) * (1f + teamLevel / 100.0f * teamFactor));
    }

    private void OnRecv_Upgrade(NetClient.ProtoSend protoSend, NetClient.ProtoRecv protoRecv)
    {
        // Reply codes other than these two are ignored, so the level stays the same.
        switch (protoRecv.InCode)
        {
            case NetClient.InCodes.UgcQueryUpgradeTrapOk:
                // Raises the level locally by one, which changes GetRefDataId and the row used
                // from now on.
                AddItemLevel(1);
                WinMsg.SendMsg(WinMsgType.UgcCardUpgrade);
                break;
            case NetClient.InCodes.OpNg:
                CatDebugger.Log("陷阱升级失败 OpNg");
                break;
        }
    }
}
