using System.Collections;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 技能阶段
/// </summary>
public class RefSkillPhase : CatConfigDataBase<RefSkillPhase>
{
	[PrimaryKey]
	public int Id;//阶段ID

	public int SuperDamage;//必杀伤害

	public int TeamSkillEnerge;//战队技能能量

	public int ComboCount;//连击数

	public List<int> CasterBuffs;//施法者BUFF
	public List<int> Buffs;//技能命中BUFF
	public int AttackEffectId;//击中效果
	public List<int> audioList;//音效
	/// <summary>
	/// Rates pair by index with audioList, so both lists should keep the same length.
	/// </summary>
	public List<float> audioPitchList;//技能音效播放速率,括号内为三个音效播放速率分别为[1,1,1],默认为1,1,1

	public List<int> CasterDots;//施法者DOT
	public List<int> Dots; //技能挂载DOT
	public List<int> Shields; //反伤技能挂载
	public List<int> CasterShields;//施法者挂载的护盾

	public int IgnoreSuperArmor;//无视霸体

	public List<int> BuffSetForDamage;//命中Buff有无配对触发伤害

	/// <summary>
	/// The _f suffix marks a value in ten-thousandths, so 2500 means 25%.
	/// </summary>
	public int ExtraDamageByBuff_f;//命中Buff有无配对触发此伤害的额外伤害万分比

	public List<int> DotSetForDamage; //命中Dot有无配对触发伤害

	public int ExtraDamageByDot_f; //命中Dot有无配对触发此伤害的额外伤害万分比

	public List<int> BuffSetForBuff; //命Buff有无配对触发伤害

	public List<int> ExtraBuffByBuff; //命中Buff有无配对触发此Buff的额外Buff

	public List<int> DotSetForBuff; //命中Dot有无配对触发Buff

	public List<int> ExtraBuffByDot; //命中Dot有无配对触发此Buff的额外Buff

	public List<int> BuffSetForDot; //命中Buff有无配对触发Dot

	public List<int> ExtraDotByBuff; //命中Buff有无配对触发此Dot的额外Dot

	public List<int> DotSetForDot; //命中Dot有无配对触发Dot

	public List<int> ExtraDotByDot; //命中Dot有无配对触发此Dot额外的Dot

	public int AddAnger;//技能能量值

	public AttackType AttackType;//攻击类型

	public DamageType DamageType;//伤害类型(伤害类型 技能召唤伤害类型 0-物理 1-魔法 )

	/// <summary>
	/// Ten-thousandths, as with the other _f fields; 10000 is 100%.
	/// </summary>
	public int PhysDmgPercent_f;//物理伤害万分比

	public int MagicDmgPercent_f;//魔法伤害万分比

	public int PhysDmg;//物理伤害固定值

	public int MagicDmg;//魔法伤害固定值

	public UnderControl EffectType;//召唤类或突进类技能类型

	public int CtrlEffectId; //额外效果

	public float LastTime; //持续时间(秒)

	public AttackExtraEffectType extraEffectType;

	public string extraEffectVals;

	public RefSkillPhase()
	{ }

	/// <summary>
	/// Never returns null; an unknown phase id logs and returns a default phase with all damage
	/// values at zero.
	/// </summary>
	public static RefSkillPhase GetRefData(int _id)
	{
		RefSkillPhase _result = null;
		_result = GetDataByKey(_id);
		if (_result == null)
		{
			CatDebugger.LogError(string.Format("RefSkillPhase doesn't exist key : {0}", _id));
            _result = new RefSkillPhase();
		}
		return _result;
	}

    /// <summary>
    /// Exposes the base enumerator over every loaded phase, for callers that scan the whole table
    /// instead of looking up by id.
    /// </summary>
    public static IEnumerator<RefSkillPhase> GetEnumerator()
    {
        return GetEnumeratorT();
    }
}
