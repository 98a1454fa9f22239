/// <summary>
/// Zero-based, so None is 0 and the default.
/// </summary>
public enum SplitType
{
    None,
    Follow,
    AI
}
