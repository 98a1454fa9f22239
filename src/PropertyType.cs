/// <summary>
/// 属性表(RefProperties)中属性的id。
/// </summary>
public enum PropertyType
{
    /// <summary>
    /// Values equal ActorPropertyType's, so casting between the two keeps the member.
    /// </summary>
    PhysAtk = ActorPropertyType.PhysAtk,
    MagAtk = ActorPropertyType.MagicAtk
}
