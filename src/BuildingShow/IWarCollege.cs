namespace BuildingShow
{
    /// <summary>
    /// 战争学院
    /// </summary>
    public interface IWarCollege
    {
    }
}
