/// <summary>
/// Names two collection counters, Crystal at zero and vigor at one.
/// </summary>
public enum CollectionType
{
    Crystal,        //剩余水晶数显示
    vigor
}
