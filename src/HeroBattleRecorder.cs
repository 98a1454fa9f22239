/// <summary>
/// Mutable value type holding a player name and one hero's id, levels and HeroHurt.
/// </summary>
public struct HeroBattleRecorder
{
    public string playerName;
    public int HeroId;
    public int HeroLevel;
    public int HeroStarLevel;
    public int HeroHurt;
}
