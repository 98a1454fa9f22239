/*
 * Puts the actor into the Dead state. A hit plays the death and starts a death flight through
 * DeadFly, and while the Dead_3 animation plays, each frame advances that flight through
 * ProcessKnockDeadFly.
 */
using UnityEngine;

public class NetDeadStateProcessor : AttackedDealProcessorBase
{
    public NetDeadStateProcessor()
    {

    }

    #region 继承
    public override void DoEnter(AnimatorState _enter, AnimatorState _exit)
    {
        base.DoEnter(_enter, _exit);
        ActorCache.SetActorState(EActorBodyState.Dead, true);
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
    #endregion
}
