/*
 * Handles death as an attacked-deal state: a hit plays the death and prepares the death knock-fly,
 * and only while the Dead_3 clip plays does each frame move the body along the fly curve or by
 * free-fall.
 */
using UnityEngine;

// dead attacked state
public class DeadStateProcessor : AttackedDealProcessorBase
{
    public override void DoEnter(AnimatorState _enter, AnimatorState _exit)
    {
        base.DoEnter(_enter, _exit);
        ActorCache.SetActorState(EActorBodyState.Dead, true);
        SyncGroundHeight = false;
    }
    public override void DoAction(AnimatorState _state)
    {
        if (ActorCache.AnimatorStateInfo_BaseLayer.IsName("Dead_3"))
        {
            ProcessKnockDeadFly();
        }
    }
    public override void DoExit(AnimatorState _enter, AnimatorState _Exit)
    {
    }

    public override void DoHurtPresentation(AttackInfo _attackInfo)
    {
        ActorCache.Dead();
        DeadFly(_attackInfo);
    }
}
