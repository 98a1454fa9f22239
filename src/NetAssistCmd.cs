/// <summary>
/// Has no fields, and its Clear method does nothing.
/// </summary>
public class NetAssistCmd
{
	public void Clear()
    {
    }
}
