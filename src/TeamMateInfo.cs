/*
 * Team-member variant of the actor wrapper, stored by PlayerInfo; it adds nothing to the base, and
 * its Clear does nothing.
 */
using UnityEngine;

public class TeamMateInfo : BaseActorInfoObj
{
    #region Constructor

    public TeamMateInfo(long _instId, int _refDataID)
        : base(_instId, _refDataID)
    {
    }

    public TeamMateInfo(ActorInfo _actorInfo)
        : base(_actorInfo)
    {
    }

    #endregion

    #region Public Method

    /// <summary>
    /// 清理
    /// </summary>
    public override void Clear() { }

    #endregion
}
