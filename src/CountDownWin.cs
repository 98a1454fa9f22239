/*
 * Runs the countdown before battle. The target time is held as an Environment.TickCount value in
 * milliseconds: it comes from the CountDownWinInit message, or is set five seconds ahead in UGC
 * mode. Update turns the time left into whole seconds on the text. When the seconds reach 0 the
 * number is replaced by the fight graphic, and at -1 the window closes itself. b_end stops Update
 * once that close has been requested.
 */
using UnityEngine;
using UnityEngine.UI;
using FMODUnity;

/// <summary>
/// 游戏开始倒计时
/// </summary>
public class CountDownWin : UIBaseWindow
{
    #region 模块变量
    /// <summary>
    /// 是否已经初始化
    /// </summary>
    private bool b_init;

    /// <summary>
    /// 是否已经结束
    /// </summary>
    private bool b_end;

    /// <summary>
    ///  进入战斗了没
    /// </summary>
    private bool b_fight = false;

    /// <summary>
    /// 倒计时文本
    /// </summary>
    private Text t_countDownNumber;

    /// <summary>
    /// 开始战斗时间
    /// </summary>
    private int i_beginFightTimeMs;

    /// <summary>
    /// 倒计时数字
    /// </summary>
    private int i_countDownint;

    private GameObject goFight;

    private Image imgFrame1;
    #endregion

    #region 系统函数
    protected override void OnInitGUI()
    {
        b_init = false;
        b_end = false;
        t_countDownNumber = transform.Find("Txt_CountDownNumber").gameObject.GetComponent<Text>();
        goFight = transform.Find("Go_Fight").gameObject;
        imgFrame1 = UGUITool.GetChildControl<Image>(gameObject, "Image");

        // Async and UGC battles start with "5" on the text and hide the extra frame image.
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.AsyncBattle || Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode)
        {
            t_countDownNumber.text = "5";
            imgFrame1.gameObject.SetActive(false);
        }

        if (Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.AsyncBattle)
        {
            WinMsg.RegisterMsg(WinMsgType.CountDownWinInit, OnCountDownWinInitEvent);
        }
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        b_end = false;
        b_fight = false;
        b_init = true;
        WinMsg.RegisterMsg(WinMsgType.CountDownWinInit, OnCountDownWinInitEvent);
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode)
        {
            // The first Update normally replaces this "6" with 4, since just under 5000 ms then
            // remain.
            i_beginFightTimeMs = System.Environment.TickCount + 5000;
            t_countDownNumber.text = "6";
        }
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.AsyncBattle)
        {
            b_init = true;
        }
    }

    protected override void Update()
    {
        if (b_end)
        {
            return;
        }

        if (!b_init)
        {
            return;
        }
        // Integer division truncates toward zero: 2500 ms left gives 2, anything from 999 to -999
        // gives 0, and -1000 gives -1. The fight graphic therefore stays up for about two seconds.
        i_countDownint = (i_beginFightTimeMs - System.Environment.TickCount) / 1000;

        // b_fight makes the swap happen once, although 0 repeats over many frames.
        if (i_countDownint == 0 && !b_fight)
        {
            b_fight = true;
            t_countDownNumber.gameObject.SetActive(false);
            goFight.SetActive(true);
        }

        if (i_countDownint > 0)
        {
            t_countDownNumber.text = i_countDownint.ToString();
        }

        // b_end is set before CloseWindow, so later frames return at once.
        if (i_countDownint <= -1)
        {
            goFight.SetActive(false);
            b_end = true;
            UIWindowController.Instance.CloseWindow("CountDownWin");
        }
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        if (Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.AsyncBattle || Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.UGCMode)
        {
            WinMsg.UnregisterMsg(WinMsgType.CountDownWinInit, OnCountDownWinInitEvent);
        }

    }
    #endregion

    #region 窗体事件函数
    public void OnCountDownWinInitEvent(params object[] _objs)
    {
        b_init = true;
        // _objs[0] must be a boxed int holding the TickCount at which the fight starts, not a
        // duration. The raw value shown here is replaced by the remaining seconds on the next
        // Update while time remains.
        i_beginFightTimeMs = (int)_objs[0];
        t_countDownNumber.gameObject.SetActive(true);
        t_countDownNumber.text = i_beginFightTimeMs.ToString();
    }

    private void PlaySceneEffect()
    {
    }
    #endregion

}
