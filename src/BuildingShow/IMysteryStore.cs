namespace BuildingShow
{
    /// <summary>
    /// 神秘商店
    /// </summary>
    public interface IMysteryStore
    {
    }
}
