using UnityEngine;

/// <summary>
/// Developer settings for entering scenes: a forced scene or model name used when a test entry is
/// made, the level being played, and whether effects are shown.
/// </summary>
public class DebugScene : MonoBehaviour
{
    public static bool isOpen = false;
    public static bool isTestEnter = false;

    public static bool ForceSceneName = false;
    public static string UseSceneName = string.Empty;
    public static bool ForceRaceName = false;
    public static string UseRaceName = string.Empty;
    public static string DefaultPlayerId = string.Empty;

    // The challenge id of the level entered, as text; isEnterNextStage tells it followed the last.
    public static string LevelId = string.Empty;
    public static bool isEnterNextStage = false;
    public static bool WhiteBoxScene = false;

    // Effects are still pooled and handed out, but their particles and animators stay switched off.
    public static bool StopEffect = false;
}
