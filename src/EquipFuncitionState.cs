/// <summary>
/// Where equipment functions are used: None, BackpackState or HeroEquipState, zero to two.
/// </summary>
public enum EquipFuncitionState
{
    None,
    BackpackState,
    HeroEquipState,
}
