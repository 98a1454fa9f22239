/// <summary>
/// Team skill.
/// 组合技类型
/// 组合技
/// 特殊组合技
/// 
/// </summary>
public enum TeamSkillType
{
	TeamSkill,
	FinalSkill
}
	
	/// 组合技开启状态
	public enum TeamSkill_Statu
	{
		Never,//未开启
		Under,//开启了
		Over,//可开启
	}
	// 技能框项定义
	public enum ListItemSkill
	{
	  PartTeam,    //团队任务进度
	  PartGeneral,//普通任务进度
	}
