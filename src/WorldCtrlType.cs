/// <summary>
/// Zero-based, so None is 0 and the default.
/// </summary>
public enum WorldCtrlType
{
    None,
    Move,
    Scale
}
