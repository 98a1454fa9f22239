/*
 * Shows the highest duelist score and a scrolling list of title rewards, both from the
 * DuelistMainBiz given to the window. OnPreOpen stores that biz, and AddSubscribe and OnAfterOpen
 * both need it set. The score label follows a reactive value. Closing by the button or the escape
 * key goes through UIWindowController by WinName.
 */
using UnityEngine;
using UniRx;
using UnityEngine.UI;

/// <summary>
/// 决斗称号奖励窗口：最高积分和各称号的奖励列表
/// </summary>
public class DuelistRewardWin : UIBaseWindow, IEscapeClickHandler
{
    /// <summary>
    /// Name passed to UIWindowController when closing; it matches the class name.
    /// </summary>
    public static string WinName = "DuelistRewardWin";

    DuelistMainBiz biz;

    Text txtHighestScore;

    Button btnClose;

    DuelistRewardScrollRect duelistRewardScrollRect;

    /// <summary>
    /// Explicit interface method: it closes the window whatever its state and always returns true.
    /// </summary>
    bool IEscapeClickHandler.OnEscapeClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow(WinName);
        return true;
    }

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        txtHighestScore = UGUITool.GetChildControl<Text>(gameObject, "Go_HighestScore/Txt_Num");
        btnClose = UGUITool.GetChildControl<Button>(gameObject, "Btn_Close");
        duelistRewardScrollRect = transform.Find("Go_RewardList").GetComponent<DuelistRewardScrollRect>();
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        this.biz = windowBiz as DuelistMainBiz;
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        // 列表在窗口打开后填充，此时行的尺寸已确定
        this.duelistRewardScrollRect.InitData(this.biz);
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        // Each score value pushed rewrites the label. The subscription joins subscribe, while the
        // click listener is removed separately in OnPreClose, so each open adds it once.
        subscribe.Add(biz.Model.GetRpHighestDuelistScore().Subscribe(val =>
        {
            this.txtHighestScore.text = val.ToString();
        }));
        btnClose.onClick.AddListener(OnBtnCloseClick);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnClose.onClick.RemoveAllListeners();
    }

    private void OnBtnCloseClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow(WinName);
    }
}
