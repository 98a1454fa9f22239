/// <summary>
/// 功能开启表（RefFunctionOpen）中界面分页的功能Id
/// </summary>
public enum FunctionOpenId
{
    SmeltWin_CompoundCombine = FunctionOpen.Smelter,
}
