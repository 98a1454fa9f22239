/// <summary>
/// Gameplay mode, unset, standalone or online, numbered zero to two.
/// </summary>
public enum GameplayType
{
    None,
    Standalone,
    Online
}
