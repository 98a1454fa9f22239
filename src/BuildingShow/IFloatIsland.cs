namespace BuildingShow
{
    /// <summary>
    /// 飘浮之岛
    /// </summary>
    public interface IFloatIsland
    {
    }
}
