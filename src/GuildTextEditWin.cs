/*
 * Edits either the guild announcement or the guild declaration, chosen by biz.IsInNotice.
 * AddSubscribe takes the GuildOperationBiz and fills the title, limit text, character cap and
 * current text from it. Confirm checks the encoded length and sends the change through the biz,
 * closing the window only when the callback reports success. Every close, whether by button,
 * Escape or success, reopens the guild management window from OnPreClose.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class GuildTextEditWin : UIBaseWindow , IEscapeClickHandler
{

    private Button btnClose;
    private Button btnCancel;
    private Button btnConfirm;
    private InputField ipfAccount;
    private Text txtTitle;
    private Text txtLengthLimit;

    private GuildOperationBiz biz;
    /// <summary>
    /// Maximum length read from the general config for the chosen mode. It caps both the input
    /// field and the byte-length check on confirm.
    /// </summary>
    private int characterLimit = 0;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        btnClose = UGUITool.GetChildControl<Button>(gameObject, "Go_GuildTextEdit/Btn_Close");
        btnCancel = UGUITool.GetChildControl<Button>(gameObject, "Go_GuildTextEdit/Go_Btn/Btn_Cancel");
        btnConfirm = UGUITool.GetChildControl<Button>(gameObject, "Go_GuildTextEdit/Go_Btn/Btn_Confirm");
        ipfAccount = UGUITool.GetChildControl<InputField>(gameObject, "Go_GuildTextEdit/Go_Edit/Ipf_Account");
        txtTitle = UGUITool.GetChildControl<Text>(gameObject, "Go_GuildTextEdit/Go_Title/Txt_Title");
        txtLengthLimit = UGUITool.GetChildControl<Text>(gameObject, "Go_GuildTextEdit/Go_Edit/Txt_LengthLimit");
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        biz = windowBiz as GuildOperationBiz;
        // InitInfo uses the controls found in OnInitGUI and the biz set just above, so it relies
        // on both being in place.
        InitInfo();
    }

    private void InitInfo()
    {
        txtTitle.text = biz.IsInNotice ? GameMessage.GetLang("GuildAnnouncementTitle") : GameMessage.GetLang("GuildDeclarationTitle");
        txtLengthLimit.text = biz.IsInNotice ? GameMessage.GetLang("GuildAnnouncementLengthLimit") : GameMessage.GetLang("GuildDeclarationLengthLimit");
        characterLimit = biz.IsInNotice ? RefGeneral.GetIntValue("GuildAnnouncementMaxLength") : RefGeneral.GetIntValue("GuildDeclarationMaxLength");

        // Clears the field first so no text from an earlier opening remains when the biz has no
        // current text.
        ipfAccount.text = string.Empty;
        if(biz.IsInNotice)
        {
            if (!string.IsNullOrEmpty(biz.GetNotice()))
                ipfAccount.text = biz.GetNotice();
        }
        else
        {
            if (!string.IsNullOrEmpty(biz.GetDeclaration()))
                ipfAccount.text = biz.GetDeclaration();
        }
        
        ipfAccount.characterLimit = characterLimit;
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnClose.onClick.AddListener(btnCloseOnClick);
        btnCancel.onClick.AddListener(btnCancelOnClick);
        btnConfirm.onClick.AddListener(btnConfirmOnClick);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnClose.onClick.RemoveAllListeners();
        btnCancel.onClick.RemoveAllListeners();
        btnConfirm.onClick.RemoveAllListeners();
        // Runs on every close path, so leaving this editor always returns to the guild management
        // window.
        Singleton<UIWindowController>.Instance.OpenWindow("GuildManagementHingeWin", new GuildManagementHingeBiz(), null);
    }

    #region//响应ESC
    public bool OnEscapeClick()
    {
        if (windowState == WindowState.Opened)
        {
            btnCloseOnClick();
            // While open, Escape closes the editor and returns true; in any other state it returns
            // false.
            return true;
        }
        return false;
    }
    #endregion

    private void btnCloseOnClick()
    {  
        Singleton<UIWindowController>.Instance.CloseWindow("GuildTextEditWin", true);
    }

    private void btnCancelOnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("GuildTextEditWin", true);
    }

    private void btnConfirmOnClick()
    {
        if (biz.IsInNotice)
        {
            // Counts bytes in the default text encoding, not characters. Where that encoding uses
            // several bytes for a character, text that fits the field's character cap can still
            // exceed characterLimit here and is rejected with a tip.
            int length = System.Text.Encoding.Default.GetBytes(ipfAccount.text.ToCharArray()).Length;
            if (length > characterLimit)
            {
                GameMessage.TipsMessage(GameMessage.GetLang("GuildAnnouncementEditFailure01"), 200f, 1f);
                return;
            }
            biz.ModifyGuildNotice(ipfAccount.text, ModifyGuildNoticeCallBack);
        }
        else
        {
            int length = System.Text.Encoding.Default.GetBytes(ipfAccount.text.ToCharArray()).Length;
            if(length > characterLimit)
            {
                GameMessage.TipsMessage(GameMessage.GetLang("GuildDeclarationEditFailure01"), 200f, 1f);
                return;
            }
            biz.ModifyGuildDeclaration(ipfAccount.text, ModifyGuildDeclarationCallBack);
        }
    }

    private void ModifyGuildDeclarationCallBack(bool _isOk)
    {
        // On failure the window stays open with the text intact, so the player can retry.
        if(_isOk)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GuildDeclarationEditSucceed"), 200f, 1f);
            Singleton<UIWindowController>.Instance.CloseWindow("GuildTextEditWin", true);
        }
    }

    private void ModifyGuildNoticeCallBack(bool _isOk)
    {
        if(_isOk)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("GuildAnnouncementEditSucceed"), 200f, 1f);
            Singleton<UIWindowController>.Instance.CloseWindow("GuildTextEditWin", true);
        }
    }
    
}
