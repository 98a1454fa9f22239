// 技能系统的命名空间（技能表现的类型都在全局命名空间里）
namespace SkillSystem
{
}
