/*
 * Holds soul-level entries (the cost and the attribute bonuses they grant), found through a lookup
 * that logs a miss and falls back to a blank row.
 */
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 战魂的Lv
/// </summary>
public class RefSoulLevel : CatConfigDataBase<RefSoulLevel>
{
	/// <summary>
	/// The key is ActorID alone, so SoulLevel is only stored data and plays no part in the lookup.
	/// </summary>
	[PrimaryKey]
	public int ActorID;//英雄ID

	public int SoulLevel;//战魂等级

	public int CostType;//消耗道具类型

	public int CostCount;//消耗道具数量

	public List<int> AttributeType; //属性类型

	public List<int> AttributeValue;//增加战魂基础值

	public List<int> SpecialAttributeType; //特殊属性类型

	public List<int> SpecialAttributeValue;//特殊属性值



	public RefSoulLevel()
	{ }

	public static RefSoulLevel GetRefData(int _id)
	{
		RefSoulLevel _result = null;
		_result = GetDataByKey(_id);
		if (_result == null)
		{
			CatDebugger.LogError(string.Format("RefSoulLevel doesn't exist key : {0}", _id));
			_result = new RefSoulLevel();
		}
		return _result;
	}
}
