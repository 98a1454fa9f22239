/*
 * Knocks an actor back within a set control time. DoHurtPresentation clears and reloads the
 * durations, direction and speed from the hit, then plays the knock-back animation at a speed that
 * fits the control time. DoAction slides the actor first, then freezes the animator for the
 * stagger time, and plays idle once the control time runs out. DoExit clears every field.
 */
using UnityEngine;
public class NetKnockBackStateProcessor : AttackedDealProcessorBase
{
    float f_controlDuration = 0f;//控制器长度
    float f_staggerDuration = 0f;//僵直时长
    float f_totalStaggerDuration = 0f;
    float f_knockBackDuration = 0f;//击退时长
    float f_totalBackDuration = 0f;
    Vector3 f_konckBackDir = Vector3.zero;
    float f_AttackedBack_24_speed = 1f;

    public NetKnockBackStateProcessor()
    {

    }

    #region 继承
    public override void DoEnter(AnimatorState _enter, AnimatorState _exit)
    {
        ActorCache.SetActorState(EActorBodyState.KnockBack, true);
    }

    public override void DoAction(AnimatorState _state)
    {
        ActorCache.Animator.speed = f_AttackedBack_24_speed;
        f_controlDuration -= Time.deltaTime;
        if (f_controlDuration <= 0.00001f)
        {
            ActorCache.Play(ActorCache.Idle_StateName, BaseActionObj.IdleState);
        }

        // The slide comes first; the stagger freeze counts only after the slide time has elapsed.
        if (f_totalBackDuration < f_knockBackDuration)
        {
            //水平移动
            ProcessKnockBack(f_totalBackDuration, f_knockBackDuration, f_konckBackDir);
            f_totalBackDuration += Time.deltaTime;
        }
        else if (f_totalStaggerDuration < f_staggerDuration)
        {
            if (ActorCache.AnimatorSpeed > 0)
            {
                ActorCache.AnimatorSpeed = 0;
            }
            f_totalStaggerDuration += Time.deltaTime;
        }
    }

    public override void DoExit(AnimatorState _enter, AnimatorState _exit)
    {
        ActorCache.AnimatorSpeed = 1;
        f_controlDuration = 0;
        f_staggerDuration = 0;
        f_totalStaggerDuration = 0f;
        f_knockBackDuration = 0f;
        f_totalBackDuration = 0f;
        f_konckBackDir = Vector3.zero;
        f_AttackedBack_24_speed = 1f;
    }

    public override void DoHurtPresentation(AttackInfo _attackInfo)
    {
        ActorCache.AnimatorSpeed = 1;
        f_controlDuration = 0;
        f_staggerDuration = 0;
        f_totalStaggerDuration = 0f;
        f_knockBackDuration = 0f;
        f_totalBackDuration = 0f;
        f_konckBackDir = Vector3.zero;

        f_controlDuration = _attackInfo.ControlDuration;
        f_staggerDuration = _attackInfo.hitData.StaggeredDuration;
        f_knockBackDuration = _attackInfo.hitData.knockBackDuration;

        if (_attackInfo.hitData.KnockBack_FixedDir)
        {
            f_konckBackDir = _attackInfo.casterActor.transform.forward;
        }
        else
        {
            Vector3 ownerPos = ActorCache.transform.position;
            Vector3 collisionPos = _attackInfo.casterActor.Position;
            // Without a fixed direction, the push points from the caster toward this actor and is
            // then flattened to horizontal.
            f_konckBackDir = (ownerPos - collisionPos).normalized;
        }

        f_konckBackDir.y = 0;
        ActorCache.FaceDirectionImmediately(-f_konckBackDir);
        ActorCache.SetHitDir(_attackInfo.hitDir);

        // Speed is divided by mass, so heavier actors slide more slowly.
        knockBackVelocity = _attackInfo.hitData.KnockBackSpeed / ActorCache.ActorMass;

        if (ActorCache.KnockBackSpeedCurve != null)
        {
            knockBackSpeedCurve.data = ActorCache.KnockBackSpeedCurve;
            knockBackSpeedCurve.Start(true, f_knockBackDuration);
        }

        float _time24 = ActorCache.AttackedAnimInfo.AttackedBack_24;
        float _totalTime = _time24 + f_staggerDuration;
        // The clip is fitted to its share of the control time. With a 0.5 s clip, 0.5 s stagger
        // and 2 s control, the share is 0.5 / 1.0 × 2 = 1.0 s and the speed is 0.5 / 1.0 = 0.5.
        f_AttackedBack_24_speed = _time24 / (_time24 / _totalTime * f_controlDuration);
        ActorCache.AnimatorSpeed = f_AttackedBack_24_speed;
        ActorCache.Play(ActorCache.AttackedBack_StateName, Actor.AttackedBackAction);
    }
    #endregion
}
