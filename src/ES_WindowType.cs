/// <summary>
/// Zero-based enums for window animation style, the environment a window belongs to, and window
/// kind.
/// </summary>
public enum WindowAnimaType
{
    None,
    Position,
    Scale,
    Alpha,
    ScaleAndAlpha,
    Custom
}

public enum WindowEnvironment
{
    Launch,
    Login,
    LevelSelect,
    MainCity,
    Dungeon,
    Common
}

public enum WindowType
{
    Normal,
    Modal,
    Tips,
    System,
    CatDebugger,
    Flag,
    Default
}
