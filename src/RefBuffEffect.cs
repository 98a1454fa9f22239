using UnityEngine;
using LitJson;
/// <summary>
/// Buff特效配置
/// </summary>
public class RefBuffEffect : CatConfigDataBase<RefBuffEffect>
{
	[PrimaryKey]
	public int Id;
	/// <summary>
	/// 特效名
	/// </summary>
	public string EffectName;
	/// <summary>
	/// 头部特效
	/// </summary>
	public string HeadEffect;
	/// <summary>
	/// 开始特效
	/// </summary>
	public string StartEffect;
	/// <summary>
	/// 结束特效
	/// </summary>
	public string EndEffect;
	
	/// <summary>
	/// 构造函数
	/// </summary>
	public RefBuffEffect()
	{
		
	}
	
	/// <summary>
	/// On a missing key this logs an error and returns a blank row whose effect names are null.
	/// </summary>
	public static RefBuffEffect GetRefData( int _id )
	{
		
		RefBuffEffect data = null;
		data = CatConfigDataBase<RefBuffEffect>.GetDataByKey( _id );
		
		if( data == null ){
			CatDebugger.LogError(string.Format("RefBuffEffect doesn't exist key : {0}", _id));
			data = new RefBuffEffect();
		}
		
		return data;
	}
}
