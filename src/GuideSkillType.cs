/// <summary>
/// Guide skill kinds None, RageSkill, MobaSkill and TeamSkill, numbered zero to three.
/// </summary>
public enum GuideSkillType
{
    None,
    RageSkill, 
    MobaSkill, 
    TeamSkill  
}
