namespace BuildingShow
{
    /// <summary>
    /// 能量之泉
    /// </summary>
    public interface IEnergySpring
    {
    }
}
