/// <summary>
/// None is 0 and the default for an unset action state.
/// </summary>
public enum EAIActionState
{
    None,
    Idle, //待机
    AttackCombo, //普通攻击
    CastSkill, //释放技能
    Move //移动
}
