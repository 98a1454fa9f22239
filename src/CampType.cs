/// <summary>
/// Sides: Player and DUMMYCAMP1 are actor group ids (the player's group is 1); atkSide and
/// defSide mark a camp position's side.
/// </summary>
public enum CampType
{
    Player = 1,
    DUMMYCAMP1 = 2,
    atkSide = 3,
    defSide = 4,
}
