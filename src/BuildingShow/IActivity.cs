namespace BuildingShow
{
    /// <summary>
    /// 活动
    /// </summary>
    public interface IActivity
    {
    }
}
