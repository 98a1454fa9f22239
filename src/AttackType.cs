/// <summary>
/// Whether a skill phase is a normal attack or a skill, for the damage bonuses that apply.
/// </summary>
public enum AttackType
{
    NormalAttack = 0,
    Skill,
}
