/// <summary>
/// 属性Id（与 ActorPropertyType、属性表 RefProperties 的Id一致）
/// </summary>
public enum PropertyType
{
    PhysAtk = 8,
    MagAtk = 9,
}
