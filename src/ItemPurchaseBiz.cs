/*
 * Holds the state of a purchase dialog for one convenience-shop good and exposes it as reactive
 * values. The constructor binds the good, sets the buy count to 1 and runs setValueWithNum, which
 * sets the price tier and the most that can be spent. It then runs CalcValue, which sets the cost
 * and totals for the current count. OnAdd and OnReduce adjust the count and re-run CalcValue. Buy
 * runs its checks in order before calling Purchase.
 */
using UnityEngine;
using UniRx;
public class ItemPurchaseBiz:CatBizBase
{
    public ReactiveProperty<int> mCurOwnNum=new ReactiveProperty<int>();
    public ReactiveProperty<int> mCanBuyNum=new ReactiveProperty<int>();//剩余可购买数量
    public ReactiveProperty<int> mHasBuyNum = new ReactiveProperty<int>();//已购买数量
    public ReactiveProperty<int> mItemId=new ReactiveProperty<int>();
    public ReactiveProperty<int> mCostCurrencyNum = new ReactiveProperty<int>();//花费的货币量
    public ReactiveProperty<int> mCostCurrency=new ReactiveProperty<int>();//花费的货币种类
    public ReactiveProperty<int> mBuyNum=new ReactiveProperty<int>();//购买的物品数量
    public ReactiveProperty<int> mPayNum = new ReactiveProperty<int>();//数量*单价（总共获得物品的数量）
    public ReactiveProperty<int> canBuyNum = new ReactiveProperty<int>();
    public ReactiveProperty<int> onceCostCurrency = new ReactiveProperty<int>();//当前花费
    public ReactiveProperty<int> maxCostCurrency = new ReactiveProperty<int>();//最大可花费的

    public Good mBindGood;
    private IShopData mIShopData;
    public int maxNum=5;
    public int minNum = 1;
    public ItemPurchaseBiz(IShopData iShopData,int goodId)
    {
        mIShopData = iShopData;
        mBindGood = iShopData.GetShopGood(ShopType.ConvenientBuyShop, 0, goodId);
        // When the good is not found, the method returns early and every reactive value keeps its
        // default.
        if(mBindGood==null)
        {
            CatDebugger.LogError("Item不存在");
            return ;
        }
        mBuyNum.Value = 1;
        setValueWithNum();
        CalcValue();

    }
    #region 公用方法
    public void OnAdd(int num)
    {
        int canBuy = mBindGood.GetMaxCanBuy();
        // The new count is capped by the good's own limit, then by the purchases remaining, and
        // then raised to at least 1. For example, a count of 1, adding 5, a good limit of 4 and 3
        // remaining give min(6, 4) = 4, then min(4, 3) = 3, then 3.
        int newBuyNum = Mathf.Min(num + mBuyNum.Value, canBuy);
        newBuyNum = Mathf.Min(newBuyNum, mCanBuyNum.Value);
        newBuyNum = Mathf.Max(newBuyNum, 1);
        mBuyNum.Value = newBuyNum;
        CalcValue();
    }
    public void OnReduce(int num)
    {
        int newBuyNum = mBuyNum.Value - num;
        // The count never goes below 1. Reducing 2 by 5 gives 1.
        newBuyNum = Mathf.Max(1, newBuyNum);
        mBuyNum.Value = newBuyNum;
        CalcValue();
    }
    private bool CheckAbsoluteValue(string itemId, string absoluteValue, int currentValue)
    {
        // Both the item ID and the threshold come from general config by key name. The tip is
        // shown and the purchase is blocked only when this good's item matches the configured ID
        // and the current value is at or above the threshold.
        if (mBindGood.mItemId == RefGeneral.GetIntValue(itemId, 0) && currentValue >= RefGeneral.GetIntValue(absoluteValue, 0))
        {
            GameMessage.TipsMessage(GameMessage.GetLang("VigorFullTip"));
            return true;
        }
        return false;
    }
    public void Buy()
    {
        if (CheckAbsoluteValue("VigorPurchaseItemID", "VigorAbsoluteValue", Singleton<CurrencyMgr>.Instance.Vigor.Value))
        {
            return;
        }

        if (CheckAbsoluteValue("EnergyPurchaseItemID", "EnergyAbsoluteValue", Singleton<CurrencyMgr>.Instance.Energy.Value))
        {
            return;
        }
        // mCostCurrencyNum comes from the last CalcValue run, so it matches the current mBuyNum. A
        // shortfall opens the purchase-tip popup instead of buying.
        if (mBindGood.GetCurrencyOwn() < mCostCurrencyNum.Value)
        {
            Singleton<ItemManager>.Instance.PopupGoodPurchaseTip(1);
            return;
        }
        if (mCanBuyNum.Value <= 0)
        {
            GameMessage.TipsMessage(RefLanguage.GetLanguage("ResourcePurchaseTimesLimitTip").Content);
            return;
        }
        // Reached only after the cap, currency and remaining-count checks have all passed.
        mBindGood.Purchase(mBuyNum.Value);
    }
    #endregion
    private void CalcValue()
    {
        int newBuyNum = mBuyNum.Value;

        mCurOwnNum.Value = Singleton<ItemManager>.Instance.GetItemNum(mBindGood.mItemId);
        int hasBuy = mBindGood.mBuyTimes;
        mCanBuyNum.Value = mBindGood.mTotalTimes - hasBuy;
        mHasBuyNum.Value = hasBuy;

        mCostCurrency.Value = (int)mBindGood.mCurrencyType;
        int costCurrency = mBindGood.GetCostCurrencyNum(newBuyNum);
        mCostCurrencyNum.Value = costCurrency;
        mItemId.Value = mBindGood.mItemId;
        // The total received is the good's quantity times the number bought. For example, a
        // quantity of 60 and 3 purchases give 180.
        int ResPay = mBindGood.mQuantity *newBuyNum;
        mPayNum.Value =ResPay;
    }
    public void setValueWithNum()
    {
        mItemId.Value = mBindGood.mItemId;
        int hasBuy = mBindGood.mBuyTimes;
       mCanBuyNum.Value=mBindGood.mTotalTimes-hasBuy;
        canBuyNum.Value = Mathf.Min(maxNum, mCanBuyNum.Value); ;

        // Price tiers are indexed by how many times the good has been bought, clamped to the last
        // tier. The loop adds up to 5 upcoming prices and repeats the last tier once past the end.
        // For example, prices [10, 20, 40], 1 bought and 4 remaining give a single cost of 20 and
        // a maximum of 20 + 40 + 40 + 40 = 140. CalcValue does not refresh these fields.
        hasBuy=Mathf.Min(hasBuy,mBindGood.mPrice.Count-1);
        onceCostCurrency.Value = mBindGood.mPrice[hasBuy];
        int maxBuy = hasBuy + canBuyNum.Value;
        maxCostCurrency.Value = 0;
        int curIndex = 0;
        for (int i = hasBuy; i < maxBuy; i++)
        {
            if(i>mBindGood.mPrice.Count-1)
            {
                curIndex = mBindGood.mPrice.Count - 1;
            }
            else
            {
                curIndex = i;
            }
            maxCostCurrency.Value += mBindGood.mPrice[curIndex];
        }
    }
}
