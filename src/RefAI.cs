/*
 * Config row that holds an AI behaviour's content and remark under a unique string key.
 */
using UnityEngine;


/// <summary>
/// AI行为引表
/// </summary>
public class RefAI : CatConfigDataBase<RefAI>
{
    /// AI行为名字（唯一KEY)
    [PrimaryKey]
    public string Key;

    /// <summary>
    /// AI行为内容
    /// </summary>
    public string Content;

    /// <summary>
    /// AI行为备注
    /// </summary>
    public string Mark;

    /// <summary>
    /// Looks up RefDataMgr's ai dictionary instead of the base store. A null or empty key logs a
    /// warning, and a missing key logs an error; both return null.
    /// </summary>
    public static RefAI GetRefData(string _id)
    {
        if (string.IsNullOrEmpty(_id))
        {
            CatDebugger.LogWarning(string.Format("RefAI key error : {0}", _id));
            return null;
        }

        RefAI AIData = null;
        Singleton<RefDataMgr>.Instance.ai.TryGetValue(_id, out AIData);

        if (AIData == null)
        {
            CatDebugger.LogError(string.Format("RefAI doesn't exist key : {0}", _id));
        }

        return AIData;
    }
}
