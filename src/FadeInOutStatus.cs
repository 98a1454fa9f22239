/// <summary>
/// Fade modes; the four AfterCollision variants take the values three to six.
/// </summary>
public enum FadeInOutStatus
{
    In,
	Out,
	InOut,
    In_OutAfterCollision,
    InAfterCollision,
    OutAfterCollision,
    InOutAfterCollision,
}
