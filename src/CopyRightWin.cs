/*
 * Shows the user agreement. On Agree it closes itself and then calls
 * LoginMgr.ProcessAffirmCopyRight; the agree listener exists only while the window is open.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 用户协议
/// </summary>
public class CopyRightWin : UIBaseWindow
{
    #region 模块变量

    private Button btnAgree;
    #endregion

    #region 系统函数

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        btnAgree = UGUITool.GetChildControl<Button>(gameObject, "Go_UserAgreement/Btn_Agree");
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnAgree.onClick.AddListener(BtnAgree_OnClick);
    }
    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnAgree.onClick.RemoveAllListeners();
    }

	#endregion
	#region 按钮回调函数
	private void BtnAgree_OnClick()
	{
		// Closes by GetType().FullName where sibling windows use Name; for a type outside any
		// namespace, both give the same string.
		UIWindowController.Instance.CloseWindow(GetType().FullName);
        Singleton<LoginMgr>.Instance.ProcessAffirmCopyRight();
    }
	#endregion


}
