/// <summary>
/// Attack outcomes: Failed is pinned at zero, and the rest count up to Resist at four.
/// </summary>
public enum EAttackResult
{
    Failed = 0,
    Normal,
    Critical,
    Buff,
    Resist
}
