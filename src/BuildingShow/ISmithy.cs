namespace BuildingShow
{
    /// <summary>
    /// 铁匠铺
    /// </summary>
    public interface ISmithy
    {
    }
}
