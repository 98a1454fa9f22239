/// <summary>
/// Marks an animator state in which the team captain may be switched.
/// </summary>
public interface ISwitchCaptain
{
}
