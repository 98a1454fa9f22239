/// <summary>
/// None is 1, not 0, so default(FormulaType) names no member.
/// </summary>
public enum FormulaType
{
    None = 1,
    Add = 2,            // 一级属性u加成，为string
    Per = 3,            // 在哪个基础之上加成，是什么值，为string
    Dot = 4,            // 灼烧，为bool
    ShieldStrength = 5, // 护盾强度，为double
    ShieldHurt = 6,     // 护盾伤害，为double
    HurtType = 7,       // 伤害类型，为int
    ShowPer = 8,        // 显示为百分比，为int
}
