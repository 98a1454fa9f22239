/*
 * Shows one chest, taken from the window's UGCChestBiz. It shows the chest's icon, its name and a
 * live countdown, plus buttons to start the countdown or to open the chest at once. The widgets
 * are found in OnInitGUI. Button listeners are added in OnAfterOpen and removed in OnPreClose, so
 * reopening the window never stacks them. AddSubscribe binds the chest's reactive cdTime and state
 * to the text and button visibility. The buttons only send requests; what the window shows changes
 * only when those reactive values change.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 木箱详情：未开启的木箱可开始倒计时，倒计时中的木箱可花钻石立即开启
/// </summary>
public class UGCChestWin : UIBaseWindow
{
    private Image Img_Chest;
    private Text Txt_Name;
    private Text Txt_Time;
    private Button Btn_Unlock;
    private Button Btn_FastOpen;
    private Button Btn_Close;

    private UGCChestBiz biz;

    /// <summary>
    /// Children are found by name, so renaming one in the prefab leaves its field null and breaks
    /// later calls on it.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        Img_Chest = UGUITool.GetChildControl<Image>(gameObject, "Img_Chest");
        Txt_Name = UGUITool.GetChildControl<Text>(gameObject, "Txt_Name");
        Txt_Time = UGUITool.GetChildControl<Text>(gameObject, "Txt_Time");
        Btn_Unlock = UGUITool.GetChildControl<Button>(gameObject, "Btn_Unlock");
        Btn_FastOpen = UGUITool.GetChildControl<Button>(gameObject, "Btn_FastOpen");
        Btn_Close = UGUITool.GetChildControl<Button>(gameObject, "Btn_Close");
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        Btn_Unlock.onClick.AddListener(BtnUnlock_OnClick);
        Btn_FastOpen.onClick.AddListener(BtnFastOpen_OnClick);
        Btn_Close.onClick.AddListener(BtnClose_OnClick);
    }

    /// <summary>
    /// Removing all listeners also drops any that other code added to these buttons.
    /// </summary>
    protected override void OnPreClose()
    {
        Btn_Unlock.onClick.RemoveAllListeners();
        Btn_FastOpen.onClick.RemoveAllListeners();
        Btn_Close.onClick.RemoveAllListeners();
        base.OnPreClose();
    }

    /// <summary>
    /// windowBiz must be a UGCChestBiz, or biz is null and the next line throws. Because UniRx
    /// ReactiveProperty sends its current value on subscribe, the time text and buttons are filled
    /// at once.
    /// </summary>
    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        biz = windowBiz as UGCChestBiz;
        UGCChestControl ctrl = biz.ChestCtrl;
        RefIcon.SetSprite(Img_Chest, ctrl.ChestData.closeIcon);
        Txt_Name.text = GameMessage.GetLang(ctrl.ChestData.BoxName);
        subscribe.Add(ctrl.cdTime.Subscribe(x => OnCdTimeChange(x)));
        subscribe.Add(ctrl.state.Subscribe(x => OnStateChange(x)));
    }

    /// <summary>
    /// Formats the countdown as hours, minutes and seconds. For example, 3725 gives 3725/3600 = 1,
    /// 125/60 = 2 and 3725%60 = 5, shown as 01:02:05. Times of 100 hours or more show more than two
    /// hour digits.
    /// </summary>
    private void OnCdTimeChange(int _cdTime)
    {
        Txt_Time.text = string.Format("{0:D2}:{1:D2}:{2:D2}", _cdTime / 3600, _cdTime % 3600 / 60, _cdTime % 60);
    }

    /// <summary>
    /// Unlock is shown only in the Closs state and FastOpen only in the InTheOpen state; in any
    /// other state both buttons are hidden.
    /// </summary>
    private void OnStateChange(UGCChestState _state)
    {
        Btn_Unlock.gameObject.SetActive(_state == UGCChestState.Closs);
        Btn_FastOpen.gameObject.SetActive(_state == UGCChestState.InTheOpen);
    }

    private void BtnUnlock_OnClick()
    {
        biz.ChestCtrl.Send_StartChestCountdown();
    }

    private void BtnFastOpen_OnClick()
    {
        biz.ChestCtrl.Send_FastOpen();
    }

    private void BtnClose_OnClick()
    {
        UIWindowController.Instance.CloseWindow(GetType().FullName, true);
    }
}
