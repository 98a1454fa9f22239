namespace BuildingShow
{
    /// <summary>
    /// 联盟
    /// </summary>
    public interface IUion
    {
    }
}
