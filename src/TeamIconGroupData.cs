/// <summary>
/// Wraps one int array; a default instance holds null, not an empty array.
/// </summary>
public struct TeamIconGroupData
{
    public int[] heroIconIdArray;
}
