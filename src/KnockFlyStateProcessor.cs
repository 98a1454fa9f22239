/*
 * Runs the knock-fly arc: a hit launches the actor away from the attacker, and each frame combines
 * a curve-scaled horizontal step with gravity-driven vertical motion until it lands and lies down.
 * A ground-level placeholder CharacterController, borrowed on entry and returned on exit, handles
 * horizontal collision while the actor's height is integrated separately. Entering from Juggled
 * keeps that state's vertical speed so the arc continues.
 */
using UnityEngine;

// 击飞状态
public class KnockFlyStateProcessor : AttackedDealProcessorBase
{
    float verticalVelocity = 0f;
    /// <summary>
    /// Ground-level capsule used for collision while airborne; valid only between DoEnter and
    /// DoExit.
    /// </summary>
    CharacterController placeholder;

    public override void DoEnter(AnimatorState _enter, AnimatorState _exit)
    {
        verticalVelocity = 0;
        // Knock Enter时可以复用KnockJuggle过渡过来的在地面以上垂直速度
        if (_exit != null && _exit.BodyState == EActorBodyState.Juggled)
        {
            verticalVelocity = ((_exit as AttackedDealState).processor as KnockJuggleStateProcessor).VerticalVelocity;
        }

        placeholder = SpawnPlaceHolder();
        placeholder.gameObject.SetActive(true);
        // The placeholder starts at ground height under the actor when that height is valid,
        // otherwise at the actor's position.
        if (ActorCache.GroundHeightValidate)
        {
            placeholder.gameObject.transform.position = new Vector3(ActorCache.Position.x, ActorCache.GroundHeight, ActorCache.Position.z);
        }
        else
        {
            placeholder.gameObject.transform.position = ActorCache.Position;
        }
        placeholder.enabled = true;

        SyncGroundHeight = false;
        ActorCache.SetActorState(EActorBodyState.KnockFly, true);
    }
    
    //update move material physically
    private void processMove(Vector3 motion)
    {
        // Horizontal motion is dropped when IsActorCanMove rejects the destination. Offline with
        // an enabled controller, the placeholder moves horizontally and the actor takes its x and
        // z plus its own height change. Otherwise the position shifts directly, and landing snaps
        // to ground height.
        Vector3 des = ActorCache.Position + motion;
        if (!ActorCache.IsActorCanMove(des))
        {
            motion.x = 0;
            motion.z = 0;
        }
        if (ActorCache.Controller != null && ActorCache.Controller.enabled 
            && Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
        {
            placeholder.Move(new Vector3(motion.x, 0, motion.z));
            ActorCache.Position = new Vector3(placeholder.transform.position.x, ActorCache.Position.y + motion.y, placeholder.transform.position.z);
        }
        else
        {
            ActorCache.Position = ActorCache.Position + motion;
        }
        if (IsGround()  && ActorCache.GroundHeightValidate)
        {
            ActorCache.Position = new Vector3(ActorCache.transform.position.x, ActorCache.GroundHeight, ActorCache.transform.position.z);
        }
    }
    
    private Vector3 CalcKnockFlyHorizontalMotion()
    {
        Vector3 mov = Vector3.zero;
        // Motion stays zero while UnderControlMgr forbids moving, with no speed or curve, or after
        // the clip ends; otherwise it is speed times the curve factor at the clamped normalized
        // time, flattened.
        if (ActorCache.UnderControlMgr.CanMove)
        {
            if (knockFlyVelocity < 0.0001f)
            {
                return Vector3.zero;
            }
            if (ActorCache.AnimatorStateInfo_BaseLayer.normalizedTime >= 1.0f)
            {
                return Vector3.zero;
            }
            if (knockFlySpeedCurve.data == null)
            {
                return Vector3.zero;
            }
            
            float curNormalizedTime = Mathf.Clamp01(ActorCache.AnimatorStateInfo_BaseLayer.normalizedTime); //区间[0, 1]

            float speedFactor = knockFlySpeedCurve.Step(curNormalizedTime);
            float vel = knockFlyVelocity * speedFactor;

            mov = konckFlyDir.normalized * vel * Time.deltaTime;
            mov.y = 0;
        }
        return mov;
    }

    public override void DoAction(AnimatorState _state)
    {
        ActorCache.AnimatorSpeed = 1.0f; // 重置, 被受击进入击倒的过程中, 会有击倒的速率让动画表现停止
        Vector3 motion = CalcKnockFlyHorizontalMotion();
        // Only airborne frames get vertical motion: verticalVelocity 5, gravity 10 and a 0.1 s
        // frame give 0.5 - 0.05 = 0.45 and leave the velocity at 4.
        if (!ActorCache.IsGround())
        {
            // 垂直移动, 只有在跳跃或者击飞状态(一种特殊的'跳跃')才会有垂直方向的移动
            float deltaYDistanceForFrame = verticalVelocity * Time.deltaTime - Singleton<GeneralDefine>.Instance.Gravity * 0.5f * Time.deltaTime * Time.deltaTime;
            motion.y = deltaYDistanceForFrame;
            verticalVelocity -= Singleton<GeneralDefine>.Instance.Gravity * Time.deltaTime;
        }

        processMove(motion);
        if (ActorCache.IsGround())
        {
            AnimatorStateInfo curInfo = ActorCache.AnimatorStateInfo_BaseLayer;
            // Landing lies the actor down only once the clip is past 95 percent.
            if (curInfo.normalizedTime > 0.95f)
            {
                ActorCache.Lie(true);
            }
        }
        else
        {
            //在半空中,击飞动画表现停止, 尝试保证表现不要跳过空中表现
            if (ActorCache.AnimatorStateInfo_BaseLayer.normalizedTime > 0.95f)
            {
                ActorCache.AnimatorSpeed = 0.0f;
            }
        }
    }

    public override void DoExit(AnimatorState _enter, AnimatorState _exit)
    {
        ActorCache.AnimatorSpeed = 1.0f;        
        ReturnPlaceHolder();
    }

    public override void DoHurtPresentation(AttackInfo _attackInfo)
    {
        this.ActorAttackedDeal.LieDuration = Singleton<GeneralDefine>.Instance.DefaultLieDurtaion; 
        // A living actor already in knock-fly, hit by anything but a KnockFly effect, only plays
        // the lying hurt reaction; otherwise it is launched again.
        if (ActorCache.ActorData != null && !ActorCache.ActorData.IsDead()
            && IsActiveState && _attackInfo.result.hitEffect != EHitEffect.KnockFly)
        {
            ActorCache.LieHurt();
        }
        else
        {
            if (IsActiveState)
            {
                // A relaunch while already in the state restarts vertical speed at zero; on a
                // fresh entry DoEnter sets it.
                verticalVelocity = 0;
            }
            ActorCache.AttackedFly();
            if (_attackInfo.hitData.lieDuration > 0.001f)
            {
                this.ActorAttackedDeal.LieDuration = _attackInfo.hitData.lieDuration;
            }
            // Speed is KnockFlySpeed divided by ActorMass, and the curve spans 1 because it is
            // sampled with normalized time.
            knockFlyVelocity = _attackInfo.hitData.KnockFlySpeed / ActorCache.ActorMass;
            Vector3 casterToCenter, targetToCenter;
            casterToCenter = new Vector3(ActorCache.transform.position.x, 0, ActorCache.transform.position.z);
            targetToCenter = new Vector3(_attackInfo.casterActor.transform.position.x, 0, _attackInfo.casterActor.transform.position.z);
            if (_attackInfo.hitData.KnockBack_FixedDir)
            {
                konckFlyDir = _attackInfo.casterActor.transform.forward;
            }
            else
            {
                konckFlyDir = (casterToCenter - targetToCenter).normalized;
            }
            konckFlyDir.y = 0;
            ActorCache.FaceDirectionImmediately(-konckFlyDir);
            if (ActorCache.KnockFlySpeedCurve != null)
            {
                knockFlySpeedCurve.data = ActorCache.KnockFlySpeedCurve;
                knockFlySpeedCurve.Start(true, 1f);
            }
        }
    }
}
