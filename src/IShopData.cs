using UnityEngine;
using System;
using System.Collections.Generic;
using NetClient;
using UniRx;

// 商店数据接口

public interface IShopData
{
	// 请求商店信息
    void RequestShopInfo(int shopId, System.Action<bool> _callback);

    #region 便利商店

    /// <summary>
    /// 获取便利商店信息
    /// </summary>
    /// <returns></returns>
    List<Good> GetConvenientGoodList();

    /// <summary>
    /// 设置便利商店商品信息
    /// </summary>
    /// <param name="goodList"></param>
    void SetConvenientGoodList(List<Goods> goodList);

    /// <summary>
    /// 订阅便利商店商品改变
    /// </summary>
    /// <param name="func"></param>
    void SubscribeConvenientGoodListChange(OnConvenientBuyShopInfoChange func);

    /// <summary>
    /// 取消订阅便利商店商品改变
    /// </summary>
    /// <param name="func"></param>
    void RemoveSubscribeConvenientGoodList(OnConvenientBuyShopInfoChange func);
    #endregion

    #region 竞技场商店
    /// <summary>
    /// 获取竞技场商品信息
    /// </summary>
    /// <returns></returns>
    List<Good> GetArenaBonusGoodList();

    /// <summary>
    /// 设置竞技场商品信息
    /// </summary>
    /// <param name="goodList"></param>
    void SetArenaBonusGoodList(List<Goods> goodList);

    /// <summary>
    /// 订阅竞技场商品改变
    /// </summary>
    /// <param name="func"></param>
    void SubscribeArenaBonusGoodListChange(OnArenaBonusShopInfoChange func);

    /// <summary>
    /// 取消订阅竞技场商品改变
    /// </summary>
    /// <param name="func"></param>
    void RemoveSubscribeArenaBonusGoodList(OnArenaBonusShopInfoChange func);
    #endregion

    #region 声望商店
    /// <summary>
    /// 获取声望商品信息
    /// </summary>
    /// <returns></returns>
    List<Good> GetArenaReputationGoodList();

    /// <summary>
    /// 设置声望商品信息
    /// </summary>
    /// <param name="goodList"></param>
    void SetArenaReputationGoodList(List<Goods> goodList);

    /// <summary>
    /// 订阅声望商品改变
    /// </summary>
    /// <param name="func"></param>
    void SubscribeArenaReputationGoodListChange(OnArenaReputationShopInfoChange func);

    /// <summary>
    /// 取消订阅声望商品改变
    /// </summary>
    /// <param name="func"></param>
    void RemoveSubscribeArenaReputationGoodList(OnArenaReputationShopInfoChange func);
    #endregion

    /// <summary>
    /// 通过商店ID,货架ID,商品ID获得商品信息
    /// </summary>
    /// <param name="shopId">商店ID</param>
    /// <param name="rack">货架ID</param>
    /// <param name="goodId">商品ID</param>
    Good GetShopGood(ShopType shopId, int rack, int goodId);

    /// <summary>
    /// 决定所有的商店类型获取
    /// </summary>
    /// <returns></returns>
    List<Good> GetGoodListByShopType(ShopType shopType);

    #region 声望商店

    /// <summary>
    /// 订阅声望商店商品更新
    /// </summary>
    /// <param name="func"></param>
    void SubscribeReputationShopInfoChange(OnReputationShopInfoChange func);

    /// <summary>
    /// 取消订阅声望商店商品更新
    /// </summary>
    /// <param name="func"></param>
    void RemoveReputationShopInfoChange(OnReputationShopInfoChange func);
    #endregion

    #region 刷新商店
    /// <summary>
    /// 刷新商店
    /// </summary>
    void RefreshShop(ShopType shopType, Action<bool> _callback);

    /// <summary>
    /// 获取商店刷新信息
    /// </summary>
    /// <param name="shopType"></param>
    /// <returns></returns>
    ShopRefreshData GetShopRefreshData(ShopType shopType);
    #endregion

    #region 神秘商店

    /// <summary>
    /// 刷新神秘商店
    /// </summary>
    void SetMysteryShopGoodList(List<Goods> goodList);

    /// <summary>
    /// 获得神秘商品列表
    /// </summary>
    /// <returns></returns>
    List<Good> GetMysteryShopGoodList();

    /// <summary>
    /// Clears the cached lists for every shop.
    /// </summary>
    void ReSetShopData();

    /// <summary>
    /// The flag marks that the mystery shop was refreshed. It must be cleared through
    /// SetIsMysteryRefresh once it has been handled.
    /// </summary>
    bool GetIsMysteryRefresh();

    void SetIsMysteryRefresh(bool _value);

    /// <summary>
    /// 神秘商店是否有免费商品
    /// </summary>
    /// <returns></returns>
    bool MysteryIsHaveFreeGood();
	#endregion
}
