/*
 * Language picker window. It fills a scroll layout with one LanguageItem row per key in the loaded
 * language table, and exposes the persisted language choice as a static property.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageSelectedWin : UIBaseWindow
{
    private GameObject Go_Layout;
    private Button Btn_Close;

    /// <summary>
    /// Backed by local storage; an empty or missing stored value falls back to the language type in
    /// the config.
    /// </summary>
    public static string currentLanguageType
    {
        get 
        {
            if (string.IsNullOrEmpty(LocalSave.GetString("currentLanguageType")))
            {
                return Config.GetConfig().LanguageType;
            }
            return LocalSave.GetString("currentLanguageType");
        }
        set 
        {
            LocalSave.SetString("currentLanguageType", value);
        }
    }

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        Go_Layout = transform.Find("Go_LanguageSelected/Go_ScrollRect/Go_Layout").gameObject;
        Btn_Close = UGUITool.GetChildControl<Button>(gameObject, "Go_LanguageSelected/Btn_Close");

        GameObject perfab = Singleton<LocalAssetMgr>.Instance.Get_UIPrefabInstantiate("Go_LanguageSelectedListItem");

        // Rows are created once during GUI init, so the list reflects the language table loaded at
        // that time.
        foreach (var languageName in Singleton<RefDataMgr>.Instance.languageType.Keys)
        {

            GameObject go = Instantiate(perfab) as GameObject;

            UGUITool.SwitchParent(Go_Layout.transform, go.transform);

            LanguageItem item = go.AddMissingComponent<LanguageItem>();
            item.init(languageName);
        }
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        Btn_Close.onClick.AddListener(Btn_Close_OnClick);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
    } 

    #region
    private void Btn_Close_OnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("LanguageSelectedWin", true);
    }
    #endregion
}
