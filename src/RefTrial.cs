using System.Collections.Generic;
using LitJson;

/// <summary>
/// 试验场相关系统数据接口
/// </summary>
public class RefTrial : CatConfigDataBase<RefTrial> {
	[PrimaryKey]
	public int id;								// 试验场系统副本Id
	public ETrialType type;						// 副本对应试验场系统的类型
	public string name;							// 副本类型名称
	public int difficulty ;						// 副本难度
	public int teamLevel;						// 副本的队伍组建等级限制
	public int stageLv ;						// 副本关卡序号
	public int levelID;							// 副本配置关卡ID
	public int energy;							// 副本消耗战队能量
	public int monsterMaxCount;					// 副本怪物总数最大值
	public List<int> rewardForClient;			// 副本固定奖励道具

	public StageStarRatingType Star_1_Type;		// 1星的星级条件Type
	/// <summary>
	/// Only the 1-star condition is read; the 2- and 3-star columns keep the format uniform.
	/// </summary>
	public string Star_1_Condition;				// 1星的星级条件（2,3星可以间接读取,只具体读取1星，2，3星配表只是为了统一格式而方便某些工具扩展（客户端用自己写的工具））
	public StageStarRatingType Star_2_Type;		// 2星的星级条件Type
	public string Star_2_Condition;				// 2星的星级条件
	public StageStarRatingType Star_3_Type;		// 3星的星级条件Type
	public string Star_3_Condition;				// 3星的星级条件
	public string Tips;							// 关卡开启时tips
	public string RewardTips;					// 关卡结束时奖励tips

	public List<ActorPropertyType> typeFix;		// 属性修正类型列表
	/// <summary>
	/// Pairs by index with typeFix; both lists must keep the same length.
	/// </summary>
	public List<int> valueFix;					// 属性修正值列表

	#region 难度配置表中的怪物比例
	/// <summary>
	/// Multipliers default to 1.0, so omitted columns leave monster stats unscaled.
	/// </summary>
	public float phyAtkFix = 1.0f;              // 怪物物理攻击系数
	public float magAtkFix = 1.0f;              // 怪物魔法攻击系数
	public float phyDefFix = 1.0f;              // 怪物物理防御系数
	public float magDefFix = 1.0f;              // 怪物魔法防御系数
	public float hpFix = 1.0f;                  // 怪物血量系数
	#endregion

	#region 难度配置表中的精英怪物比例
	public float elitePhyAtkFix = 1.0f;			// 精英怪物物理攻击系数
	public float eliteMagAtkFix = 1.0f;			// 精英怪物魔法攻击系数
	public float elitePhyDefFix = 1.0f;			// 精英怪物物理防御系数
	public float eliteMagDefFix = 1.0f;			// 精英怪物魔法防御系数
	public float eliteHpFix = 1.0f;				// 精英怪物血量系数
	#endregion

	#region 难度配置表中的BOSS比例
	public float bossPhyAtkFix = 1.0f;			// BOSS物理攻击系数
	public float bossMagAtkFix = 1.0f;			// BOSS魔法攻击系数
	public float bossPhyDefFix = 1.0f;			// BOSS物理防御系数
	public float bossMagDefFix = 1.0f;			// BOSS魔法防御系数
	public float bossHpFix = 1.0f;				// BOSS血量系数
	#endregion

	#region 击杀剧情副本奖励
	/// <summary>
	/// Initialized to an empty list, so an unconfigured row still iterates safely.
	/// </summary>
	public List<int> killRewardList = new List<int>(); //击杀剧情副本的奖励列表
	#endregion

	/// <summary>
	/// 获取试验场关卡数据
	/// </summary>
	/// <param name="_id"></param>
	/// <returns></returns>
	public static RefTrial GetRefdata(int _id) {
		// Returns null for an unknown id after logging, so callers must check the result.
		RefTrial _result = null;
		_result = GetDataByKey(_id);
		if (_result == null) {
			CatDebugger.LogError(string.Format("RefTrial doesn't exist key : {0}", _id));
		}
		return _result;
	}
	public RefTrial(){}
}
