namespace BuildingShow
{
    /// <summary>
    /// 生命之泉
    /// </summary>
    public interface ILifeSpring
    {
    }
}
