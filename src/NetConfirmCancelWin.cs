/*
 * Shows a message box with up to two buttons. Each button runs a caller-supplied action and then
 * closes the window by its GameObject name. ShowMessageBox fills the texts and stores the actions.
 * The click listeners are added in OnAfterOpen and removed in OnPreClose, and OnPreOpen enables
 * the UI event system.
 */
using System;
using UnityEngine.UI;

public class NetConfirmCancelWin : UIBaseWindow
{
    private Button btnEnsure;
    private Button btnCancel;

    private Text txtEnsure;
    private Text txtCancel;
    private Text txtTitle;
    private Text txtContent;

    private Action ensureEvent;
    private Action cancelEvent;

    #region method

    /// <summary>
    /// 窗口初始化
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        btnEnsure = UGUITool.GetChildControl<Button>(gameObject, "Go_MessageBox/Go_ButtonGrid/Btn_Cancel");
        btnCancel = UGUITool.GetChildControl<Button>(gameObject, "Go_MessageBox/Go_ButtonGrid/Btn_Ensure");

        txtEnsure = UGUITool.GetChildControl<Text>(btnEnsure.gameObject, "Txt_ButtonTitle");
        txtCancel = UGUITool.GetChildControl<Text>(btnCancel.gameObject, "Txt_ButtonTitle");

        txtTitle = UGUITool.GetChildControl<Text>(gameObject, "Go_MessageBox/Txt_Title");
        txtContent = UGUITool.GetChildControl<Text>(gameObject, "Go_MessageBox/Txt_Content");
    }

    /// <summary>
    /// 窗口打开之前执行的动作
    /// </summary>
    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        UGUITool.OpenEventSystem();
    }

    /// <summary>
    /// 窗口打开之后执行的动作
    /// </summary>
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        // Each listener wraps the handler in a delegate, and RemoveAllListeners in OnPreClose
        // clears it on close.
        btnEnsure.onClick.AddListener(
            delegate()
            {
                OnBtnEnsure_OnClick();
            }
            );

        btnCancel.onClick.AddListener(
            delegate()
            {
                OnBtnCancel_OnClick();
            }
            );
    }

    /// <summary>
    /// 窗口关闭之前执行的动作 
    /// </summary>
    protected override void OnPreClose()
    {
        base.OnPreClose();

        btnEnsure.onClick.RemoveAllListeners();
        btnCancel.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// 显示消息框
    /// </summary>
    /// <param name="_ensure">确认按钮文字</param>
    /// <param name="_cancel">取消按钮文字</param>
    /// <param name="_content">内容 </param>
    /// <param name="_ensureEvent">确认按钮响应方法</param>
    /// <param name="_cancelEvent">取消按钮响应方法</param>
    public void ShowMessageBox(string _content, string _ensure, string _cancel, Action _ensureEvent, Action _cancelEvent, string title = "")
    {
        // A button is shown only when it has both a non-empty caption and an action. If neither
        // button qualifies, the call returns before any text is set, and the box keeps whatever
        // content it held.
        bool _showEnsure = !string.IsNullOrEmpty(_ensure) && _ensureEvent != null;
        bool _showCancel = !string.IsNullOrEmpty(_cancel) && _cancelEvent != null;

        if (!_showEnsure && !_showCancel)
            return;

        txtContent.text = _content;

        if (_showEnsure)
        {
            btnEnsure.gameObject.SetActive(true);
            txtEnsure.text = _ensure;
            // The stored action is read only when the click fires, so a later ShowMessageBox call
            // replaces it before the user clicks.
            ensureEvent = _ensureEvent;
        }
        else
        {
            btnEnsure.gameObject.SetActive(false);
        }

        if (_showCancel)
        {
            btnCancel.gameObject.SetActive(true);
            txtCancel.text = _cancel;
            cancelEvent = _cancelEvent;
        }
        else
        {
            btnCancel.gameObject.SetActive(false);
        }

        // Leaving out the title sets the title text to an empty string.
        txtTitle.text = title;
    }

    private void OnBtnEnsure_OnClick()
    {
        // The action runs before the close call. The window closes whether or not an action was
        // stored.
        if (ensureEvent != null)
        {
            ensureEvent();
        }

        Singleton<UIWindowController>.Instance.CloseWindow(gameObject.name);
    }

    private void OnBtnCancel_OnClick()
    {
        if (cancelEvent != null)
        {
            cancelEvent();
        }
        Singleton<UIWindowController>.Instance.CloseWindow(gameObject.name);
    }

    #endregion
}
