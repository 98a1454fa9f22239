/*
 * Confirmation dialog for buying a quantity of a bound good. All state lives in an ItemPurchaseBiz
 * taken from windowBiz. AddSubscribe binds the biz's observable values (buy count, cost, item id,
 * currency, pay amount, purchase limits) to labels and icons. The plus and minus buttons only
 * forward step sizes to the biz, and confirming closes the dialog before asking the biz to buy.
 * Button listeners are attached in OnAfterOpen and removed in OnPreClose, so repeated opens do not
 * stack handlers.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class ItemPurchaseWin : UIBaseWindow
{
    private GameObject mGoPurchase;
    private GameObject mGoItemInfo;
    private GameObject mGoPurchaseInfo;
    private Image mImgItemIcon;
    private Image mImgCurrency;
    private Image mImgPayCurrency;
    private Text mTxtItemName;
    private Text mTxtCurItemNum;
    private Text mTxtCostDiamondNum;
    private Text mTxtPayCurrencyNum;
    private Text mTxtTodayHasBuyNum;

    private Image Img_ItemBg;
    private Image Img_ItemIcon;
    private Button mBtnReduce10;
    private Button mBtnReduce1;
    private Button mBtnAdd10;
    private Button mBtnAdd1;
    private Text mTxtBuyNum;
    private Text mTxtNum;

    private Button mBtnCancel;
    private Button mBtnSure;

    private ItemPurchaseBiz mItemPurchaseBiz;

    /// <summary>
    /// The good taken from the biz; OnItemIdChange reads its description and quantity.
    /// </summary>
    private Good mBindingGood;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        GameObject mGoTotalCostBg = transform.Find("Go_Purchase/TotalCost").gameObject;
        GameObject mGoPayCurrency = transform.Find("Go_Purchase/PayCurrency").gameObject;
        mGoPurchase = transform.Find("Go_Purchase").gameObject;
        mGoPurchaseInfo = mGoPurchase.transform.Find("Go_PurchaseInfo").gameObject;
        mGoItemInfo = mGoPurchase.transform.Find("Go_ItemInfo").gameObject;
        // Despite the field name, this image sits under Img_ItemIcon and receives the item's icon
        // sprite.
        mImgItemIcon = UGUITool.GetChildControl<Image>(mGoItemInfo, "Img_ItemIcon/Img_ItemName");
        Img_ItemBg = UGUITool.GetChildControl<Image>(mGoItemInfo, "Img_ItemBg");
        Img_ItemIcon = UGUITool.GetChildControl<Image>(mGoItemInfo, "Img_ItemIcon");
        mTxtItemName = UGUITool.GetChildControl<Text>(mGoItemInfo, "Txt_ItemName");
        mTxtCurItemNum = UGUITool.GetChildControl<Text>(mGoItemInfo, "Txt_CurrentItemNum");
        mTxtCostDiamondNum = UGUITool.GetChildControl<Text>(mGoTotalCostBg, "Txt_CostDiamondNum");
        mImgCurrency = UGUITool.GetChildControl<Image>(mGoItemInfo, "Img_Diamond");
        mBtnReduce10 = UGUITool.GetChildControl<Button>(mGoPurchaseInfo, "Btn_Reduce10");
        mBtnReduce1 = UGUITool.GetChildControl<Button>(mGoPurchaseInfo, "Btn_Reduce1");
        mBtnAdd1 = UGUITool.GetChildControl<Button>(mGoPurchaseInfo, "Btn_Add1");
        mBtnAdd10 = UGUITool.GetChildControl<Button>(mGoPurchaseInfo, "Btn_Add10");
        mTxtBuyNum = UGUITool.GetChildControl<Text>(mGoPurchaseInfo, "Img_BuyNum/Txt_BuyNum");
        mBtnCancel = UGUITool.GetChildControl<Button>(mGoPurchase, "Btn_Cancel");
        mBtnSure = UGUITool.GetChildControl<Button>(mGoPurchase, "Btn_Confirm");
        mTxtNum = UGUITool.GetChildControl<Text>(mGoItemInfo, "Img_ItemIcon/Txt_Num");
        mImgPayCurrency = UGUITool.GetChildControl<Image>(mGoPayCurrency, "Img_PayCurrency");
        mTxtPayCurrencyNum = UGUITool.GetChildControl<Text>(mGoPayCurrency, "Txt_PayCurrencyNum");
        mTxtTodayHasBuyNum = UGUITool.GetChildControl<Text>(mGoItemInfo, "Txt_BuyNum");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        mBtnReduce10.onClick.AddListener(BtnReduce10_OnClick);
        mBtnReduce1.onClick.AddListener(BtnReduce1_OnClick);
        mBtnAdd1.onClick.AddListener(BtnAdd1_OnClick);
        mBtnAdd10.onClick.AddListener(BtnAdd10_OnClick);
        mBtnCancel.onClick.AddListener(BtnCancel_OnClick);
        mBtnSure.onClick.AddListener(BtnSure_OnClick);
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // The cast assumes this window is always opened with an ItemPurchaseBiz.
        mItemPurchaseBiz = windowBiz as ItemPurchaseBiz;
        // Assigned before the subscriptions because the item-id handler reads mBindingGood.
        mBindingGood = mItemPurchaseBiz.mBindGood;
        subscribe.Add(mItemPurchaseBiz.mBuyNum.Subscribe(x => OnBuyNumChange(x)));
        subscribe.Add(mItemPurchaseBiz.mCostCurrencyNum.Subscribe(x => OnCostDiamondNumChange(x)));
        subscribe.Add(mItemPurchaseBiz.mItemId.Subscribe(x => OnItemIdChange(x)));
        subscribe.Add(mItemPurchaseBiz.mCostCurrency.Subscribe(x => OnCostCurrencyChange(x)));
        subscribe.Add(mItemPurchaseBiz.mPayNum.Subscribe(x => OnPayNumChange(x)));
        // Both limit values are routed to one handler, which reads both fresh, so either change
        // redraws the same line.
        subscribe.Add(mItemPurchaseBiz.mCanBuyNum.Subscribe(x => OnCanBuyNumChange(x)));
        subscribe.Add(mItemPurchaseBiz.mHasBuyNum.Subscribe(x => OnCanBuyNumChange(x)));
    }

    protected override void OnPreClose()
    {
        // Pairs with the AddListener calls in OnAfterOpen; without this, each reopen would add
        // another handler and one click would step the count several times.
        mBtnReduce10.onClick.RemoveAllListeners();
        mBtnReduce1.onClick.RemoveAllListeners();
        mBtnAdd1.onClick.RemoveAllListeners();
        mBtnAdd10.onClick.RemoveAllListeners();
        mBtnCancel.onClick.RemoveAllListeners();
        mBtnSure.onClick.RemoveAllListeners();
        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    }

    #region
    private void BtnReduce10_OnClick()
    {
        // The biz owns the count and its limits; the label updates through the mBuyNum
        // subscription.
        mItemPurchaseBiz.OnReduce(10);
    }

    private void BtnReduce1_OnClick()
    {
        mItemPurchaseBiz.OnReduce(1);
    }

    private void BtnAdd1_OnClick()
    {
        mItemPurchaseBiz.OnAdd(1);
    }

    private void BtnAdd10_OnClick()
    {
        mItemPurchaseBiz.OnAdd(10);
    }

    /// <summary>
    /// Closes the window registered as "ResourcePurchaseWin" rather than by this class's name.
    /// </summary>
    private void BtnCancel_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("ResourcePurchaseWin", true);
    }

    private void BtnSure_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("ResourcePurchaseWin", true);

        // Buy runs after the close request, so the purchase goes ahead with the values the biz
        // holds at that moment.
        mItemPurchaseBiz.Buy();
    }

    #endregion

    #region 通知
    private void OnBuyNumChange(int buyNum)
    {
        mTxtBuyNum.text = buyNum.ToString();
    }

    private void OnCostDiamondNumChange(int costDiamondNum)
    {
        mTxtCostDiamondNum.text = costDiamondNum.ToString();
    }

    private void OnItemIdChange(int itemId)
    {
        RefUniformItem item = RefUniformItem.GetRefdata(itemId);
        // Unknown ids are ignored and the previous visuals stay.
        if (item == null)
        {
            return;
        }
        RefIcon.SetSprite(mImgItemIcon, item.Icon);
        RefIcon.SetSprite(mImgPayCurrency, item.Icon);
        // Sprite keys are built from quality, e.g. quality 3 gives "equipQualityBG_3" and
        // "heroQualityFrame_3".
        RefIcon.SetSprite(Img_ItemBg, "equipQualityBG_" + item.Quality);
        RefIcon.SetSprite(Img_ItemIcon, "heroQualityFrame_" + item.Quality);
        mTxtItemName.text = mBindingGood.mBuyDesc;
        // Also refreshes cost and owned count here, because a new item can change them without
        // their own notification arriving in this order.
        mTxtCostDiamondNum.text = mItemPurchaseBiz.mCostCurrencyNum.Value.ToString();
        mTxtCurItemNum.text = mItemPurchaseBiz.mCurOwnNum.Value.ToString();
        // Shows the bundle size, e.g. quantity 5 displays "x5".
        mTxtNum.text = "x" + mBindingGood.mQuantity;
    }

    private void OnCostCurrencyChange(int currencyId)
    {
        RefUniformItem item = RefUniformItem.GetRefdata(currencyId);
        RefIcon.SetSprite(mImgCurrency, item.Icon);
    }
    private void OnPayNumChange(int payNum)
    {
        mTxtPayCurrencyNum.text = payNum.ToString();
    }

    /// <summary>
    /// The argument is ignored. The total is remaining plus already bought, e.g. 3 bought and 7
    /// left shows 3 of 10 through the localized format.
    /// </summary>
    private void OnCanBuyNumChange(int num)
    {
        int hasBuyTimes = mItemPurchaseBiz.mHasBuyNum.Value;
        int totalBuyTimes = mItemPurchaseBiz.mCanBuyNum.Value + hasBuyTimes;

        mTxtTodayHasBuyNum.text = string.Format(RefLanguage.GetLanguage("GoodBuyTimesInfo").Content, hasBuyTimes, totalBuyTimes);
    }
    #endregion
}
