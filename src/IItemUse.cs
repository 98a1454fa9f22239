/// <summary>
/// 道具使用的统一接口
/// </summary>
public interface IItemUse
{
    // 使用
    void Use(int itemNum);
}
