/// <summary>
/// 道具获取途径的来源形式
/// </summary>
public static class ChallengeForm
{
    // 关卡掉落
    public const ItemAcquiringType Stage = ItemAcquiringType.stage;
}
