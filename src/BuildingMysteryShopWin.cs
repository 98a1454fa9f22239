/*
 * Runs the mystery shop window. It binds the resource bar, the refresh panel and a fixed pool of
 * shop item cells, then fills those cells from the shop biz's current good list. AddSubscribe
 * takes the window biz as GeneralShopBiz and subscribes to diamonds, magic spar, the refresh count
 * and the refresh countdown. The biz must be set before refreshData is read. Refresh requests go
 * through the biz with callbacks that redraw the cells on success. Update counts the refresh
 * countdown down once per second.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UniRx;

public class BuildingMysteryShopWin : UIBaseWindow, IEscapeClickHandler
{
    private GameObject goDiamond;
    private GameObject goMagicSpar;
    private Button btnAddDiamond;
    private Text txtDiamondNum;
    private Text txtMagicSpar;

    private GameObject goRefresh;
    private Text txtTimeNum;
    private Text txtRefreshTime;
    private Button btnRefresh;

    private GameObject goGoodItemRoot;
    private ScrollRect mScrollRect;

    private GameObject mGoRefreshCostGem;
    private Text mTxtRefreshCostNum;

    private GeneralShopBiz mGeneralShopBiz;

    private GameObject goRefreshCostBranch;
    private Text txtRefreshCost;

    private GameObject goToolTip;
    private Text txtCountDownDiamondRefresh;
    private int txtCountDown;


    private GeneralShopItem[] shopItemList;
    private ShopRefreshData m_RefreshData;
    private Button btnClose;// 按钮'关闭商店'
    private float timer;

    /// <summary>
    /// Fetched from the biz on first read and then cached. It is never fetched again by this class,
    /// so it needs mGeneralShopBiz to be assigned first, which happens in AddSubscribe.
    /// </summary>
    private ShopRefreshData refreshData
    {
        get { return m_RefreshData ?? (m_RefreshData = mGeneralShopBiz.GetRefreshData(ShopType.MysteryShop)); }
    }
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        GameObject goResourceBar = transform.Find("Go_ResourceBar").gameObject;
        goDiamond = goResourceBar.transform.Find("Diamond").gameObject;
        goMagicSpar = goResourceBar.transform.Find("MagicSpar").gameObject;
        txtMagicSpar = goMagicSpar.gameObject.GetChildControl<Text>("Txt_Num");
        btnAddDiamond = goResourceBar.GetChildControl<Button>("Diamond/Img_Bg");
        txtDiamondNum = goResourceBar.GetChildControl<Text>("Diamond/Txt_Num");

        goRefresh = transform.Find("Go_Refresh").gameObject;
        txtRefreshTime = goRefresh.GetChildControl<Text>("Txt_Refreshtime");
        txtTimeNum = goRefresh.GetChildControl<Text>("Go_CountDown/Img_Bg/Txt_TimeNum");
        btnRefresh = goRefresh.GetChildControl<Button>("BtnRefresh");

        mGoRefreshCostGem = goRefresh.transform.Find("Go_CostGem").gameObject;
        mTxtRefreshCostNum = mGoRefreshCostGem.GetChildControl<Text>("Txt_");

        goGoodItemRoot = transform.Find("Go_ShopItem/Go_ScrollRect/Go_ShopList").gameObject;
        mScrollRect = gameObject.GetChildControl<ScrollRect>("Go_ShopItem/Go_ScrollRect");

        goRefreshCostBranch = transform.Find("Go_Refresh/Go_CostRefreshItem").gameObject;
        txtRefreshCost = goRefreshCostBranch.GetChildControl<Text>("Txt_Num");

        goToolTip = transform.Find("Go_Refresh/Go_CostGem/Go_Tooltip").gameObject;
        txtCountDownDiamondRefresh = goToolTip.GetChildControl<Text>("Txt_StaticBuyTime/Txt_TimeCountDown");

        // Pressing and holding the gem cost shows the tooltip with the remaining refresh count,
        // and releasing it hides the tooltip again.
        mGoRefreshCostGem.AddMissingComponent<ImageAction>().SetPressEvent(0f, Go_RefreshItemByGemPointDown, Go_RefreshItemByGemPointUp);

        // The cells are collected once, inactive ones included, so the pool size is set by the
        // window's hierarchy. Goods beyond that count are never shown.
        shopItemList = mScrollRect.transform.Find("Go_ShopList").GetComponentsInChildren<GeneralShopItem>(true);
        btnClose = gameObject.GetChildControl<Button>("Go_Return/Btn_Return");
    }
    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        // The tooltip is reset on every open, so it is only visible while the gem cost is being
        // held.
        goToolTip.SetActive(false);
    }
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnRefresh.onClick.AddListener(BtnRefresh_OnClick);
        btnAddDiamond.onClick.AddListener(BtnAddDiamond_OnClick);
        btnClose.onClick.AddListener(BtnClose_OnClick);
    }
    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnRefresh.onClick.RemoveAllListeners();
        btnAddDiamond.onClick.RemoveAllListeners();
        btnClose.onClick.RemoveAllListeners();
        mScrollRect.onValueChanged.RemoveAllListeners();
    }
    protected override void OnAfterClose()
    {
        mGeneralShopBiz.RemoveSubscribe();
        base.OnAfterClose();
    }
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // This assignment must come before the refreshData reads below, because that property
        // fetches its data through this biz.
        mGeneralShopBiz = windowBiz as GeneralShopBiz;
        subscribe.Add(Singleton<CurrencyMgr>.Instance.DiamondCount.Subscribe(x =>
        {
            OnDiamondNumChange(x);
        }));

        subscribe.Add(Singleton<CurrencyMgr>.Instance.MagicSpar.Subscribe(x =>
        {
            OnMagicSparChange(x);
        }));

        subscribe.Add(refreshData.mRefreshTimes.Subscribe(x =>
        {
             OnMysteryShopRefreshTimeChange(x);
        }));

        subscribe.Add(refreshData.mNextRefreshLeftTime.Subscribe(x =>
        {
            OnMysteryShopRefreshLeftTimeChange(x);
        }));

        // Runs after the subscriptions, so the first draw uses the biz that was just assigned.
        InitWindowInfo();
    }

    void InitWindowInfo()
    {
        goDiamond.SetActive(true);
        goMagicSpar.SetActive(true);
        goRefresh.SetActive(true);
        // While refresh brands are held, the gem cost is hidden, because BtnRefresh_OnClick uses a
        // brand before any gem payment. The cost is shown only when it is positive, and its text
        // is white when owned currency covers it and red otherwise (cost 20, own 15 gives red).
        // With no brand and a cost of 0, the gem object keeps its previous state.
        if (mGeneralShopBiz.refreshBrandNum > 0)
            mGoRefreshCostGem.SetActive(false);
        else
        {
            int cost = mGeneralShopBiz.GetRefreshCost();
            if (cost > 0)
            {
                mGoRefreshCostGem.SetActive(true);
                mTxtRefreshCostNum.text = cost.ToString();
                mTxtRefreshCostNum.color = (mGeneralShopBiz.GetOwnCurency() >= cost) ? Constant.CatColorWhite : Constant.CatColorRed;
            }
        }
        OnGoodListChange(mGeneralShopBiz.mCurShowGoodList.Value);
    }

    /// <summary>
    /// Each cell index below the good count gets a good and the rest are hidden. For example, 8
    /// cells and 6 goods initialise cells 0–5 and hide cells 6 and 7. A null list leaves the cells
    /// and the scroll position unchanged.
    /// </summary>
    void OnGoodListChange(List<Good> goodList)
    {
        if (goodList == null)
            return;

        for (int i = 0; i < shopItemList.Length; i++)
        {
            if (i < goodList.Count)
            {
                shopItemList[i].gameObject.SetActive(true);
                shopItemList[i].InitCtrl(goodList[i], mGeneralShopBiz);
            }
            else
                shopItemList[i].gameObject.SetActive(false);
        }

        //Fix按了利率相关商品免费刷新的按钮，看到的全部是已经被刷光的状态，需要手动拖拉一下scrollview，才会恢复正常界面的问题
        mScrollRect.horizontalNormalizedPosition = 0;
    }

    /// <summary>
    /// Repeats the cost display check from InitWindowInfo whenever the used refresh count changes.
    /// </summary>
    void OnMysteryShopRefreshTimeChange(int times)
    {
        if (mGeneralShopBiz.refreshBrandNum > 0)
            mGoRefreshCostGem.SetActive(false);
        else
        {

            int cost = mGeneralShopBiz.GetRefreshCost();
            if (cost > 0)
            {
                mGoRefreshCostGem.SetActive(true);
                mTxtRefreshCostNum.text = cost.ToString();

                mTxtRefreshCostNum.color = (mGeneralShopBiz.GetOwnCurency() >= cost) ? Constant.CatColorWhite : Constant.CatColorRed;
            }
        }
        // Remaining refreshes are the VIP level's mysteryStoreTimes minus the times already used:
        // 5 allowed and 2 used shows "3". The value is not clamped, so it can go below zero.
        txtCountDownDiamondRefresh.text = (RefVip.GetRefData(Singleton<CharacterMgr>.Instance.VipLevel.Value).mysteryStoreTimes - times).ToString();
    }

    void OnDiamondNumChange(int diamondNum)
    {
        txtDiamondNum.text = diamondNum.ToString();
        // The cost text is only updated when the current shop type's RefShop entry is refreshable.
        // This handler only recolours the cost and does not change whether the gem object is
        // shown.
        RefShop refShop = RefShop.GetRefData((int)mGeneralShopBiz.mCurShopType.Value);
        if (refShop.refreshable)
        {
            int cost = mGeneralShopBiz.GetRefreshCost();
            if (cost > 0)
            {
                mTxtRefreshCostNum.text = cost.ToString();

                mTxtRefreshCostNum.color = (mGeneralShopBiz.GetOwnCurency() >= cost) ? Constant.CatColorWhite : Constant.CatColorRed;
            }
        }
    }

    void OnMagicSparChange(int _value)
    {
        txtMagicSpar.text = _value.ToString();
    }

    //复用
    private void Go_RefreshItemByGemPointUp()
    {
        goToolTip.SetActive(false);
    }
    //复用
    private void Go_RefreshItemByGemPointDown()
    {
        goToolTip.SetActive(true);
    }

    /// <summary>
    /// The checks run in order. A held brand refreshes with no allowance or currency check. Next,
    /// an exhausted VIP allowance shows a failure tip. Next, too little currency opens the purchase
    /// popup. Only after all of these does a paid refresh run.
    /// </summary>
    void BtnRefresh_OnClick()
    {
        if (mGeneralShopBiz.refreshBrandNum > 0)
            mGeneralShopBiz.RefreshByRefreshBrand(RefreshByRefreshBrandCallBack);
        else if (RefVip.GetRefData(Singleton<CharacterMgr>.Instance.VipLevel.Value).mysteryStoreTimes - refreshData.mRefreshTimes.Value <= 0)
            GameMessage.TipsMessage(GameMessage.GetLang("ShopRefreshFail"), 200, 1);
        else if (mGeneralShopBiz.GetOwnCurency() < mGeneralShopBiz.GetRefreshCost())
            Singleton<ItemManager>.Instance.PopupGoodPurchaseTip(1);
        else
            mGeneralShopBiz.Refresh(RefreshShopCallBack);
    }

    /// <summary>
    /// After a brand refresh, the remaining brand count is shown, or the display switches back to
    /// the gem cost once no brands are left. The gem cost text itself is not recomputed here.
    /// </summary>
    void RefreshByRefreshBrandCallBack(bool _isOK)
    {
        if (_isOK)
        {
            if (mGeneralShopBiz.refreshBrandNum > 0)
            {
                goRefreshCostBranch.SetActive(true);
                mGoRefreshCostGem.SetActive(false);
                txtRefreshCost.text = mGeneralShopBiz.refreshBrandNum.ToString();
            }
            else
            {
                goRefreshCostBranch.SetActive(false);
                mGoRefreshCostGem.SetActive(true);
            }
            OnGoodListChange(mGeneralShopBiz.mCurShowGoodList.Value);
        }
    }

    /// <summary>
    /// Frame time is added up until it passes one second. The countdown then drops by one, clamped
    /// at 0, and the timer resets to 0, dropping the leftover fraction. Setting the value also
    /// pushes the new text to txtTimeNum through the subscription.
    /// </summary>
    protected override void Update()
    {
        timer += Time.deltaTime;
        if (timer > 1 && refreshData != null)
        {
            refreshData.mNextRefreshLeftTime.Value = Mathf.Clamp(refreshData.mNextRefreshLeftTime.Value - 1, 0, int.MaxValue);
            timer = 0;
        }
    }

    void BtnAddDiamond_OnClick()
    {
        Singleton<ItemManager>.Instance.PopupGoodPurchaseTip(1);
    }

    /// <summary>
    /// Closes this window first and then reopens the windows that belong to the current main stage
    /// area. Areas not listed reopen nothing.
    /// </summary>
    void BtnClose_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name);

        switch (MainStageAreaConverter.CurrentMainStageArea)
        {
            case MainStageAreaType.ChapterMap:
                Singleton<UIWindowController>.Instance.OpenWindow("ChapterMapWin");
                Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
                break;
            case MainStageAreaType.AirShip:
                Singleton<UIWindowController>.Instance.OpenWindow("ResourceWin");
                Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
                break;
            case MainStageAreaType.WorldMap:
                Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
                break;
            case MainStageAreaType.UGCOverLook:
                Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
                Singleton<UIWindowController>.Instance.OpenWindow("UGCResourceWin");
                break;
        }
    }

    void OnMysteryShopRefreshLeftTimeChange(int leftTime)
    {
        txtTimeNum.text = TimeUtil.ConvertSecondsToFormatStringHMS(leftTime);
    }

    void RefreshShopCallBack(bool _ok)
    {
        if (_ok)
            OnGoodListChange(mGeneralShopBiz.mCurShowGoodList.Value);
    }

    /// <summary>
    /// Escape closes the window only while it is fully opened. Returning true tells the caller the
    /// key was handled.
    /// </summary>
    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            BtnClose_OnClick();

            return true;
        }
        return false;
    }
}
