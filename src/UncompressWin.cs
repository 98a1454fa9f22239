/*
 * Shows a loading screen while resources load, with a progress bar, count text, version labels,
 * and a changing background over looping music. The widgets are kept in static fields, so outside
 * code can push progress and text through static methods. Most of these methods do nothing until
 * OnInitGUI has filled those fields. Progress also arrives through the LoadResource window
 * message, which is registered only while the window is open. Opening turns off the UI camera and
 * event system, and closing turns them back on. Update polls two timers that change the background
 * every five seconds, or on a click after at least one second.
 */
using LitJson;
using System.IO;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.UI;

public class UncompressWin : UIBaseWindow
{
    /// <summary>
    /// Static so the static setters below can reach the open window's widgets; OnInitGUI assigns
    /// them.
    /// </summary>
    private static Slider Prg_ResourceLoading;
    private static GameObject Go_Tips;
    private static Text DownloadInfoText;
    private static Text DownloadProgress;

    private static Text ClientVersionText;
    private static Text ResourceVersionText;
    private static Text ServerVersionText;
    private static Text LoadingInfoText;

    private static GameObject Go_Img;
    private static Image Img_Logo;

    /// <summary>
    /// The background texture most recently loaded by SetBackgroundImgChange.
    /// </summary>
    private Texture2D img;

    private int countCurrent;
    private int countOld;

    private FMOD.Studio.EventInstance bgm;
    /// <summary>
    /// Backgrounds are shown in this order, starting from a random entry.
    /// </summary>
    private string[] imgNameArr = new string[] { "Bg_Uncompress_01", "Bg_Uncompress_02", "Bg_Uncompress_03", "Bg_Uncompress_04", "Bg_Uncompress_05", "Bg_Uncompress_06", "Bg_Uncompress_07" };
    /// <summary>
    /// -1 means no background has been chosen yet, which makes SetBackgroundImgChange pick a random
    /// start.
    /// </summary>
    private int imgIndex = -1;
    /// <summary>
    /// Named timers that Update polls every frame; OnInitGUI creates both ids once.
    /// </summary>
    private Dictionary<string, Counter> counterDict = new Dictionary<string, Counter>();

    /// <summary>
    /// counterStart is the Time.time the timer began and counterTarget the seconds to wait. isEnd
    /// turns true once CounterStart sees more than that pass, and stays true until Restart or
    /// ResetCounter clears it.
    /// </summary>
    class Counter
    {
        public float counterStart;
        public float counterTarget;
        public bool isEnd;

        public Counter(float _counterStart, float _counterTarget, bool _isEnd)
        {
            counterStart = _counterStart;
            counterTarget = _counterTarget;
            isEnd = _isEnd;
        }

        public void SetCounter(float _counterStart, float _counterTarget, bool _isEnd)
        {
            counterStart = _counterStart;
            counterTarget = _counterTarget;
            isEnd = _isEnd;
        }

        public void ResetCounter()
        {
            counterStart = 0;
            counterTarget = 0;
            isEnd = false;
        }

        public void SetComplete()
        {
            isEnd = true;
        }

        /// <summary>
        /// Keeps the target and clears the end flag, so the same interval is timed again from the
        /// new start.
        /// </summary>
        public void Restart(float _counterStart)
        {
            counterStart = _counterStart;
            isEnd = false;
        }

        public bool GetCounterState()
        {
            return isEnd;
        }
    }
    #region 系统函数
    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        DownloadInfoText = UGUITool.GetChildControl<Text>(gameObject, "Go_ResourceLoad/Go_Tips/Txt_Content");
        DownloadProgress = UGUITool.GetChildControl<Text>(gameObject, "Go_ResourceLoad/Go_Tips/Txt_Num");
        Prg_ResourceLoading = UGUITool.GetChildControl<Slider>(gameObject, "Go_ResourceLoad/Prg_ResourceLoading");
        Go_Tips = transform.Find("Go_ResourceLoad/Go_Tips").gameObject;
        ClientVersionText = UGUITool.GetChildControl<Text>(gameObject, "Go_ResourceLoad/Go_Version0/Txt_Num");
        ResourceVersionText = UGUITool.GetChildControl<Text>(gameObject, "Go_ResourceLoad/Go_Version1/Txt_Num");
        ServerVersionText = UGUITool.GetChildControl<Text>(gameObject, "Go_ResourceLoad/Go_Version2/Txt_Num");
        LoadingInfoText = UGUITool.GetChildControl<Text>(gameObject, "Go_ResourceLoad/Txt_DownloadResource");

        Go_Img = transform.Find("Go_Img").gameObject;
        Img_Logo = UGUITool.GetChildControl<Image>(gameObject, "Go_ResourceLoad/Img_Logo");
        // Wraps the logo texture in a sprite covering the whole texture with a bottom-left pivot;
        // overrideSprite displays it in place of the Image's own sprite.
        Texture2D texture = Resources.Load("ReplacementResources/LOGO", typeof(Texture2D)) as Texture2D;
        Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
        Img_Logo.GetComponent<Image>().overrideSprite = sprite;

        // counter_01 times the five-second automatic change, and counter_02 the one-second wait
        // before a click may change the background.
        CounterInit("counter_01", 5);
        CounterInit("counter_02", 1);
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();

        // UI camera and event system stay off while this screen is open; OnPreClose and
        // OnAfterClose switch them back on.
        CameraManager.ShutUICamera();
        UGUITool.CloseEventSystem();
        WinMsg.RegisterMsg(WinMsgType.LoadResource, OnLoadResource);

        // Clears progress, count, tips and version labels left over from an earlier loading pass.
        Prg_ResourceLoading.value = 0;
        DownloadProgress.text = "0" + "/" + "0";
        DownloadInfoText.text = string.Empty;
        Go_Tips.SetActive(false);
        LoadingInfoText.gameObject.SetActive(false);

        SetClientVersion(string.Empty);
        SetResourceVersion(string.Empty);
        SetServerVersion(string.Empty);

        PlayBGM();
        SetBackgroundImgChange();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
    }

    protected override void OnDestroyGUI()
    {
        base.OnDestroyGUI();
    }

    protected override void OnPreClose()
    {
        UGUITool.OpenEventSystem();
        WinMsg.UnregisterMsg(WinMsgType.LoadResource, OnLoadResource);
        base.OnPreClose();
    }

    protected override void OnAfterClose()
    {
        base.OnAfterClose();
        CameraManager.OpenUICamera();

        StopBGM();
    }

    #endregion

    #region 订阅
    protected override void AddSubscribe()
    {
        base.AddSubscribe();
    }

    protected override void Update()
    {
        base.Update();

        // Both timers are checked every frame; a timer past its target stays ended until it is
        // restarted.
        CounterStart("counter_01");
        CounterStart("counter_02");

        // Five seconds after the last change the image moves on and counter_01 starts again;
        // counter_02 is not touched here.
        if (GetCounterState("counter_01"))
        {
            SetBackgroundImgChange();
            CounterRestart("counter_01");
        }

        // A click changes the image only once counter_02 has ended. It restarts both timers, so
        // the automatic change waits five seconds again. For example, with timers started at 0 s,
        // a click at 0.5 s does nothing. A click at 2 s changes the image, and the next automatic
        // change follows after 7 s.
        if (Input.GetMouseButtonDown(0))
        {
            if(GetCounterState("counter_02"))
            {
                SetBackgroundImgChange();
                CounterRestart("counter_01");
                CounterRestart("counter_02");
            }
        }
    }

    /// <summary>
    /// Two arguments are a done count and a total; one argument is a percent. Both must be boxed
    /// ints for the unboxing casts. The bar only moves forward: (30, 120) sets 0.25 and text
    /// 30/120, a later (40) sets 0.4, and a smaller value afterwards leaves it unchanged.
    /// </summary>
    private void OnLoadResource(params object[] _objs)
    {
        if(_objs.Length == 2)
        {
            float t = (int)_objs[0]* 1.0f / (int) _objs[1];
            Prg_ResourceLoading.value = Prg_ResourceLoading.value < t ? t : Prg_ResourceLoading.value;
            DownloadProgress.text = (int)_objs[0] + "/" + (int)_objs[1];
        }
        else if(_objs.Length == 1)
        {
            float t = (int)_objs[0] * 0.01f;
            Prg_ResourceLoading.value = Prg_ResourceLoading.value < t ? t : Prg_ResourceLoading.value;
        }
    }

    #endregion

    /// <summary>
    /// The bar takes the larger of its value and count over total, so 3 of 12 gives 0.25 with text
    /// 3/12.
    /// </summary>
    public static void UpdateProgress(int _count, int _totalCount)
    {
        if(Prg_ResourceLoading != null)
        {
            float t = _count * 1.0f / _totalCount;
            Prg_ResourceLoading.value = Prg_ResourceLoading.value < t ? t : Prg_ResourceLoading.value;
        }

        if(DownloadProgress != null)
        {
            DownloadProgress.text = _count + "/" + _totalCount;
        }
    }

    /// <summary>
    /// Takes the fraction directly and, like the other updates, never moves the bar backwards.
    /// </summary>
    public static void UpdateProgress2(float progress)
    {
        if (Prg_ResourceLoading != null)
        {
            Prg_ResourceLoading.value = Prg_ResourceLoading.value < progress ? progress : Prg_ResourceLoading.value;
        }
    }

    public static void HideProgressTip()
    {
        if(DownloadProgress != null)
        {
            DownloadProgress.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the count text again if HideProgressTip hid it, and writes the tip in place of the
    /// count.
    /// </summary>
    public static void UpdateProgressTip(string _tip)
    {
        if(DownloadProgress != null)
        {
            if(!DownloadProgress.gameObject.activeSelf)
            {
                DownloadProgress.gameObject.SetActive(true);
            }
            DownloadProgress.text = _tip;
        }
    }

    /// <summary>
    /// The first call picks a random index; each later call steps to the next name and wraps to 0
    /// after the last. A new sprite is created from the loaded texture on every change.
    /// </summary>
    private void SetBackgroundImgChange()
    {
        Image imageBg = UGUITool.GetChildControl<Image>(Go_Img, "Img_ImageBg");
        if (imgIndex == -1)
            imgIndex = UnityEngine.Random.Range(0, imgNameArr.Length - 1);
        else
            imgIndex++;

        if (imgIndex == imgNameArr.Length)
            imgIndex = 0;

        img = Resources.Load("Game/UI/LoadingResources/" + imgNameArr[imgIndex], typeof(Texture2D)) as Texture2D;
        Sprite sprite = Sprite.Create(img, new Rect(0, 0, img.width, img.height), new Vector2(0, 0));
        imageBg.GetComponent<Image>().overrideSprite = sprite;
    }

    private void SetBGM()
    {
        FMODUnity.RuntimeManager.LoadBank_UncompressWin("MasterBank.strings");
        FMODUnity.RuntimeManager.LoadBank_UncompressWin("MasterBank");
        FMODUnity.RuntimeManager.LoadBank_UncompressWin("music_decompress");
    }

    /// <summary>
    /// Banks are loaded before the event instance is created from its path; bgm keeps the instance
    /// for StopBGM.
    /// </summary>
    private void PlayBGM()
    {
        SetBGM();
        bgm = FMODUnity.RuntimeManager.CreateInstance("event:/music/music_decompress");
        bgm.start();
    }

    private void StopBGM()
    {
        // Stops with fade-out and releases the instance, which FMOD destroys once it has stopped.
        bgm.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        bgm.release();
    }

    public static void SetClientVersion(string _content)
    {
        if(ClientVersionText != null)
        {
            ClientVersionText.text = _content;
        }
    }

    public static void SetResourceVersion(string _content)
    {
        if (ResourceVersionText != null)
        {
            ResourceVersionText.text = _content;
        }
    }

    public static void SetServerVersion(string _content)
    {
        if (ServerVersionText != null)
        {
            ServerVersionText.text = _content;
        }
    }

    /// <summary>
    /// The text is written even when _isActive is false, and then hidden, since false is the
    /// default.
    /// </summary>
    public static void SetLoadingInfo(string _content,bool _isActive = false)
    {
        if(LoadingInfoText != null)
        {
            LoadingInfoText.text = _content;
            LoadingInfoText.gameObject.SetActive(_isActive);
        }
    }

    /// <summary>
    /// Writes the same Text as SetDownloadInfo; SetShowTip and SetShowDownloadTip likewise toggle
    /// the same object.
    /// </summary>
    public static void SetTipInfo(string _content)
    {
        if(DownloadInfoText != null)
        {
            DownloadInfoText.text = _content;
        }
    }

    public static void SetShowTip(bool _isActive)
    {
        if(Go_Tips != null)
        {
            Go_Tips.SetActive(_isActive);
        }
    }

    public static void SetDownloadInfo(string _content)
    {
        if(DownloadInfoText != null)
        {
            DownloadInfoText.text = _content;
        }
    }

    public static void SetShowDownloadTip(bool _isActive)
    {
        if(Go_Tips != null)
        {
            Go_Tips.SetActive(_isActive);
        }
    }

    /// <summary>
    /// Returns the bar to 0; the update methods above can only raise it.
    /// </summary>
    public static void ReSetProgress()
    {
        Prg_ResourceLoading.value = 0;
    }


    /// <summary>
    /// An id that already exists logs a warning and keeps its current timer.
    /// </summary>
    private void CounterInit(string _counterId, int _target)
    {
        if (!IsCounterExist(_counterId))
        {
            Counter counter = new Counter(Time.time, _target, false);
            counterDict.Add(_counterId, counter);
        }
        else
        {
            Debug.LogWarning(string.Format("Counter was already exist! ID : {0}",_counterId));
        }
    }

    /// <summary>
    /// Marks the timer ended once more than counterTarget seconds have passed since counterStart;
    /// with start 10 and target 5, it ends on the first frame after 15.
    /// </summary>
    private void CounterStart(string _counterId)
    {
        if(!IsCounterExist(_counterId))
        {
            Debug.LogWarning(string.Format("Counter is not exist! Can not start counting. ID : {0}", _counterId));
            return;
        }

        float t = Time.time - counterDict[_counterId].counterStart;
        if (t > counterDict[_counterId].counterTarget)
        {
            counterDict[_counterId].SetComplete();
        }
    }

    private void CounterRestart(string _counterId)
    {
        if(!IsCounterExist(_counterId))
        {
            Debug.LogWarning(string.Format("Counter is not exist! Can not be restart. ID : {0}", _counterId));
            return;
        }
        counterDict[_counterId].Restart(Time.time);
    }

    private void CounterReset(string _counterId)
    {
        if(!IsCounterExist(_counterId))
        {
            Debug.LogWarning(string.Format("Counter is not exist! Can not be reset. ID : {0}", _counterId));
            return;
        }
        counterDict[_counterId].ResetCounter();
    }

    private bool IsCounterExist(string _counterId)
    {
        if(!counterDict.ContainsKey(_counterId))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Unknown ids read as not ended.
    /// </summary>
    private bool GetCounterState(string _counterId)
    {
        return IsCounterExist(_counterId) && counterDict[_counterId].isEnd;
    }
}
