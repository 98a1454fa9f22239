/*
 * Yes/no dialog. ShowMessageBox fills the text and keeps a callback for each button whose label
 * and callback are both given; the button handlers run that callback, play a click sound and close
 * the window. Listeners are attached in OnAfterOpen and removed in OnPreClose, so each opening
 * binds one handler per button. Escape closes the dialog without running either callback.
 */
using UnityEngine;
using UnityEngine.UI;
using FMODUnity;

/// <summary>
/// 询问框  (确定与取消按钮的事件不能为空，必须都要执行模块操作)
/// </summary>
public class ConfirmCancelWin : UIBaseWindow, IEscapeClickHandler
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

    /// <summary>
    /// Set by each ShowMessageBox call; it picks the purchase sound on the cancelEvent path.
    /// </summary>
    private bool mIsPurchase = false;
    #endregion

    #region 系统函数

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        btnEnsure = UGUITool.GetChildControl<Button>(gameObject, "Go_MessageBox/Go_ButtonGrid/Btn_Cancel");   // 交换引用 ： 点击确认按钮执行 取消事件
        btnCancel = UGUITool.GetChildControl<Button>(gameObject, "Go_MessageBox/Go_ButtonGrid/Btn_Ensure");    // 交换引用 ： 点击取消按钮执行 确认事件
        txtEnsure = UGUITool.GetChildControl<Text>(btnEnsure.gameObject, "Txt_ButtonTitle");
        txtCancel = UGUITool.GetChildControl<Text>(btnCancel.gameObject, "Txt_ButtonTitle");
        txtTitle = UGUITool.GetChildControl<Text>(gameObject, "Go_MessageBox/Txt_Title");
        txtContent = UGUITool.GetChildControl<Text>(gameObject, "Go_MessageBox/Txt_Content");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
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

    public void ShowMessageBox(string _content, string _ensure, string _cancel
        , System.Action _ensureEvent, System.Action _cancelEvent, string title = "", bool isPurchase = false)
    {
        // A button is shown only with both a non-empty label and a callback. For example, label
        // "OK" with a null callback hides that button.
        bool b_hasEnsureButton = !string.IsNullOrEmpty(_ensure) && (_ensureEvent != null);
        bool b_hasCancelButton = !string.IsNullOrEmpty(_cancel) && (_cancelEvent != null);
        // With neither button qualifying, the call changes nothing, leaving the previous content,
        // title and callbacks in place.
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
        // The title is always replaced, so a caller that omits it clears the title from an earlier
        // call.
        txtTitle.text = title;
        mIsPurchase = isPurchase;
    }

    private void OnBtnEnsure_OnClick()
    {
        if (ensureEvent != null)
        {
            ensureEvent();
            // The sound plays only when a callback ran. The window closes either way, looked up by
            // its GameObject name.
            RuntimeManager.PlayOneShot("event:/ui/button/B_generic", Vector3.zero);
        }
        UIWindowController.Instance.CloseWindow(gameObject.name);
    }

    private void OnBtnCancel_OnClick()
    {
        if (cancelEvent != null)
        {
            cancelEvent();
            // mIsPurchase chooses B_confirmBuy over the generic click sound for this handler.
            if (mIsPurchase)
            {
                RuntimeManager.PlayOneShot("event:/ui/button/B_confirmBuy", Vector3.zero);
            }
            else
            {
                RuntimeManager.PlayOneShot("event:/ui/button/B_generic", Vector3.zero);
            }

        }
        UIWindowController.Instance.CloseWindow(gameObject.name);
    }

    #endregion

    #region ESC

    public bool OnEscapeClick()
    {
        // Reports the Escape press as handled only while the window is open. In any other state it
        // returns false and closes nothing.
        if (windowState == WindowState.Opened)
        {
            UIWindowController.Instance.CloseWindow(GetType().Name);
            return true;
        }
        return false;
    }

    #endregion
}
