/*
 * Star-level rows are keyed by hero, star level and phase packed into one integer; the lookups
 * build that key, log a miss and return a blank row, and a helper gives the highest phase for a
 * star level.
 */
using LitJson;

/// <summary>
/// 武将星级数据
/// </summary>
public class RefStarLevel : CatConfigDataBase<RefStarLevel>
{
	[PrimaryKey]
	public int id;//武将ID*100 + Lv*10 + Phase*1

	public int StarLv;//星级

	public int Phase;//星级阶段

	public int CostShard;//升级需要道具数量

	public float MainGrowthFix; //主属性成长系数

	public float PhaseToPaFix; //物攻转换系数


	public float PhaseToMaFix; //法攻转换系数


	public float PhaseToDfFix;//物防转换系数


	public float PhaseToMfFix; //法防转换系数


	public float PhaseToHpFix; //生命值转换系数

	public string nextAttr;//下一阶属性各阶属性（克，逗号，分号分隔），策划按钮提示占位用配置
	public ActorPropertyType attrType;// 基础属性类型（不同于nextAttr属性列，这里为阶级属性类型，配置功能不同）


	public RefStarLevel()
	{ }

	/// <summary>
	/// 某星级第0阶
	/// </summary>
	public static RefStarLevel GetRefData(int _heroID, int _starlevel)
	{
		return GetRefData(_heroID, _starlevel, 0);
	}

	public static RefStarLevel GetRefData(int _heroID, int _starlevel, int _phaseLevel)
	{
		RefStarLevel _result = null;
		// Example: hero 1005, star 3, phase 2 gives 100500 + 30 + 2 = 100532; a star or phase of
		// 10 or more carries into the next digit and reaches another row's key.
		int key = _heroID * 100 + _starlevel * 10 + _phaseLevel;
		_result = GetDataByKey(key);
		if (_result == null)
		{
			CatDebugger.LogError(string.Format("RefStarLevel doesn't exist key : {0}", key));
			_result = new RefStarLevel();
		}
		return _result;
	}
    /// <summary>
    /// 获取武将在某个星级的阶级上限
    /// </summary>
    /// <param name="_starLevel"></param>
    /// <returns></returns>
    public static int GetHeroMaxPhaseLevel(int _starLevel)
    {
        int level = 0;
        // Star levels 1 to 5 give one more than the star level; 6 and any value not listed give 0.
        switch (_starLevel)
        {
			case 1:
				level = 2;
				break;

			case 2:
				level = 3;
				break;

			case 3:
				level = 4;
				break;

			case 4:
				level = 5;
				break;

			case 5:
				level = 6;
				break;

			case 6:
				level = 0;
				break;
        }

        return level;
    }

}
