/*
 * Mirrors the player's currencies and best arena rank into local reactive properties, keeps the
 * goods list for the arena rack on show, rotates the shopkeeper's line and decides whether a
 * purchase may go ahead. The constructor subscribes to the CurrencyMgr counts and to the
 * character's historyhighest value, then loads the normal rack. Switching racks replaces
 * mCurShowGoodList before it publishes the new rack, and it restarts the talk cycle. Purchase runs
 * CheckBuyCondition, which checks the buy limits and runs CheckRankNeed against mMaxRank. It then
 * compares the cost with the owned currency before handing off to Good.Purchase.
 */
using UnityEngine;
using UniRx;
using System.Collections.Generic;

public class ArenaShopBiz : CatBizBase
{
    /// <summary>
    /// Published only after mCurShowGoodList has been replaced, so observers of the rack can read
    /// the matching list.
    /// </summary>
    public ReactiveProperty<ArenaShopRack> mCurArenaShopRack = new ReactiveProperty<ArenaShopRack>();

    public ReactiveProperty<int> mDiamondCount = new ReactiveProperty<int>();
    public ReactiveProperty<int> mGoldCount = new ReactiveProperty<int>();
    public ReactiveProperty<int> mCrystalCount = new ReactiveProperty<int>();
    public ReactiveProperty<int> mReputationCount = new ReactiveProperty<int>();

    public ReactiveProperty<string> mNPCTalk = new ReactiveProperty<string>();
    public ReactiveProperty<int> mMaxRank = new ReactiveProperty<int>();

    public List<Good> mCurShowGoodList= new List<Good>();

    /// <summary>
    /// Collects the subscription handles created in the constructor.
    /// </summary>
    protected List<System.IDisposable> subscribe = new List<System.IDisposable>();
    /// <summary>
    /// Position in the three-line shopkeeper cycle. NPCTalk advances it before reading, so after a
    /// reset to 0 the first line shown uses suffix 1.
    /// </summary>
    int mNPCTalkId;


    private ICurrencyData mICurrencyData;
    private IShopData mIShopData;
    private CharacterMgr mCharacterMgr;

	public ArenaShopBiz(IShopData iShopData, ICurrencyData iCurrencyData, CharacterMgr characterMgr)
    {
        mICurrencyData = iCurrencyData;
        mIShopData = iShopData;
        mCharacterMgr = characterMgr;
        // A UniRx ReactiveProperty pushes its current value to a new subscriber, so each
        // CurrencyMgr count is copied into its mirror as soon as it is subscribed.
        subscribe.Add(Singleton<CurrencyMgr>.Instance.DiamondCount.Subscribe(x => { OnDiamondCountChange(x); }));
        subscribe.Add(Singleton<CurrencyMgr>.Instance.GoldCount.Subscribe(x => { OnGoldCountChange(x); }));
        subscribe.Add(Singleton<CurrencyMgr>.Instance.CrystalCount.Subscribe(x => { OnCrystalCountChange(x); }));
        subscribe.Add(Singleton<CurrencyMgr>.Instance.ReputationCount.Subscribe(x => { OnReputationChange(x); }));
        subscribe.Add(mCharacterMgr.historyhighest.Subscribe(x => { OnMaxRankChange(x); })); 
        // SetArenaShopRack already calls NPCTalk. Resetting mNPCTalkId and calling it again leaves
        // the constructor on suffix 1, the same as after a rack switch.
        SetArenaShopRack(ArenaShopRack.NormalShop);       
        mNPCTalkId = 0;
        NPCTalk();
    }


    /// <summary>
    /// 设置竞技场商店分类界面
    /// </summary>
    /// <param name="rack"></param>
    public void SetArenaShopRack(ArenaShopRack rack)
    {
        if (rack == ArenaShopRack.NormalShop)
        {
            mCurShowGoodList = mIShopData.GetArenaReputationGoodList();
        }
        else
        {
            mCurShowGoodList = mIShopData.GetArenaBonusGoodList();
            // Sorts the bonus list by GoodBuyCondVal in descending order. This comparer
            // returns 0 for equal values.
            mCurShowGoodList.Sort(delegate(Good good1, Good good2) { return good2.GoodBuyCondVal.CompareTo(good1.GoodBuyCondVal); });   
        }
        // Assigned after the list is loaded. UniRx skips the notification when the new rack equals
        // the current one, so choosing the same rack again reloads the list without notifying
        // observers.
        mCurArenaShopRack.Value = rack;

        mNPCTalkId = 0;
        NPCTalk();
    }

    public void NPCTalk()
    {
        if (mCurArenaShopRack.Value == ArenaShopRack.NormalShop)
        {
            // Cycles 1, 2, 0, 1 and so on; from 2, (2 + 1) % 3 = 0.
            mNPCTalkId = (mNPCTalkId + 1) % 3;
            mNPCTalk.Value = RefLanguage.GetLanguage("ArenaShopNormalNPCTalk_" + mNPCTalkId).Content;
        }
        else
        {
            mNPCTalkId = (mNPCTalkId + 1) % 3;
            mNPCTalk.Value = RefLanguage.GetLanguage("ArenaShopBonusNPCTalk_" + mNPCTalkId).Content;
        }
    }

    public void Purchase(Good good , int num)
    {
        if (!CheckBuyCondition(good))
            return;
        int costNum = good.GetCostCurrencyNum(num);
        int ownCurrency = good.GetCurrencyOwn();
        RefUniformItem refItem = RefUniformItem.GetRefdata((int)good.mCurrencyType);
        // If the owned amount falls short, a tip names the currency through its RefUniformItem
        // entry and nothing is bought.
        if (costNum > ownCurrency)
        {
            GameMessage.TipsMessage(string.Format(RefLanguage.GetLanguage("CurrencyNotEnough").Content, RefLanguage.GetLanguage(refItem.Name).Content), 200, 1f);
            return;
        }

        good.Purchase(num);
    }


    /// <summary>
    /// 购买条件判断
    /// </summary>
    /// <param name="good"></param>
    /// <returns></returns>
    public bool CheckBuyCondition(Good good)
    {
        //1.购买条件判断
        //1.1只能购买一次的商品1次，购买过后
        if (good.mGoodBuyLimit == GoodBuyLimit.OnlyOnce && good.mBuyTimes >= good.mTotalTimes)
            return false;

        if (!CheckRankNeed(good))
            return false;
        // Unlike the silent OnlyOnce check above, an exhausted ArenaResetable good shows a tip
        // quoting mTotalTimes.
        if (good.mGoodBuyLimit == GoodBuyLimit.ArenaResetable && good.mBuyTimes >= good.mTotalTimes)
        {
            GameMessage.TipsMessage(string.Format(RefLanguage.GetLanguage("GoodBuyTimesUseUpTips").Content, good.mTotalTimes), 200, 1f);
            return false;
        }
        return true;
    }

    /// <summary>
    /// 检查商品是否达到最高名次要求
    /// </summary>
    /// <param name="good"></param>
    /// <returns></returns>
    public bool CheckRankNeed(Good good)
    {
        int maxRank = mMaxRank.Value;
        if (good.mBuyCond == ShopCondType.RankNeed)
        {
            // Passes only when a rank is recorded (nonzero) and it is not above the good's value.
            // With GoodBuyCondVal 10, a maxRank of 3 passes, while 12 fails and 0 fails.
            if (maxRank > good.GoodBuyCondVal || maxRank == 0)
                return false;
        }
        return true;
    }

    /// <summary>
    /// 检查名次奖励是否已经被购买过
    /// </summary>
    /// <param name="good"></param>
    /// <returns></returns>
    public bool CheckBonusGoodHasBuy(Good good)
    {
        // Same test as the OnlyOnce branch of CheckBuyCondition, but it shows no tip.
        if (good.mGoodBuyLimit == GoodBuyLimit.OnlyOnce && good.mBuyTimes >= good.mTotalTimes)
            return true;
        return false;
    }

    //icurrency

    private void OnDiamondCountChange(int diamondNum)
    {
        mDiamondCount.Value = diamondNum;
    }

    private void OnGoldCountChange(int goldCount)
    {
        mGoldCount.Value = goldCount;
    }

    private void OnCrystalCountChange(int crystalCount)
    {
        mCrystalCount.Value = crystalCount;
    }
    private void OnReputationChange(int reputationCount)
    {
        mReputationCount.Value = reputationCount;
    }

    private void OnMaxRankChange(int maxRank)
    {
        mMaxRank.Value = maxRank;
    }

}
