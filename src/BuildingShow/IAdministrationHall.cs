namespace BuildingShow
{
    /// <summary>
    /// 管理指挥中心
    /// </summary>
    public interface IAdministrationHall
    {
    }
}
