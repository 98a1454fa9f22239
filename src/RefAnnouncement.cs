using UnityEngine;
using LitJson;

/// <summary>
/// 公告配置表
/// </summary>
public class RefAnnouncement : CatConfigDataBase<RefAnnouncement>
{
	[PrimaryKey]
	public int Id;

	/// <summary>
	/// 公告标题
	/// </summary>
	public string Title;

	/// <summary>
	/// 游戏简介
	/// </summary>
	public string Introduction;

	/// <summary>
	/// 更新公告
	/// </summary>
	public string UpdateInformation;

	/// <summary>
	/// 问题反馈
	/// </summary>
	public string Contact;
	
	/// <summary>
	/// 构造函数
	/// </summary>
	public RefAnnouncement()
	{
		
	}
	
	/// <summary>
	/// On a missing key this logs an error and returns a blank row whose strings are null.
	/// </summary>
	public static RefAnnouncement GetRefData( int _id )
	{
		
		RefAnnouncement data = null;
		data = CatConfigDataBase<RefAnnouncement>.GetDataByKey( _id );
		
		if( data == null ){
			CatDebugger.LogError(string.Format("RefAnnouncement doesn't exist key : {0}", _id));
			data = new RefAnnouncement();
		}
		
		return data;
	}
}
