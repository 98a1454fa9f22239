/*
 * Trial system type settings (opening level, opening times, daily attempt cap) are read by id
 * through a lookup that logs a miss and returns a blank row.
 */
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 试验场系统类型配置
/// </summary>
public class RefTrialType : CatConfigDataBase<RefTrialType> {
	[PrimaryKey]
	public int id;						// 试验场系统id
	public ETrialType type;				// 试验场系统类型（水晶副本、战队能量副本、经验副本、经验副本、异常战魂副本、金果场、结晶场、女娲石场、刷新功能）
	public int openLevel;				// 玩家等级开放限制
	public List<int> openTime;			// 开放时间
	public int dailyNum;				// 每日最大挑战次数
	public int difficultyNum;			// 少年以下强制防沉迷相关

	/// <summary>
	/// 获取ETrialType类型的数据
	/// </summary>
	/// <param name="_id"></param>
	/// <returns></returns>
	public static RefTrialType GetRefdata(int _id) {
		RefTrialType _result = null;
		_result = GetDataByKey(_id);
		if (_result == null) {
			CatDebugger.LogError(string.Format("RefTrialType doesn't exist key : {0}", _id));
			// The blank row has a null openTime and zero for every number, so its daily cap reads
			// as 0.
			_result = new RefTrialType();
		}
		return _result;
	}
}
