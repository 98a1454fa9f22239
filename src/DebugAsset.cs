/*
 * Provides a debug panel for asset loading and version-check switches. Each setting is a static
 * property that reads and writes through LocalSave under a fixed key, so its value lives in
 * LocalSave rather than in a field. While `isOpen` is true, OnGUI draws a right-hand column of
 * toggles and text fields bound straight to those properties, so any edit is written back at once.
 * A second column to its left runs one-shot actions: unloading asset bundles, freeing unused
 * assets, deleting the local cache directory, quitting, and reloading the language as "CH".
 */
using UnityEngine;

public class DebugAsset : MonoBehaviour
{
    public static bool isOpen = false;
    public static string Asset_Url
    {
        // There is no caching: every read calls LocalSave. The panel reads each property on every
        // OnGUI pass.
        get { return LocalSave.GetString("Asset_Url"); }
        set { LocalSave.SetString("Asset_Url", value); }
    }

    public static string JumpTest_Url
    {
        get { return LocalSave.GetString("JumpTest_Url"); }
        set { LocalSave.SetString("JumpTest_Url", value); }
    }

    public static bool Use_TestJumpURL
    {
        get { return LocalSave.GetBool("Use_TestJumpURL"); }
        set { LocalSave.SetBool("Use_TestJumpURL", value); }
    }

    //本地资源
    public static bool Load_LocalAsset
    {
        get { return LocalSave.GetBool("Load_LocalAsset"); }
        set { LocalSave.SetBool("Load_LocalAsset", value); }
    }

    public static bool Use_InstalAsset
    {
        get { return LocalSave.GetBool("Use_InstalAsset"); }
        set { LocalSave.SetBool("Use_InstalAsset", value); }
    }

    public static bool Use_DownloadAsset
    {
        get { return LocalSave.GetBool("Use_DownloadAsset"); }
        set { LocalSave.SetBool("Use_DownloadAsset", value); }
    }

    public static bool CompressAsset_7z
    {
        get { return LocalSave.GetBool("CompressAsset_7z"); }
        set { LocalSave.SetBool("CompressAsset_7z", value); }
    }

    /// <summary>
    /// 是否关闭了对游戏主版本检查
    /// </summary>
    public static bool Close_CheckClientVersion
    {
        // The stored key "CloseCheckClientVersion" differs from the property name. Renaming the
        // key string would orphan values already saved under the old key.
        get { return LocalSave.GetBool("CloseCheckClientVersion"); }
        set { LocalSave.SetBool("CloseCheckClientVersion", value); }
    }

    /// <summary>
    /// 关闭子版本更新的检查
    /// </summary>
    public static bool Close_CheckAssetVersion
    {
        get { return LocalSave.GetBool("CloseCheckAssetVersion"); }
        set { LocalSave.SetBool("CloseCheckAssetVersion", value); }
    }

    public void OnGUI()
    {
        if (!isOpen)
            return;
        Show_Open();
    }

    private void Show_Open()
    {
        int posX = Screen.width - 150;
        int posY = 10;
        int Width = 120;
        // Button height scales with screen height: 40 px at 640 tall. At 1080 it is 40*1080 =
        // 43200, and integer division by 640 gives 67.
        int height = 40 * Screen.height / 640;
        if (GUI.Button(new Rect(posX, posY, Width, height), "Close"))
            isOpen = false;

        // Advancing once here and again below leaves an empty row under Close, so the first toggle
        // sits at 10 + 2*height.
        posY += height;

        posY += height;
        // Unity calls OnGUI several times per frame. Because the result is assigned back each
        // pass, the setter writes to LocalSave every pass, even when nothing changed.
        Use_InstalAsset = GUI.Toggle(new Rect(posX, posY, Width,height), Use_InstalAsset, "Use_InstalAsset");

        posY += height;
        Use_DownloadAsset = GUI.Toggle(new Rect(posX, posY, Width, height), Use_DownloadAsset, "Use_DownloadAsset");

        posY += height;
        CompressAsset_7z = GUI.Toggle(new Rect(posX, posY, Width, height), CompressAsset_7z, "CompressAsset_7z");

        posY += height;
        GUI.Label(new Rect(posX, posY, Width, height), "AssetURL:");

        posY += height;
        Asset_Url = GUI.TextField(new Rect(posX, posY, Width, height), Asset_Url);

        posY += height;
        Load_LocalAsset = GUI.Toggle(new Rect(posX, posY, Width, height), Load_LocalAsset, "Load_localAsset");

        posY += height;
        Close_CheckClientVersion = GUI.Toggle(new Rect(posX, posY, Width, height), Close_CheckClientVersion, "Close_CheckClientVersion");

        posY += height;
        Close_CheckAssetVersion = GUI.Toggle(new Rect(posX, posY, Width, height), Close_CheckAssetVersion, "Close_CheckAssetVersion");

        posY += height;
        GUI.Label(new Rect(posX, posY, Width, height), "TestJumpURL:");

        posY += height;
        JumpTest_Url = GUI.TextField(new Rect(posX, posY, Width, height), JumpTest_Url);

        posY += height;
        Use_TestJumpURL = GUI.Toggle(new Rect(posX, posY, Width, height), Use_TestJumpURL, "Use_TestJumpURL");

        // The second column starts 200 px left of the first and is 150 px wide, so it ends at
        // Screen.width - 200. After the same two-row offset, its first button lines up with the
        // Use_InstalAsset row.
        posX = Screen.width - 150 - 200;
        posY = 10;
        Width = 150;
        height = 40 * Screen.height / 640;

        posY += height;
        posY += height;
        if (GUI.Button(new Rect(posX, posY, Width, height), "SetLocalAssetURL"))
            Asset_Url = @"http://assets.example/assetbundle";

        posY += height;
        if (GUI.Button(new Rect(posX, posY, Width, height), "unloadAllAssetBundle"))
            Singleton<UnLoadAssetBundle>.Instance.UnLoadAllAssetBundle(false, false, true);

        posY += height;
        // Differs from the previous button only in the second argument passed to
        // UnLoadAllAssetBundle.
        if (GUI.Button(new Rect(posX, posY, Width, height), "unloadAllAssetObject"))
            Singleton<UnLoadAssetBundle>.Instance.UnLoadAllAssetBundle(false, true, true);

        posY += height;
        if (GUI.Button(new Rect(posX, posY, Width, height), "UnloadUnused"))
        {
            // Unloads assets that nothing references any more, then forces a managed garbage
            // collection.
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }

        posY += height;
        if (GUI.Button(new Rect(posX, posY, Width, height), "清除缓存文件"))
        {
            LocalSave.DeleteDir(LocalSave.GetLocalPath());
        }
        posY += height;
        if (GUI.Button(new Rect(posX, posY, Width, height), "退出游戏"))
        {
            Application.Quit();
        }

        posY += height;
        if (GUI.Button(new Rect(posX, posY, Width, height), "设置中文"))
        {
            // The language code must be set before InitLanguage runs, so the reload picks up "CH".
            LanguageSelectedWin.currentLanguageType = "CH";
            Singleton<RefDataMgr>.Instance.InitLanguage(true, true);
        }
    }
}
