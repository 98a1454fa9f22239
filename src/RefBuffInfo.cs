using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// BUFF静态表
/// </summary>
public class RefBuffInfo : CatConfigDataBase<RefBuffInfo>
{
	/// <summary>
	/// buffid   
	/// </summary>
	[PrimaryKey]
	public int Id;
	
	/// <summary>
	/// icon id
	/// </summary>
	public string IconId;

	/// <summary>
	/// buff描述  
	/// </summary>
	public string DescriptionId;

	/// <summary>
	/// 分组id
	/// </summary>
	public int GroupId;

	/// <summary>
	/// buffEffectId, 取值:EffectType
	/// </summary>
	public int BuffEffectId;

	/// <summary>
	/// 绑定类型
	/// </summary>
	public int BindingType;

	/// <summary>
	/// buff属性修改类型, 枚举 ActorPropertyType
	/// </summary>
	public ActorPropertyType ChangeProperty;

	/// <summary>
	/// 计算参考的目标属性来源, 枚举LifeFrom(释放者，受击者等)
	/// </summary>
	public LifeFrom RefTarget;

	/// <summary>
	/// 计算参考的目标属性类型, 枚举 ActorPropertyType 
	/// </summary>
	public ActorPropertyType RefProperty;

    /// <summary>
    /// buff修改属性的具体值(正数增加属性,负数降低属性)
    /// </summary>
    public int Val;

    /// <summary>
    /// buff的比值 Val * RefProperty * Per
    /// </summary>
    public float ValPer;

    /// <summary>
    /// 是否为绿色属性
    /// </summary>
    public bool GreenBase;

    /// <summary>
    /// is need total action damage for calc 
    /// </summary>
    public bool NeedDmgCalc;

    /// <summary>
    /// buff持续时间(毫秒)
    /// </summary>
    public int Duration;

    /// <summary>
    /// 用于处理相同类型多个buff时的顺序
    /// </summary>
    public int Priority ;

    /// <summary>
    /// 属性每阶加成
    /// </summary>
    public List<int> valGrowth;
    /// <summary>
    /// 属性比例每阶加成
    /// </summary>
    public List<int> valPerGrowth;
    /// <summary>
    /// buff持续时间每阶加成(毫秒)
    /// </summary>
    public List<int> timeGrowth;


	/// <summary>
	/// constructor
	/// </summary>
	public RefBuffInfo()
	{
		
	}


	/// <summary>
	/// 延迟解析
	/// </summary>
	/// <returns></returns>
    public override bool NeedDelayParse() { return true;}
	/// <summary>
	/// On a missing key this logs an error and returns a blank buff, with Id 0, zero Duration and
	/// null growth lists.
	/// </summary>
	public static RefBuffInfo GetRefData( int _buffId )
	{
		
		RefBuffInfo data = null;
		data = CatConfigDataBase<RefBuffInfo>.GetDataByKey(_buffId);
		if( data == null )
		{
			CatDebugger.LogError(string.Format("RefBuffInfo doesn't exist key : {0}", _buffId));
			data = new RefBuffInfo();
		}
		
		return data;
	}

    /// <summary>
    /// call this function to gen IEnumerator for game code convenience
    /// </summary>
    /// <returns></returns>
    public static IEnumerator<RefBuffInfo> GetEnumerator ()
    {
        return CatConfigDataBase<RefBuffInfo>.GetEnumeratorT ();
    }
}
