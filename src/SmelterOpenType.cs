/// <summary>
/// Explicit values 1 and 2 leave 0, the default, unnamed.
/// </summary>
public enum SmelterOpenType
{
    CombineWin = 1,
    RecycleWin = 2
}
