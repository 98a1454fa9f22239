/*
 * Holds the state behind a convenient-buy purchase. The constructor finds the good by id in
 * ConvenientBuyShop. setValueWithNum writes the remaining times, the shown max count capped at
 * maxNum, and the one-unit and max costs into reactive properties. Buy checks owned currency,
 * offering a confirm box when it is short, then compares remaining times before asking the good to
 * purchase.
 */
using UnityEngine;
using UniRx;

public class WinResourcePurchaseBiz : CatBizBase
{
    public Good mBindGood;
    //商品组的最大数量
    public int maxNum = 5;
    public int minNum = 1;
    //当前需要显示的最大可购买数量
    public ReactiveProperty<int> canBuyNum = new ReactiveProperty<int>();
    public ReactiveProperty<int> canChangeNum = new ReactiveProperty<int>();
    //剩余次数
    public ReactiveProperty<int> remainNum = new ReactiveProperty<int>();

    public ReactiveProperty<int> buyOnceNum = new ReactiveProperty<int>();
    public ReactiveProperty<int> buyMaxNum = new ReactiveProperty<int>();
    public ReactiveProperty<int> itemId = new ReactiveProperty<int>();
    public WinResourcePurchaseBiz(IShopData iShopData, int goodId)
    {
        mBindGood = iShopData.GetShopGood(ShopType.ConvenientBuyShop, 0, goodId);
        if (mBindGood==null)
        {
            CatDebugger.LogError("Item不存在");
            // With no good, setValueWithNum is skipped and every reactive value stays at its
            // default 0.
            return;
        }
        setValueWithNum();
    }

    private void setValueWithNum()
    {
        int hasBuyTime = mBindGood.mBuyTimes;
        remainNum.Value = mBindGood.mTotalTimes - hasBuyTime;
        int maxCanBuy = mBindGood.GetMaxCanBuy();
        // e.g. GetMaxCanBuy 8 with maxNum 5 gives 5, while 3 gives 3.
        canBuyNum.Value = Mathf.Min(maxNum,maxCanBuy);

        int currency = mBindGood.GetCostCurrencyNum(minNum);
        buyOnceNum.Value = currency;
        // Max cost is the minNum cost times the count, e.g. 20 × 5 = 100.
        buyMaxNum.Value = currency * canBuyNum.Value;
        itemId.Value = mBindGood.mItemId;
    }

    public void Buy(int num)
    {
        // num is compared with owned currency and then passed to Purchase.
        if(mBindGood.GetCurrencyOwn() < num)
        {
            string tips = RefLanguage.GetLanguage("DiamondBuyTips").Content;
            GameMessage.ConfirmCancelBox(tips,
                RefLanguage.GetLanguage("Cancel").Content,
                RefLanguage.GetLanguage("Confirm").Content,()=> { return; }, ()=> {
                    DiamondItem goDouItem = new DiamondItem(1);
                    goDouItem.Use(1000);
                }, RefLanguage.GetLanguage("DiamondBuyWndTitle").Content, true);
            return;
        }

        int canBuyTime = mBindGood.mTotalTimes - mBindGood.mBuyTimes;
        if(this.remainNum.Value <= canBuyTime)
        {
            GameMessage.TipsMessage(string.Format (RefLanguage.GetLanguage("GoodBuyTimesUseUpTips").Content, canBuyTime), 200f, 1f);
            return;
        }
        mBindGood.Purchase(num); 
    }
}
