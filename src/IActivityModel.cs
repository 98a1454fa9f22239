/// <summary>
/// A single method that requests the open service activity and returns nothing.
/// </summary>
public interface IActivityModel
{
    void RequestOpenServiceActivity ();
}
