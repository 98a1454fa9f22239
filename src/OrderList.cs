/// <summary>
/// 队伍站位：前、中、后
/// </summary>
public enum OrderList
{
    Front = 0,
    Middle = 1,
    Rear = 2,
}
