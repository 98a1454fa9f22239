/// <summary>
/// 飘字提示的样式（NotifyControl_ 后的序号）
/// </summary>
public static class NotifyPosType
{
    public const int MIDDLE = 2;
}
