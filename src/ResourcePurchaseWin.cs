/*
 * Drives a shop purchase window. OnInitGUI finds the icon, labels and two buy buttons by child
 * path. AddSubscribe casts the window's biz object to ItemPurchaseBiz and binds its reactive
 * values to those widgets. Button listeners and the ResourceBuyReturn message are hooked in
 * OnAfterOpen and removed in OnPreClose. A click writes the buy count and cost into the biz and
 * calls Buy, and a ResourceBuyReturn message makes the biz recompute so updates flow back through
 * the subscriptions.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UniRx;

public class ResourcePurchaseWin : UIBaseWindow,IEscapeClickHandler
{
    private Image itemIcon;
    private Text changeNum;
    private Text remainNum;
    private Text maxCanBuyNum;
    private Text onceUseCurrency;
    private Text btnMaxText;
    private Text maxUseCurrency;

    private Button btnMax;
    private Button btnOnce;

    private GameObject btnLayout;
    private GameObject btnMaxGroup;

    private ItemPurchaseBiz winBiz;

	protected override void OnInitGUI()
    {
        base.OnInitGUI();
        var purchaseGroup = transform.Find("Go_Purchase").gameObject;
        itemIcon = UGUITool.GetChildControl<Image>(purchaseGroup, "Go_Purchase/Img_Item");
        changeNum = UGUITool.GetChildControl<Text>(purchaseGroup, "Go_Purchase/Txt_Num");
        remainNum = UGUITool.GetChildControl<Text>(purchaseGroup, "Go_Limit/Txt_Num");
        btnLayout = purchaseGroup.transform.Find("Go_BtnLayout").gameObject;
        btnMaxGroup = btnLayout.transform.Find("Go_Purchase5").gameObject;
        btnMax = UGUITool.GetChildControl<Button>(btnMaxGroup, "Btn_Purchase5");
        btnOnce = UGUITool.GetChildControl<Button>(btnLayout, "Go_Purchase/Btn_Purchase");
        btnMaxText = UGUITool.GetChildControl<Text>(btnMaxGroup, "Btn_Purchase5/Text");
        maxUseCurrency = UGUITool.GetChildControl<Text>(btnLayout, "Go_Purchase5/Go_Item/Txt_Num");
        onceUseCurrency = UGUITool.GetChildControl<Text>(btnLayout, "Go_Purchase/Go_Item/Txt_Num");
    }
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnMax.onClick.AddListener(BtnMaxOnClick);
        btnOnce.onClick.AddListener(BtnOnceOnClick);
        MsgSender.RegisterMsg(SendType.ResourceBuyReturn, OnResourceBuyReturn);
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // winBiz must be assigned before subscribing, because ReactiveProperty pushes its current
        // value at once and every handler reads winBiz; if windowBiz is another type the as-cast
        // gives null and the next line throws.
        winBiz = windowBiz as ItemPurchaseBiz;
        // Subscribed before the count streams, so on open the item handler hides the max group
        // first and the count handler then decides whether to show it.
        subscribe.Add(winBiz.mItemId.Subscribe(x=>OnItemIdChange(x)));
        subscribe.Add(winBiz.mCanBuyNum.Subscribe(x=>OnRemainNumChange(x)));
        subscribe.Add(winBiz.onceCostCurrency.Subscribe(x => OnOnceCostCurrencyChange(x)));
        subscribe.Add(winBiz.maxCostCurrency.Subscribe(x => OnMaxCostCurrencyChange(x)));
        // Both mCanBuyNum and canBuyNum go to the same handler, which ignores its argument and
        // rereads both, so either change refreshes both labels.
        subscribe.Add(winBiz.canBuyNum.Subscribe(x=>OnRemainNumChange(x)));
        subscribe.Add(CurrencyMgr.Instance.DiamondCount.Subscribe((x) => OnDiamondCountChange(x)));
    }

    private void OnOnceCostCurrencyChange(int num)
    {
        onceUseCurrency.text = num.ToString();
        OnBuyMaxNumChange();
    }

    private void OnMaxCostCurrencyChange(int num)
    {
        maxUseCurrency.text = num.ToString();
        OnBuyMaxNumChange();
    }
    public bool OnEscapeClick()
    {
        if (this.windowState == WindowState.Opened)
        {
            // Returning true marks the escape press as handled; in any state other than Opened it
            // returns false and leaves the press to others.
            Singleton<UIWindowController>.Instance.CloseWindow(     this.GetType().Name , true);
            return true;
        }
        return false;
    }

    private void OnRemainNumChange(int num)
    {
        remainNum.text = winBiz.mCanBuyNum.Value.ToString();
        btnMaxText.text = string.Format(RefLanguage.GetLanguage("$Win_ResourcePurchase_06").Content, winBiz.canBuyNum.Value);
        // With fewer than two buyable (e.g. mCanBuyNum 1) only the single-buy button remains; from
        // 2 upward the max group is shown again.
        if (winBiz.mCanBuyNum.Value<2)
        {
            btnMaxGroup.SetActive(false);
        }
        else if (!btnMaxGroup.activeSelf)
        {
            btnMaxGroup.SetActive(true);
        }
    }

    private void OnBuyMaxNumChange()
    {
        // Each cost label is checked separately: owning 30 with a once cost of 20 and a max cost
        // of 100 leaves the once label white and the max label red.
        if (winBiz.mBindGood.GetCurrencyOwn() >= winBiz.onceCostCurrency.Value)
        {
            onceUseCurrency.color = Color.white;
        }
        else
        {
            onceUseCurrency.color = Color.red;
        }

        if (winBiz.mBindGood.GetCurrencyOwn() >= winBiz.maxCostCurrency.Value)
        {
            maxUseCurrency.color = Color.white;
        }
        else
        {
            maxUseCurrency.color = Color.red;
        }

    }
    private void OnItemIdChange(int itemId)
    {
        // Hidden here and shown again only by OnRemainNumChange; when no ref data exists for the
        // id, the icon and description keep their previous content.
        btnMaxGroup.SetActive(false);
        RefUniformItem refData = RefUniformItem.GetRefdata(itemId);
        if (refData == null)
        {
            return;
        }
        RefIcon.SetSprite(itemIcon, refData.Icon);
        changeNum.text = winBiz.mBindGood.mBuyDesc;
    }

    private void BtnMaxOnClick()
    {
        // Buys the full displayed count at the precomputed max cost.
        winBiz.mBuyNum.Value = winBiz.canBuyNum.Value;
        winBiz.mCostCurrencyNum.Value = winBiz.maxCostCurrency.Value;
        winBiz.Buy();
    }

    private void BtnOnceOnClick()
    {
        // Buys minNum units; the cost is minNum times the unit cost, e.g. 1 × 20 = 20.
        winBiz.mBuyNum.Value = winBiz.minNum;
        winBiz.mCostCurrencyNum.Value = winBiz.mBuyNum.Value * winBiz.onceCostCurrency.Value;
        winBiz.Buy();
    }

    private void OnResourceBuyReturn(params object[] _objs)
    {
        // The biz recomputes its values, and changed reactive properties refresh the labels
        // through the subscriptions.
        winBiz.setValueWithNum();
    }

    /// <summary>
    /// The diamond count itself is not read; only the red/white recoloring is rerun.
    /// </summary>
    private void OnDiamondCountChange(int num)
    {
        OnBuyMaxNumChange();
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        // Removes every listener on both buttons, so reopening the window does not stack duplicate
        // click handlers.
        btnMax.onClick.RemoveAllListeners();
        btnOnce.onClick.RemoveAllListeners();
        MsgSender.UnregisterMsg(SendType.ResourceBuyReturn, OnResourceBuyReturn);
    }
}
