using System.Collections.Generic;
using LitJson;

/// <summary>
/// 技能等级
/// </summary>
public class RefSkillLevel : CatConfigDataBase<RefSkillLevel>
{
	[PrimaryKey]
	public int SkillId;//技能ID

	public int HeroId;//英雄ID

	public SkillCategory Category;//技能类别

	public SkillDmgType DmgType;//伤害类型

	public List<SkillUse> UseList;//使用方式

	public string NameKey;//名称语言Key

	public string DescriptionKey;//技能描述语言Key

	public string EffectDescriptionKey;//技能效果描述语言Key

	public int PhyPerBase;//技能基础物理伤害系数

	public int PhyFixBase;//技能基础物理伤害固定值



	public int MagPerBase;//技能基础魔法伤害系数

	public int MagFixBase;//技能基础魔法伤害固定值

	public List<int> CostIdList01;//技能消耗需求道具type


	public List<int> CostIdList02;//技能消耗需求道具type

	public List<int> CostIdList03;//技能消耗需求道具type


	public List<int> CostIdList04;//技能消耗需求道具type


	public List<int> CostBaseNumList01;//技能消耗需求道具init


	public List<int> CostBaseNumList02;//技能消耗需求道具init

	public List<int> CostBaseNumList03;//技能消耗需求道具init

	public List<int> CostBaseNumList04;//技能消耗需求道具init


	public int CostGrowthRate;//消耗增长系数

	public int PhyPerGrowthRate;//物理伤害系数增长

	public int MagPerGrowthRate;//法术伤害系数增长

	public int PhyFixGrowthRate;//物理伤害固定值增长

	public int MagFixGrowthRate;//法术伤害固定值增长

	public int RageGrowthRate;//怒气增长

	public int SuperDmgGrowthRate;//必杀伤害增长

	public int TeamEnergyGrowthRate;//战队增长

	public int CoolDownGrowthRate;//冷却时间增长

	public int shieldType;//ai盾挂载类型

	public int SummonLifeTime;//召唤时间

	public int SummonCoefficient;//召唤强度

	public int SummonGrowthRate;//召唤强度增长

	public int LastTime;//持续时间

	public int ExtraDamageByDot_f;//dot额外伤害万分比(已废弃)

	public List<int> showBuffParam;//buff的带入参数

	public List<int> showDotParam;//dot的带入参数


	public List<int> TargetBuffs;//目标buff

	public List<int> CasterBuffs;//施法者buff

	public List<int> TargetDots;//目标dot

	public List<int> CasterDots;//施法者dot

	public RefSkillLevel()
	{ }

	/// <summary>
	/// Never returns null: a missing id logs an error and yields a fresh instance whose ints are
	/// zero and whose lists are null unless the config loader fills them.
	/// </summary>
	public static RefSkillLevel GetRefData(int _id)
	{
		RefSkillLevel _result = null;
		_result = GetDataByKey(_id);
		if (null == _result)
		{
			CatDebugger.LogError(string.Format("RefSkillLevel doesn't exist key : {0}",  _id));
			_result = new RefSkillLevel();
		}
		return _result;
	}
}
