/*
 * Holds one row listing the effect resources an actor preloads, keyed by actorId.
 * PreLoadActorEffect looks the row up through GetRefData and hands each entry of effectHashCode to
 * LocalAssetMgr.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 角色需要预先加载的特效资源配置表
/// </summary>
public class RefActorEffects : CatConfigDataBase<RefActorEffects>
{
    /// <summary>
    /// actorId
    /// </summary>
    [PrimaryKey]
    public int actorId;
    /// <summary>
    /// 特效资源HashCode列表
    /// </summary>
    public List<string> effectHashCode;

    /// <summary>
    /// 构造函数
    /// </summary>
    public RefActorEffects()
    {
    }

    public static RefActorEffects GetRefData(int id)
    {

        RefActorEffects data = null;
        data = CatConfigDataBase<RefActorEffects>.GetDataByKey(id);

        if (data == null)
        {
            Debug.LogError(string.Format("RefActorEffects doesn't exist key : {0}", id));
        }

        return data;
    }

    /// <summary>
    /// 加载技能特效资源
    /// </summary>
    /// <param name="actorId"></param>
    public static void PreLoadActorEffect(int actorId, int count = 1)
    {
        // A missing row makes GetRefData log an error and return null, and the method then returns
        // without preloading anything.
        RefActorEffects refData = GetRefData(actorId);
        if (refData == null)
        {
            return;
        }

        for (int i = 0; i < refData.effectHashCode.Count; i++)
        {
            // count is forwarded unchanged for every entry. With three entries and count 2,
            // LocalAssetMgr receives three calls, each carrying 2.
            Singleton<LocalAssetMgr>.Instance.PreLoadActorEffect(refData.effectHashCode[i], count);
        }
    }
}
