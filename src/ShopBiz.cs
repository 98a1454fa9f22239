/*
 * Describes one shop good with its tiered price list and buy limits, sends the buy request to the
 * server and handles its reply. GetCostCurrencyNum and GetMaxCanBuy both read mPrice from index
 * mBuyTimes onward. Each purchase therefore moves later buys up the price table until its last
 * entry, which then applies to every further unit. GetCurrencyOwn maps the good's currency type to
 * a balance in CurrencyMgr, and the purchase dialog combines these values to validate a buy before
 * calling Purchase. A successful reply adds the bought count to mBuyTimes and broadcasts
 * ResourceBuyReturn and GeneralShopBuyReturn.
 */
#region using

using System.Collections.Generic;
using NetClient;
using UnityEngine;

#endregion

public delegate void GoodChange(int goodId);

public class Good : IGoodPurchase
{
	public int mGoodId;              //物品Id
    public int mItemId;              //道具Id
    public int mQuantity;            //道具数量
    public CurrencyType mCurrencyType;
    public GoodBuyLimit mGoodBuyLimit;          //购买类型
    /// <summary>
    /// mBuyTimes is compared against this total for the OnlyOnce and ArenaResetable limits.
    /// </summary>
    public int mTotalTimes;
    public int mBuyTimes;
    /// <summary>
    /// Tiered prices indexed by how many times the good has been bought; the last entry applies to
    /// all later buys.
    /// </summary>
    public List<int> mPrice;         //购买价格
    public ShopCondType mBuyCond;    //购买商品的限定条件类型
    public int GoodBuyCondVal;    //购买商品的限定条件
    public string mBuyDesc;          //购买条件描述

    public Good(int goodId)
    {
        mGoodId = goodId;
    }

    /// <summary>
    ///     购买 同玩法商店购买不同
    ///     通用商店购买
    /// </summary>
    /// <param name="num"> 商品购买数量，非货币数量</param>
    public void Purchase(int num)
    {
        // The id and count are narrowed to ushort for the request.
        ProtoSender.Send_ShopBuyGoods((ushort) mGoodId, (ushort) num, OnRecv_ShopBuyGoods);
    }

    private void OnRecv_ShopBuyGoods(ProtoSend _protoSend, ProtoRecv _protoRecv)
    {
        switch (_protoRecv.InCode)
        {
            case InCodes.ShopBuyOk:
                var p = new ShopBuyOk();
                _protoRecv.UnPack(p);
                int _costCount = 0;
                int _id = -1;


                var hero_set = p._result._hero_set;
                int i;
                // Across the three result sets, the last entry read decides the id and count shown
                // in the tip, so items win over equipment and equipment over heroes. Heroes and
                // equipment count as 1; items use their quantity.
                for (i = 0; i < hero_set.Count; i++)
                {
                    _id = hero_set[i]._hero_id;
                    _costCount = 1;
                }

                var equip_set = p._result._equip_set;
                for (i = 0; i < equip_set.Count; i++)
                {
                    _id = equip_set[i]._item_id;
                    _costCount = 1;
                }

                var item_set = p._result._item_set;
                for (i = 0; i < item_set.Count; i++)
                {
                    _id = item_set[i]._item_id;
                    _costCount = (int) item_set[i]._quantity;
                }

                var _pSend = (ShopBuy) _protoSend.ProtoBody;
                // The count comes from the request that was sent, not from the reply. It is added
                // to mBuyTimes, so the next price lookup moves along the tier table.
                var _CountBuy = _pSend._times;

                //物品购买成功的消息
                CatDebugger.Log(string.Format("购买id = {0} 数量 {1}", mGoodId, _costCount));
                mBuyTimes += _CountBuy;
                MsgSender.SendMsg(SendType.ResourceBuyReturn);
                MsgSender.SendMsg(SendType.GeneralShopBuyReturn);
                RefUniformItem _refUniformItem = RefUniformItem.GetRefdata(_id);
                if (_refUniformItem != null)
                {
                    GameMessage.TipsMessage(RefLanguage.GetLanguage(_refUniformItem.Name).Content + "+ " + _costCount, 200, 1);
                }
                CatDebugger.Log(string.Format("物品 id {0} 购买次数 {1}", mGoodId, mBuyTimes));

                break;
            // Reply codes other than these two are ignored.
            case InCodes.OpNg:
                CatDebugger.Log("购买失败");
                GameMessage.TipsMessage(RefLanguage.GetLanguage("ShopBuyFail").Content, 200, 1);
                break;
        }
    }

    /// <summary>
    ///     获取玩家拥有的该商品价格对应的货币数量
    /// </summary>
    public int GetCurrencyOwn()
    {
        var own = 0;
        switch (mCurrencyType)
        {
            case CurrencyType.Gold:
                own = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Gold);
                break;
            case CurrencyType.Diamond:
                own = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Diamond);
                break;
            case CurrencyType.Vigour:
                own = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Vigour);
                break;
            case CurrencyType.Energy:
                own = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Energy);
                break;
            case CurrencyType.TowerCoin:
                own = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.TowerCoin);
                break;
            case CurrencyType.DuelistCoin:
                own = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.DuelistCoin);
                break;
            case CurrencyType.Reputation:
                own = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Reputation);
                break;
            case CurrencyType.MagicSpar:
                own = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.MagicSpar);
                break;
            case CurrencyType.CloudIron:
                own = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.CloudIron);
                break;
            case CurrencyType.GuildMedal:
                own = Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.GuildMedal);
                break;
            // Currency types not listed log a message and count as 0 owned.
            default:
                CatDebugger.Log("未知的货币类型");
                break;
        }
        return own;
    }

    /// <summary>
    ///     获取购买num个商品情况下所花费的货币数量
    /// </summary>
    public int GetCostCurrencyNum(int num)
    {
        int _curPriceRow = mPrice.Count;
        var _totalPrice = 0;
        // Example: prices [10, 20, 30], 1 bought so far, num 4. Two tiered units cost 20 + 30 = 50
        // and the remaining two cost 30 each, giving 110. Once mBuyTimes reaches the price count,
        // every unit is charged the last price.
        var _canUsePrice = _curPriceRow - mBuyTimes;
        var _commonCount = 0;
        if (_canUsePrice > 0) _commonCount = Mathf.Min(_canUsePrice, num);

        for (var i = mBuyTimes; i < mBuyTimes + _commonCount; i++)
        {
            var index = Mathf.Min(i, _curPriceRow - 1);
            _totalPrice += mPrice[index];
        }

        _totalPrice += (num - _commonCount) * mPrice[_curPriceRow - 1];

        return _totalPrice;
    }

    /// <summary>
    ///     获取该商品对应的货币图标
    /// </summary>
    public string GetCurrencyIcon()
    {
        // Uses the currency type's numeric value as the RefUniformItem id.
        var _refUniformItem = RefUniformItem.GetRefdata((int) mCurrencyType);
        return _refUniformItem.Icon;
    }

    /// <summary>
    ///     最大可以购买的数量
    /// </summary>
    public int GetMaxCanBuy()
    {
        var result = 0;
        var priceCount = mPrice.Count; //阶梯定价数量
        var own = GetCurrencyOwn(); //当前拥有货币数量
        var usedPrice = 0;                              //已使用货币数量
        // Walks the remaining tiers, from mBuyTimes to the last price, counting units while the
        // running total stays within own. The total also includes the price that overshot.
        for (int i = priceCount - mBuyTimes, j = mBuyTimes; j < mBuyTimes + i; j++)
        {
            var index = Mathf.Min(j, priceCount - 1);
            usedPrice += mPrice[index];
            if (usedPrice > own)
                break;
            result++;
        }
        // Example: prices [10, 20, 30], 1 bought, own 100. The tiers 20 and 30 give 2 units with
        // 50 used, then 50 / 30 adds 1, giving 3. A break leaves usedPrice above own, so no
        // remainder is added; a last price of 0 adds nothing here.
        if (usedPrice < own)
        {
            int remainCurrency = own - usedPrice;
            if (mPrice[priceCount - 1] != 0)
                result += (remainCurrency) / mPrice[priceCount - 1];
        }
        return result;
    }

    /// <summary>
    /// 花费货币
    /// </summary>
    private void CostCurrency(CurrencyType type, int num)
    {
    }
}
