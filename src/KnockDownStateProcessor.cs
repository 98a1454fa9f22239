/*
 * Runs the knock-down. A hit on an actor not already down on the ground starts the knock-down
 * animation and sets its lie duration, push speed and direction. Each frame while the
 * knockDown-tagged clip plays, the actor slides along a curve and is laid down near the clip's
 * end.
 */
using UnityEngine;


// 击倒状态
public class KnockDownStateProcessor : AttackedDealProcessorBase
{
    private float knockDownVelocity = 0f;

    private Vector3 konckDownDir = Vector3.zero;

    public override void DoEnter(AnimatorState _enter, AnimatorState _exit)
    {
        ActorCache.SetActorState(EActorBodyState.KnockDown, true);
        SyncGroundHeight = false;
    }

    public override void DoAction(AnimatorState _state)
    {
        AnimatorStateInfo curInfo = ActorCache.AnimatorStateInfo_BaseLayer;
        if (curInfo.IsTag("knockDown"))
        {
            // Past 95 percent of the clip the actor is switched to lying.
            if (ActorCache.AnimatorStateInfo_BaseLayer.normalizedTime > 0.95f)
            {
                ActorCache.Lie(true);          
            }

            PorcessKnockDown();
        }
    }

    public override void DoExit(AnimatorState _enter, AnimatorState _exit)
    {
    }

    public override void DoHurtPresentation(AttackInfo _attackInfo)
    {
        this.ActorAttackedDeal.LieDuration = Singleton<GeneralDefine>.Instance.DefaultLieDurtaion;
        // An actor already knocked down and grounded only plays the lying hurt reaction, keeping
        // the default lie duration and not moving.
        if (IsActiveState && ActorCache.IsGround())
        {
            ActorCache.LieHurt();
        }
        else
        {
            ActorCache.AttackedDown();
            if (_attackInfo.hitData.lieDuration > 0.001f)
            {
                this.ActorAttackedDeal.LieDuration = _attackInfo.hitData.lieDuration;
            }
            Vector3 casterToCenter, targetToCenter; casterToCenter = new Vector3(ActorCache.transform.position.x, 0, ActorCache.transform.position.z); targetToCenter= new Vector3(_attackInfo.casterActor.transform.position.x, 0, _attackInfo.casterActor.transform.position.z);
            if(_attackInfo.hitData.KnockBack_FixedDir)
            {
                konckDownDir = _attackInfo.casterActor.transform.forward;
            }
            else
            {                
                konckDownDir = (casterToCenter - targetToCenter).normalized;
            }
            ActorCache.FaceDirectionImmediately(-konckDownDir);
            // Speed is divided by ActorMass, and the curve runs over 1 because it is sampled with
            // the clip's normalized time.
            knockDownVelocity = _attackInfo.hitData.KnockDownSpeed / ActorCache.ActorMass;
            if (ActorCache.KnockDownSpeedCurve != null)
            {
                knockDownSpeedCurve.data = ActorCache.KnockDownSpeedCurve;
                knockDownSpeedCurve.Start(true, 1f);
            }
        }
    }

    //击倒表现: 击倒时以一定的速率改变角色位置
    private void PorcessKnockDown()
    {
        // Each frame's step is knockDownVelocity times the curve factor at the clamped normalized
        // time. It is skipped when IsActorCanMove rejects the destination. Offline it goes
        // horizontally through the controller, otherwise it is set directly.
        if (knockDownVelocity < 0.0001f)
        {
            return;
        }

        if (knockDownSpeedCurve.data == null)
        {
            return;
        }
        float curNormalizedTime = Mathf.Clamp01(ActorCache.AnimatorStateInfo_BaseLayer.normalizedTime); //区间[0, 1]
        float speedFactor = knockDownSpeedCurve.Step(curNormalizedTime);
        float vel = knockDownVelocity * speedFactor;
        Vector3 mov = konckDownDir.normalized * vel * Time.deltaTime;
        Vector3 des = ActorCache.Position + mov;
        if (!ActorCache.IsActorCanMove(des))
        {
            return;
        }
        mov.y = 0;
        if (ActorCache.Controller != null
            && ActorCache.Controller.enabled
            && Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
        {
            ActorCache.Controller.Move(mov);
        }
        else
        {
            ActorCache.Position = des;
        }
    }
}
