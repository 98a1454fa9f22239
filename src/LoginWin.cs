/*
 * A login window that fills the account and password fields from values stored on the login
 * manager, filters the account name as it is typed, and starts either a formal or a tourist login.
 * The login manager's success callback is what closes the window. Button and input listeners are
 * added in OnAfterOpen and all removed in OnPreClose, which also broadcasts LoginWinClose on every
 * close. The close button saves the typed credentials back unless the account starts with "IMEI",
 * then switches to ServerShowWin.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoginWin : UIBaseWindow
{

    private InputField ipfAccount;
    private InputField ipfPassword;
    private Button btnClose;
    private Button btnLogin;
    private Button btnTouristLogin;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        ipfAccount = UGUITool.GetChildControl<InputField>(gameObject, "Go_Main/Go_Account/Ipf_Account");
        ipfPassword = UGUITool.GetChildControl<InputField>(gameObject, "Go_Main/Go_Psw/Ipf_Psw");
        btnClose = UGUITool.GetChildControl<Button>(gameObject, "Btn_Close");
        btnLogin = UGUITool.GetChildControl<Button>(gameObject, "Go_Main/Btn_Login");
        btnTouristLogin = UGUITool.GetChildControl<Button>(gameObject, "Go_Main/Btn_Tourists");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();

        string accountName = Singleton<LoginMgr>.Instance.accountName;
        string passWord = Singleton<LoginMgr>.Instance.passWord;

        // Each field is overwritten only when the stored value is non-empty; otherwise it keeps
        // whatever it already held.
        if (!string.IsNullOrEmpty(accountName))
        {
                ipfAccount.text = accountName;
        }
        if (!string.IsNullOrEmpty(passWord))
        {
                ipfPassword.text = passWord;
        }
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        // Added on every open and cleared with RemoveAllListeners on close, so handlers do not
        // pile up when the window is reopened.
        btnClose.onClick.AddListener(BtnClose_OnClick);
        btnLogin.onClick.AddListener(LoginButton_OnClick);
        btnTouristLogin.onClick.AddListener(BtnTouristLogin_OnClick);

        ipfAccount.onValueChange.AddListener(IpfAccount_OnValuceChanged);
      
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnClose.onClick.RemoveAllListeners();
        btnLogin.onClick.RemoveAllListeners();
        btnTouristLogin.onClick.RemoveAllListeners();
        ipfAccount.onValueChange.RemoveAllListeners();

        MsgSender.SendMsg(SendType.LoginWinClose);
    }

    /// <summary>
    /// Only the last character is checked, which matches typing one character at a time. For
    /// example, "ab#" becomes "ab", while a pasted "a#b" keeps its '#'. Both checks work on the
    /// original _value, so when both apply the length cut is the one that stays.
    /// </summary>
    void IpfAccount_OnValuceChanged(string _value)
    {
        if (string.IsNullOrEmpty(_value))
        {
            return;
        }

        char charactor = _value[_value.Length - 1];
        if(!IsValidCharactor(charactor))
        {
            ipfAccount.text = _value.Substring(0, _value.Length - 1);
        }

        if(_value.Length > GeneralDefine.AccountNameMaxLength)
        {
            ipfAccount.text = _value.Substring(0, GeneralDefine.AccountNameMaxLength);
        }
    }

    void LoginButton_OnClick()
    {
        // The blocked-word check runs before the empty checks and returns early, so it is the only
        // outcome that skips the button cooldown at the end.
        if (StringUtil.IsInBlockedWords(ipfAccount.text))
        {
            GameMessage.TipsMessage(GameMessage.GetLang("BlockWordTip"), 200.0f, 1.0f);
            return;
        }

        // Checked in order: empty account, then empty password, then the "IMEI" prefix. Only an
        // account and password that pass all three are stored and sent.
        if (string.IsNullOrEmpty(ipfAccount.text))
            GameMessage.TipsMessage(GameMessage.GetLang("RequireInputAccount"), 200.0f, 1.0f);
        else if (string.IsNullOrEmpty(ipfPassword.text))
            GameMessage.TipsMessage(GameMessage.GetLang("RequireInputPassword"), 200.0f, 1.0f);
        else if(CheckAccount(ipfAccount.text))
        {
            // The credentials are stored on the manager before login starts, so OnPreOpen can
            // refill them the next time the window opens.
            Singleton<LoginMgr>.Instance.accountName = ipfAccount.text;
            Singleton<LoginMgr>.Instance.passWord = ipfPassword.text;
            Singleton<LoginMgr>.Instance.StartLogin(LoginType.Formal, OnLoginSuccessCallBack);
        }
        else
        {
            GameMessage.TipsMessage(GameMessage.GetLang("ValidCharactorLoginAccount"), 200.0f, 1.0f);
        }

        // Blocks clicks on the login button for 1 second after every attempt, whether or not it
        // was sent.
        UGUITool.IgnoreRaycast(btnLogin.gameObject, 1.0f);
    }

    void OnLoginSuccessCallBack()
    {
        // The window is closed by its full type name, in the same way as in the tourist callback
        // and the close button.
        Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().FullName);
    }

    void BtnTouristLogin_OnClick()
    {
        // A tourist login starts without reading or storing the input fields.
        Singleton<LoginMgr>.Instance.StartLogin(LoginType.Tourist, OnTouristLoginCallBack);

        UGUITool.IgnoreRaycast(btnTouristLogin.gameObject, 1.0f);
    }

    void OnTouristLoginCallBack()
    {
        Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().FullName);
    }

    void BtnClose_OnClick()
    {
        // The same "IMEI" rule as for login decides whether the typed credentials are kept on the
        // manager before switching to ServerShowWin.
        if (CheckAccount(ipfAccount.text))
        {
            Singleton<LoginMgr>.Instance.accountName = ipfAccount.text;
            Singleton<LoginMgr>.Instance.passWord = ipfPassword.text;
        }

        Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().FullName);
        Singleton<UIWindowController>.Instance.OpenWindow("ServerShowWin");
    }
    /// <summary>
    /// Returns false only when the first four characters are exactly "IMEI", and the comparison is
    /// case-sensitive. For example, "IMEI42" fails, while "imei42" and "IME" pass.
    /// </summary>
    private bool CheckAccount(string account)
    {
        if (account.Length >= 4)
        {
            string str = account.Substring(0, 4);
            if (str == "IMEI")
            {
                return false;
            }
        }
        return true;
    }
    private bool IsValidCharactor(char _c)
    {
        bool valid = false;
        // The UTF-16 code of the character is compared against ASCII ranges, so any non-ASCII
        // character, such as an accented letter, is rejected.
        int ascii = _c;

        if(65 <= ascii && ascii <= 90)  // 大写字母
        {
            valid = true;
        }
        else if(97 <= ascii && ascii <= 122)  // 小写字母
        {
            valid = true;
        }
        else if(48 <= ascii && ascii <= 57)  // 数字
        {
            valid = true;
        }
        else if(ascii == 64)
        {
            // 64, 46 and 95 are the ASCII codes for '@', '.' and '_', the only symbols accepted.
            valid = true;
        }
        else if(ascii == 46)
        {
            valid = true;
        }
        else if(ascii == 95)
        {
            valid = true;
        }

        return valid;
    }
}
