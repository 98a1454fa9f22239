/// <summary>
/// 角色属性Id（与 ActorPropertyType、属性表 RefProperties 的Id一致）
/// </summary>
public enum EActorProperty
{
    MaxHp = 6,
    P_Attack = 8,
    M_Attack = 9,
    P_Defend = 14,
    M_Defend = 15,
}
