/// <summary>
/// 普通攻击事件处理
/// 因为普通攻击的移植和一般动作不一样，有一些状态限制不能攻击而要下个动作而要用这个特殊处理
/// </summary>
public interface INormalAttackHandler : ICatGameInputHandler
{
    /// <summary>
    /// The bool result lets the caller see whether the input was taken.
    /// </summary>
    bool OnNormalAttackInput();
}
