/*
 * Result popup for a lost quick rob. Its confirm button sends RobQuickEnd and then closes both the
 * battle window and itself. The click listener is added on every open and removed on close, so
 * reopening does not stack handlers.
 */
using UnityEngine;
using UnityEngine.UI;

public class RobFailureWin : UIBaseWindow
{
    private Button closeBtn;
    private RobBiz robBiz;
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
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
        this.robBiz = this.windowBiz as RobBiz;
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
        Singleton<UIWindowController>.Instance.CloseWindow("RobBattleWin");
        Singleton<UIWindowController>.Instance.CloseWindow("RobFailureWin");
    }
}
