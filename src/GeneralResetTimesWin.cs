/*
 * Shows a confirm dialog for buying extra daily tries on the current challenge stage with
 * diamonds. SetLimtText and OnOkBtn both read today's buy count for the stage from ChapterModel.
 * Each prices the next purchase from the RefVipCost row numbered count plus one, falling back to
 * GetMaxBuyTimeCost past the end of the table, and compares the count with the VIP level's
 * eliteInstanceTimes. The ResetChallangeNum message is registered from OnPreOpen to OnPreClose,
 * and reruns SetLimtText so the price and remaining count follow each reset.
 */
using UnityEngine;
using UnityEngine.UI;
public class GeneralResetTimesWin : UIBaseWindow
{
    private Text costText;
    private Text limtText;
    private Button closeBtn;
    private Button okBtn;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        GameObject goresettimes = this.transform.Find("Go_GeneralResetTimes").gameObject;
        this.closeBtn = UGUITool.GetChildControl<Button>(goresettimes, "Go_ButtonGrid/Btn_Cancel");
        this.okBtn = UGUITool.GetChildControl<Button>(goresettimes, "Go_ButtonGrid/Btn_Ensure");
        this.costText = UGUITool.GetChildControl<Text>(goresettimes, "Go_Content/Txt_Num");
        limtText = UGUITool.GetChildControl<Text>(goresettimes, "Go_ButtonGrid/Btn_Ensure/Go_TimeLeft/Txt_TimeLeftTimes");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        MsgSender.RegisterMsg(SendType.ResetChallangeNum, this.ResetTimeEvent);
    }


    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        closeBtn.onClick.AddListener(this.OnCloseBtn);
        okBtn.onClick.AddListener(this.OnOkBtn);
        this.SetLimtText();
    }
    /// <summary>
    /// Fills the price and remaining-buys texts. Example: with eliteInstanceTimes 3 and 1 buy so
    /// far, the price comes from row 2 and 2 remain; with 5 buys the remainder is clamped to 0
    /// rather than showing -2.
    /// </summary>
    private void SetLimtText()
    {
        ChapterModel chapterModel = PersistentMgr.Instance.GetInterface<ChapterModel>();
        RefVip vipRef = RefVip.GetRefData(CharacterMgr.Instance.VipLevel.Value);
        int challage = chapterModel.GetChallengeDailyBuyTimes(StageInfoMgr.Instance.chanllengeData.Value.id);
        RefVipCost cost = RefVipCost.GetRefData(challage + 1);
        if (cost == null)
        {
            cost = this.GetMaxBuyTimeCost(challage);
        }
        // When no row is found, the price text keeps whatever it showed before.
        if (cost != null)
        {
            costText.text = cost.CustomPassBuyTime.ToString();
        }
        challage = vipRef.eliteInstanceTimes - challage;
        challage = challage > 0 ? challage : 0;
        limtText.text = GameMessage.GetLang("RemainTimes", challage.ToString());
    }

    /// <summary>
    /// Finds the largest buyOrder in RefVipCost and returns that row only when buyTime has reached
    /// it; otherwise logs an error and returns null.
    /// </summary>
    private RefVipCost GetMaxBuyTimeCost(int buyTime)
    {
        int baseZhou = 0;
        RefVipCost cost = null;
        var enumerator = RefVipCost.GetEnumerator();
        while (enumerator.MoveNext())
        {
            RefVipCost item = enumerator.Current;
            if (baseZhou < item.buyOrder)
            {
                baseZhou = item.buyOrder;
            }
        }
        // Example: if the largest buyOrder is 5, a buyTime of 7 gets row 5's price for every later
        // purchase, while a buyTime of 3 whose row 4 is missing yields null.
        if (buyTime >= baseZhou)
        {
            cost = RefVipCost.GetRefData(baseZhou);
        }
        else
        {
            Debug.LogError("RefVipCost配表存在问题，请相关策划查阅.." + buyTime);
        }
        return cost;
    }
    protected override void OnPreClose()
    {
        base.OnPreClose();
        // Listeners are cleared here because OnAfterOpen adds them on every open; without this,
        // each reopen would stack another handler.
        closeBtn.onClick.RemoveAllListeners();
        okBtn.onClick.RemoveAllListeners();
        MsgSender.UnregisterMsg(SendType.ResetChallangeNum, this.ResetTimeEvent);
    }

    protected override void AddSubscribe()
    {
    }

    void OnOkBtn()
    {
        RefVip vipRef = RefVip.GetRefData(CharacterMgr.Instance.VipLevel.Value);
        ChapterModel chapterModel = PersistentMgr.Instance.GetInterface<ChapterModel>();
        int cishu = chapterModel.GetChallengeDailyBuyTimes(StageInfoMgr.Instance.chanllengeData.Value.id);
        RefVipCost cost = RefVipCost.GetRefData(cishu + 1);
        if (cost == null)
        {
            cost = this.GetMaxBuyTimeCost(cishu);
        }
        // With no price row the click does nothing and the window stays open.
        if (cost == null)
        {
            return;
        }
        // Remaining buys, worked out as in SetLimtText but without the clamp; only a positive
        // value allows buying.
        cishu = vipRef.eliteInstanceTimes - chapterModel.GetChallengeDailyBuyTimes(StageInfoMgr.Instance.chanllengeData.Value.id);
        if (cishu > 0)
        {
            // Too few diamonds shows the purchase tip instead of sending the request; the window
            // closes in both branches.
            if (CurrencyMgr.Instance.Data.GetCurrency(ItemType.Diamond) < cost.CustomPassBuyTime)
            {
                ItemManager.Instance.PopupGoodPurchaseTip(1);
            }
            else
            {
                StageInfoMgr.Instance.SendRestVanquish(StageInfoMgr.Instance.chanllengeData.Value.id, StageInfoMgr.Instance.chanllengeData.Value.enterTimes);
            }
            UIWindowController.Instance.CloseWindow("GeneralResetTimesWin");
        }
        else
        {
            // Out of buys: the cancel delegate does nothing, and confirming closes this window
            // before opening the recharge screen.
            GameMessage.ConfirmCancelBox(GameMessage.GetLang("info_elite_promoteVIP"), GameMessage.GetLang("Cancel"), GameMessage.GetLang("Confirm"), delegate { return; }, delegate
            {
                UIWindowController.Instance.CloseWindow("GeneralResetTimesWin");
                ThirdPlatformManager.Instance.OpenRechargeScreen();
            }, string.Empty, false);
        }
    }

    void OnCloseBtn()
    {
        UIWindowController.Instance.CloseWindow("GeneralResetTimesWin");
    }

    private void ResetTimeEvent(params object[] _objs)
    {
        this.SetLimtText();
    }
}
