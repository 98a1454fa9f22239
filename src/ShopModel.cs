/*
 * Keeps the client's copy of several shop inventories and their refresh state, fed by server
 * replies. RequestShopInfo and RefreshShop send a request and hold one pending callback; the reply
 * handlers update that shop's refresh data and countdown and pass the racks to ShopInfoResp, which
 * routes them to the Set*GoodList methods. Each setter rebuilds its list from network Goods via
 * InitBaseGoodInfo and then notifies that shop's listeners, where it has any. Countdown handlers
 * run on GameTimer ticks and request fresh data when time runs out. Init must run first, as it
 * builds the refresh table.
 */
using System;
using System.Collections.Generic;
using UniRx;
using NetClient;
using UnityEngine;

public class ShopModel : IShopData,IPersistent
{        
    public delegate void ShopRefreshHandler();
    /// <summary>
    /// Raised with no arguments after SetMysteryShopGoodList replaces the mystery list; handlers
    /// then read it through GetMysteryShopGoodList.
    /// </summary>
    public event ShopRefreshHandler MysteryShopRefreshEvent;
    #region internal field
    /// <summary>
    /// Refresh countdown and refresh-use count per shop type, built by Init with six keys;
    /// ConvenientBuyShop and WelfareShop have no entry, so replies for them update no refresh data
    /// and GetShopRefreshData returns null for them.
    /// </summary>
    Dictionary<ShopType, ShopRefreshData> mShopRefreshDict;

	private List<Good> mConvenientBuyList = new List<Good>();
	/// <summary>
	/// Listeners for each list are kept in plain lists: a null is refused on subscribe, the same
	/// delegate may be added twice and is then called twice, and removal drops only the first
	/// match.
	/// </summary>
	private List<OnConvenientBuyShopInfoChange> mOnConvenientBuyGoodListChange = new List<OnConvenientBuyShopInfoChange>();

	private List<Good> mArenaBonusList = new List<Good>();
	private List<Good> mArenaReputationGoodList = new List<Good>();
	private List<OnArenaBonusShopInfoChange> mOnArenaBonusGoodListChange = new List<OnArenaBonusShopInfoChange>();
	private List<OnArenaReputationShopInfoChange> mOnArenaReputationGoodListChange = new List<OnArenaReputationShopInfoChange>();
	private List<OnReputationShopInfoChange> mOnReputationGoodListChange = new List<OnReputationShopInfoChange>();


	private int mMaxArenaRank = 0;


	private List<Good> mMysteryGoodList = new List<Good>();
	/// <summary>
	/// These four lists have no listeners or events; callers read them through
	/// GetGoodListByShopType after a reply, or through GetTowerShopGoodList for the tower list.
	/// </summary>
	List<Good> towerShopGoodList = new List<Good>();
	List<Good> ugcShopGoodList = new List<Good>();
	List<Good> duelistShopGoodList = new List<Good>();
	List<Good> guildShopGoodList = new List<Good>();


	#endregion

	#region external  API
	/// <summary>
	/// Resets the mystery refresh flag and replaces the refresh table with new entries, so a second
	/// call discards the refresh data held there; it also registers the reset notification handler
	/// on every call.
	/// </summary>
	public void Init()
	{        
        isMysteryRefresh = false;

        mShopRefreshDict = new Dictionary<ShopType, ShopRefreshData>()
        {
            {ShopType.MysteryShop,new ShopRefreshData()},
            {ShopType.ReputationShop,new ShopRefreshData()},
            {ShopType.TowerShop,new ShopRefreshData()},
            {ShopType.UGCShop,new ShopRefreshData()},
            {ShopType.DuelistShop,new ShopRefreshData()},
            {ShopType.GuildShop,new ShopRefreshData()}
        };

        LogicSession.Instance.RegNotifyHandler(InCodes.ResetNotify, OnRecv_ConvenientBuyShopResetNotify);
    }

    public void ReSetShopData()
    {
    }

    int requestShopID;
    /// <summary>
    /// Only one request callback is held: a second call before the first reply replaces both the
    /// callback and requestShopID, so the earlier callback is never invoked. The reply goes to
    /// OnRecv_ShopInfo.
    /// </summary>
    public void RequestShopInfo(int shopId, Action<bool> _callback)
    {
        requestCallBack = _callback;
        requestShopID = shopId;
        ProtoSender.Send_RequestShopInfo((ushort)shopId, OnRecv_ShopInfo);
    }

    /// <summary>
    /// Same single-callback rule as RequestShopInfo, with its own field; the reply goes to
    /// OnRecv_ShopRefresh, and the enum value is sent as the shop id cast to ushort.
    /// </summary>
    public void RefreshShop(ShopType shopType, Action<bool> _callback)
    {
        refreshCallBack = _callback;
        ProtoSender.Send_RefreshShop((ushort)shopType, OnRecv_ShopRefresh);
    }

    #region 便捷购买商店
    /// <summary>
    /// Returns the live list, not a copy; SetConvenientGoodList clears and refills it in place, so
    /// a caller holding it sees later replies.
    /// </summary>
    public List<Good> GetConvenientGoodList()
	{
		return mConvenientBuyList;
	}

	public void SetConvenientGoodList(List<Goods> goodList)
	{
		// A null input leaves the current list and listeners untouched; an empty list instead
		// clears the goods and still notifies listeners.
		if (goodList == null)
		{
			return;
		}

		mConvenientBuyList.Clear();

		for (var index = 0; index < goodList.Count; index++)
		{
			var _good = goodList[index];
			int goodId = (int)(_good._id);
			// Each network Goods becomes a new Good keyed by its _id, so Good objects from an
			// earlier reply are not reused and references to them go stale.
			var convenientGood = new Good(goodId);

			InitBaseGoodInfo(_good, convenientGood);

			mConvenientBuyList.Add(convenientGood);
		}
		for (var index = 0; index < mOnConvenientBuyGoodListChange.Count; index++)
		{
			var listener = mOnConvenientBuyGoodListChange[index];
			if (listener != null)
			{
				listener(mConvenientBuyList);
			}
		}
	}

	public void SubscribeConvenientGoodListChange(OnConvenientBuyShopInfoChange func)
	{
		if (func == null)
		{
			return;
		}

		mOnConvenientBuyGoodListChange.Add(func);
	}

	public void RemoveSubscribeConvenientGoodList(OnConvenientBuyShopInfoChange func)
	{
		if (func == null)
		{
			return;
		}

		mOnConvenientBuyGoodListChange.Remove(func);
	}
    #endregion

    #region 竞技场奖励商店
    public List<Good> GetArenaBonusGoodList()
	{
		return mArenaBonusList;
	}

	/// <summary>
	/// Same rebuild-then-notify flow as the convenient list, for rack 2 of the reputation shop;
	/// ShopInfoResp calls it before the combined reputation listeners run.
	/// </summary>
	public void SetArenaBonusGoodList(List<Goods> goodList)
	{
		if (goodList == null)
		{
			return;
		}

		mArenaBonusList.Clear();

		for (var index = 0; index < goodList.Count; index++)
		{
			var _good = (Goods)goodList[index];
			int goodId = (int)(_good._id);
            Good arenaBonusGood = new Good(goodId);

			InitBaseGoodInfo(_good, arenaBonusGood);

			mArenaBonusList.Add(arenaBonusGood);
		}

		for (int index = 0; index < mOnArenaBonusGoodListChange.Count; index++)
		{
			var listener = mOnArenaBonusGoodListChange[index];
			if (listener == null)
			{
				continue;
			}
			listener(mArenaBonusList);
		}
	}

	public void SubscribeArenaBonusGoodListChange(OnArenaBonusShopInfoChange func)
	{
		if (func == null)
		{
			return;
		}

        mOnArenaBonusGoodListChange.Add(func);
	}

	public void RemoveSubscribeArenaBonusGoodList(OnArenaBonusShopInfoChange func)
	{
		if (func == null)
		{
			return;
		}

		mOnArenaBonusGoodListChange.Remove(func);
    }
    #endregion

    #region 竞技场声望商店
    public List<Good> GetArenaReputationGoodList()
	{
		return mArenaReputationGoodList;
	}

	/// <summary>
	/// Fills rack 1 of the reputation shop; its own listeners fire here, and ShopInfoResp later
	/// notifies the combined reputation listeners as well, so one reply can trigger both.
	/// </summary>
	public void SetArenaReputationGoodList(List<Goods> goodList)
	{
		if (goodList == null)
		{
			return;
		}

		mArenaReputationGoodList.Clear();

		for (var index = 0; index < goodList.Count; index++)
		{
			var _good = goodList[index];
			int goodId = (int)(_good._id);
			var arenaReputationGood = new Good(goodId);

			InitBaseGoodInfo(_good, arenaReputationGood);

			mArenaReputationGoodList.Add(arenaReputationGood);
		}

		for (int index = 0; index < mOnArenaReputationGoodListChange.Count; index++)
		{
			var listener = mOnArenaReputationGoodListChange[index];
			if (listener == null)
			{
				continue;
			}
			listener(mArenaReputationGoodList);
		}
	}

	public void SubscribeArenaReputationGoodListChange(OnArenaReputationShopInfoChange func)
	{
		if (func == null)
		{
			return;
		}

		mOnArenaReputationGoodListChange.Add(func);
	}

	public void RemoveSubscribeArenaReputationGoodList(OnArenaReputationShopInfoChange func)
	{
		if (func == null)
		{
			return;
		}

		mOnArenaReputationGoodListChange.Remove(func);
    }
    #endregion

    /// <summary>
    /// Rebuilds the mystery list and then raises MysteryShopRefreshEvent rather than a listener
    /// list; a null input raises nothing.
    /// </summary>
    public void SetMysteryShopGoodList(List<Goods> goodList)
	{

		if (goodList == null)
		{
			return;
		}

		mMysteryGoodList.Clear();

		for (int index = 0; index < goodList.Count; index++)
		{
			NetClient.Goods _good = goodList[index];
			int goodId = (int)(_good._id);
			Good mysteryGood = new Good(goodId);

			InitBaseGoodInfo(_good, mysteryGood);

			mMysteryGoodList.Add(mysteryGood);
		}
        if (MysteryShopRefreshEvent != null)
        {
            MysteryShopRefreshEvent();
        }
    }

    /// <summary>
    /// The tower, UGC, duelist and guild setters rebuild their list the same way but notify no one.
    /// </summary>
    public void SetTowerShopGoodList(List<Goods> goodList)
    {
        if (goodList == null)
            return;
        towerShopGoodList.Clear();
        
        for (int index = 0; index < goodList.Count; index++)
        {
            NetClient.Goods _good = goodList[index];
            int goodId = (int)(_good._id);
            Good good = new Good(goodId);

            InitBaseGoodInfo(_good, good);
            towerShopGoodList.Add(good);
        }
    }

    public void SetUGCShopGoodList(List<Goods> goodList)
    {
        if (goodList == null)
            return;
        ugcShopGoodList.Clear();

        for (int index = 0; index < goodList.Count; index++)
        {
            NetClient.Goods _good = goodList[index];
            int goodId = (int)(_good._id);
            Good good = new Good(goodId);

            InitBaseGoodInfo(_good, good);
            ugcShopGoodList.Add(good);
        }
    }

    public void SetDuelistShopGoodList(List<Goods> goodList)
    {
        if (goodList == null)
            return;
        duelistShopGoodList.Clear();

        for (int index = 0; index < goodList.Count; index++)
        {
            NetClient.Goods _good = goodList[index];
            int goodId = (int)(_good._id);
            Good good = new Good(goodId);

            InitBaseGoodInfo(_good, good);
            duelistShopGoodList.Add(good);
        }
    }

    public void SetGuildShopGoodList(List<Goods> goodList)
    {
        if (goodList == null)
            return;
        guildShopGoodList.Clear();

        for (int index = 0; index < goodList.Count; index++)
        {
            NetClient.Goods _good = goodList[index];
            int goodId = (int)(_good._id);
            Good good = new Good(goodId);

            InitBaseGoodInfo(_good, good);
            guildShopGoodList.Add(good);
        }
    }

    public List<Good> GetTowerShopGoodList()
    {
        return towerShopGoodList;
    }

    public List<Good> GetMysteryShopGoodList()
    {
        return mMysteryGoodList;
    }

    /// <summary>
    /// Only the reputation shop uses rack: 1 searches the reputation list, 2 the bonus list, and
    /// any other rack gives null. Convenient and mystery shops ignore rack; every other shop type
    /// returns null, as its lists are not searched here.
    /// </summary>
    public Good GetShopGood(ShopType shopId, int rack, int goodId)
	{
		Good good = null;

		switch (shopId)
		{
			// 竞技场商店有特殊逻辑。
			case ShopType.ReputationShop:
				{
					if (rack == 1)
					{
						good = GetArenaReputationGoodById(goodId);
					}
					else if (rack == 2)
					{
						good = GetArenaBonusById(goodId);
					}
				}
				break;
			case ShopType.ConvenientBuyShop:
				{
					good = GetConvenientGoodById(goodId);
				}
				break;
			case ShopType.MysteryShop:
				{
					good = GetMysteryGoodById(goodId);
				}
				break;
		}

		return good;
    }

    /// <summary>
    /// Builds a new list on each call, so callers may change it freely, though the Good objects
    /// inside are shared. Shop types not handled, such as WelfareShop, give an empty list.
    /// </summary>
    public List<Good> GetGoodListByShopType(ShopType shopType)
    {
        List<Good> goods = new List<Good>();
        switch (shopType)
        {
			case ShopType.ConvenientBuyShop:
				goods.AddRange(GetConvenientGoodList());
			break;
			case ShopType.ReputationShop:
				goods.AddRange(GetArenaReputationGoodList());
                // This is the internal bonus list, so the sort below reorders mArenaBonusList
                // itself. Example: condition values 30, 10, 20 become 10, 20, 30, and the combined
                // result lists all reputation goods first, then these.
                var arenaBonusGoods = GetArenaBonusGoodList();
                // Ascending by GoodBuyCondVal; the comparer returns 0 for equal values.
                arenaBonusGoods.Sort((good1, good2) =>
				{                    
					return good1.GoodBuyCondVal.CompareTo(good2.GoodBuyCondVal);
				});
				// 飞贼的奖励是有序的
				goods.AddRange(arenaBonusGoods);
			break;
			case ShopType.MysteryShop:
				goods.AddRange(GetMysteryShopGoodList());
			break;
            case ShopType.TowerShop:
                goods.AddRange(GetTowerShopGoodList());
                break;
            case ShopType.UGCShop:
                goods.AddRange(this.ugcShopGoodList);
                break;
            case ShopType.DuelistShop:
                goods.AddRange(this.duelistShopGoodList);
                break;
            case ShopType.GuildShop:
                goods.AddRange(this.guildShopGoodList);
                break;

        }

        return goods;
    }

	/// <summary>
	/// True as soon as one mystery good costs 0 at GetCostCurrencyNum(1) and still has purchases
	/// left. Example: total 3 and bought 3 leave 0, so that good does not count even if free; an
	/// empty list gives false.
	/// </summary>
	public bool MysteryIsHaveFreeGood()
	{
        bool isHaveFreeGood = false;
        for (int index = 0; index < mMysteryGoodList.Count; index++)
        {
            if (mMysteryGoodList[index].GetCostCurrencyNum(1) == 0 &&
                (mMysteryGoodList[index].mTotalTimes - mMysteryGoodList[index].mBuyTimes) > 0)
            {
                isHaveFreeGood = true;
                break;
            }
        }
        return isHaveFreeGood;
	}

    #region 神秘商店自动刷新功能
    /// <summary>
    /// Set true by the mystery countdown when it triggers a re-request and false by Init; nothing
    /// else here clears it, so it changes otherwise only through SetIsMysteryRefresh.
    /// </summary>
    private bool isMysteryRefresh;
    public bool GetIsMysteryRefresh() { return isMysteryRefresh; }
    public void SetIsMysteryRefresh(bool _value) { isMysteryRefresh = _value; }
    #endregion
    #endregion

    #region Internal API
    /// <summary>
    /// Copies the wire fields onto a Good with casts to int and the client enums; a null on either
    /// side skips everything. The price list is a new List each time, so it shares no storage with
    /// the network message.
    /// </summary>
    void InitBaseGoodInfo(NetClient.Goods good, Good buyGood)
	{
		if (good == null || buyGood == null)
		{
			return;
		}
        buyGood.mItemId = good._item_id;
		buyGood.mQuantity = (int)(good._quantity);
		buyGood.mCurrencyType = (CurrencyType)(good._currency_type);
		buyGood.mGoodBuyLimit = (GoodBuyLimit)(good._limit);

		buyGood.mPrice = new List<int>();

		for (int index = 0; index < good._price_list.Count; index++)
		{
			buyGood.mPrice.Add((int)(good._price_list[index]));
		}

		buyGood.mTotalTimes = (int)(good._total_times);
		buyGood.mBuyTimes = (int)(good._buy_times);

		buyGood.mBuyCond = (ShopCondType)(good._cond_type);
		buyGood.GoodBuyCondVal = (int)(good._cond_val);

		// The display text comes from the item's language key; when the item record or its name is
		// missing, a placeholder holding the item id is used and a warning is logged, and the rest
		// of the list is still built.
		var refItem = RefUniformItem.GetRefdata(buyGood.mItemId);

		if (refItem != null && !string.IsNullOrEmpty(refItem.Name))
		{
			buyGood.mBuyDesc = RefLanguage.GetLanguage(refItem.Name).Content;
		}
		else
		{
            buyGood.mBuyDesc = string.Format("id {0} 物品找不到", buyGood.mItemId);
            CatDebugger.LogWarning(string.Format("id {0} 物品找不到", buyGood.mItemId));
		}
	}

	/// <summary>
	/// The four lookups scan their list in order and return the first good whose mGoodId matches,
	/// or null; with duplicate ids, later ones are never found.
	/// </summary>
	private Good GetConvenientGoodById(int goodId)
	{
		Good good = null;

		for (int index = 0; index < mConvenientBuyList.Count; index++)
		{
			var _good = mConvenientBuyList[index];
			if (_good.mGoodId != goodId)
			{
				continue;
			}
			good = _good;
			break;
		}

		return good;
	}

	private Good GetArenaBonusById(int goodId)
	{
		Good good = null;

		for (int index = 0; index < mArenaBonusList.Count; index++)
		{
			var _good = mArenaBonusList[index];
			if (_good.mGoodId != goodId)
			{
				continue;
			}
			good = _good;
			break;
		}

		return good;
	}

	private Good GetArenaReputationGoodById(int goodId)
	{
		Good good = null;

		for (int index = 0; index < mArenaReputationGoodList.Count; index++)
		{
			var _good = mArenaReputationGoodList[index];
			if (_good.mGoodId != goodId)
			{
				continue;
			}
			good = _good;
			break;
		}

		return good;
	}

	private Good GetMysteryGoodById(int goodId)
	{
		Good good = null;

		for (int index = 0; index < mMysteryGoodList.Count; index++)
		{
			var _good = mMysteryGoodList[index];
			if (_good.mGoodId != goodId)
			{
				continue;
			}
			good = _good;
			break;
		}

		return good;
	}

    #region 商店信息获取及返回接口
    /// <summary>
    /// Pending callbacks for the last info request and the last refresh; each is invoked once with
    /// the result and then cleared, so a later reply with no new request calls nothing.
    /// </summary>
    Action<bool> requestCallBack;    
    Action<bool> refreshCallBack;

	void OnRecv_ShopInfo(NetClient.ProtoSend protoSend, NetClient.ProtoRecv _protoRecv)
	{
		switch (_protoRecv.InCode)
		{
			case NetClient.InCodes.QueryShopInfoOk:
				{
					NetClient.QueryShopInfoOk ack = new NetClient.QueryShopInfoOk();
					_protoRecv.UnPack(ack);
                    // The shop type is read from the request body that produced this reply, not
                    // from requestShopID, so a reply is matched to its own request even if another
                    // request was sent meanwhile.
                    NetClient.QueryShopInfo query = (NetClient.QueryShopInfo)protoSend.ProtoBody;                   
                    ShopType queryType = (ShopType)query._shop_id; //请求的商店类型
                    // Only the six types in the table get refresh data and a countdown; a
                    // convenient-shop reply goes straight to its goods. The refresh time is cast
                    // to int before it is stored.
                    if (mShopRefreshDict.ContainsKey(queryType))
                    {
                        //刷新间隔时间
                        mShopRefreshDict[queryType].mNextRefreshLeftTime.Value = (int)ack._upgrade_tm;
                        //刷新使用次数
                        mShopRefreshDict[queryType].mRefreshTimes.Value = ack._upgrade_tms;
                        //刷新倒计时
                        //刷新时间倒计时
                        switch (queryType)
                        {
                            case ShopType.MysteryShop:
                                MysteryNextRefreshLeftTime = mShopRefreshDict[queryType].mNextRefreshLeftTime.Value;
                                // Removing the handler before adding it keeps it from being
                                // registered twice when replies arrive repeatedly; the countdown
                                // restarts from the reply's value.
                                GameTimer.Instance.UpdateCallBack.Del(MysteryCountdownUpdate);
                                GameTimer.Instance.UpdateCallBack.Add(MysteryCountdownUpdate);
                                break;

                            case ShopType.DuelistShop:
                                duelistShopNextRefreshLeftTime = mShopRefreshDict[queryType].mNextRefreshLeftTime.Value;                                
                                GameTimer.Instance.UpdateCallBack.Del(DuelistShopCountDownUpdate);
                                GameTimer.Instance.UpdateCallBack.Add(DuelistShopCountDownUpdate);
                                break;

                            case ShopType.UGCShop:
                                ugcShopNextRefreshLeftTime = mShopRefreshDict[queryType].mNextRefreshLeftTime.Value;                                
                                GameTimer.Instance.UpdateCallBack.Del(UGCShopCountDownUpdate);
                                GameTimer.Instance.UpdateCallBack.Add(UGCShopCountDownUpdate);
                                break;

                            case ShopType.TowerShop:                                
                                towerNextRefreshLeftTime = mShopRefreshDict[queryType].mNextRefreshLeftTime.Value;
                                GameTimer.Instance.UpdateCallBack.Del(TowerShopCountDownUpdate);
                                GameTimer.Instance.UpdateCallBack.Add(TowerShopCountDownUpdate);
                                break;

                            case ShopType.ReputationShop:
                                reputationNextRefreshLeftTime = mShopRefreshDict[queryType].mNextRefreshLeftTime.Value;
                                GameTimer.Instance.UpdateCallBack.Del(ReputationCountDownUpdate);
                                GameTimer.Instance.UpdateCallBack.Add(ReputationCountDownUpdate);
                                break;

                            case ShopType.GuildShop:
                                guildNextRefreshLeftTime = mShopRefreshDict[queryType].mNextRefreshLeftTime.Value;
                                GameTimer.Instance.UpdateCallBack.Del(GuildShopCountDownUpdate);
                                GameTimer.Instance.UpdateCallBack.Add(GuildShopCountDownUpdate);
                                break;
                        }
                    }
                    // 获取一类商店下的商品列表
                    ShopInfoResp(query._shop_id, ack._racks);
                    // The success callback runs after the goods lists and listeners are updated,
                    // so it sees the new data.
                    if (requestCallBack != null) { requestCallBack(true); requestCallBack = null; }
                }
				break;
            // On failure the countdown for the last requested shop is removed, so that shop stops
            // re-requesting until a later successful reply registers it again; the callback then
            // gets false. Other reply codes leave the callback pending.
            case NetClient.InCodes.OpNg:
                CatDebugger.LogError("商店信息获取失败");
                switch ((ShopType)requestShopID )
                {
                    case ShopType.MysteryShop:
                        GameTimer.Instance.UpdateCallBack.Del(MysteryCountdownUpdate);
                        break;
                    case ShopType.DuelistShop:
                        GameTimer.Instance.UpdateCallBack.Del(DuelistShopCountDownUpdate);
                        break;
                    case ShopType.UGCShop:
                        GameTimer.Instance.UpdateCallBack.Del(UGCShopCountDownUpdate);
                        break;
                    case ShopType.TowerShop:
                        GameTimer.Instance.UpdateCallBack.Del(TowerShopCountDownUpdate);
                        break;
                    case ShopType.ReputationShop:
                        GameTimer.Instance.UpdateCallBack.Del(ReputationCountDownUpdate);
                        break;
                    case ShopType.GuildShop:
                        GameTimer.Instance.UpdateCallBack.Del(GuildShopCountDownUpdate);
                        break;
                }
                if (requestCallBack != null) { requestCallBack(false); requestCallBack = null; }
                break;
        }
	}
    #region 刷新间隔倒计时
    /// <summary>
    /// Time left before each shop's next automatic re-request, copied from the reply and reduced by
    /// the delta of each GameTimer tick.
    /// </summary>
    float MysteryNextRefreshLeftTime;
    float reputationNextRefreshLeftTime;
    float towerNextRefreshLeftTime;
    float duelistShopNextRefreshLeftTime;
    float ugcShopNextRefreshLeftTime;
    float guildNextRefreshLeftTime;

    /// <summary>
    /// Each tick subtracts the delta and the request fires only once the value drops below zero.
    /// Example: 5 with ticks of 0.5 reaches 0 after ten ticks and fires on the eleventh at -0.5.
    /// The value stays negative until a reply resets it, so every tick before that sends another
    /// request, passing back whatever callback is pending.
    /// </summary>
    void MysteryCountdownUpdate(float _deltaTimie)
    {
        MysteryNextRefreshLeftTime -= _deltaTimie;
        if (MysteryNextRefreshLeftTime < 0)
        {
            isMysteryRefresh = true;
            RequestShopInfo((int)ShopType.MysteryShop, requestCallBack);
        }
    }
    /// <summary>
    /// Same countdown rule as the mystery shop, without setting the refresh flag; the tower,
    /// duelist, UGC and guild handlers below follow it too.
    /// </summary>
    void ReputationCountDownUpdate(float _deltaTime)
    {
        reputationNextRefreshLeftTime -= _deltaTime;
        if (reputationNextRefreshLeftTime < 0)
        {
            RequestShopInfo((int)ShopType.ReputationShop, requestCallBack);
        }
    }
    void TowerShopCountDownUpdate(float _deltaTime)
    {
        towerNextRefreshLeftTime -= _deltaTime;
        if (towerNextRefreshLeftTime < 0)
        {
            RequestShopInfo((int)ShopType.TowerShop, requestCallBack);
        }
    }
    void DuelistShopCountDownUpdate(float _deltaTime)
    {
        duelistShopNextRefreshLeftTime -= _deltaTime;
        if (duelistShopNextRefreshLeftTime < 0)
        {
            RequestShopInfo((int)ShopType.DuelistShop, requestCallBack);
        }
    }
    void UGCShopCountDownUpdate(float _deltaTime)
    {
        ugcShopNextRefreshLeftTime -= _deltaTime;
        if (ugcShopNextRefreshLeftTime < 0)
        {
            RequestShopInfo((int)ShopType.UGCShop, requestCallBack);
        }
    }
    void GuildShopCountDownUpdate(float _deltaTime)
    {
        guildNextRefreshLeftTime -= _deltaTime;
        if (guildNextRefreshLeftTime < 0)
        {
            RequestShopInfo((int)ShopType.GuildShop, requestCallBack);
        }
    }
    #endregion

    /// <summary>
    /// Routes the racks of a reply to the setters by shop type. The reputation shop reads every
    /// rack and picks lists by _idx; every other type uses only racks[0], so those replies need at
    /// least one rack or indexing throws.
    /// </summary>
    private void ShopInfoResp(int shopId, List<NetClient.Rack> _racks)
	{
        List<NetClient.Rack> racks = _racks;        
        switch ((ShopType)shopId)
        {
            case ShopType.ReputationShop:
                for (int rackIndex = 0; rackIndex < racks.Count; rackIndex++)
                {
                    var rack = racks[rackIndex];
                    int type = (int)rack._idx;
                    // Racks with an _idx other than 1 or 2 are ignored.
                    if (type == 1)
                    {
                        SetArenaReputationGoodList(rack._goods);
                    }
                    else if (type == 2)
                    {
                        SetArenaBonusGoodList(rack._goods);
                    }
                }
                // Combined listeners run after both racks are stored; the merged list is rebuilt
                // for each listener, so each gets its own list and the bonus list is re-sorted
                // every time. They run even if the reply had no racks.
                for (int i = 0; i < mOnReputationGoodListChange.Count; i++)
                {
                    var goodList = GetGoodListByShopType(ShopType.ReputationShop);
                    if (mOnReputationGoodListChange[i] != null)
                    {
                        mOnReputationGoodListChange[i](goodList);
                    }
                }
                break;
            case ShopType.ConvenientBuyShop:
                SetConvenientGoodList(racks[0]._goods);
                break;
            case ShopType.MysteryShop:
                SetMysteryShopGoodList(racks[0]._goods);
                break;
            case ShopType.UGCShop:
                SetUGCShopGoodList(racks[0]._goods);
                break;
            // Welfare shop replies are accepted but store nothing.
            case ShopType.WelfareShop:
                break;
            case ShopType.DuelistShop:
                SetDuelistShopGoodList(racks[0]._goods);
                break;
            case ShopType.TowerShop:
                SetTowerShopGoodList(racks[0]._goods);
                break;
            case ShopType.GuildShop:
                SetGuildShopGoodList(racks[0]._goods);                
                break;
        }        
    }

    /// <summary>
    /// 订阅声望商店信息变化事件，目前客户端订阅奖励商店和声望商店。
    /// </summary>
    /// <param name="func"></param>
    public void SubscribeReputationShopInfoChange(OnReputationShopInfoChange func)
    {
        // A null is ignored; duplicates are kept.
        if (func != null)
        {
            mOnReputationGoodListChange.Add(func);
        }
    }

    public void RemoveReputationShopInfoChange(OnReputationShopInfoChange func)
    {
        // Removes only the first occurrence; a delegate not in the list changes nothing.
        if (mOnReputationGoodListChange.IndexOf(func) != -1)
        {
            mOnReputationGoodListChange.Remove(func);
        }
    }
    /// <summary>
    /// Returns null for shop types without an entry. Init must have run first, since before it the
    /// table is null and the lookup throws.
    /// </summary>
    public ShopRefreshData GetShopRefreshData(ShopType shopType)
    {
        ShopRefreshData refreshData = null;
        mShopRefreshDict.TryGetValue(shopType,out refreshData);
        return refreshData;
    }

    #endregion

    #region 商店刷新相关代码

    /// <summary>
    /// Refresh replies update the refresh time and use count only when _need_update has entries;
    /// every entry writes the same two values, so one entry or many give the same result. Countdown
    /// handlers are not touched here, so a running countdown keeps its old value.
    /// </summary>
    void OnRecv_ShopRefresh(NetClient.ProtoSend protoSend, NetClient.ProtoRecv protoRecv)
    {
        switch (protoRecv.InCode)
        {
            case NetClient.InCodes.ShopRefreshOk:
                NetClient.ShopRefreshOk ack = new NetClient.ShopRefreshOk();
                protoRecv.UnPack(ack);
                NetClient.ShopRefresh refresh = (NetClient.ShopRefresh)protoSend.ProtoBody;
                ShopType refreshType = (ShopType)refresh._shop_id; //请求的商店类型                
                for (int i = 0; i < ack._need_update.Count; i++)
                {
                    if (mShopRefreshDict.ContainsKey(refreshType))
                    {
                        //刷新间隔时间
                        mShopRefreshDict[refreshType].mNextRefreshLeftTime.Value = (int)ack._upgrade_tm;
                        //刷新使用次数
                        mShopRefreshDict[refreshType].mRefreshTimes.Value = ack._upgrade_tms;
                    }
                }
                //update goodlist
                ShopInfoResp(refresh._shop_id, ack._racks);
                // As with info requests, the callback is invoked after the lists are rebuilt and
                // then cleared.
                if (refreshCallBack != null) { refreshCallBack(true); refreshCallBack = null; }
                break;
            case NetClient.InCodes.OpNg:
                if (refreshCallBack != null) { refreshCallBack(false); refreshCallBack = null; }
                CatDebugger.LogError("刷新商店失败");
                break;
        }
    }
    #endregion

    #region 服务器通知商店重置
    /// <summary>
    /// On a server reset notice the convenient shop is fetched again, reusing any pending request
    /// callback; this also overwrites requestShopID, which the failure branch of OnRecv_ShopInfo
    /// reads.
    /// </summary>
    void OnRecv_ConvenientBuyShopResetNotify(NetClient.ProtoRecv _protoRecv)
    {
        RequestShopInfo((int)ShopType.ConvenientBuyShop, requestCallBack);
    }
    #endregion
}
#endregion
