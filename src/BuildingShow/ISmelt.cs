namespace BuildingShow
{
    /// <summary>
    /// 冶炼厂
    /// </summary>
    public interface ISmelt
    {
    }
}
