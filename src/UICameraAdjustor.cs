/*
 * Classifies the screen aspect into one of two UI design ratios and keeps the result in static
 * fields. CalcResolution picks the ratio, RecordScreenData stores the design size and the
 * deltaHeight stretch factor, AdjustScreen hands that factor to every enabled camera, and
 * GetResolution turns the ratio into the table key. Until CalcResolution runs, the fields hold
 * their initial 9:16 values with deltaHeight 1.
 */
using UnityEngine;
using System.Reflection;

/// <summary>

/// Resolution adjustor

/// </summary>

public class UICameraAdjustor : MonoBehaviour
{

    public enum ResolutionRatio
    {
        Ratio_9_16 = 0,
        Ratio_16_9 = 1,
    }

    private static int showWidth = 0;
    public static int ShowWidth
    {
        get
        {
            return showWidth;
        }
    }
    private static int showHeight = 0;
    public static int ShowHeight
    {
        get
        {
            return showHeight;
        }
    }
    private static float deltaHeight = 1;
    public static float DeltaHeight
    {
        get
        {
            return deltaHeight;
        }
    }
    private static ResolutionRatio resolution = ResolutionRatio.Ratio_9_16;
    public static ResolutionRatio Resolution
    {
        get
        {
            return resolution;
        }
    }

    public static bool IsHD()
    {

        // Force_HD is checked first, so it wins when both debug flags are set; otherwise any
        // quality level up to Low counts as not HD.
        if (DebugWindow.Force_HD)
            return true;
        if (DebugWindow.Force_ND)
            return false;

        var qualityLevel = Singleton<CatQualitySetting>.Instance.GetQualityLevel();
        if (qualityLevel <= QualityLevel.Low)
        {
            return false;
        }

        return true;
    }

    /// <summary>

    /// resolution用于影响表的加载

    /// </summary>

    public static string GetResolution()
    {

        // Debug override first; any unlisted ratio falls back to 9_16.
        if (DebugWindow.ForceRes_9_16)
            return "9_16";

        switch (resolution)
        {
            case ResolutionRatio.Ratio_9_16:
                return "9_16";
            case ResolutionRatio.Ratio_16_9:
                return "16_9";
            default:
                return "9_16";
        }
    }

    /// <summary>

    /// UI界面为9:16,如果屏幕分辨率不是9:16则做拉伸。

    /// 通过width and height 比例决定使用哪组Ratio

    /// 因为 resolution 用于影响表的加载，所以必须要使用这一套方案

    /// </summary>

    public static void CalcResolution()
    {
        // Integer math truncates: 1080x1920 gives 56 and 1080x2340 gives 46, both 9:16; 1200x1920
        // gives 62 and 1920x1080 gives 177, both 16:9.
        int uiRatio = 100 * Screen.width / Screen.height;
        CatDebugger.LogWarning(string.Format("width:{0}, height:{1}", Screen.width, Screen.height));

        if (DebugWindow.ForceRes_9_16)
        {
            RecordScreenData(9, 16, ResolutionRatio.Ratio_9_16);
            return;
        }

        if (uiRatio <= 57) // 9:16
        {
            RecordScreenData(9, 16, ResolutionRatio.Ratio_9_16);
            return;
        }

        // Every wider ratio, 178 and above included, uses 16:9.
        RecordScreenData(16, 9, ResolutionRatio.Ratio_16_9);
    }

    private static void RecordScreenData(int _width, int _height, ResolutionRatio _ratio)
    {
        showWidth = _width;
        showHeight = _height;
        resolution = _ratio;

        Vector2 deviceSize = new Vector2(Screen.width, Screen.height);
        // Device aspect divided by design aspect: 1080x2340 against 9:16 gives 1080*16/(2340*9) ≈
        // 0.82, and an exact 9:16 screen gives 1.
        deltaHeight = deviceSize.x * showHeight / (deviceSize.y * showWidth);
    }

    /// <summary>

    /// UI界面为9:16,如果屏幕分辨率不是9:16则做拉伸。

    /// 通过Camera.orthographicSize进行缩放,把超出范围的重新归置镜头位置

    /// </summary>

    public static void AdjustScreen()
    {
        Camera[] cameraArray = Camera.allCameras;

        foreach (var camera in cameraArray)
        {
            camera.AdjustScreen(DeltaHeight);
        }
    }
    private static MethodInfo s_GetSizeOfMainGameView;
    private static int mSizeFrame = -1;
    private static Vector2 mGameSize = Vector2.one;
    /// <summary>

    /// Screen.width and Screen.height are unreliable in the editor. Here is some Unity hackery to get around this.

    /// </summary>

    public static Vector2 GetMainGameViewSize()
    {
        // Result cached per frame; the reflected method is looked up once and kept. The lookup
        // needs the UnityEditor assembly, so this is for editor use.
        int frame = Time.frameCount;
        if (mSizeFrame != frame)
        {
            mSizeFrame = frame;
            if (s_GetSizeOfMainGameView == null)
            {
                System.Type type = System.Type.GetType("UnityEditor.GameView,UnityEditor");
                s_GetSizeOfMainGameView = type.GetMethod("GetSizeOfMainGameView", BindingFlags.NonPublic | BindingFlags.Static);
            }
            mGameSize = (Vector2)s_GetSizeOfMainGameView.Invoke(null, null);
        }
        return mGameSize;
    }
}
