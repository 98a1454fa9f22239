using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 全局技能
/// </summary>
public class RefUGCGlobalSkill:CatConfigDataBase<RefUGCGlobalSkill>
{	
    [PrimaryKey]
	public int Id;

	/// <summary>
	/// 技能id
	/// </summary>
	public int skillId;
	
	public int skillLv;//技能等级
	public string Name;
	public string NameKey;
	public string Icon;
	public string IconFight;
	/// <summary>
	/// 技能描述
	/// </summary>
	public string Describe;

	/// <summary>
	/// 伤害值
	/// </summary>
	public int Damage;

	/// <summary>
	/// buff列表
	/// </summary>
	public List<int> BuffList = new List<int>();

	/// <summary>
	/// dot列表
	/// </summary>
	public List<int> DotList = new List<int>();

	/// <summary>
	/// dot和bu持續時間
	/// </summary>
	public float Duration;

	/// <summary>
	/// 技能作用半徑
	/// </summary>
	public float Radius;

	/// <summary>
	/// 延迟作用时间
	/// </summary>
	public float DelayTime;

	/// <summary>
	/// 技能类型
	/// </summary>
	public UGCGlobalSkillType SkillType;

	/// <summary>
	/// 攻击距离
	/// </summary>
	public float AttackRadius;

	/// <summary>
	/// buff和dot的特效存活时间（根据是输出还是治疗自主分配）
	/// </summary>
	public float EffectTime;

	/// <summary>
	/// 技能卡稀有度
	/// </summary>
	public int skillRare;

	/// <summary>
	/// 技能消耗卡牌数量
	/// </summary>
	public int cardCost;


	/// <summary>
	/// 技能消耗道具id
	/// </summary>
	public int costId;
	
	/// <summary>
	/// 消耗道具数量
	/// </summary>
	public int costNum;


	/// <summary>
	/// 成长系数
	/// </summary>
	public float growFix;

	public int skillCd;

	/// <summary>
	/// 击中特效
	/// </summary>
	public string HitEffectName;
	
	/// <summary>
	/// 攻击特效
	/// </summary>
	public string AttackEffect;
	
	/// <summary>
	/// 发射光柱特效
	/// </summary>
	public string FlareEffect;
	
	/// <summary>
	/// 光柱特效持续时间
	/// </summary>
	public float WaitForFlareTime;

	/// <summary>
	/// 发射技能的间隔时间
	/// </summary>
	public float WaitForAttack;


	public RefUGCGlobalSkill()
	{ }
	/// <summary>
	/// Never returns null; an unknown id logs and returns an instance whose BuffList and DotList
	/// are empty lists from their initializers.
	/// </summary>
	public static RefUGCGlobalSkill GetRefData(int _id)
	{
		RefUGCGlobalSkill _result = null;
		_result = GetDataByKey(_id);
		if (_result == null)
		{
			CatDebugger.LogError(string.Format("RefUGCGlobalSkill doesn't exist key : {0}", _id));
			_result = new RefUGCGlobalSkill();
		}
		return _result;
	}
    /// <summary>
    /// 所有技能的ID
    /// </summary>
    private static List<int> mAllGlobalSkillId;
	/// <summary>
	/// 获取支持的活动技能ids
	/// </summary>
	/// <returns></returns>
	public static List<int> GetAllGlobalSkillId()
    {
        // Built once on first call and cached thereafter.
        if (mAllGlobalSkillId == null)
        {
            BuildAllSkillList();
        }
		return mAllGlobalSkillId;
	}

	/// <summary>
	/// 判断是否为UGC技能
	/// </summary>
	/// <param name="id">The identifier.</param>
	/// <returns>
	///   <c>true</c> if [is UG c global skill] [the specified id]; otherwise, <c>false</c>.
	/// </returns>
	public static bool IsUGCGlobalSkill(int id)
	{
		// GetDataByKey returns a blank row whose Key is -1 on a miss, so only a configured id
		// comes back with its own Key.
		RefUGCGlobalSkill _result = null;
		_result = GetDataByKey(id);
		if (_result != null && _result.Key == id)
		{
			return true;
		}
		return false;
	}

	private static List<int> mGlobalSkillIdList;

	public static List<int> GetGlobalSkillList()
	{
		if (mGlobalSkillIdList == null)
		{
			BuildGlobalSkillList();
		}
		return mGlobalSkillIdList;
	}

    /// <summary>
    /// 创建 所有的OjbID的集合
    /// </summary>
    private static void BuildAllSkillList()
    {
        // Collects the primary keys, Id, in table order. A repeated Id is logged and kept only
        // once.
        mAllGlobalSkillId = new List<int>();
        RefUGCGlobalSkill[] allSkill = RefUGCGlobalSkill.GetAll();
        foreach (RefUGCGlobalSkill skill in allSkill)
        {
            int objID = skill.Id;
            // IndexOf is a linear scan, so the build is quadratic in the row count.
            if (mAllGlobalSkillId.IndexOf(objID) != -1)
            {
                CatDebugger.LogError(string.Format("RefUGCGlobalSkill配置了两条 id = {0} 的记录", objID));
            }
            else
            {
                mAllGlobalSkillId.Add(objID);
            }
        }
    }

    /// <summary>
    /// 建立全局技能的skillId列表
    /// </summary>
    private static void BuildGlobalSkillList()
	{
		// Collects distinct skillId values. Several rows can share a skillId, one per level, and
		// each id is added only once, silently.
		mGlobalSkillIdList = new List<int>();
		IEnumerator<RefUGCGlobalSkill> enumerator = RefUGCGlobalSkill.GetEnumerator();
		while (enumerator.MoveNext())
		{
			RefUGCGlobalSkill targetSkill = enumerator.Current;
			int objID = targetSkill.skillId;
			if (mGlobalSkillIdList.IndexOf(objID) == -1)
			{
				mGlobalSkillIdList.Add(objID);
			}
		}
	}

	/// <summary>
	/// Exposes the base enumerator, used by BuildGlobalSkillList.
	/// </summary>
	public static IEnumerator<RefUGCGlobalSkill> GetEnumerator()
	{
		return GetEnumeratorT();
	}
}
