namespace BuildingShow
{
    /// <summary>
    /// 抽卡
    /// </summary>
    public interface ILuckDraw
    {
    }
}
