/// <summary>
/// Holds six skill levels; Reset sets each to 1, whereas a default struct leaves them all at 0.
/// </summary>
public struct SkillTrainData
{
    public int specialLevel;
    public int mobaLevel01;
    public int mobaLevel02;
    public int rageLevel01;
    public int rageLevel02;
    public int rageLevel03;

    public void Reset()
    {
        specialLevel = 1;
        mobaLevel01 = 1;
        mobaLevel02 = 1;
        rageLevel01 = 1;
        rageLevel02 = 1;
        rageLevel03 = 1;
    }
}
