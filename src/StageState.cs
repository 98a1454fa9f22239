/// <summary>
/// Zero-based, so a default StageState is Lock.
/// </summary>
public enum StageState
{
    Lock,
    Unlock,
    Pass
}
