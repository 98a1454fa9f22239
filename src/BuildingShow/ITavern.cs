namespace BuildingShow
{
    /// <summary>
    /// 招募处
    /// </summary>
    public interface ITavern
    {
    }
}
