/// <summary>
/// 功能开放表（RefFunctionOpen）中的功能id
/// </summary>
public static class FunctionType
{
    public const int HeroTrain = (int)FunctionOpen.HeroTraining;
}
