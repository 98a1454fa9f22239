// 给itemuse添加最大数量
public interface IItemUseNumLimit
{
    /// <summary>
    /// 获取当前最大可使用数量（根据物品等级，数量等）
    /// </summary>
    /// <returns></returns>
    int GetCurMaxCanUseNum();
}
