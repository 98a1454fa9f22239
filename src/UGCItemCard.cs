/*
 * A card item whose level upgrade is checked locally and confirmed by the server. CanUpgrade and
 * CanUpgradeTip apply the same three checks in order, level cap, cost item count and fragment
 * count, but the tip version also opens a purchase window or shows a shortfall message. Upgrade
 * sends the request, and only a success reply deducts fragments and raises the level.
 */
using UnityEngine;

public class UGCItemCard : UGCItem, IUGCUpgradableItem
{
	public UGCItemCard(int itemId, int level, int itemNum) :
        base(itemId, level, itemNum)
    {
        
    }

    /// <summary>
    /// 根据id和等级生成行数据id
    /// </summary>
    /// <returns></returns>
	public override int GetRefDataId()
    {
        return CatMathUtil.UGCCardRefDataId(mItemId, mLevel.Value);
    }

    public RefMosterCard GetRefData()
    {
        int refId = GetRefDataId();
        return RefMosterCard.GetRefData(refId);
    }

    public RefMosterCard GetNextData()
    {
        int refId = GetRefDataId();
        // Looks up the next level's row at the current id plus 1, so rows for successive levels of
        // one card must be numbered consecutively.
        return RefMosterCard.GetRefData(refId + 1);
    }

    public bool CanUpgrade()
    {
        if (!CanAddItemLevel(1))
            return false;
        RefMosterCard cardData = GetRefData();
        int consumeId = cardData.costId;
        int consumeNum = cardData.costNum;
        int hasNum = Singleton<ItemManager>.Instance.GetItemNum(consumeId);
        if (hasNum < consumeNum)
            return false;
        if (!CanReduceFragment(cardData.cardCost))
            return false;

        return true;
    }

    public bool CanUpgradeTip()
    {
		if (!CanAddItemLevel(1))
            return false;
        RefMosterCard cardData = GetRefData();
        int consumeId = cardData.costId;
        int consumeNum = cardData.costNum;
        int hasNum = Singleton<ItemManager>.Instance.GetItemNum(consumeId);
        if (hasNum < consumeNum)
        {
            var shopData = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>(); 
            var purchaseBiz = new ItemPurchaseBiz(shopData, 4004);
            Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", purchaseBiz, null);
            return false;
        }  
        if (!CanReduceFragment(cardData.cardCost))
        {
            int lackNum = cardData.cardCost - GetFragmentNum();
            GameMessage.TipsMessage(GameMessage.GetLang("UGCCardUpgradeTips", lackNum), 200f, 1f);
            return false;
        }
        return true;
    }

    public void Upgrade()
    {
        if (!CanUpgrade())
            return;
        // The item id is cast to byte, so only ids 0 to 255 are sent unchanged.
        ProtoSender.Send_UGCCardUpgrade((byte)GetItemId(), OnRecv_Upgrade);
    }

    public override bool CanAddItemLevel(int addLevel)
    {
        if (mLevel.Value + addLevel > RefGeneral.GetIntValue("UGCCardMaxLevel"))
            return false;

        return true;
    }

    protected override void RefreshItemScore()
    {
        RefMosterCard refData = GetRefData();
        var baseScore = RefGeneral.GetIntValue("UGCCardScoreBase");
        var teamLevel = Singleton<CharacterMgr>.Instance.TeamLevel.Value;
        var teamFactor = RefGeneral.GetFloatValue("UGCScoreTeamLevelFactor");
        // Example: base 100, cardRare 2, growFix 0.5, team level 50 and factor 0.4 give 100 × 2 ×
        // 1.5 × 1.2 = 360.
        this.mItemScore.Value = Mathf.FloorToInt(baseScore * refData.cardRare * (1f + refData.growFix) * (1f + (float)teamLevel / 100.0f * teamFactor));
    }

	private void OnRecv_Upgrade(NetClient.ProtoSend protoSend, NetClient.ProtoRecv protoRecv)
    {
        switch (protoRecv.InCode)
        {
            case NetClient.InCodes.UgcQueryUpgradeMobCardOk:
                var refData = GetRefData();
                // Fragments are deducted before the level rises, because cardCost is read from the
                // current level's row and would otherwise come from the next one.
                ReduceFragment(refData.cardCost);
                AddItemLevel(1);
                WinMsg.SendMsg(WinMsgType.UgcCardUpgrade);
                CatDebugger.Log("升级成功");
                break;
            case NetClient.InCodes.OpNg:
                CatDebugger.Log("卡牌升级失败 OpNg");
                break;
        }
    }
}
