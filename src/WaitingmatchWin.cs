/*
 * Matchmaking wait window. Opening it resets the elapsed-time counters, calls ShutUpCamera on the
 * 2D UI root and sends UI3DRemoveEvent with true; closing it sends false, reopens the camera and
 * removes the cancel listener. Update counts elapsed time and shows it as hh:mm:ss. The Cancel
 * button and Escape both send the cancel-match message. EndMatching fires the animator's "Stop"
 * trigger, and OnAnimationEnd sends the message to enter multiplayer battle.
 */
using UnityEngine.UI;
using UnityEngine;

public class WaitingmatchWin : UIBaseWindow,IEscapeClickHandler {

    private Button btnCancel;

    private Animator __roll_animator;

    private Text __txt_waitting_time;

    private float tc=0f;

    private int min, second, hour;

    #region 逃跑窗口
    /// <summary>
    /// Escape runs the same cancel path as the button and returns true.
    /// </summary>
    bool IEscapeClickHandler.OnEscapeClick()
    {
        this.BtnCancel_OnClick();
        return true;
    }
    #endregion

    /// <summary>
    /// 组件初始化
    /// </summary>
    protected override void OnInitGUI() {
        btnCancel = UGUITool.GetChildControl<Button>(gameObject, "Btn_CancelMatch");
        __txt_waitting_time = UGUITool.GetChildControl<Text>(gameObject, "Txt_Label/Txt_WaittingTime");
        __roll_animator = transform.GetComponent<Animator>();
    }

    /// <summary>
    /// 窗口打开前
    /// </summary>
    protected override void OnPreOpen() {
        base.OnPreOpen();
        SingletonMonoBehaviour<UIRootTwoD>.Instance.ShutUpCamera();
        // Resets all counters so each opening starts from 00:00:00.
        tc=min=hour=second=0;
        //在UI3D界面发送通知关掉主菜单
        WinMsg.SendMsg(WinMsgType.UI3DRemoveEvent, new object[]{ true});
    }

    /// <summary>
    /// 窗口打开后
    /// </summary>
    protected override void OnAfterOpen() {
        base.OnAfterOpen();
        // The listener is added on every opening and cleared in OnPreClose, so repeated open/close
        // cycles do not stack handlers.
        btnCancel.onClick.AddListener(BtnCancel_OnClick);
    }

    /// <summary>
    /// 窗口关闭前
    /// </summary>
    protected override void OnPreClose() {
        //在UI3D界面发送通知打开主菜单
        WinMsg.SendMsg(WinMsgType.UI3DRemoveEvent, new object[] { false });
        SingletonMonoBehaviour<UIRootTwoD>.Instance.OpenCamera();
        btnCancel.onClick.RemoveAllListeners();
        base.OnPreClose();
    }

    private void BtnCancel_OnClick() {
        //取消匹配
        MsgSender.SendMsg(SendType.CancleNetFightMatch, new object[0]);
    }

    protected override void Update() {
        base.Update();
        tc += Time.deltaTime;
        // Keeps the fractional remainder; for example, tc 1.25 becomes second+1 and tc 0.25. At
        // most one second is added per frame, so a long frame is caught up over later frames.
        if (tc > 1f) { second++; tc -= 1f; }
        // Rolls over when second reaches 60, so 00:00:59 is followed by 00:01:00; minutes roll
        // into hours the same way.
        if (second > 59f) { min++; second = 0; }
        if (min > 59f) { hour++; min = 0; }
        // Pads each part to two digits; an hour count of 100 or more prints in full.
        __txt_waitting_time.text = string.Format("{0}:{1}:{2}", hour >= 10 ? hour.ToString() : ("0" + hour.ToString()), min >= 10 ? min.ToString() : ("0" + min.ToString()), second >= 10 ? second.ToString() : ("0" + second.ToString()));
    }

    /// <summary>
    /// 匹配成功
    /// </summary>
    public void EndMatching() {
        // Only sets the "Stop" trigger on the window's Animator.
        __roll_animator.SetTrigger("Stop");
    }

    /// <summary>
    /// 动画播放完毕后，进入对战界面
    /// </summary>
    private void OnAnimationEnd() {
        WinMsg.SendMsg(WinMsgType.EnterMultipPlayerBattle, new object[] { });
    }
}
