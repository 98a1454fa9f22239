/*
 * Holds one row naming an activity tab, keyed by tab. GetRefData fetches it by tab value, logs
 * through CatDebugger and returns null when the row is missing.
 */
using UnityEngine;
using LitJson;

/// <summary>
/// 运营活动类型配表
/// </summary>
public class RefActivityOpenServiceName : CatConfigDataBase<RefActivityOpenServiceName>
{
    /// <summary>
    /// 大活动类型
    /// </summary>
    [PrimaryKey]
    public int tab;
    /// <summary>
    /// 活动名字
    /// </summary>
    public string activityName;

    /// <summary>
    /// 构造函数
    /// </summary>
    public RefActivityOpenServiceName()
    {
    }

    /// <summary>
    /// Unknown tabs give null, so check the result before reading activityName.
    /// </summary>
    public static RefActivityOpenServiceName GetRefData( int _id )
    {

        RefActivityOpenServiceName data = null;
        data = CatConfigDataBase<RefActivityOpenServiceName>.GetDataByKey(_id);

        if (data == null)
        {
            CatDebugger.LogError(string.Format("RefActivityOpenServiceName doesn't exist key : {0}", _id));
        }

        return data;
    }
}
