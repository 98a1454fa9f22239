namespace BuildingShow
{
    /// <summary>
    /// 排行榜
    /// </summary>
    public interface IRank
    {
    }
}
