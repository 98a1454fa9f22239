/// <summary>
/// Zero-based, so Once is 0 and the default trigger type.
/// </summary>
public enum TimerTriggerType
{
    Once,
    FixedInterval,
    DeltaTime
}
