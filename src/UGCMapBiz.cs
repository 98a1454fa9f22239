/*
 * Records, per camp type, each actor a UGCActorCreated message announces, for the minimap to draw
 * when opened. The constructor starts listening; OnDispose stops it and empties the record.
 */
using System.Collections.Generic;

/// <summary>
/// 战斗小地图的数据：按阵营记录战斗中创建的角色，小地图打开时据此画出已有的角色
/// </summary>
public class UGCMapBiz : CatBizBase
{
    private Dictionary<UGCActorType, List<ActorInfo>> mUGCMapActorInfoDict = new Dictionary<UGCActorType, List<ActorInfo>>();

    public UGCMapBiz()
    {
        MsgSender.RegisterMsg(SendType.UGCActorCreated, OnActorInfoCreated);
    }

    protected override void OnDispose()
    {
        MsgSender.UnregisterMsg(SendType.UGCActorCreated, OnActorInfoCreated);
        mUGCMapActorInfoDict.Clear();
    }

    public Dictionary<UGCActorType, List<ActorInfo>> GetUGCMapActorInfoDict()
    {
        // Callers get the live dictionary, so its lists keep growing as more actors are announced.
        return mUGCMapActorInfoDict;
    }

    public void ClearUGCMapActorInfoDict()
    {
        mUGCMapActorInfoDict.Clear();
    }

    // 消息内容：[0]角色阵营类型，[1]NewUGCMonster（取其ActorData）或ActorInfo
    private void OnActorInfoCreated(params object[] objs)
    {
        UGCActorType ugcActorType = (UGCActorType)(int)objs[0];
        // A monster message is reduced to its ActorData; anything else that is not an ActorInfo
        // gives null and is dropped.
        ActorInfo actorInfo = (objs[1] is NewUGCMonster) ? (objs[1] as NewUGCMonster).ActorData : objs[1] as ActorInfo;
        if (actorInfo == null)
        {
            return;
        }
        List<ActorInfo> list;
        // A camp's list is made when its first actor arrives.
        if (!mUGCMapActorInfoDict.TryGetValue(ugcActorType, out list))
        {
            list = new List<ActorInfo>();
            mUGCMapActorInfoDict.Add(ugcActorType, list);
        }
        list.Add(actorInfo);
    }
}
