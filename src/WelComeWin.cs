/*
 * Title screen with start-game, account and support buttons and a logo effect. OnInitGUI caches
 * the controls. OnPreOpen plays the logo effect, and OnAfterOpen wires the buttons, registers for
 * LoginWinClose and swaps the logo textures; OnPreClose undoes the listeners, the registration and
 * the effect. Start game dispatches on the stored login type. The account button either hides the
 * buttons and opens LoginWin, or hands relogin to the third-party SDK. LoginWin closing shows the
 * buttons again and plays the "Small" effect state.
 */
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// 欢迎界面
/// </summary>
public class WelComeWin : UIBaseWindow {
    // 开始游戏容器
    GameObject goStartGameContainer;
    // 开始游戏按钮
    Button btnLogin;
    // "账户管理"按钮
    Button btnAccountMgr;
    // "客服"按钮
    Button btnSupport;
    // 特效容器
    GameObject goEffect;

    GameObject go_GameStart_Logo; // logo
    GameObject go_GameStart_Logo_Light_1; // 光效1
    GameObject go_GameStart_Logo_Light_2; // 光效2

    Animator effectAnimator;

    protected override void OnInitGUI() {
        base.OnInitGUI();
        goStartGameContainer = transform.Find("GO_StartGame").gameObject;
        btnLogin = UGUITool.GetChildControl<Button>(goStartGameContainer, "Btn_StartGame");
        btnAccountMgr = UGUITool.GetChildControl<Button>(gameObject, "Go_Account/Btn_Account");
        btnSupport = UGUITool.GetChildControl<Button>(gameObject, "Go_Support/Btn_Support");
        goEffect = transform.Find("Go_Effect").gameObject;
        effectAnimator = goEffect.GetComponent<Animator>();
    }

    /// <summary>
    /// 窗口打开之前
    /// </summary>
    protected override void OnPreOpen() {
        base.OnPreOpen();
        // InitEffectMaterial runs later in OnAfterOpen and looks up children under
        // Go_Effect/E_UI_GameStart_Logo_1, the same name played here, so this call precedes it.
        Singleton<SFXPlay>.Instance.Play(goEffect, "E_UI_GameStart_Logo_1", 1, true, false);
    }

    void InitEffectMaterial() {
        // FindChild returning null for any of these paths makes .gameObject throw.
        go_GameStart_Logo = transform.FindChild("Go_Effect/E_UI_GameStart_Logo_1/Scaler/GameStart_Logo").gameObject;
        go_GameStart_Logo_Light_1 = transform.FindChild("Go_Effect/E_UI_GameStart_Logo_1/Scaler/Logo_Light/GameStart_Logo_Light_1").gameObject;
        go_GameStart_Logo_Light_2 = transform.FindChild("Go_Effect/E_UI_GameStart_Logo_1/Scaler/Logo_Light/GameStart_Logo_Light_2").gameObject;

        // Resources.Load with "as Texture" gives null when the asset is missing or not a texture.
        go_GameStart_Logo.renderer.material.mainTexture = Resources.Load("ReplacementResources/LOGO_ChonoClash_0") as Texture;
        go_GameStart_Logo_Light_1.renderer.material.mainTexture = Resources.Load("ReplacementResources/RGB_LOGO_ChonoClash_1") as Texture;
        go_GameStart_Logo_Light_2.renderer.material.mainTexture = Resources.Load("ReplacementResources/RGB_LOGO_ChonoClash_2") as Texture;
    }

    /// <summary>
    /// 窗口打开之后
    /// </summary>
    protected override void OnAfterOpen() {
        base.OnAfterOpen();
        btnLogin.onClick.AddListener(BtnLogin_OnClick);
        btnAccountMgr.onClick.AddListener(BtnAccountMgr_OnClick);
        btnSupport.onClick.AddListener(BtnSupport_OnClick);
        // Paired with UnregisterMsg in OnPreClose so the handler is not registered twice across
        // openings.
        MsgSender.RegisterMsg(SendType.LoginWinClose, OnLoginWinClose);
        InitEffectMaterial();
    }

    /// <summary>
    /// 窗口关闭之前
    /// </summary>
    protected override void OnPreClose() {
        btnLogin.onClick.RemoveAllListeners();
        btnAccountMgr.onClick.RemoveAllListeners();
        btnSupport.onClick.RemoveAllListeners();
        MsgSender.UnregisterMsg(SendType.LoginWinClose, OnLoginWinClose);
        Singleton<SFXPlay>.Instance.Stop(goEffect, "E_UI_GameStart_Logo_1");
        base.OnPreClose();
    }

    /// <summary>
    /// 点击“开始游戏”按钮
    /// </summary>
    void BtnLogin_OnClick() {
        // 申请登录
        switch (LoginMgr.Instance.historyLoginType) {
            // With no login history, pressing start does the same as pressing the account button.
            case LoginType.None: // 没有登录状态(这个状态应该只在第一次登录时有效)
                BtnAccountMgr_OnClick();
                break;
            case LoginType.Formal: // 登录状态为"已登录"
                LoginMgr.Instance.StartLogin(LoginType.Formal, OnLoginCallBack);
                break;
            case LoginType.Tourist: // 登录状态为"游客登录"
                LoginMgr.Instance.StartLogin(LoginType.Tourist, OnLoginCallBack);
                break;
        }
        // Runs after every branch, including None, passing 1f for the start button.
        UGUITool.IgnoreRaycast(btnLogin.gameObject, 1f);
    }

    void OnLoginCallBack() {
    }

    /// <summary>
    /// 点击”账户管理“按钮
    /// </summary>
    void BtnAccountMgr_OnClick() {
        // When GetLoginPlatformName returns 0, the built-in LoginWin is used and the start and
        // account buttons stay hidden until LoginWinClose arrives; any other value goes to
        // processSDKReLogin(1).
        if (Singleton<ThirdPlatformConfig>.Instance.GetLoginPlatformName() == 0) {
            btnLogin.gameObject.SetActive(false);
            btnAccountMgr.gameObject.SetActive(false);
            effectAnimator.Play("Default");
            Singleton<UIWindowController>.Instance.CloseWindow("ServerShowWin", true);
            Singleton<UIWindowController>.Instance.OpenWindow("LoginWin");
        } else {
            Singleton<ThirdPlatformManager>.Instance.processSDKReLogin(1);
        }
    }

    void BtnSupport_OnClick() {
        // Passes the string "16" to getSDKConfig.
        Singleton<ThirdPlatformManager>.Instance.getSDKConfig(16.ToString());
    }

    /// <summary>
    /// 登录框关闭
    /// </summary>
    /// <param name="_objs"></param>
    void OnLoginWinClose(params object[] _objs) {
        // Reverses the hiding done in BtnAccountMgr_OnClick and plays the "Small" state instead of
        // "Default".
        btnLogin.gameObject.SetActive(true);
        btnAccountMgr.gameObject.SetActive(true);
        effectAnimator.Play("Small");
    }
}
