/*
 * Backs the purchase dialog for a single good. It mirrors the character's historyhighest value
 * into mBestRank through a subscription, and validates a purchase before handing it to
 * Good.Purchase. Purchase checks, in order, that the shop list has not refreshed under the dialog,
 * that the good's buy-limit and rank conditions hold, and that the player owns enough of its
 * currency. RemoveSubscribe ends the subscription.
 */
#region using

using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

#endregion

public class GeneralShopPurchaseBiz : CatBizBase
{
    public ReactiveProperty<Good> mGood = new ReactiveProperty<Good>();
    private CharacterMgr mCharacterMgr;
    private ShopType mShopType;
    public ReactiveProperty<int> mBestRank = new ReactiveProperty<int>();
    private List<IDisposable> subscribe = new List<IDisposable>();
    /// <summary>
    ///     物品的购买类型
    /// </summary>
    public ShopType shopType
    {
        get { return mShopType; }
    }

    public GeneralShopPurchaseBiz(Good good, CharacterMgr characterMgr, ShopType shopType)
    {
        mGood.Value = good;
        mCharacterMgr = characterMgr;
        mShopType = shopType;
        // Each new historyhighest value is copied into mBestRank, which CheckRankNeed reads.
        subscribe.Add(characterMgr.historyhighest.Subscribe(x =>
        {
            OnBestRankChange(x);
        }));
    }

    /// <summary>
    ///     取消绑定
    /// </summary>
    public void RemoveSubscribe()
    {
        // Disposes from the end and then clears, leaving the list empty so that a second call does
        // nothing.
        for (var i = subscribe.Count - 1; i >= 0; i--)
        {
            subscribe[i].Dispose();
        }
        subscribe.Clear();
    }
    
    /// <summary>
    ///     以选择的数量购买物品
    /// </summary>
    public bool Purchase(int num)
    {
        var good = mGood.Value;

        IShopData _shopData = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();
        ShopRefreshData _refreshData = _shopData.GetShopRefreshData(mShopType);

        if (_refreshData != null)
        {
            // 购买时候，已经刷新
            if (_refreshData.mNextRefreshLeftTime.Value <= 0)
            {
                // Both buttons do the same thing: they close the purchase window and re-request
                // the shop with no callback. The purchase is refused either way.
                GameMessage.ConfirmCancelBox("购买失败，商品列表已刷新"
                    , GameMessage.GetLang("Cancel")
                    , GameMessage.GetLang("Confirm")
                    , () =>     // 回调取消事件
                    {
                        Singleton<UIWindowController>.Instance.CloseWindow("GeneralShopPurchaseWin", true);
                        // 重新请求商店商品
                        _shopData.RequestShopInfo((int)mShopType, null);
                    }
                    , () =>     // 回调确认事件
                    {
                        Singleton<UIWindowController>.Instance.CloseWindow("GeneralShopPurchaseWin", true);
                        // 重新请求商店商品
                        _shopData.RequestShopInfo((int)mShopType, null);
                    });

                return false;
            }
        }
       
        if (!CheckBuyCondition(good))
        {
            return false;
        }

        // Cost follows the good's tiered prices from its current buy count, so buying several can
        // cost more than num times the first price.
        var curCostNum = good.GetCostCurrencyNum(num);
        var curOwnNum = good.GetCurrencyOwn();

        // The currency type's numeric value is used as the RefUniformItem id to name the currency
        // in the tip.
        RefUniformItem _refUniformItem = RefUniformItem.GetRefdata((int) good.mCurrencyType);

        if (curCostNum > curOwnNum)
        {
            GameMessage.TipsMessage(
                string.Format(RefLanguage.GetLanguage("CurrencyNotEnough").Content,
                    RefLanguage.GetLanguage(_refUniformItem.Name).Content), 200, 1);
            return false;
        }
		good.Purchase(num);
        // True means the buy request was sent, not that the server accepted it; Good handles the
        // reply.
        return true;
    }

    /// <summary>
    ///     检查物品是否符合剩余购买条件
    /// </summary>
    public bool CheckBuyCondition(Good good)
    {
        // 只能购买一次的物品
        if (good.mGoodBuyLimit == GoodBuyLimit.OnlyOnce && good.mBuyTimes >= good.mTotalTimes)
        {
            // An exhausted one-time good is refused without a tip.
            return false;
        }

        // 府库评分物品购买的时候检查
        if (!CheckRankNeed(good))
        {
            return false;
        }

        // 只能购买€num个的物品，次数减到0后即视为不能再购买
        if (good.mGoodBuyLimit == GoodBuyLimit.ArenaResetable && good.mBuyTimes >= good.mTotalTimes)
        {
            GameMessage.TipsMessage(
                string.Format(RefLanguage.GetLanguage("GoodBuyTimesUseUpTips").Content, good.mTotalTimes), 200, 1);
            return false;
        }

        return true;
    }

    /// <summary>
    ///     检查玩家商店积分是否满足购买条件 （当前仅支持府库评分小于等于的检测）
    /// </summary>
    public bool CheckRankNeed(Good good)
    {
        var bestRank = mBestRank.Value;
        if (good.mBuyCond == ShopCondType.RankNeed)
        {
            // A lower best rank is better here. With a required value of 100, a best rank of 50
            // passes and 150 fails; 0 is treated as having no rank and fails.
            if (bestRank > good.GoodBuyCondVal || bestRank == 0)
            {
                GameMessage.TipsMessage(
                    string.Format(RefLanguage.GetLanguage("RankNeedTips").Content, good.GoodBuyCondVal), 200, 1);
                return false;
            }   
        }
        return true;
    }

    private void OnBestRankChange(int rank)
    {
        mBestRank.Value = rank;
    }
}
