using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pop-up of the arena's fights left that buys one more arena fight for diamonds: the next
/// purchase's price and how many purchases the VIP level still allows today. The arena model
/// closes it once the server has sold the fight.
/// </summary>
public class AsyncArenaPurchaseWin : UIBaseWindow, IEscapeClickHandler
{
    private Text costText;
    private Text limitText;
    private Button closeBtn;
    private Button okBtn;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        GameObject purchase = this.transform.Find("Go_AsyncArenaPurchase").gameObject;
        this.closeBtn = UGUITool.GetChildControl<Button>(purchase, "Go_ButtonGrid/Btn_Cancel");
        this.okBtn = UGUITool.GetChildControl<Button>(purchase, "Go_ButtonGrid/Btn_Ensure");
        this.costText = UGUITool.GetChildControl<Text>(purchase, "Go_Content/Txt_Num");
        this.limitText = UGUITool.GetChildControl<Text>(purchase, "Go_ButtonGrid/Btn_Ensure/Go_TimeLeft/Txt_TimeLeftTimes");
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        this.closeBtn.onClick.AddListener(this.OnCloseBtn);
        this.okBtn.onClick.AddListener(this.OnOkBtn);
        this.costText.text = Cost().ToString();
        this.limitText.text = GameMessage.GetLang("RemainTimes", Left().ToString());
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        this.closeBtn.onClick.RemoveAllListeners();
        this.okBtn.onClick.RemoveAllListeners();
    }

    protected override void AddSubscribe()
    {
    }

    /// <summary>
    /// The price of the next fight bought today.
    /// </summary>
    public static int Cost()
    {
        return RefArenaBuyCost.GetCost(Singleton<CharacterMgr>.Instance.ArenaFightCountBuy + 1);
    }

    /// <summary>
    /// The purchases the VIP level still allows today, never below 0.
    /// </summary>
    public static int Left()
    {
        RefVip vip = RefVip.GetRefData(Singleton<CharacterMgr>.Instance.VipLevel.Value);
        int left = (vip == null ? 0 : vip.arenaFightTimes) - Singleton<CharacterMgr>.Instance.ArenaFightCountBuy;
        return left > 0 ? left : 0;
    }

    /// <summary>
    /// With a purchase left and the diamonds for it the fight is bought from the server; without
    /// diamonds the diamonds' purchase is offered, without purchases left a tip says so.
    /// </summary>
    private void OnOkBtn()
    {
        if (Left() <= 0)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("ArenaBuyTimesLimitTip"), 200f, 1f);
            return;
        }
        if (Singleton<CurrencyMgr>.Instance.Data.GetCurrency(ItemType.Diamond) < Cost())
        {
            Singleton<ItemManager>.Instance.PopupGoodPurchaseTip(ItemType.Diamond);
            return;
        }
        Singleton<PersistentMgr>.Instance.GetInterface<IAsyncArenaData>().BuyChallenge(1);
    }

    private void OnCloseBtn()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("AsyncArenaPurchaseWin", true);
    }

    public bool OnEscapeClick()
    {
        if (this.windowState == WindowState.Opened)
        {
            this.OnCloseBtn();
            return true;
        }
        return false;
    }
}
