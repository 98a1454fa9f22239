/// <summary>
/// A building's hero station: 0 vacant (free to take heroes), 1 heroes stationed, 2 a reward to
/// collect.
/// </summary>
public enum BuildingStationState
{
    Vacant = 0,
    Stationing = 1,
    Award = 2,
    Free = Vacant,
}
