/*
 * Fills the text once when the biz is attached, joining the entries of conentList with newlines
 * and no trailing one; an empty list gives empty text. The confirm listener is added after opening
 * and removed before closing, so reopening does not stack handlers. Confirming closes the window
 * by its full type name, then tells LoginMgr to continue.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 公告：逐条显示公告内容，确认后继续登录流程（获取服务器列表）
/// </summary>
public class AnnouncementWin : UIBaseWindow
{
    #region 模块变量

    private Text txtContent;
    private Button btnConfirm;
    private AnnouncementBiz biz;
    #endregion

    #region 系统函数

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        txtContent = UGUITool.GetChildControl<Text>(gameObject, "Go_Announcement/Go_ScrollRect/Txt_Content");
        btnConfirm = UGUITool.GetChildControl<Button>(gameObject, "Go_Announcement/Btn_Confirm");
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // A direct cast, so a biz of another type throws here.
        biz = (AnnouncementBiz)windowBiz;
        // 每条公告一段
        StringBuilder content = new StringBuilder();
        for (int i = 0; i < biz.conentList.Count; i++)
        {
            if (i > 0)
            {
                content.Append('\n');
            }
            content.Append(biz.conentList[i].content);
        }
        txtContent.text = content.ToString();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnConfirm.onClick.AddListener(BtnConfirm_OnClick);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnConfirm.onClick.RemoveAllListeners();
    }

    #endregion
    #region 按钮回调函数
    private void BtnConfirm_OnClick()
    {
        UIWindowController.Instance.CloseWindow(GetType().FullName);
        Singleton<LoginMgr>.Instance.ProcessAffirmAnnouncement();
    }
    #endregion
}
