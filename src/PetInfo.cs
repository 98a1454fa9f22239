/*
 * Pet variant of the actor wrapper; it adds nothing to the base, and its Clear does nothing.
 */
using UnityEngine;

public class PetInfo : BaseActorInfoObj
{
    #region Constructor

    public PetInfo(long _instId, int _refDataID)
        : base(_instId, _refDataID)
    {
    }

    public PetInfo(ActorInfo _actorInfo)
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
