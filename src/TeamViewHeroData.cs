/// <summary>
/// Five public int stats describing one hero in a team view.
/// </summary>
public struct TeamViewHeroData
{
    public int heroId;
    public int level;
    public int starNum;
    public int rankLevel;
    public int combatPower;
}
