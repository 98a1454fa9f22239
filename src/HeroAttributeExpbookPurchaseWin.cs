/*
 * Lets the player choose how many experience books to buy with diamonds and sends the purchase.
 * RefreshUI runs before opening and works out the allowed range. The maximum is diamonds divided
 * by unit cost, capped by a configured limit; the minimum is 1 when anything is affordable. The
 * count changes through the add and minus buttons or a slider whose value is count divided by the
 * maximum, and each change updates the shown count and total price. Listeners are added after
 * opening and removed before closing, so RefreshUI sets the slider while no listener is attached.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroAttributeExpbookPurchaseWin : UIBaseWindow, IEscapeClickHandler
{
    /// <summary>
    /// Item id used for both the exp book record and the uniform item record.
    /// </summary>
    public static int ExpBookId = 101;
    private Image Img_Bg;
    private Image Img_Icon;
    private Image Img_Frame;
    private Text Txt_Name;
    private Text Txt_Num_Exp;
    private Text Txt_Num_Unitprice;
    private Text Txt_Num_Totalprice;

    private Slider Pgb_Num;
    private Text Txt_Num_Buy;

    private Button Btn_Add;
    private Button Btn_Minus;
    private Button Btn_Sale;

    private Text Txt_Num_Max;
    private Text Txt_Num_Min;

    private RefExpBook refData;

    private int MaxCanBuy;
    private int MinCanBuy;

    private int curBuyNum;
    /// <summary>
    /// Cleared while the buttons move the slider. Setting Slider.value raises onValueChanged, and
    /// the handler would otherwise recompute the count from the truncated slider position.
    /// </summary>
    private bool isChange = true;
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        Img_Bg = UGUITool.GetChildControl<Image>(gameObject, "Go_HeroAttributeExpbookPurchase/Go_ItemInfo/Go_Icon/Img_Bg");
        Img_Icon = UGUITool.GetChildControl<Image>(gameObject, "Go_HeroAttributeExpbookPurchase/Go_ItemInfo/Go_Icon/Img_Icon");
        Img_Frame = UGUITool.GetChildControl<Image>(gameObject, "Go_HeroAttributeExpbookPurchase/Go_ItemInfo/Go_Icon/Img_Frame");
        Txt_Name = UGUITool.GetChildControl<Text>(gameObject, "Go_HeroAttributeExpbookPurchase/Go_ItemInfo/Go_Name/Txt_Name");
        Txt_Num_Exp = UGUITool.GetChildControl<Text>(gameObject, "Go_HeroAttributeExpbookPurchase/Go_ItemInfo/Go_Num/Txt_Num");
        Txt_Num_Unitprice = UGUITool.GetChildControl<Text>(gameObject, "Go_HeroAttributeExpbookPurchase/Go_SalePrice/Go_Sale/Txt_Num");
        Txt_Num_Totalprice = UGUITool.GetChildControl<Text>(gameObject, "Go_HeroAttributeExpbookPurchase/Go_SalePrice/Go_Total/Txt_Num");

        Pgb_Num = UGUITool.GetChildControl<Slider>(gameObject, "Go_HeroAttributeExpbookPurchase/Go_SaleNum/Go_Num/Pgb_Num");
        Txt_Num_Buy = UGUITool.GetChildControl<Text>(gameObject, "Go_HeroAttributeExpbookPurchase/Go_SaleNum/Go_Num/Pgb_Num/Foreground/Btn_Point/Txt_Num");
        Btn_Add = UGUITool.GetChildControl<Button>(gameObject, "Go_HeroAttributeExpbookPurchase/Go_SaleNum/Go_Num/Btn_Add");
        Btn_Minus = UGUITool.GetChildControl<Button>(gameObject, "Go_HeroAttributeExpbookPurchase/Go_SaleNum/Go_Num/Btn_Minus");
        Btn_Sale = UGUITool.GetChildControl<Button>(gameObject, "Go_HeroAttributeExpbookPurchase/Btn_Sale");
        Txt_Num_Max = UGUITool.GetChildControl<Text>(gameObject, "Go_HeroAttributeExpbookPurchase/Go_SaleNum/Go_Num/Btn_Add/Txt_Num");
        Txt_Num_Min = UGUITool.GetChildControl<Text>(gameObject, "Go_HeroAttributeExpbookPurchase/Go_SaleNum/Go_Num/Btn_Minus/Txt_Num");

    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        RefreshUI();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        Btn_Add.onClick.AddListener(Btn_Add_OnClick);
        Btn_Minus.onClick.AddListener(Btn_Minus_OnClick);
        Btn_Sale.onClick.AddListener(Btn_Sale_OnClick);
        Pgb_Num.onValueChanged.AddListener(Pgb_Num_OnValueChange);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        Btn_Add.onClick.RemoveAllListeners();
        Btn_Minus.onClick.RemoveAllListeners();
        Btn_Sale.onClick.RemoveAllListeners();
        Pgb_Num.onValueChanged.RemoveAllListeners();
    }


    protected override void AddSubscribe()
    {
        base.AddSubscribe();
    }

    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("HeroAttributeExpbookPurchaseWin", true);
            return true;
        }
        return false;
    }
    private void Btn_Add_OnClick()
    {
        // Capped at MaxCanBuy. The slider moves to count / MaxCanBuy, e.g. 3 of 5 gives 0.6.
        if ((curBuyNum + 1) <= MaxCanBuy)
        {
            curBuyNum += 1;
            isChange = false;
            Pgb_Num.value = (float)curBuyNum / MaxCanBuy;
            isChange = true;
            Txt_Num_Buy.text = curBuyNum.ToString();
            Txt_Num_Totalprice.text = (curBuyNum * refData.CostDiamond).ToString();
        }
    }
    private void Btn_Minus_OnClick()
    {
        // Never goes below MinCanBuy, which is 1 whenever anything can be bought.
        if ((curBuyNum - 1) >= MinCanBuy)
        {
            curBuyNum -= 1;
            isChange = false;
            Pgb_Num.value = (float)curBuyNum / MaxCanBuy;
            isChange = true;
            Txt_Num_Buy.text = curBuyNum.ToString();
            Txt_Num_Totalprice.text = (curBuyNum * refData.CostDiamond).ToString();
        }
    }
    private void Btn_Sale_OnClick()
    {
        // A count of 0 remains only when nothing is affordable, so the not-enough-diamonds tip is
        // shown instead of buying.
        if (curBuyNum == 0)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("DiamondNotEnoughTip"), 200f, 1f); 
            return;
        }
        Singleton<ItemManager>.Instance.BuyExpBook(ExpBookId, curBuyNum);
    }
    private void Pgb_Num_OnValueChange(float _value)
    {
        if (isChange)
        {
            // Lerp maps the slider range 0 to 1 onto 0 to MaxCanBuy, and the cast truncates. With
            // a maximum of 5, 0.5 gives 2 and anything under 0.2 gives 0.
            curBuyNum = (int)Mathf.Lerp(0, MaxCanBuy, _value);
            if (curBuyNum < 1)
            {
                // Dragging to the left end is pushed back to one book. Because isChange is still
                // set, assigning the slider here re-enters this handler.
                curBuyNum = 1;
                Pgb_Num.value = 1f / MaxCanBuy;
                Txt_Num_Buy.text = curBuyNum.ToString();
                Txt_Num_Totalprice.text = (curBuyNum * refData.CostDiamond).ToString();
            }
            else
            {
                Txt_Num_Buy.text = (curBuyNum).ToString();
                Txt_Num_Totalprice.text = (curBuyNum * refData.CostDiamond).ToString();
            }
        }
    }
    private void RefreshUI()
    {
        refData = RefExpBook.GetRefData(ExpBookId);
        if (refData != null)
        {
            // Integer division: 950 diamonds at 100 each allows 9, and the configured limit then
            // caps it, e.g. a limit of 5 leaves 5.
            MaxCanBuy = Singleton<CurrencyMgr>.Instance.DiamondCount.Value / refData.CostDiamond;
            MaxCanBuy = Mathf.Min(MaxCanBuy, RefGeneral.GetIntValue("ExpBookBuyLimitNum", 0));
            // A minimum of 0 marks that nothing can be bought.
            if (MaxCanBuy != 0)
            {
                MinCanBuy = 1;
            }
            else
            {
                MinCanBuy = 0;
            }
        }
        RefUniformItem itemLevelData = RefUniformItem.GetRefdata(ExpBookId);
        if (itemLevelData == null) return;
        RefIcon.SetSprite(Img_Bg, "equipQualityBG_" + itemLevelData.Quality);
        RefIcon.SetSprite(Img_Icon, itemLevelData.Icon);
        RefIcon.SetSprite(Img_Frame, string.Format("equipQualityFrame_{0}", itemLevelData.Quality));
        Txt_Name.text = GameMessage.GetLang(itemLevelData.Name);
        Txt_Num_Exp.text = refData.Exp.ToString();
        Txt_Num_Unitprice.text = (refData.CostDiamond).ToString();
        Txt_Num_Totalprice.text = (refData.CostDiamond).ToString();
        // With nothing affordable the slider is parked at 0 and disabled, so the count / maximum
        // position is never computed with a zero maximum.
        if (MinCanBuy == 0)
        {
            Pgb_Num.value = 0;
            Pgb_Num.interactable = false;
        }
        else
        {
            Pgb_Num.value = (float)MinCanBuy / MaxCanBuy;
            Pgb_Num.interactable = true;
        }
        // The count starts at the minimum, so the window opens with one book selected, or none
        // when nothing is affordable.
        curBuyNum = MinCanBuy;
        Txt_Num_Buy.text = MinCanBuy.ToString();
        Txt_Num_Max.text = MaxCanBuy.ToString();
        Txt_Num_Min.text = MinCanBuy.ToString();
    }
}
