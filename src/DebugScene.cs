/// <summary>
/// Developer switches for entering a dungeon directly: the level to enter, forced scene and
/// actor model names, and turning effects off. All are off by default.
/// </summary>
public static class DebugScene
{
    public static bool isOpen = false;
    public static bool isTestEnter = false;
    public static bool isEnterNextStage = false;
    public static string LevelId = string.Empty;
    public static string DefaultPlayerId = string.Empty;

    public static bool WhiteBoxScene = false;
    public static bool ForceSceneName = false;
    public static string UseSceneName = string.Empty;
    public static bool ForceRaceName = false;
    public static string UseRaceName = string.Empty;

    public static bool StopEffect = false;
}
