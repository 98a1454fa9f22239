namespace BuildingShow
{
    /// <summary>
    /// 水晶采集
    /// </summary>
    public interface ICrystalCollector
    {
    }
}
