/// <summary>
/// Default is zero, and the other surfaces take explicit ids twenty-one to thirty-one.
/// </summary>
public enum GroundMaterial
{
    Default,
    Water = 21,
    Metal = 22,
    Wood = 23,
    Blood = 24,
    Dusty = 25,
    Marble = 26,
    Muddy = 27,
    Rocky = 28,
    Sandy = 29,
    Stone = 30,
    Grass = 31
}
