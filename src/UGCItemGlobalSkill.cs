/*
 * A global-skill item with the same upgrade flow as the card item: checks of level cap, cost item
 * and fragments, a server request, and on success a fragment deduction and a one-level rise. Its
 * cap, score base and reference rows come from the global-skill settings, and its score uses
 * skillRare.
 */
using UnityEngine;

public class UGCItemGlobalSkill : UGCItem, IUGCUpgradableItem
{
    public UGCItemGlobalSkill(int itemId, int level, int itemNum) :
        base(itemId, level, itemNum)
    {
    }

    /// <summary>
    /// 根据id和等级生成行数据id
    /// </summary>
    /// <returns></returns>
    public override int GetRefDataId()
    {
        return CatMathUtil.UGCGlobalSkillRefDataId(mItemId, mLevel.Value);
    }

    public RefUGCGlobalSkill GetRefData()
    {
        int refId = GetRefDataId();
        return RefUGCGlobalSkill.GetRefData(refId);
    }
    
    public RefUGCGlobalSkill GetNextData()
    {
        int refId = GetRefDataId();
        // The next level's row is taken at the current id plus 1, so a skill's level rows need
        // consecutive ids.
        return RefUGCGlobalSkill.GetRefData(refId + 1);
    }

    public bool CanUpgrade()
    {
        if (!CanAddItemLevel(1))
            return false;
        RefUGCGlobalSkill skillData = GetRefData();
        int consumeId = skillData.costId;
        int consumeNum = skillData.costNum;
        int hasNum = Singleton<ItemManager>.Instance.GetItemNum(consumeId);
        if (hasNum < consumeNum)
            return false;
        int cardCost = skillData.cardCost;
        // Fragments must cover cardCost in full; equal counts pass.
        if (!CanReduceFragment(cardCost))
            return false;

        return true;
    }

    public bool CanUpgradeTip()
    {
        if (!CanAddItemLevel(1))
            return false;
        RefUGCGlobalSkill skillData = GetRefData();
        int consumeId = skillData.costId;
        int consumeNum = skillData.costNum;
        int hasNum = Singleton<ItemManager>.Instance.GetItemNum(consumeId);
        if (hasNum < consumeNum)
        {
            var shopData = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>(); 
            var purchaseBiz = new ItemPurchaseBiz(shopData, 4004);
            Singleton<UIWindowController>.Instance.OpenWindow("ResourcePurchaseWin", purchaseBiz, null);
            return false;
        }  
        int cardCost = skillData.cardCost;
        if (!CanReduceFragment(cardCost))
        {
            int lacknum = cardCost - GetFragmentNum();
            GameMessage.TipsMessage(GameMessage.GetLang("UGCCardUpgradeTips", lacknum), 200f, 1f);
            return false;
        }
        return true;
    }

    public void Upgrade()
    {
        if (!CanUpgrade())
            return;
        // Only the request goes out here; level and fragments change when OnRecv_Upgrade sees the
        // success code.
        ProtoSender.Send_UGCGlobalSkillUpgrade((byte)GetItemId(), OnRecv_Upgrade);
    }

    public override bool CanAddItemLevel(int addLevel)
    {
        if (mLevel.Value + addLevel > RefGeneral.GetIntValue("UGCGlobalSkillMaxLevel"))
            return false;

        return true;
    }

    protected override void RefreshItemScore()
    {
        RefUGCGlobalSkill refData = GetRefData();
        var baseScore = RefGeneral.GetIntValue("UGCGlobalSkillScoreBase");
        var teamLevel = Singleton<CharacterMgr>.Instance.TeamLevel.Value;
        var teamFactor = RefGeneral.GetFloatValue("UGCScoreTeamLevelFactor");
        // teamLevel / 100.0f divides in float, so team level 50 gives 0.5, not the 0 that integer
        // division would.
        this.mItemScore.Value = Mathf.FloorToInt(baseScore * refData.skillRare * (1f + refData.growFix) * (1f + teamLevel / 100.0f * teamFactor));
    }

	private void OnRecv_Upgrade(NetClient.ProtoSend protoSend, NetClient.ProtoRecv protoRecv)
    {
        switch (protoRecv.InCode)
        {
            case NetClient.InCodes.UgcQueryUpgradeMapSkillOk:
                var refData = GetRefData();
                // Cost is read from the pre-upgrade row, so this must run before AddItemLevel.
                ReduceFragment(refData.cardCost);
                AddItemLevel(1);
                WinMsg.SendMsg(WinMsgType.UgcCardUpgrade);
                break;
            // A failure reply only logs; any other code matches no case and changes nothing.
            case NetClient.InCodes.OpNg:
			CatDebugger.Log("全局技能升级失败 OpNg");
                break;
        }
    }
}
