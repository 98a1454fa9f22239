using System.Collections.Generic;
using LitJson;

/// <summary>
/// 基地评分对应的各属性加成
/// </summary>
public class RefUGCRate : CatConfigDataBase<RefUGCRate>
{	
	[PrimaryKey]
	public int Id;

	/// <summary>
	/// 当前提升的评分类型
	/// </summary>
	public UGCTotalScoreType UpgradeType;
	
	/// <summary>
	/// 升级需要消耗的ID
	/// </summary>
	public int CostId;
	
	/// <summary>
	/// //升级需要消耗的数量
	/// </summary>
	public int CostNum;
	
	/// <summary>
	/// 升级需求的基地评分
	/// </summary>
	public int PointNeed;

	/// <summary>
	/// 总属性属性列表,这里只是加载空值序列,具体的值还是要用索引对应CardAddValueList
	/// </summary>
	public List<ActorPropertyType> AttrList;
	
	/// <summary>
	/// 技能卡的属性加成列表
	/// </summary>
	public List<int> TrapIncreaseValueList;

	/// <summary>
	/// 陷阱卡增加的属性的列表
	/// </summary>
	public List<int> CardAddValueList;

    /// <summary>
    /// 陷阱卡增加的属性的列表
    /// </summary>
    public List<int> CardAddValueListServer;
    public RefUGCRate()
	{ }
	
	public static RefUGCRate GetRefData(UGCTotalScoreType _type,int _level)
	{
		// Key is type * 100 + level; type 3 at level 7 gives 307. Levels must stay below 100.
		int key = (int)_type * 100 + _level;	

		RefUGCRate _result = null;

		_result = GetDataByKey(key);
		if (_result == null)
		{
			CatDebugger.LogError(string.Format("RefUGCRate doesn't exist key : {0}",  key));
			_result = new RefUGCRate();
		}
		return _result;
	}
	/// <summary>
	/// Returns levels 1 through _level in slots 0 through _level-1, since there is no level 0. A
	/// _level of 0 gives an empty array, and a negative one throws.
	/// </summary>
	public static RefUGCRate[] GetRefDataLessThanLevel(UGCTotalScoreType _type, int _level)
	{
		//有等级没有0等级的
		RefUGCRate[] _result = new RefUGCRate[_level];

		for (int i=1 ; i < _level+1; i++)
		{
			// Every slot is non-null, because GetRefData fills missing levels with empty entries.
			_result[i-1] = GetRefData(_type, i);
		}

		return _result;
	}
}
