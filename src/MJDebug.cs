/*
 * Draws a developer debug menu with IMGUI near the top-right corner, enabled only when a local
 * file named debug has content. OnGUI switches on the static isOpen flag and on the isOpen flags
 * of the separate Debug* panels. While any panel is open nothing is drawn here; otherwise either a
 * single collapsed Debug button or the expanded menu appears, with tools, display toggles and
 * buttons that hand off to those panels.
 */
using UnityEngine;

public class MJDebug : MonoBehaviour
{
    #region init data

    public static int UI_POSX;
    public static int UI_POSY;
    public static int UI_WIDTH;
    public static int UI_HEIGHT;

    /// <summary>
    /// Static so other code can read it; true shows the expanded menu, false the collapsed button,
    /// and it is forced true while any panel is open.
    /// </summary>
    public static bool isOpen = false;
    private Vector2 scrollValue = Vector2.zero;
    void Awake()
    {
        // 和 Launch 建的其他对象一样跨场景保留
        DontDestroyOnLoad(gameObject);
        UI_POSX = Screen.width - 150;
        UI_POSY = 10;
        UI_WIDTH= 120;
        // Integer math against a 640 base, e.g. a screen 1080 high gives 40*1080/640 = 67 (67.5
        // truncated).
        UI_HEIGHT= 40 * Screen.height / 640;

        ThirdPlatformConfig.isShowDebug = false;
        // Debug mode is on only when reading the debug file under the local save path returns a
        // non-empty string; otherwise the object is deactivated, so OnGUI never runs.
        ThirdPlatformConfig.isShowDebug = LocalSave.readFile(LocalSave.GetLocalPath() + "debug") != string.Empty;
        gameObject.SetActive(ThirdPlatformConfig.isShowDebug);
    }

    #endregion

    #region OnGUI
    public void OnGUI()
    {

        // While any panel is open this menu draws nothing and keeps isOpen true, so once that
        // panel's flag is cleared the expanded menu returns instead of the collapsed button.
        if (DebugLog.isOpen ||
            DebugNet.isOpen ||
            DebugLang.isOpen ||
            DebugWindow.isOpen ||
            DebugStage.isOpen ||
            DebugCheat.isOpen ||
            DebugBattleCheat.isOpen ||
            DebugGuide.isOpen ||
            DebugAsset.isOpen ||
            DebugFile.isOpen ||
            DebugScene.isOpen ||
            DebugQuality.isOpen ||
            DebugThirdPlatform.isOpen ||
            DebugFunction.isOpen ||
            DebugSound.isOpen)
        {
            isOpen = true;
        }
        else
        {
            if (isOpen == false)
            {
                Show_Close();
            }
            else
            {
                Show_Open();
            }
        }
    }

    void Show_Close()
    {
        if (GUI.Button(new Rect(Screen.width - 200, 0, 100, 40), "Debug"))
        {
            isOpen = true;
        }

    }
    void Show_Open()
    {
        // Close sits in the right column at width-150; the tool buttons and toggles below step
        // down from width-300, one ui_height per row.
        int ui_posX = Screen.width - 150;
        int ui_posY = 50;
        int ui_width = 120;
        int ui_height = 40 * Screen.height / 640;

        if (GUI.Button(new Rect(ui_posX, ui_posY, ui_width, ui_height), "Close"))
        {
            isOpen = false;
        }
        ui_posX = Screen.width - 300;
        ui_posY += ui_height;
        if (GUI.Button(new Rect(ui_posX, ui_posY, ui_width, ui_height), "neverShow"))
        {
            isOpen = false;
            // Deactivating the object stops OnGUI, so the menu stays hidden until the GameObject
            // is enabled again.
            gameObject.SetActive(false);
        }
        ui_posY += ui_height;
        if (GUI.Button(new Rect(ui_posX, ui_posY, ui_width, ui_height), "重载RefData"))
        {
            // ReloadTable's result is handed to CoDelegator.Coroutine to run as a coroutine.
            CoDelegator.Coroutine(Singleton<RefDataMgr>.Instance.ReloadTable());
        }
        ui_posY += ui_height;
        if (GUI.Button(new Rect(ui_posX, ui_posY, ui_width, ui_height), "清除账号记录"))
        {
            // Clears the remembered login: EverLogin becomes false and the stored account id and
            // password become empty strings.
            LocalSave.SetBool("EverLogin", false);
            LocalSave.SetString("CatGameAccountId", string.Empty);
            LocalSave.SetString("CatGamePassword", string.Empty);

        }
        ui_posY += ui_height;
        if (GUI.Button(new Rect(ui_posX, ui_posY, ui_width, ui_height), "OpenGM"))
        {
            // Acts only when a server IP is set, opening that server's GM page over HTTP on port
            // 8081 in the external browser.
            if (!string.IsNullOrEmpty(ThirdPlatformConfig.ServerIP))
            {
                string gmUrl = string.Format("http://{0}:8081/GM.html", ThirdPlatformConfig.ServerIP);
                Application.OpenURL(gmUrl);
            }

        }
        ui_posY += ui_height;
        if (GUI.Button(new Rect(ui_posX, ui_posY, ui_width, ui_height), "关闭引导"))
        {
            Singleton<GameGuideManager>.Instance.SaveAllPoint();
        }
        ui_posY += ui_height;
        ui_posY += ui_height;

        // GUI.Toggle returns the state after any click, so a mismatch with the current value means
        // it was clicked and the flag is flipped; the next two toggles work the same way.
        if (GUI.Toggle(new Rect(ui_posX, ui_posY, ui_width, ui_height), DebugBasic.ShowFPS, "ShowFPS") != DebugBasic.ShowFPS)
        {
            DebugBasic.ShowFPS = !DebugBasic.ShowFPS;
        }
        ui_posY += ui_height;

        ui_posY += ui_height;
        if (GUI.Toggle(new Rect(ui_posX, ui_posY, ui_width, ui_height), DebugBasic.isOpen, "ShowBasic") != DebugBasic.isOpen)
        {
            DebugBasic.isOpen = !DebugBasic.isOpen;
        }
        ui_posY += ui_height;
        ui_posY += ui_height;
        if (GUI.Toggle(new Rect(ui_posX, ui_posY, ui_width, ui_height), DebugBasic.HideLifeBarAndHeadUpNum, "Hide Bar") != DebugBasic.HideLifeBarAndHeadUpNum)
        {
            DebugBasic.HideLifeBarAndHeadUpNum = !DebugBasic.HideLifeBarAndHeadUpNum;
        }


        // Puts the scroll area in the right column three rows below y = 50; GUILayout takes no
        // absolute rect here, so the Space calls push it into place.
        ui_posX = Screen.width - 150;
        ui_posY = 50;
        ui_posY += ui_height * 3;

        GUILayout.BeginHorizontal();
        GUILayout.Space(ui_posX);
        GUILayout.BeginVertical();
        GUILayout.Space(ui_posY);
        // Ten rows tall, with the vertical scrollbar always shown; the returned position is stored
        // so scrolling persists between passes.
        scrollValue = GUILayout.BeginScrollView(scrollValue,false, true, GUILayout.Height(ui_height * 10), GUILayout.Width(ui_width + 25), GUILayout.ExpandHeight(true));

        ui_posY += ui_height;
        // The slider only edits CachedTimeScale within 0 to 1; the game's time scale changes only
        // when Apply copies it into CurrentTimeScale.
        CatGame.CachedTimeScale = GUILayout.HorizontalSlider(CatGame.CachedTimeScale, 0.0f, 1.0f);
        GUILayout.Label("TimeScale: " + CatGame.CachedTimeScale);
        if (GUILayout.Button("Apply"))
        {
            CatGame.CurrentTimeScale = CatGame.CachedTimeScale;
        }

        ui_posY += ui_height;
        // Each panel button clears isOpen and sets the panel's own flag; on the next OnGUI pass
        // the check at the top sets isOpen back to true, so closing the panel returns to this
        // expanded menu.
        if (GUILayout.Button("DebugLog", GUILayout.Height(ui_height), GUILayout.Width(ui_width)))
        {
            isOpen = false;
            DebugLog.isOpen = true;
        }
        ui_posY += ui_height;
        if (GUILayout.Button("程序功能开放", GUILayout.Height(ui_height), GUILayout.Width(ui_width)))
        {
            DebugFunction.isOpen = true;
            isOpen = false;
        }
        ui_posY += ui_height;
        if (GUILayout.Button("DebugNet", GUILayout.Height(ui_height), GUILayout.Width(ui_width)))
        {
            isOpen = false;
            DebugNet.isOpen = true;
        }
        ui_posY += ui_height;
        if (GUILayout.Button("DebugAsset", GUILayout.Height(ui_height), GUILayout.Width(ui_width)))
        {
            isOpen = false;
            DebugAsset.isOpen = true;
        }
        ui_posY += ui_height;
        if (GUILayout.Button("DebugSound", GUILayout.Height(ui_height), GUILayout.Width(ui_width)))
        {
            isOpen = false;
            DebugSound.isOpen = true;
        }
        ui_posY += ui_height;
        if (GUILayout.Button("DebugLua", GUILayout.Height(ui_height), GUILayout.Width(ui_width)))
        {
            // This button calls OpenRechargeScreen and leaves isOpen unchanged, so the menu stays
            // open.
            Singleton<ThirdPlatformManager>.Instance.OpenRechargeScreen();
        }
        ui_posY += ui_height;
        if (GUILayout.Button("DebugWindow", GUILayout.Height(ui_height), GUILayout.Width(ui_width)))
        {
            isOpen = false;
            DebugWindow.isOpen = true;
        }
        ui_posY += ui_height;
        if (GUILayout.Button("DebugScene", GUILayout.Height(ui_height), GUILayout.Width(ui_width)))
        {
            isOpen = false;
            DebugScene.isOpen = true;
        }
        ui_posY += ui_height;
        if (GUILayout.Button("ThirdPlatform", GUILayout.Height(ui_height), GUILayout.Width(ui_width)))
        {
            DebugThirdPlatform.isOpen = true;
            isOpen = false;
        }
        ui_posY += ui_height;
        if (GUILayout.Button("游戏质量", GUILayout.Height(ui_height), GUILayout.Width(ui_width)))
        {
            isOpen = false;
            DebugQuality.isOpen = true;
        }
        ui_posY += ui_height;
        if (GUILayout.Button("DebugLang", GUILayout.Height(ui_height), GUILayout.Width(ui_width)))
        {
            isOpen = false;
            DebugLang.isOpen = true;
        }
        ui_posY += ui_height;
        if (GUILayout.Button("DebugStage", GUILayout.Height(ui_height), GUILayout.Width(ui_width)))
        {
            isOpen = false;
            DebugStage.isOpen = true;
        }
        ui_posY += ui_height;
        if (GUILayout.Button("DebugFile", GUILayout.Height(ui_height), GUILayout.Width(ui_width)))
        {
            isOpen = false;
            DebugFile.isOpen = true;
        }
        GUILayout.EndScrollView();
        GUILayout.EndVertical();
        GUILayout.EndHorizontal();
    }
    #endregion
}
