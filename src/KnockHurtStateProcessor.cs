/*
 * Runs an actor's stagger reaction. A hit through DoHurtPresentation replays the hurt animation
 * and stores that hit's stagger time; while the state runs, DoAction slows the animator until that
 * time has elapsed and then returns it to normal speed.
 */
using UnityEngine;
public class KnockHurtStateProcessor : AttackedDealProcessorBase
{
    float StaggerDuration;
    float totalDuration;
    float StaggerAnimtorSpeed = 1f;

    public KnockHurtStateProcessor()
    {

    }

    public override void DoEnter(AnimatorState _enter, AnimatorState _exit)
    {
        ActorCache.SetActorState(EActorBodyState.Staggered, true);
        SyncGroundHeight = true;
        // A longer stagger gives a slower animator: a 0.16 s stagger gives 0.04 / (0.04 + 0.16) =
        // 0.2.
        StaggerAnimtorSpeed = 0.04f / (0.04f + StaggerDuration);
        totalDuration = 0;
    }

    public override void DoAction(AnimatorState _state)
    {
        ActorCache.AnimatorSpeed = 1;
        if (totalDuration < StaggerDuration)
        {
            ActorCache.AnimatorSpeed = StaggerAnimtorSpeed;
            totalDuration += Time.deltaTime;
        }
    }

    public override void DoExit(AnimatorState _enter, AnimatorState _Exit)
    {
        ActorCache.AnimatorSpeed = 1;
        StaggerDuration = 0;
        totalDuration = 0;
    }

    public override void DoHurtPresentation(AttackInfo _attackInfo)
    {
        ActorCache.SetHitDir(_attackInfo.hitDir);
        ActorCache.AnimatorSpeed = 1;
        ActorCache.Hurt();
        totalDuration = 0;
        StaggerDuration = _attackInfo.hitData.StaggeredDuration;
    }
}
