/// <summary>
/// Only -1 and 1 are named, so the default 0 names neither direction.
/// </summary>
public enum cloudDirection
{
    FromRight = -1,
	FromLeft = 1,
}
