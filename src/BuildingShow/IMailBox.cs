namespace BuildingShow
{
    /// <summary>
    /// 邮箱
    /// </summary>
    public interface IMailBox
    {
    }
}
