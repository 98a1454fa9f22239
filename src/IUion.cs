/// <summary>
/// 建筑：联盟
/// </summary>
public interface IUion
{
}
