/*
 * A confirmation dialog for buying one bound good. When subscriptions are added it takes its data
 * object from windowBiz and fills in a price and gain message plus a used/total purchase count.
 * Button listeners are attached after each open and removed after each close. Confirm checks the
 * capacity of the granted Vigour or Energy and the owned currency before calling Buy and closing.
 * Cancel and Escape just close the window.
 */
using UnityEngine;
using UnityEngine.UI;

public class PurchaseWin : UIBaseWindow, IEscapeClickHandler
{
    private Text mTxtBuy;
    private Text mTxt_Num;
    private Button mBtnCancel;
    private Button mBtnOk;
    /// <summary>
    /// Cast from windowBiz with as, so it is null when windowBiz has another type; ShowWnd and the
    /// confirm handler both read its bound good.
    /// </summary>
    private ItemPurchaseBiz mItemPurchaseBiz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        var messageBack = transform.Find("Go_Buy").gameObject;
        mTxtBuy = messageBack.GetChildControl<Text>("Txt_Buy");
        mTxt_Num = messageBack.GetChildControl<Text>("Go_Limit/Txt_Num");
        mBtnCancel = messageBack.GetChildControl<Button>("Btn_Cancel");
        mBtnOk = messageBack.GetChildControl<Button>("Btn_Confirm");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        // Adding here and clearing in OnAfterClose keeps repeated open and close cycles from
        // stacking duplicate handlers on the buttons.
        mBtnCancel.onClick.AddListener(BtnCancel_OnClick);
        mBtnOk.onClick.AddListener(BtnOk_OnClick);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
        mBtnCancel.onClick.RemoveAllListeners();
        mBtnOk.onClick.RemoveAllListeners();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        mItemPurchaseBiz = windowBiz as ItemPurchaseBiz;
        // ShowWnd must follow the assignment above, because it dereferences mItemPurchaseBiz.
        ShowWnd();
    }


    public bool OnEscapeClick()
    {
        // Escape is consumed only while the window is fully opened; in any other state it is
        // reported as unhandled.
        if (windowState == WindowState.Opened)
        {
            BtnCancel_OnClick();
            return true;
        }
        return false;
    }

    #region 内部实现

    private void ShowWnd()
    {
        Good good = mItemPurchaseBiz.mBindGood;
        RefUniformItem refItem = RefUniformItem.GetRefdata(good.mItemId);
        // The template is filled with the cost for a quantity of 1 and the item's gain value, e.g.
        // cost 50 and gain 120 give placeholders {0}=50 and {1}=120.
        mTxtBuy.text = string.Format(GameMessage.GetLang("AsyncVigorPurchase"), good.GetCostCurrencyNum(1), refItem.gainValue);
        // For example, mBuyTimes 2 and mTotalTimes 5 display "2/5".
        mTxt_Num.text = string.Format("{0}/{1}", good.mBuyTimes, good.mTotalTimes);
    }

    #endregion

    #region 事件相关
    /// <summary>
    /// 提示信息弹框取消按钮
    /// </summary>
    private void BtnCancel_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, true);
    }  
    
    /// <summary>
    /// 确定
    /// </summary>
    private void BtnOk_OnClick()
    {
        RefUniformItem itemRef = RefUniformItem.GetRefdata(mItemPurchaseBiz.mBindGood.mItemId);
        // The second lookup follows gainId to the item actually granted, and the capacity checks
        // below test that item's type.
        RefUniformItem goodRef = RefUniformItem.GetRefdata(itemRef.gainId);
        // Each capacity check asks whether 1 more can be added; if the stat is full, a tip is
        // shown and nothing is bought.
        if (goodRef.ItemType == ItemType.Vigour && (!Singleton<CurrencyMgr>.Instance.Editor.VigorCanAdd(1)))
        {
            GameMessage.TipsMessage(RefLanguage.GetLanguage("VigorFull").Content, 200);
            return;
        }
        if (goodRef.ItemType == ItemType.Energy && (!Singleton<CurrencyMgr>.Instance.Editor.EnergyCanAdd(1)))
        {
            GameMessage.TipsMessage(RefLanguage.GetLanguage("EnergyFull").Content, 200);
            return;
        }
        // If the owned currency is below the stored cost, the shortage popup for Diamond opens and
        // the purchase stops.
        if (mItemPurchaseBiz.mBindGood.GetCurrencyOwn() < mItemPurchaseBiz.mCostCurrencyNum.Value)
        {
            Singleton<ItemManager>.Instance.PopupGoodPurchaseTip(CurrencyType.Diamond);
            return;
        }
        mItemPurchaseBiz.Buy();
        // The close happens only after Buy is called; every failed check above returns with the
        // dialog still open.
        Singleton<UIWindowController>.Instance.CloseWindow(GetType().Name, true);
    }

    #endregion
}
