using System.Collections.Generic;
using LitJson;

/// <summary>
/// 按照队伍等级分的爬塔各层等级
/// </summary>
public class RefTower : CatConfigDataBase<RefTower>
{
	[PrimaryKey]

	public int Id;//配置Id

	public int stageLv;//对应组队等级

	public int stageId;//对应组队ID

	public string description;//描述

	public int powerLimit;//推荐战力
	public List<int> star_1_RewardItemId;//1星奖励道具ID列表
	public List<int> star_1_RewardItemNum;//1星奖励道具Num列表

	#region 基础怪物攻防和血有关，每一层独立控制
	/// <summary>
	/// These multipliers default to 1.0, so a column left out of the config leaves monster stats
	/// unscaled.
	/// </summary>
	public float phyAtkFix = 1.0f;//怪物物理攻击系数
	public float magAtkFix = 1.0f;//怪物魔法攻击系数
	public float phyDefFix = 1.0f;//怪物物理防御系数
	public float magDefFix = 1.0f;//怪物魔法防御系数
	public float hpFix = 1.0f;//怪物血量系数

	#endregion

	#region 精英怪物攻防和血有关，每一层独立控制
	public float elitePhyAtkFix = 1.0f;//怪物物理攻击系数
	public float eliteMagAtkFix = 1.0f;//怪物魔法攻击系数
	public float elitePhyDefFix = 1.0f;//怪物物理防御系数
	public float eliteMagDefFix = 1.0f;//怪物魔法防御系数
	public float eliteHpFix = 1.0f;//怪物血量系数

	#endregion

	#region BOSS攻防和血有关，每一层独立控制
	public float bossPhyAtkFix = 1.0f;//怪物物理攻击系数
	public float bossMagAtkFix = 1.0f;//怪物魔法攻击系数
	public float bossPhyDefFix = 1.0f;//怪物物理防御系数
	public float bossMagDefFix = 1.0f;//怪物魔法防御系数
	public float bossHpFix = 1.0f;//怪物血量系数
	#endregion

	/// <summary>
	/// 1星的星级条件Type
	/// </summary>
	public StageStarRatingType Star_1_Type;
	/// <summary>
	/// 1星的星级条件（2,3星可以间接读取,只具体读取1星，2，3星配表只是为了统一格式而方便某些工具扩展（客户端用自己写的工具））
	/// </summary>
	public string Star_1_Condition;
	/// <summary>
	/// 2星的星级条件Type
	/// </summary>
	public StageStarRatingType Star_2_Type;
	/// <summary>
	/// 2星的星级条件
	/// </summary>
	public string Star_2_Condition;
	/// <summary>
	/// 3星的星级条件Type
	/// </summary>
	public StageStarRatingType Star_3_Type;
	/// <summary>
	/// 3星的星级条件
	/// </summary>
	public string Star_3_Condition;
	public List<int> star_2_RewardItemId;
	public List<int> star_2_RewardItemNum;
	public List<int> star_3_RewardItemId;
	public List<int> star_3_RewardItemNum;
	public RefTower()
	{ }

	/// <summary>
	/// A miss logs and returns a default whose monster multipliers stay at 1.0 from their
	/// initializers, while reward lists are null.
	/// </summary>
	public static RefTower GetRefdata(int _id)
	{
		RefTower _result = null;
		_result = GetDataByKey(_id);
		if (_result == null)
		{
			CatDebugger.LogError(string.Format("RefTower doesn't exist key : {0}", _id));
			_result = new RefTower();
		}
		return _result;
	}

	/// <summary>
	/// The tier count equals the number of loaded rows, so a gap in Ids still counts every row
	/// present.
	/// </summary>
	public static int  Tiers
	{
		get
		{
			int size = Count();
			return size;
		}
	}
}
