using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// UGC场景数据
/// </summary>
public class RefUGCSceneData : CatConfigDataBase<RefUGCSceneData>
{
	[PrimaryKey]
	public int Id;

	/// <summary>
	/// 摄像机角度拆分出来的x向量
	/// </summary>
	public List<float>  ViewPointX;

	/// <summary>
	/// 摄像机角度拆分出来的y向量
	/// </summary>
	public List<float>  ViewPointY;

	/// <summary>
	/// 摄像机角度拆分出来的Z向量
	/// </summary>
	public List<float>  ViewPointZ;

	/// <summary>
	/// 地面路径
	/// </summary>
	public string GoundPath;
	
	/// <summary>
	/// 障碍路径
	/// </summary>
	public string WallPath;

	public RefUGCSceneData()
	{ }
	
	public static RefUGCSceneData GetRefData(int _mapId,int _mapLevel)
	{	
		// Key is mapId * 10000 + mapLevel; map 3 at level 2 gives 30002. Levels must stay below
		// 10000.
		int id = _mapId * 10000 + _mapLevel;
		RefUGCSceneData _result = null;

		_result = GetDataByKey(id);
		if (_result == null)
		{
			CatDebugger.LogError(string.Format("RefUGCSceneData doesn't exist key : {0}", id));
			_result = new RefUGCSceneData();
		}
		return _result;
	}
}
