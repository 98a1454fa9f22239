/// <summary>
/// 属性类型常量
/// </summary>
public static class Attr
{
    public static class ATTR_TYPE
    {
        // 无属性
        public const ActorPropertyType NONE = ActorPropertyType.None;
    }
}
