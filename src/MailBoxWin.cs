/*
 * Mail box window showing a list of mail rows, the open mail's title, text and attachments, and
 * buttons to take the open mail's attachments or all of them. AddSubscribe fetches the MailBoxBiz
 * and fills the window. OnAfterOpen subscribes to the biz's open and reward events and the
 * buttons, and OnPreClose removes them all, so each opening has exactly one set of handlers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 邮箱界面：邮件列表（每行一个 Go_MailAbstract），打开的邮件的标题、内容与附件，领取附件和一键领取。
/// </summary>
public class MailBoxWin : UIBaseWindow, IEscapeClickHandler
{
    private Transform mailList;
    private GameObject goEmpty;
    private GameObject goContent;
    private Text txtTitle;
    private Text txtContent;
    private Go_MailItem[] mailItems;
    private Button btnGet;
    private Button btnGetAll;
    private Button btnClose;

    private List<Go_MailAbstract> rows = new List<Go_MailAbstract>();
    private MailBoxBiz biz;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        mailList = transform.Find("Go_MailList/Go_List");
        goEmpty = transform.Find("Go_MailList/Go_Empty").gameObject;
        goContent = transform.Find("Go_MailContent").gameObject;
        txtTitle = UGUITool.GetChildControl<Text>(gameObject, "Go_MailContent/Txt_Title");
        txtContent = UGUITool.GetChildControl<Text>(gameObject, "Go_MailContent/Txt_Content");
        mailItems = goContent.GetComponentsInChildren<Go_MailItem>(true);
        btnGet = UGUITool.GetChildControl<Button>(gameObject, "Go_MailContent/Btn_Get");
        btnGetAll = UGUITool.GetChildControl<Button>(gameObject, "Btn_GetAll");
        btnClose = UGUITool.GetChildControl<Button>(gameObject, "Btn_Close");
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        biz = windowBiz as MailBoxBiz;
        // Content starts hidden until a mail is opened.
        ShowMail(null);
        RefreshList();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        // 读信、领取的回复由数据层转给 biz，这里只刷新显示
        biz.OpenMailEvent += OnOpenMail;
        biz.GetRewareEvent += OnGetReware;
        btnGet.onClick.AddListener(BtnGet_OnClick);
        btnGetAll.onClick.AddListener(BtnGetAll_OnClick);
        btnClose.onClick.AddListener(BtnClose_OnClick);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        biz.OpenMailEvent -= OnOpenMail;
        biz.GetRewareEvent -= OnGetReware;
        btnGet.onClick.RemoveAllListeners();
        btnGetAll.onClick.RemoveAllListeners();
        btnClose.onClick.RemoveAllListeners();
        // Each row drops its own subscriptions as well.
        for (int i = 0; i < rows.Count; i++)
        {
            rows[i].DisposeSubscribe();
        }
    }

    public bool OnEscapeClick()
    {
        // Returning true marks the escape key as handled; while the window is not fully open, it
        // is passed on.
        if (windowState == WindowState.Opened)
        {
            BtnClose_OnClick();
            return true;
        }
        return false;
    }

    private void BtnClose_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("MailBoxWin");
    }

    private void BtnGet_OnClick()
    {
        // Does nothing when no mail is open.
        if (biz.CurMail.Value != null)
        {
            biz.mailBoxNet.GetRewAward(biz.CurMail.Value.Mail_Id);
        }
    }

    private void BtnGetAll_OnClick()
    {
        biz.GetAllAward(GetAllAwardCallBack);
    }

    // 一键领取后同样关闭内容、刷新列表，并展示领到的全部附件
    private void GetAllAwardCallBack(bool _ok)
    {
        OnGetReware();
        NetClient.GainItemBatch batch = biz.GetGainItemBatch();
        // The batch from biz lists the heroes, equipment and items received, which AwardReceiveWin
        // then shows.
        Singleton<UIWindowController>.Instance.OpenWindow("AwardReceiveWin", new AwardReceiveBiz(batch._hero_set, batch._equip_set, batch._item_set, null));
    }

    private void OnOpenMail()
    {
        ShowMail(biz.CurMail.Value);
    }

    // 领取后邮件已删除，关闭内容并刷新列表
    private void OnGetReware()
    {
        // Clearing CurMail makes a later Get press do nothing until another mail is opened.
        biz.CurMail.Value = null;
        ShowMail(null);
        RefreshList();
    }

    private void RefreshList()
    {
        List<MailData> mails = biz.GetAllMailData();
        // Rows only grow: missing rows are created once, and extra ones are hidden. With five rows
        // and seven mails, rows Go_Mail5 and Go_Mail6 are added; with three mails, rows 3 and 4
        // are hidden.
        if (rows.Count < mails.Count)
        {
            // The prefab is loaded once per growth, not once per row.
            GameObject rowPrefab = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("Go_MailAbstract", false, true);
            for (int i = rows.Count; i < mails.Count; i++)
            {
                GameObject go = Instantiate(rowPrefab) as GameObject;
                go.transform.SetParentEx(mailList, Vector3.zero, Quaternion.identity, Vector3.one);
                go.name = "Go_Mail" + i;
                rows.Add(go.GetComponent<Go_MailAbstract>());
            }
        }
        for (int i = 0; i < rows.Count; i++)
        {
            rows[i].gameObject.SetActive(i < mails.Count);
            if (i < mails.Count)
            {
                rows[i].InitInfo(mails[i], biz);
            }
        }
        goEmpty.SetActive(mails.Count == 0);
        // Take-all shows only while some mail carries an award.
        btnGetAll.gameObject.SetActive(biz.IsHaveAwardMail());
    }

    private void ShowMail(MailData _mail)
    {
        goContent.SetActive(_mail != null);
        if (_mail == null)
        {
            return;
        }
        txtTitle.text = _mail.Headline;
        txtContent.text = _mail.Content;
        // Attachment slots are the Go_MailItem children found at init, so only the first
        // mailItems.Length attachments show and unused slots are hidden.
        for (int i = 0; i < mailItems.Length; i++)
        {
            mailItems[i].gameObject.SetActive(i < _mail.MainItem.Count);
            if (i < _mail.MainItem.Count)
            {
                mailItems[i].InitInfo(_mail.MainItem[i].ItemID, _mail.MainItem[i].Quantity);
            }
        }
        // Only award mail offers the take button.
        btnGet.gameObject.SetActive(_mail.mailitemType == MailitemType.Award);
    }
}
