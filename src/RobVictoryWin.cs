/*
 * Shows the current rob result's description and gold, taken from the RobBiz given to the window
 * and filled in AddSubscribe. Confirm sends the RobQuickEnd message first, then closes the battle
 * window and this window in that order. The listener is added after open and removed after close.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Result window for a won quick rob: what was robbed from whom and the gold won. The only action
/// ends the rob flow.
/// </summary>
public class RobVictoryWin : UIBaseWindow
{
    private Text descText;
    private Text goldText;
    private Button closeBtn;
    private RobBiz robBiz;
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        descText = UGUITool.GetChildControl<Text>(transform.gameObject, "Txt_Desc");
        goldText = UGUITool.GetChildControl<Text>(transform.gameObject, "Go_Gold/Txt_Num");
        closeBtn = UGUITool.GetChildControl<Button>(transform.gameObject, "Btn_Confirm");
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        closeBtn.onClick.AddListener(OnCloseBtnClick);
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // Requires a RobBiz whose robResultModel is already set; otherwise the reads below throw.
        this.robBiz = this.windowBiz as RobBiz;
        descText.text = robBiz.robResultModel.GetDesc;
        goldText.text = robBiz.robResultModel.GetGoldReward.ToString();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
        closeBtn.onClick.RemoveAllListeners();
    }

    void OnCloseBtnClick()
    {
        //发送抢夺完成协议
        MsgSender.SendMsg(SendType.RobQuickEnd);
        // The battle window closes before this one, so both are gone when the click finishes.
        Singleton<UIWindowController>.Instance.CloseWindow("RobBattleWin");
        Singleton<UIWindowController>.Instance.CloseWindow("RobVictoryWin");
    }
}
