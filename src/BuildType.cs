/// <summary>
/// What stands on a camp position: the headquarters, a barrack or a trap.
/// </summary>
public enum BuildType
{
    HQ = 0,
    barrack,
    trap,
}
