/*
 * One row in the language picker. init stores the language key and shows its display name. A click
 * on a language other than the current one saves it, reloads language data and returns to the
 * login screen; any click closes the picker.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LanguageItem : MonoBehaviour, IPointerClickHandler
{
    private Text text_Language;
    /// <summary>
    /// Default key used until init assigns the row's language.
    /// </summary>
    private String selectLanguageType = "EN";

    void Awake()
    {
        text_Language = UGUITool.GetChildControl<Text>(gameObject, "Txt_Language");
    }

    public void init(String languageName)
    {
        selectLanguageType = languageName;
        // Relies on Awake having already found the label.
        text_Language.text = RefLanguageType.GetRefData(languageName).displayName;
    }
    
    public void OnPointerClick(PointerEventData eventData)
    {
        // Choosing the language already active only closes the picker, avoiding a reload and a
        // return to login.
        if (LanguageSelectedWin.currentLanguageType != selectLanguageType)
        {
            LanguageSelectedWin.currentLanguageType = selectLanguageType;
            Singleton<RefDataMgr>.Instance.InitLanguage(true, true);

            // 回到登录界面
            Singleton<ThirdPlatformManager>.Instance.onReturnGameLoginSceen();
        }
        Singleton<UIWindowController>.Instance.CloseWindow("LanguageSelectedWin", true);
    }
    
}
