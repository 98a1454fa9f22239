using UnityEngine;
using LitJson;

/// <summary>
/// 物体颜色的配置表
/// </summary>
public class RefActorColor : CatConfigDataBase<RefActorColor>
{
    /// <summary>
    /// actorId
    /// </summary>
	[PrimaryKey]
	public int actorId;
    /// <summary>
    /// 颜色
    /// </summary>
	public int color;

	/// <summary>
	/// 构造函数
	/// </summary>
	public RefActorColor()
	{
		
	}
	
	/// <summary>
	/// A missing colour is normal here, so it only logs a warning and returns null.
	/// </summary>
	public static RefActorColor GetRefData( int _id )
	{
		
		RefActorColor data = null;
		data = CatConfigDataBase<RefActorColor>.GetDataByKey( _id );
		
		if( data == null ){
			CatDebugger.LogWarning(string.Format("RefActorColor doesn't exist key : {0}", _id));
		}
		
		return data;
	}
}
