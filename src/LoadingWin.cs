/*
 * Shows a loading screen that, while open, turns off the UI camera and the event system, listens
 * for LoadResource messages and copies their integer progress to a slider and to the Progress
 * property. When subscriptions are added it picks the next loading entry and loads a background
 * prefab. In UGC mode the background is a fixed one; otherwise it is the entry's own, with the
 * actor title and description text shown. The background is instantiated behind the window and
 * kept so it can be destroyed on close. Static helpers open and close the window through the
 * window controller, and closing turns input and the UI camera back on.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using LuaInterface;

public class LoadingWin : UIBaseWindow
{
    public static string loadingWinName = "LoadingWin";

    /// <summary>
    /// Slider under Go_ResourceLoad; its state is reset on every open and it is advanced by
    /// OnLoadResource.
    /// </summary>
    private LoadingSliderCtrl mLoadingSliderCtrl;

    /// <summary>
    /// Background instance created in AddSubscribe. It is parented to this window's parent, not to
    /// the window, so it is not removed with the window and has to be destroyed explicitly in
    /// OnPreClose.
    /// </summary>
    private GameObject mGoBindBg;

    private GameObject goDescription;
    private Text mTxtTitle;
    private Text mTxtDesc;
    private Text Txt_FirstLoginTip;
    private Image Img_Logo;

    /// <summary>
    /// Entry picked in AddSubscribe; its Id names the background asset, and ShowWinInfo reads its
    /// ActorId and LanguageKeys.
    /// </summary>
    private RefLoadingLanguage mBingLoadingLanguage;

    /// <summary>
    /// Last progress value received; set back to 0 on each open so Progress never reports the
    /// previous load.
    /// </summary>
    private int __progress = 0;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        mLoadingSliderCtrl = UGUITool.GetChildControl<LoadingSliderCtrl>(gameObject, "Go_ResourceLoad");

        goDescription = transform.Find("Go_txt").gameObject;
        mTxtTitle = UGUITool.GetChildControl<Text>(gameObject, "Go_txt/Go_text/Txt_Title");
        mTxtDesc = UGUITool.GetChildControl<Text>(gameObject, "Go_txt/Go_text/Txt_text");
        Txt_FirstLoginTip = UGUITool.GetChildControl<Text>(gameObject, "Txt_FirstLoginTip");
        Img_Logo = UGUITool.GetChildControl<Image>(gameObject, "Img_Logo");
        // The logo comes from Resources at runtime, and Sprite.Create wraps the whole texture with
        // its pivot at the bottom-left corner (0,0).
        Texture2D logoTexture = Resources.Load("ReplacementResources/LOGO", typeof(Texture2D)) as Texture2D;
        Sprite spLogo = Sprite.Create(logoTexture, new Rect(0, 0, logoTexture.width, logoTexture.height), new Vector2(0, 0));
        Img_Logo.GetComponent<Image>().overrideSprite = spLogo;
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
        __progress = 0;

        // The UI camera and event system stay off for as long as the screen is open; OnPreClose
        // re-enables the event system and OnAfterClose reopens the camera.
        CameraManager.ShutUICamera();
        UGUITool.CloseEventSystem();
        mLoadingSliderCtrl.ResetProgressState();
        // The handler is removed both in OnPreClose and in OnDestroyGUI.
        WinMsg.RegisterMsg(WinMsgType.LoadResource, OnLoadResource);
        // The first-login tip is visible only in a Novice dungeon and is hidden again in
        // OnPreClose.
        Txt_FirstLoginTip.gameObject.SetActive(Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Novice);
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }

    protected override void OnDestroyGUI()
    {
        base.OnDestroyGUI();
        WinMsg.UnregisterMsg(WinMsgType.LoadResource, OnLoadResource);
    }

    protected override void OnPreClose()
    {
        // Needed because the background is a sibling of this window, not a child of it.
        Destroy(mGoBindBg);

        WinMsg.UnregisterMsg(WinMsgType.LoadResource, OnLoadResource);
        UGUITool.OpenEventSystem();
        base.OnPreClose();
        Txt_FirstLoginTip.gameObject.SetActive(false);
    }

    protected override void OnAfterClose()
    {
        CameraManager.OpenUICamera();
        base.OnAfterClose();
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();

        // Picks the next entry; the two branches below decide which background asset is then
        // loaded.
        mBingLoadingLanguage = RefLoadingLanguage.GetNextShowLoadingBg();
        GameObject bindBg = Singleton<LocalAssetMgr>.Instance.Load_LoadScenes(mBingLoadingLanguage.Id, false);

        // UGC mode hides the actor title and description and uses the fixed Loading_UGC background
        // instead of the entry's own.
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode)
        {
            goDescription.gameObject.SetActive(false);
            bindBg = Singleton<LocalAssetMgr>.Instance.Load_LoadScenes("Loading_UGC", false);
        }
        else
        {
            goDescription.gameObject.SetActive(true);
            ShowWinInfo();
            bindBg = Singleton<LocalAssetMgr>.Instance.Load_LoadScenes(mBingLoadingLanguage.Id, false);
        }

        if (null != bindBg)
        {
            // If the load returned null no background is created this time, and mGoBindBg is left
            // as it was.
            GameObject go = UnityEngine.Object.Instantiate(bindBg) as GameObject;
            mGoBindBg = go;
            // First sibling under the shared parent, so it renders behind the window, which is
            // moved to last sibling just below.
            go.transform.SetParent(this.transform.parent);
            go.SetActive(true);
            go.transform.localScale = Vector3.one * 108;
            // Instantiate gives the clone a "(Clone)" suffix; this restores the prefab's plain
            // name.
            go.name = bindBg.name;
            go.transform.localPosition = Vector3.zero;
            go.transform.SetAsFirstSibling();
        }

        transform.SetAsLastSibling();

        bindBg = null;
    }

    /// <summary>
    /// Last value delivered by a LoadResource message, or 0 until the first message after opening.
    /// </summary>
    public int Progress
    {
        get { return __progress; }
    }


    /// <summary>
    /// Expects the first argument to be a boxed int. An empty array or a value of any other type
    /// throws before the slider is touched.
    /// </summary>
    private void OnLoadResource(params object[] _objs)
    {
        int progress = (int)_objs[0];
        __progress = progress;

        mLoadingSliderCtrl.SetProgress(progress);
    }

    private void ShowWinInfo()
    {
        // The title is the entry actor's localized name, and the body text is the entry's
        // localized language key.
        RefActor refActor = RefActor.GetRefData(mBingLoadingLanguage.ActorId);
        mTxtTitle.text = GameMessage.GetLang(refActor.Name);
        mTxtDesc.text = GameMessage.GetLang(mBingLoadingLanguage.LanguageKeys);

    }

    /// <summary>
    /// Looks the window up by its fixed name through the window controller.
    /// </summary>
    public static LoadingWin LoadingWindow
    {
        get { return Singleton<UIWindowController>.Instance.GetWindow<LoadingWin>(loadingWinName); }
    }

    public static void OpenLoadingWindow()
    {
        Singleton<UIWindowController>.Instance.OpenLoadingWindow(loadingWinName);
    }

    public static void CloseLoadingWindow()
    {
        Singleton<UIWindowController>.Instance.CloseLoadingWindow(loadingWinName);
    }

}
