/// <summary>
/// A building's hero station: 0 vacant, 1 heroes stationed, 2 a reward to collect, 3 free.
/// </summary>
public enum BuildingStationState
{
    Vacant = 0,
    Stationing = 1,
    Award = 2,
    Free = 3,
}
