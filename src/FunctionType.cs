/// <summary>
/// 功能开启表（RefFunctionOpen）中的功能Id
/// </summary>
public static class FunctionType
{
    public const int HeroTrain = (int)FunctionOpen.HeroTraining;
}
