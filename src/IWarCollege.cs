/// <summary>
/// 建筑：军事学院
/// </summary>
public interface IWarCollege
{
}
