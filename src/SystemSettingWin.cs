/*
 * Builds the system settings panel. On init it looks up every control by its child path. On
 * pre-open it copies the current quality level, the music and sound-effect volumes and the
 * language name into those controls. On after-open it wires the click and slider handlers, and
 * pre-close removes them again. Quality clicks go to CatQualitySetting and move a single
 * checkmark, slider moves go straight to SoundManager, and both the close button and Escape close
 * the window by name through UIWindowController.
 */
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine;
using UniRx;

/// <summary>
/// Implements IEscapeClickHandler so that an Escape press can close this window through
/// OnEscapeClick.
/// </summary>
public class SystemSettingWin : UIBaseWindow , IEscapeClickHandler
{
    #region 界面元素

    /// <summary>
    /// Btn_High, Btn_Med and Btn_Low sit on Tog_Quality2, Tog_Quality1 and Tog_Quality0 in that
    /// order, so the higher child number is the higher quality. Their Checkmark children are the
    /// Img_Checkmark fields below.
    /// </summary>
    private Button           Btn_High;
    private Button           Btn_Med;
    private Button           Btn_Low;
    private Button           Btn_Service;
    private Button           Btn_Quit;

    /// <summary>
    /// Music and sound-effect sliders. Their values are read from SoundManager and written back to
    /// it as-is, with no conversion in between.
    /// </summary>
    private Slider           Pgb_Volime_Music;
    private Slider           Pgb_Volime_SoundEffect;

    private Button           Btn_Effect_ON;
    private Button           Btn_Effect_OFF;
    private Button           Btn_Ad_ON;
    private Button           Btn_Ad_OFF;
    private Button           Btn_Close;

    private Button           Btn_Support;
    private Button           btnCopyRight;
    private Button           btnTermsofservice;

    /// <summary>
    /// Check images that are children of the ON and OFF buttons. Showing one and hiding the other
    /// is what marks the selected option.
    /// </summary>
    private Image            Img_Selected_Effect_ON;
    private Image            Img_Selected_Effect_OFF;
    private Image            Img_Selected_Ad_ON;
    private Image            Img_Selected_Ad_OFF;

    private Image            Img_Checkmark_High;
    private Image            Img_Checkmark_Med;
    private Image            Img_Checkmark_Low;

    private Button           Btn_Language;
    private Text             Text_Language;

    private bool             Ad;
    private bool             Effect;

    #endregion

    /// <summary>
    /// Each field is resolved only here, by its path under Go_TeamIconChange, so these paths must
    /// match the prefab hierarchy exactly.
    /// </summary>
    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        Btn_High           = UGUITool.GetChildControl<Button>(this.gameObject, "Go_TeamIconChange/Go_Quality/Go_ToggleGroup/Tog_Quality2");
        Btn_Med            = UGUITool.GetChildControl<Button>(this.gameObject, "Go_TeamIconChange/Go_Quality/Go_ToggleGroup/Tog_Quality1");
        Btn_Low            = UGUITool.GetChildControl<Button>(this.gameObject, "Go_TeamIconChange/Go_Quality/Go_ToggleGroup/Tog_Quality0");

        Btn_Service        = UGUITool.GetChildControl<Button>(this.gameObject, "Go_TeamIconChange/Btn_Service");
        Btn_Quit           = UGUITool.GetChildControl<Button>(this.gameObject, "Go_TeamIconChange/Btn_Quit");
        
        Pgb_Volime_Music       = UGUITool.GetChildControl<Slider>(this.gameObject, "Go_TeamIconChange/Go_BtnGroup/Go_Music/Pgb_Volime");
        Pgb_Volime_SoundEffect = UGUITool.GetChildControl<Slider>(this.gameObject, "Go_TeamIconChange/Go_BtnGroup/Go_Sound/Pgb_Volime" );

        Btn_Effect_ON      = UGUITool.GetChildControl<Button>(this.gameObject, "Go_TeamIconChange/Go_BtnGroup/Go_Effect/Go_Setting/Btn_ON" );
        Btn_Effect_OFF     = UGUITool.GetChildControl<Button>(this.gameObject, "Go_TeamIconChange/Go_BtnGroup/Go_Effect/Go_Setting/Btn_OFF");
        Btn_Ad_ON          = UGUITool.GetChildControl<Button>(this.gameObject, "Go_TeamIconChange/Go_BtnGroup/Go_Ad/Go_Setting/Btn_ON"    );
        Btn_Ad_OFF         = UGUITool.GetChildControl<Button>(this.gameObject, "Go_TeamIconChange/Go_BtnGroup/Go_Ad/Go_Setting/Btn_OFF"  );
        
        Btn_Close          = UGUITool.GetChildControl<Button>(this.gameObject, "Go_TeamIconChange/Btn_Close");
        Btn_Support        = UGUITool.GetChildControl<Button>(this.gameObject, "Go_TeamIconChange/Btn_Support");
        
        btnCopyRight       = UGUITool.GetChildControl<Button>(this.gameObject, "Go_TeamIconChange/Btn_PrivacyPolicy" );
        btnTermsofservice  = UGUITool.GetChildControl<Button>(this.gameObject, "Go_TeamIconChange/Btn_Termsofservice");

        Img_Selected_Effect_ON    = UGUITool.GetChildControl<Image>(this.gameObject, "Go_TeamIconChange/Go_BtnGroup/Go_Effect/Go_Setting/Btn_ON/Img_CheckMark");
        Img_Selected_Effect_OFF   = UGUITool.GetChildControl<Image>(this.gameObject, "Go_TeamIconChange/Go_BtnGroup/Go_Effect/Go_Setting/Btn_OFF/Img_CheckMark");
        Img_Selected_Ad_ON        = UGUITool.GetChildControl<Image>(this.gameObject, "Go_TeamIconChange/Go_BtnGroup/Go_Ad/Go_Setting/Btn_ON/Img_CheckMark");
        Img_Selected_Ad_OFF       = UGUITool.GetChildControl<Image>(this.gameObject, "Go_TeamIconChange/Go_BtnGroup/Go_Ad/Go_Setting/Btn_OFF/Img_CheckMark");

        Img_Checkmark_High        = UGUITool.GetChildControl<Image>(this.gameObject, "Go_TeamIconChange/Go_Quality/Go_ToggleGroup/Tog_Quality2/Checkmark");
        Img_Checkmark_Med         = UGUITool.GetChildControl<Image>(this.gameObject, "Go_TeamIconChange/Go_Quality/Go_ToggleGroup/Tog_Quality1/Checkmark");
        Img_Checkmark_Low         = UGUITool.GetChildControl<Image>(this.gameObject, "Go_TeamIconChange/Go_Quality/Go_ToggleGroup/Tog_Quality0/Checkmark");

        Btn_Language              = UGUITool.GetChildControl<Button>(this.gameObject, "Go_TeamIconChange/Go_Language/Btn_Language");
        Text_Language             = UGUITool.GetChildControl<Text>(this.gameObject, "Go_TeamIconChange/Go_Language/Btn_Language/Text");
    }
    
    /// <summary>
    /// Fills the controls from the current state before OnAfterOpen attaches the handlers. Because
    /// of that order, setting the slider values here does not feed back into SoundManager through
    /// onValueChanged.
    /// </summary>
    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        
        CheckCatQuality();

        CheckVolumn();

        // Only the ON checkmarks are shown here and the OFF checkmarks are left as they are.
        // Neither OFF button's handler shows its own checkmark.
        Img_Selected_Ad_ON.gameObject.SetActive(true);
        Img_Selected_Effect_ON.gameObject.SetActive(true);

        // The language label is set only when the window opens, so a language picked in
        // LanguageSelectedWin shows here once this window opens again.
        Text_Language.text = RefLanguageType.GetRefData(LanguageSelectedWin.currentLanguageType).displayName;
    }

    /// <summary>
    /// Listeners are added on every open. OnPreClose removes all of them, which keeps a reopened
    /// window from running each handler twice.
    /// </summary>
    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        Btn_Service.onClick.AddListener(this.Btn_Service_OnClick);
        Btn_Quit.onClick.AddListener(Btn_Quit_OnClick);
        
        Btn_Effect_ON.onClick.AddListener(this.Btn_Effect_ON_OnClick);
        Btn_Effect_OFF.onClick.AddListener(this.Btn_Effect_OFF_OnClick);
        Btn_Ad_ON.onClick.AddListener( this.Btn_Ad_ON_OnClick );
        Btn_Ad_OFF.onClick.AddListener( this.Btn_Ad_OFF_OnClick );
        
        Btn_High.onClick.AddListener(this.Btn_High_OnClick);
        Btn_Med.onClick.AddListener(this.Btn_Med_OnClick);
        Btn_Low.onClick.AddListener(this.Btn_Low_OnClick);

        Pgb_Volime_Music.onValueChanged.AddListener(this.Pgb_Volime_Music_OnValueChange);
        Pgb_Volime_SoundEffect.onValueChanged.AddListener(this.Pgb_Volime_SoundEffect_OnValueChange);
        
        Btn_Close.onClick.AddListener(this.Btn_Close_OnClick);

        Btn_Support.onClick.AddListener( this.Btn_Support_OnClick );

        Btn_Language.onClick.AddListener( this.Btn_Language_OnClick );
        
        btnCopyRight.onClick.AddListener(this.BtnCopyRight_OnClick);
        btnTermsofservice.onClick.AddListener(this.BtnTermsofservice_OnClick);
    }

    /// <summary>
    /// Uses RemoveAllListeners, so any listener added to these controls from elsewhere is dropped
    /// as well.
    /// </summary>
    protected override void OnPreClose()
    {
        base.OnPreClose();

        Btn_Service.onClick.RemoveAllListeners();
        Btn_Quit.onClick.RemoveAllListeners();

        Btn_Effect_ON.onClick.RemoveAllListeners();
        Btn_Effect_OFF.onClick.RemoveAllListeners();
        Btn_Ad_ON.onClick.RemoveAllListeners();
        Btn_Ad_OFF.onClick.RemoveAllListeners();

        Btn_High.onClick.RemoveAllListeners();
        Btn_Med.onClick.RemoveAllListeners();
        Btn_Low.onClick.RemoveAllListeners();

        Pgb_Volime_Music.onValueChanged.RemoveAllListeners();
        Pgb_Volime_SoundEffect.onValueChanged.RemoveAllListeners();

        Btn_Close.onClick.RemoveAllListeners();

        Btn_Support.onClick.RemoveAllListeners();
        Btn_Language.onClick.RemoveAllListeners();

        btnCopyRight.onClick.RemoveAllListeners();
        btnTermsofservice.onClick.RemoveAllListeners();
    }
    
    protected override void AddSubscribe()
    {

    }
    
    /// <summary>
    /// Returns false while the window is in any state other than Opened, reporting the Escape press
    /// as not handled. Otherwise it closes the window by its registered name and reports the press
    /// as handled.
    /// </summary>
    public bool OnEscapeClick()
    {
        if (windowState != WindowState.Opened)
        {
            return false;
        }

        Singleton<UIWindowController>.Instance.CloseWindow("SystemSettingWin");
        return true;
    }
        
    #region Btn点击事件
    private void Btn_Effect_ON_OnClick()
    {
        Img_Selected_Effect_ON.gameObject.SetActive(true);
        Img_Selected_Effect_OFF.gameObject.SetActive(false);
    }
    

   
    /// <summary>
    /// The OFF choice for effects changes no state and leaves the checkmarks as they are. It only
    /// shows the localized SystemSettingsNotAvailable tip, the same tip used by the Ad OFF and
    /// service buttons.
    /// </summary>
    private void Btn_Effect_OFF_OnClick()
    {
        GameMessage.TipsMessage(GameMessage.GetLang("SystemSettingsNotAvailable"), 200, 1);
    }
   
    private void Btn_Ad_ON_OnClick()
    {
        Img_Selected_Ad_ON.gameObject.SetActive(true);
        Img_Selected_Ad_OFF.gameObject.SetActive(false);
    }
    
    private void Btn_Ad_OFF_OnClick()
    {
        GameMessage.TipsMessage(GameMessage.GetLang("SystemSettingsNotAvailable"), 200, 1);
    }
    
    private void Btn_Service_OnClick()
    {
        GameMessage.TipsMessage(GameMessage.GetLang("SystemSettingsNotAvailable"), 200, 1);
    }
    
    /// <summary>
    /// Returns to login through CatGame rather than just closing this window.
    /// </summary>
    private void Btn_Quit_OnClick()
    {
        CatGame.Instance.ReLogin();
    }

    private void Btn_Close_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("SystemSettingWin");
    }

    /// <summary>
    /// Asks ThirdPlatformManager for an SDK config, passing the number 16 as a string.
    /// </summary>
    private void Btn_Support_OnClick()
    {
        Singleton<ThirdPlatformManager>.Instance.getSDKConfig(16.ToString());
    }

    /// <summary>
    /// The language picker opens only when RefFunctionOpen entry 50 reports IsOpen. Otherwise a
    /// CoomingSoon tip is shown and no window opens.
    /// </summary>
    private void Btn_Language_OnClick()
    {
        if (!RefFunctionOpen.GetRefData(50).IsOpen)
        {
            GameMessage.TipsMessage(GameMessage.GetLang( "CoomingSoon"), 200, 1);
            return;
        }
        Singleton<UIWindowController>.Instance.OpenWindow("LanguageSelectedWin");
    }

    #endregion

    private void BtnCopyRight_OnClick()
    {
        Application.OpenURL(RefURL.GetRefData(1).copyRightURL);
    }

    private void BtnTermsofservice_OnClick()
    {
        Application.OpenURL(RefURL.GetRefData(1).serviceURL);
    }

    /// <summary>
    /// Clicking the level whose checkmark is already showing does nothing, so SetQualityLevel runs
    /// only when the shown level changes. For example, with Med checked, clicking High sets High,
    /// shows its checkmark and hides Med and Low.
    /// </summary>
    private void Btn_High_OnClick()
    {
        if (Img_Checkmark_High.gameObject.activeInHierarchy)
            return;

        Singleton<CatQualitySetting>.Instance.SetQualityLevel(QualityLevel.High);
        Img_Checkmark_High.gameObject.SetActive(true);
        Img_Checkmark_Med.gameObject.SetActive(false);
        Img_Checkmark_Low.gameObject.SetActive(false);
    }

    private void Btn_Med_OnClick()
    {
        if (Img_Checkmark_Med.gameObject.activeInHierarchy)
            return;

        Singleton<CatQualitySetting>.Instance.SetQualityLevel(QualityLevel.Med);
        Img_Checkmark_High.gameObject.SetActive(false);
        Img_Checkmark_Med.gameObject.SetActive(true);
        Img_Checkmark_Low.gameObject.SetActive(false);
    }

    private void Btn_Low_OnClick()
    {
        if (Img_Checkmark_Low.gameObject.activeInHierarchy)
            return;

        Singleton<CatQualitySetting>.Instance.SetQualityLevel(QualityLevel.Low);
        Img_Checkmark_High.gameObject.SetActive(false);
        Img_Checkmark_Med.gameObject.SetActive(false);
        Img_Checkmark_Low.gameObject.SetActive(true);
    }

    /// <summary>
    /// Forwards every slider move immediately, so a drag sends a stream of updates to SoundManager.
    /// </summary>
    private void Pgb_Volime_Music_OnValueChange(float _value)
    {
        SingletonMonoBehaviour<SoundManager>.Instance.SetMusicVolumn(_value);
    }

    private void Pgb_Volime_SoundEffect_OnValueChange(float _value)
    {
        SingletonMonoBehaviour<SoundManager>.Instance.SetSoundEffectVolumn(_value);
    }

    /// <summary>
    /// Hides all three checkmarks first and then shows the one matching CatQualitySetting. A level
    /// other than High, Med or Low leaves none shown.
    /// </summary>
    private void CheckCatQuality()
    {
        Img_Checkmark_High.gameObject.SetActive(false);
        Img_Checkmark_Med.gameObject.SetActive(false);
        Img_Checkmark_Low.gameObject.SetActive(false);

        switch (Singleton<CatQualitySetting>.Instance.GetQualityLevel())
        {
            case QualityLevel.High:
                Img_Checkmark_High.gameObject.SetActive(true);
                break;
            case QualityLevel.Med:
                Img_Checkmark_Med.gameObject.SetActive(true);
                break;
            case QualityLevel.Low:
                Img_Checkmark_Low.gameObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// 检查和设置音效和音乐的音量滚动条的值
    /// </summary>
    private void CheckVolumn()
    {
        Pgb_Volime_Music.value = SingletonMonoBehaviour<SoundManager>.Instance.GetMusicVolumn();
        Pgb_Volime_SoundEffect.value = SingletonMonoBehaviour<SoundManager>.Instance.GetSoundEffectVolumn();
    }
}
