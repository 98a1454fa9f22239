/*
 * Holds top-level reference data: keyed dictionaries filled by coroutines, plus loaders for
 * language and loading text. Init, Reload and ReloadTable all end in Load, and Reload and
 * ReloadTable clear the tables first. Load waits a frame, loads six tables one after another
 * through the base class, then initialises GeneralDefine. Language text, blocked words and loading
 * text are filled separately by InitLanguage and InitLoadingBasic, not by Load.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using LitJson;
using System.Linq;
using UnityEngine;


/// <summary>
/// ReferenceData顶层容器
/// </summary>
public class RefDataMgr : BaseRefDataMgr<RefDataMgr>
{
    /// <summary>
    /// 是否载入完成
    /// </summary>
    public bool IsLoadingConfigParseOk;

    /// <summary>
    /// 载入用的Dictionary这里直接使用小写是为了和表名映射方便
    /// </summary>
    public Dictionary<string, string> language = new Dictionary<string, string>(4000);
    public Dictionary<string, RefLanguageType> languageType = new Dictionary<string, RefLanguageType>();
    public List<string> blockedWordsList = new List<string>();
    public Dictionary<string, RefDownloadTip> downloadtip = new Dictionary<string, RefDownloadTip>();
    public Dictionary<string, RefLoadingLanguage> loadingLanguage = new Dictionary<string, RefLoadingLanguage>();

    public Dictionary<string, RefGeneral> general = new Dictionary<string, RefGeneral>();
    public Dictionary<string, RefMusic> music = new Dictionary<string, RefMusic>();
    public Dictionary<string, RefAI> ai = new Dictionary<string, RefAI>();
    public Dictionary<string, RefIcon> icon = new Dictionary<string, RefIcon>();
    public Dictionary<string, RefArtFont> artfont = new Dictionary<string, RefArtFont>();

    public IEnumerator Load()
    {
        // Yielding null first makes the loading start on the next frame.
        yield return null;

        int total = 7;
        int index = 1;
        // Each table load is wrapped in CoDelegator.Coroutine and yielded, so tables load strictly
        // one after another and Load waits for each to finish before going on.
        yield return CoDelegator.Coroutine(Co_LoadGeneric<string, RefGeneral>(general, index++, total));
        yield return CoDelegator.Coroutine(Co_LoadGeneric<string, RefMusic>(music, index++, total));
        yield return CoDelegator.Coroutine(Co_LoadGeneric<string, RefLanguageType>(languageType, index++, total));
        yield return CoDelegator.Coroutine(Co_LoadGeneric<string, RefAI>(ai, index++, total));
        yield return CoDelegator.Coroutine(Co_LoadGeneric<string, RefIcon>(icon, index++, total));
        yield return CoDelegator.Coroutine(Co_LoadGeneric<string, RefArtFont>(artfont, index++, total));

        // GeneralDefine is initialised only after all six tables have loaded.
        Singleton<GeneralDefine>.Instance.Init();
        CatDebugger.Log("RefDataMgr Init End!!!");
    }

    /// <summary>
    /// Forwards the table to the base-class loader with false as its second argument and waits for
    /// it to finish.
    /// </summary>
    static IEnumerator Co_LoadGeneric<TKey, TValue>(Dictionary<TKey, TValue> _table, int cur, int total) where TValue : ConfigDataBase, new()
    {
        yield return CoDelegator.Coroutine(BaseRefDataMgr<RefDataMgr>.Co_LoadGeneric<TKey, TValue>(_table, false));
    }

    public IEnumerator Init()
    {
        yield return CoDelegator.Coroutine(Load());
    }

    public IEnumerator Reload()
    {
        Clear();
        yield return CoDelegator.Coroutine(Load());
    }

    /// <summary>
    /// Besides the tables Load refills, this also empties language, downloadtip and
    /// loadingLanguage, which Load does not fill. After a reload those stay empty until
    /// InitLanguage or InitLoadingBasic runs again.
    /// </summary>
    public void Clear()
    {
        general.Clear();
        music.Clear();
        language.Clear();
        downloadtip.Clear();
        loadingLanguage.Clear();
        ai.Clear();
        icon.Clear();
        artfont.Clear();
    }

    public IEnumerator ReloadTable()
    {
        Clear();
        yield return CoDelegator.Coroutine(Load());
    }

    //以下读取文本的方法
    public void InitLanguage(bool initInGameLanguage, bool initPrestageLanguage)
    {
        // Both flags may be set. The in-game and pre-stage sets then load one after the other into
        // the same language dictionary, and only the pre-stage branch loads blocked words.
        if(initInGameLanguage)
        {
            LoadLanguage(language, true, LanguageSelectedWin.currentLanguageType);
        }

        if (initPrestageLanguage)
        {
            LoadLanguage(language, false, LanguageSelectedWin.currentLanguageType);
            LoadBlockedWords(blockedWordsList, LanguageSelectedWin.currentLanguageType);
        }

        // Logs the combined entry count after both loads.
        Debug.Log("---------------------language.Count=" + language.Count);
    }

    public void InitLoadingBasic()
    {
        LoadLoadingLanguage(loadingLanguage,false);
    }
}
