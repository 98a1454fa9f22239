/// <summary>
/// Escape按钮统一响应策略,此接口都会响应玩家点击Escape按钮,按照优先级
/// </summary>
public interface IEscapeClickHandler
{
    /// <summary>
    /// /响应Escape
    /// </summary>
    /// <returns>true:响应成功,false:响应失败,false的响应源要看开发者提供的执行优先级</returns>
    bool OnEscapeClick();
}
