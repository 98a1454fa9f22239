/*
 * Runs a knock-back in two phases: the actor slides away from the attacker for knockBackDuration,
 * then the animator is slowed for StaggerDuration. Each hit resets both timers and recomputes
 * direction, speed and curve.
 */
using UnityEngine;

// 击退状态
public class KnockBackStateProcessor : AttackedDealProcessorBase
{
    private float StaggerDuration = 0.0f;
    private float totalStaggerDuration = 0.0f;
    private float knockBackDuration = 0;
    private float totalBackDuration = 0;
    private Vector3 konckBackDir = Vector3.zero;
    private float StaggerAnimtorSpeed = 1.0f;
    public override void DoEnter(AnimatorState _enter, AnimatorState _exit)
    {
        ActorCache.SetActorState(EActorBodyState.KnockBack, true);
        SyncGroundHeight = true;
        StaggerAnimtorSpeed = 1.0f;
        // The stagger stretches the rest of a 0.4 s window over the stagger: knockBackDuration 0.1
        // and StaggerDuration 0.3 give 0.3 / 0.6 = 0.5, and knock-backs of 0.4 s or more keep
        // speed 1.
        float tKnockBackTime = 0.4f - knockBackDuration;
        if (tKnockBackTime > 0)
        {
            StaggerAnimtorSpeed = tKnockBackTime / (tKnockBackTime + StaggerDuration);
        }
    }

    public override void DoAction(AnimatorState _state)
    {
        ActorCache.AnimatorSpeed = 1.0f;
        // The slide runs first, the stagger speed applies only after it, and once both times pass
        // the animator runs at normal speed.
        if (totalBackDuration < knockBackDuration)
        {
            ProcessKnockBack(totalBackDuration, knockBackDuration, konckBackDir);
            totalBackDuration += Time.deltaTime;
        }
        else if (totalStaggerDuration < StaggerDuration)
        {
            ActorCache.AnimatorSpeed = StaggerAnimtorSpeed;
            totalStaggerDuration += Time.deltaTime;
        }
    }

    public override void DoExit(AnimatorState _enter, AnimatorState _exit)
    {
        ActorCache.AnimatorSpeed = 1.0f;
        totalBackDuration = 0;
        totalStaggerDuration = 0;
    }

    public override void DoHurtPresentation(AttackInfo _attackInfo)
    {
        ActorCache.AnimatorSpeed = 1.0f;
        ActorCache.knockBack(-1.0f);
        totalBackDuration = 0;
        totalStaggerDuration = 0;
        StaggerDuration = _attackInfo.hitData.StaggeredDuration;
        knockBackDuration = _attackInfo.hitData.knockBackDuration;
        //由hitData决定击退方向：false时根据攻击者和角色坐标之间的关系决定，true时根据攻击者的朝向决定。
        if (_attackInfo.hitData.KnockBack_FixedDir)
        {
            konckBackDir = _attackInfo.casterActor.transform.forward;
        }
        else
        {
            Vector3 casterToCenter;
            Vector3 targetToCenter;
            casterToCenter = new Vector3(ActorCache.transform.position.x, 0, ActorCache.transform.position.z);
            targetToCenter = new Vector3(_attackInfo.casterActor.transform.position.x, 0, _attackInfo.casterActor.transform.position.z);
            konckBackDir = (casterToCenter - targetToCenter).normalized;
        }
        konckBackDir.y = 0;
        ActorCache.FaceDirectionImmediately(-konckBackDir);
        ActorCache.SetHitDir(_attackInfo.hitDir);
        // Heavier actors are pushed more slowly since KnockBackSpeed is divided by ActorMass; the
        // curve spans knockBackDuration, matching the elapsed time that DoAction passes to
        // ProcessKnockBack.
        knockBackVelocity = _attackInfo.hitData.KnockBackSpeed/ActorCache.ActorMass;
        if (ActorCache.KnockBackSpeedCurve != null)
        {
            knockBackSpeedCurve.data = ActorCache.KnockBackSpeedCurve;
            knockBackSpeedCurve.Start(true, knockBackDuration);
        }
    }
}
