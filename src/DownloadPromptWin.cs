/*
 * Download prompt that mirrors ConfirmCancelWin. ShowMessageBox shows each button that has both a
 * label and a callback, and a click runs that callback and closes the window by its GameObject
 * name. It differs by calling UGUITool.OpenEventSystem before opening and by playing no sounds.
 * Listeners are added in OnAfterOpen and removed in OnPreClose.
 */
using UnityEngine;
using UnityEngine.UI;
using FMODUnity;

/// <summary>
/// 下载资源提示
/// </summary>
public class DownloadPromptWin : UIBaseWindow
{
    #region 模块变量

    private Button btnEnsure;
    private Button btnCancel;
    private Text txtEnsure;
    private Text txtCancel;
    private Text txtTitle;
    private Text txtContent;
    private System.Action ensureEvent;
    private System.Action cancelEvent;
    #endregion

    #region 系统函数

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        btnEnsure = UGUITool.GetChildControl<Button>(gameObject, "Go_DownloadPrompt/Go_ButtonGrid/Btn_Cancel");   // 交换引用 ： 点击确认按钮执行 取消事件
        btnCancel = UGUITool.GetChildControl<Button>(gameObject, "Go_DownloadPrompt/Go_ButtonGrid/Btn_Ensure");    // 交换引用 ： 点击取消按钮执行 确认事件
        txtEnsure = UGUITool.GetChildControl<Text>(btnEnsure.gameObject, "Txt_ButtonTitle");
        txtCancel = UGUITool.GetChildControl<Text>(btnCancel.gameObject, "Txt_ButtonTitle");
        txtTitle = UGUITool.GetChildControl<Text>(gameObject, "Go_DownloadPrompt/Txt_Title");
        txtContent = UGUITool.GetChildControl<Text>(gameObject, "Go_DownloadPrompt/Txt_Content");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        // Called each time the window is about to open, ahead of the listeners added in
        // OnAfterOpen.
        UGUITool.OpenEventSystem();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnEnsure.onClick.AddListener(OnBtnEnsure_OnClick);
        btnCancel.onClick.AddListener(OnBtnCancel_OnClick);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnEnsure.onClick.RemoveAllListeners();
        btnCancel.onClick.RemoveAllListeners();
    }

    #endregion

    #region 按钮回调函数

    public void ShowMessageBox(string _content, string _ensure, string _cancel, System.Action _ensureEvent, System.Action _cancelEvent, string title = "")
    {
        // For example, an empty cancel label hides the cancel button even when a cancel callback
        // is given.
        bool b_hasEnsureButton = !string.IsNullOrEmpty(_ensure) && (_ensureEvent != null);
        bool b_hasCancelButton = !string.IsNullOrEmpty(_cancel) && (_cancelEvent != null);
        // If neither button qualifies, the call returns with the previous content, title and
        // callbacks untouched.
        if (!b_hasEnsureButton && !b_hasCancelButton)
            return;

        txtContent.text = _content;

        if (b_hasEnsureButton)
        {
            btnEnsure.gameObject.SetActive(true);
            txtEnsure.text = _ensure;
            ensureEvent = _ensureEvent;
        }
        else
        {
            btnEnsure.gameObject.SetActive(false);
        }

        if (b_hasCancelButton)
        {
            btnCancel.gameObject.SetActive(true);
            txtCancel.text = _cancel;
            cancelEvent = _cancelEvent;
        }
        else
        {
            btnCancel.gameObject.SetActive(false);
        }
        // The title is always replaced, so omitting it clears an earlier one.
        txtTitle.text = title;
    }

    private void OnBtnEnsure_OnClick()
    {
        if (ensureEvent != null)
        {
            ensureEvent();
        }
        // Closes even when no callback was stored.
        UIWindowController.Instance.CloseWindow(gameObject.name);
    }

    private void OnBtnCancel_OnClick()
    {
        if (cancelEvent != null)
        {
            cancelEvent();
        }
        UIWindowController.Instance.CloseWindow(gameObject.name);
    }

    #endregion
}
