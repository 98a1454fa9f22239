/*
 * Holds one sound row keyed by Id. On a missing id, GetRefData logs an error and returns a new
 * RefAudio whose audioName and filePath are null.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 音效表
/// </summary>
public class RefAudio : CatConfigDataBase<RefAudio>
{
	[PrimaryKey]
	public int Id;
	
	/// <summary>
	/// 音效的名字
	/// </summary>
	public string audioName;
	
	/// <summary>
	/// 音效列表
	/// </summary>
	public List<string> filePath;
	
	/// <summary>
	/// 构造函数
	/// </summary>
	public RefAudio()
	{
		
	}
	
	public static RefAudio GetRefData( int _id )
	{
		
		RefAudio data = null;
		data = CatConfigDataBase<RefAudio>.GetDataByKey( _id );
		
		if( data == null ){
			CatDebugger.LogError(string.Format("RefAudio doesn't exist key : {0}", _id));
			data = new RefAudio();
		}
		
		return data;
	}
}
