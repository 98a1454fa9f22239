/// <summary>
/// Trial kinds one to six; poison here is three, unlike DotType.Poison, which is one.
/// </summary>
public enum ETrialType
{
    physOnly = 1,
    magicOnly = 2,
    poison = 3,
    burning = 4,
    bleeding = 5,
    plague = 6,
}
