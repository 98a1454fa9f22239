/*
 * Drives the shop window's data. It keeps the current shop type and the list of goods to show as
 * reactive properties. It requests shop info through IShopData whenever the type changes, and
 * republishes the goods list when a request or refresh succeeds. OpenGeneraShop builds the
 * instance and keeps it in a static field, so that once the first request reports success the
 * window can be opened with that instance. Refresh charges from a tiered price table indexed by
 * today's refresh count, and GetRefreshCost and GetOwnCurency expose the same numbers for display.
 */
#region using

using System.Collections.Generic;
using UniRx;
using UnityEngine;
using System;
using System.Linq;

#endregion

/// <summary>
///     说明：
///     游戏商店数据管理
///     该类通过订阅窗口界面需要显示的商店列表数据 来实现商店数据变化后对数据的动态刷新
/// </summary>
public class GeneralShopBiz : CatBizBase
{
    private ICurrencyData mICurrencyData;
    private IShopData mIShopData;
    private CharacterMgr mCharacterMgr;
    /// <summary>
    /// Starts at None, so the first SwitchShopType call with any other type differs and triggers a
    /// request.
    /// </summary>
    public ReactiveProperty<ShopType> mCurShopType = new ReactiveProperty<ShopType>(ShopType.None);
    public ReactiveProperty<List<Good>> mCurShowGoodList = new ReactiveProperty<List<Good>>();
    private Action mActionClose;
    /// <summary>
    /// Called with the outcome of every RequestShopInfo started by SwitchShopType; OpenGeneraShop
    /// chains ShopDataReady in front of the caller's handler.
    /// </summary>
    private Action<bool> mDataReady;
    private List<IDisposable> subscribe = new List<IDisposable>();
    /// <summary>
    /// Replaced by each Refresh or RefreshByRefreshBrand call, so only the latest caller hears the
    /// result.
    /// </summary>
    private Action<bool> shopRefreshCallBack;
    private int RefreshBrandId;
    private static GeneralShopBiz biz;
    public int refreshBrandNum
    {
        get
        {
            // Zero marks the id as not yet read; after the first lookup the id from RefGeneral is
            // reused and only the held count is queried.
            if (RefreshBrandId == 0)
            {
                RefreshBrandId = RefGeneral.GetIntValue("RefreshBrand", 44);
            }

            return Singleton<ItemManager>.Instance.GetItemNum(RefreshBrandId);
        }
    }

    public GeneralShopBiz(ShopType defaultShopType, Action<bool> dataReady = null, Action closeCallback = null)
    {
        mICurrencyData = Singleton<PersistentMgr>.Instance.GetInterface<ICurrencyData>();
        mIShopData = Singleton<PersistentMgr>.Instance.GetInterface<IShopData>();
        mCharacterMgr = Singleton<CharacterMgr>.Instance;
        mDataReady = dataReady;
        mActionClose = closeCallback;

        SwitchShopType(defaultShopType);
    }

    public static void OpenGeneraShop(ShopType shopType, Action<bool> dataReady = null, Action closeCallback = null)
    {
        // Delegate combination runs ShopDataReady before the caller's dataReady, so the window is
        // opened before the caller reacts.
        Action<bool> action = ShopDataReady;
        action += dataReady;
        // The constructor issues the shop request; ShopDataReady later hands this static instance
        // to the window.
        biz = new GeneralShopBiz(shopType, action, closeCallback);
    }

    /// <summary>
    ///     当商店数据请求成功后
    ///     如果需要打开界面则打开界面
    /// </summary>
    private static void ShopDataReady(bool _value)
    {
        // The opened check keeps a repeated success from opening a second window.
        if (_value && !Singleton<UIWindowController>.Instance.IsWindowOpened("GeneralShopWin"))
            Singleton<UIWindowController>.Instance.OpenWindow("GeneralShopWin", biz);
    }

    /// <summary>
    ///     设置当前的商店类型
    /// </summary>
    public void SwitchShopType(ShopType shopType)
    {
        // Choosing the type already shown does nothing: no request is sent and mDataReady is not
        // called.
        if (mCurShopType.Value != shopType)
        {
            var refData = RefShop.GetRefData((int) shopType);
            mCurShopType.Value = shopType;
            mIShopData.RequestShopInfo((int) shopType, RequestShopInfoCallback);
            if (shopType == ShopType.MysteryShop)
            {
                // Entering the mystery shop clears its refresh flag in IShopData.
                mIShopData.SetIsMysteryRefresh(false);
            }
        }
    }

    /// <summary>
    ///     请求商店数据  商店数据获取成功后返回商店物品列表
    /// </summary>
    private void RequestShopInfoCallback(bool value)
    {
        if (value)
        {
            // On failure the previous list stays in place, but mDataReady still receives false.
            mCurShowGoodList.Value = mIShopData.GetGoodListByShopType(mCurShopType.Value);
        }

        if (mDataReady != null)
        {
            mDataReady(value);
        }
    }

    private void RefreshShopInfoCallBack(bool _isOk)
    {
        if (_isOk)
        {
            mCurShowGoodList.Value = mIShopData.GetGoodListByShopType(mCurShopType.Value);
        }

        if (shopRefreshCallBack != null)
        {
            shopRefreshCallBack(_isOk);
        }
    }

    /// <summary>
    ///     当窗口关闭时调用
    /// </summary>
    public void ProcessOnWindowClose()
    {
        if (mActionClose != null)
        {
            mActionClose();
        }
    }

    /// <summary>
    ///     移除数据绑定
    /// </summary>
    public void RemoveSubscribe()
    {
        UGUITool.DisposeSubscribeList(subscribe);
    }

    /// <summary>
    ///     刷新
    /// </summary>
    public void Refresh(Action<bool> _callBack = null)
    {
        var shopTypeRefData = RefShop.GetRefData((int) mCurShopType.Value);
        if (!shopTypeRefData.refreshable)
        {
            CatDebugger.Log("商店不是可刷新商店类型");
            return;
        }

        var iCurrencyNum = Singleton<ItemManager>.Instance.GetItemNum(shopTypeRefData.currency);

        ShopRefreshData data = mIShopData.GetShopRefreshData(mCurShopType.Value);
        // A count of -1 ends the refresh silently, and GetRefreshCost returns 0 for it.
        if (data.mRefreshTimes.Value == -1)
        {
            return;
        }

        var refreshTimes = data.mRefreshTimes.Value;
        // Counts past the end of the table reuse the last price. With prices [20, 50, 100] and 5
        // refreshes so far, the index is min(5, 2) = 2 and the cost is 100.
        refreshTimes = Mathf.Min(refreshTimes, shopTypeRefData.price.Count - 1);

        // Not enough currency returns without calling _callBack.
        if (shopTypeRefData.price[refreshTimes] > iCurrencyNum)
        {
            return;
        }

        shopRefreshCallBack = _callBack;
        // When the countdown has run out, shop info is requested again instead of calling
        // RefreshShop; both paths report through RefreshShopInfoCallBack.
        if (data.mNextRefreshLeftTime.Value <= 0)
        {
            mIShopData.RequestShopInfo((int) mCurShopType.Value, RefreshShopInfoCallBack);
        }
        else
        {
            mIShopData.RefreshShop(mCurShopType.Value, RefreshShopInfoCallBack);
        }
    }

    /// <summary>
    ///     获取剩余刷新次数
    /// </summary>
    public int GetRefreshTimesRemain(ShopType _shopType)
    {
        var timesRemain = 0;
        if (_shopType == ShopType.MysteryShop)
        {
            ShopRefreshData data = GetRefreshData(_shopType);
            RefVip refVip = RefVip.GetRefData(Singleton<CharacterMgr>.Instance.VipLevel.Value);
            // Example: a VIP level allowing 5 mystery refreshes with 2 already used gives 3.
            timesRemain = refVip.mysteryStoreTimes - data.mRefreshTimes.Value;
        }
        else
        {
            // Other shop types are not capped here.
            timesRemain = int.MaxValue;
        }

        return timesRemain;
    }

    /// <summary>
    ///     使用刷新令进行一次刷新
    /// </summary>
    public void RefreshByRefreshBrand(Action<bool> _callBack)
    {
        // Skips the refreshable, count and currency checks that Refresh makes.
        shopRefreshCallBack = _callBack;
        mIShopData.RefreshShop(mCurShopType.Value, RefreshShopInfoCallBack);
    }

    /// <summary>
    ///     获得当前商店的刷新次数
    /// </summary>
    public ShopRefreshData GetRefreshData(ShopType type)
    {
        return mIShopData.GetShopRefreshData(type);
    }

    /// <summary>
    ///     获取当前商店刷新所需的货币数量
    /// </summary>
    public int GetRefreshCost()
    {
        var shopTypeRefData = RefShop.GetRefData((int) mCurShopType.Value);
        if (!shopTypeRefData.refreshable)
        {
            // Non-refreshable shops and a refresh count of -1 both report a cost of 0; otherwise
            // this uses the same clamped index as Refresh.
            return 0;
        }

        ShopRefreshData data = mIShopData.GetShopRefreshData(mCurShopType.Value);
        if (data.mRefreshTimes.Value == -1)
        {
            return 0;
        }

        var refreshTimes = data.mRefreshTimes.Value;
        refreshTimes = Mathf.Min(refreshTimes, shopTypeRefData.price.Count - 1);

        return shopTypeRefData.price[refreshTimes];
    }

    /// <summary>
    ///     根据shoptype 获得拥有的对应的货币数量
    /// </summary>
    public int GetOwnCurency()
    {
        var shopTypeRefData = RefShop.GetRefData((int) mCurShopType.Value);
        if (!shopTypeRefData.refreshable)
        {
            // Shops that are not refreshable report 0 rather than a currency balance.
            return 0;
        }

        return Singleton<ItemManager>.Instance.GetItemNum(shopTypeRefData.currency);
    }
}
