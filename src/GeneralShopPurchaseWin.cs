/*
 * Shows a purchase dialog for one shop good and buys a single unit on confirm. AddSubscribe takes
 * the window's biz object as GeneralShopPurchaseBiz and subscribes to its mGood stream, so every
 * Good it emits redraws the name, icon, frame, owned count, description and unit price. The buy
 * button checks backpack space, then asks the biz to purchase one unit, closing the window only on
 * success. RemoveSubscribe is called on the biz after the window closes.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class GeneralShopPurchaseWin : UIBaseWindow, IEscapeClickHandler
{
    private Text mTxtItemName;
    private Image imgIconBg;
    private Image mImgItemFrame;
    private Image mImgItemIcon;
    private Text mTxtItemNum;
    private Text mTxtOwnItemNum;
    private Text mTxtDesc;
    private Image mImgCurrencyIcon;
    private Text mTxtCurrencyNum;
    private Button mBtnBuy;

    private GeneralShopPurchaseBiz mGeneralShopPurchaseBiz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        GameObject goTool = transform.Find("Go_ItemPurchase").gameObject;
        GameObject goItemInfo = transform.Find("Go_ItemPurchase/Go_ItemInfo").gameObject;
        this.mTxtItemName = UGUITool.GetChildControl<Text>(goItemInfo, "Txt_ItemName");
        this.imgIconBg = UGUITool.GetChildControl<Image>(goItemInfo, "Img_IconBg");
        this.mImgItemFrame = UGUITool.GetChildControl<Image>(goItemInfo, "Img_ItemFrame");
        this.mImgItemIcon = UGUITool.GetChildControl<Image>(goItemInfo, "Img_ItemIcon");
        this.mTxtItemNum = UGUITool.GetChildControl<Text>(goItemInfo, "Txt_Num");
        this.mTxtOwnItemNum = UGUITool.GetChildControl<Text>(goItemInfo, "Go_ItemNum/Txt_Num");
        this.mTxtDesc = UGUITool.GetChildControl<Text>(goTool, "Go_ItemDes/Txt_Des");
        this.mImgCurrencyIcon = UGUITool.GetChildControl<Image>(goTool, "Go_Price/Img_Icon");
        this.mTxtCurrencyNum = UGUITool.GetChildControl<Text>(goTool, "Go_Price/Txt_Num");
        this.mBtnBuy = UGUITool.GetChildControl<Button>(goTool, "Btn_Confirm");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();

        // Added on every open and removed in OnPreClose, so one handler is attached at a time.
        this.mBtnBuy.onClick.AddListener(this.BtnBuy_OnClick);
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();

        this.mBtnBuy.onClick.RemoveAllListeners();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();

        // Relies on mGeneralShopPurchaseBiz having been set in AddSubscribe.
        this.mGeneralShopPurchaseBiz.RemoveSubscribe();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        // The window must be opened with a GeneralShopPurchaseBiz; with any other biz the cast
        // gives null and the Subscribe below throws.
        this.mGeneralShopPurchaseBiz = this.windowBiz as GeneralShopPurchaseBiz;

        subscribe.Add(mGeneralShopPurchaseBiz.mGood.Subscribe(x => { OnGoodItem(x); }));
    }

    private void OnGoodItem(Good good)
    {
        this.mTxtItemName.text = good.mBuyDesc;
        // A quantity of 1 leaves the count blank; any other quantity is shown, e.g. 10 shows "10".
        this.mTxtItemNum.text = good.mQuantity != 1 ? good.mQuantity.ToString() : string.Empty;

        RefUniformItem refUniformItem = RefUniformItem.GetRefdata(good.mItemId);

        RefIcon.SetSprite(this.imgIconBg, string.Format("equipQualityBG_{0}", refUniformItem.Quality));
        RefIcon.SetSprite(this.mImgItemIcon, refUniformItem.Icon);

        // Frame types other than Normal and Shard leave the frame sprite as it was.
        switch ((ItemFrameType)refUniformItem.FrameType)
        {
            case ItemFrameType.Normal:
                RefIcon.SetSprite(this.mImgItemFrame, string.Format("equipQualityFrame_{0}", refUniformItem.Quality));
                break;
            case ItemFrameType.Shard:
                RefIcon.SetSprite(this.mImgItemFrame, string.Format("shardQualityFrame_{0}", refUniformItem.Quality));
                break;
        }

        this.mTxtOwnItemNum.text = ItemManager.Instance.GetItemNum(good.mItemId).ToString();
        this.mTxtDesc.text = RefLanguage.GetLanguage(refUniformItem.Description).Content;

        RefIcon.SetSprite(this.mImgCurrencyIcon, good.GetCurrencyIcon());
        // The price is for one unit, matching the Purchase(1) call in BtnBuy_OnClick; it turns red
        // when owned currency is below it, e.g. 30 owned against a price of 50.
        int costNum = good.GetCostCurrencyNum(1);
        this.mTxtCurrencyNum.text = costNum.ToString();

        if (good.GetCurrencyOwn() < costNum)
        {
            this.mTxtCurrencyNum.color = Color.red;
        }
        else
        {
            this.mTxtCurrencyNum.color = Color.white;
        }
    }

    private void BtnBuy_OnClick()
    {
        // A full backpack stops the purchase with a tip before the biz is asked.
        if (ItemManager.Instance.IsMoreThanItemStackCountLimit())
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BackPackFullTips"), 200, 1);
            return;
        }

        // On a failed purchase the window stays open.
        if (!this.mGeneralShopPurchaseBiz.Purchase(1))
        {
            return;
        }

        Singleton<UIWindowController>.Instance.CloseWindow("GeneralShopPurchaseWin");
    }

    #region IEscapeClickHandle impl

    public bool OnEscapeClick()
    {
        if (this.windowState == WindowState.Opened)
        {
            // Closes by the class's own name, the same name BtnBuy_OnClick passes.
            Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name);
            return true;
        }

        return false;
    }

    #endregion
}
