/// <summary>
/// 建筑：兽栏训练
/// </summary>
public interface IBeastTraining
{
}
