/*
 * Marks the actor as in the Lie2Stand state on entry, with ground syncing on; the per-frame and
 * exit hooks do nothing.
 */
using UnityEngine;
public class Lie2Standprocessor : AttackedDealProcessorBase
{

    public Lie2Standprocessor()
    {

    }

    #region 继承

    public override void DoEnter(AnimatorState _enter, AnimatorState _exit)
    {
        ActorCache.SetActorState(EActorBodyState.Lie2Stand, true);
        SyncGroundHeight = true;
    }

    public override void DoAction(AnimatorState _state)
    {

    }

    public override void DoExit(AnimatorState _enter, AnimatorState _exit)
    {

    }
    #endregion
}
