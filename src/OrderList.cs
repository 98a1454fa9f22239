/// <summary>
/// 队伍中的站位：前、中、后
/// </summary>
public enum OrderList
{
    Front,
    Middle,
    Rear,
}
