/*
 * Wraps one actor for team or pet bookkeeping, holding its reference table row, its instance ID
 * and, when known, its live ActorInfo. A subclass is built either from an ID pair, which looks the
 * row up and leaves ActorData null, or from an existing ActorInfo, which copies that info's row
 * and ID. ActorObj reads through ActorData, so it is null until ActorData is set.
 */
using UnityEngine;

public abstract class BaseActorInfoObj
{
    #region Public Properties

    /// <summary>
    /// 信息表 （演员数据）
    /// </summary>
    public ActorInfo ActorData { get; protected set; }

    /// <summary>
    /// 演员基础表 （演员基础信息）
    /// </summary>
    public RefActor Refdata { get; protected set; }

    /// <summary>
    /// 演员实例ID
    /// </summary>
    public long InstID { get; protected set; }

    /// <summary>
    /// 演员实例
    /// </summary>
    public Actor ActorObj
    {
        get
        {
            return ActorData == null ? null : ActorData.Actor;
        }
    }

    #endregion

    #region Constructor

    protected BaseActorInfoObj(long _instId, int _refDataID)
    {
        // Init runs before InstID and ActorData are assigned, so an override of Init that reads
        // either of them sees default values.
        Init(RefActor.GetRefData(_refDataID));
        InstID = _instId;
        ActorData = null;
    }

    protected BaseActorInfoObj(ActorInfo _actorInfo)
    {
        Init(_actorInfo.Refdata);
        InstID = _actorInfo.InstId;
        ActorData = _actorInfo;
    }

    #endregion

    #region Public Method

    /// <summary>
    /// 清理
    /// </summary>
    public abstract void Clear();

    #endregion

    #region Protected Method

    protected virtual void Init(RefActor _refData)
    {
        Refdata = _refData;
    }

    #endregion
}
