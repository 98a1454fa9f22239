/*
 * Pulls a hit actor toward a point. DoHurtPresentation stores the pull settings from the hit,
 * scales the pull time to fit the control time and plays the black-hole animation. DoEnter lifts
 * the actor to the pull height and fixes the first direction. Each DoAction frame accelerates the
 * actor toward the caster or the set centre until it arrives, then lets it fall, hands it to
 * NetLieStateProcessor when the pull time ends and plays idle when the control time ends.
 * processMove drops horizontal steps that would leave the polygon.
 */
using UnityEngine;
public class NetBlackHoleStateProcessor : AttackedDealProcessorBase
{
    float f_controlDuration = 0f;
    bool b_attractToCaster = false;//是否吸到释放者身上去
    float f_blackHoleDuration = 0f;
    float f_blackHoleHeight = 0f;
    Vector3 v_centerPos = Vector3.zero;
    float f_velocity = 0f;
    float f_verticalVelocity = 0f;
    float f_acceleration = 0f;
    Vector3 v_dir = Vector3.zero;
    Actor a_caster = null;

    public NetBlackHoleStateProcessor()
    {

    }

    #region 继承
    public override void DoEnter(AnimatorState _enter, AnimatorState _exit)
    {
        ActorCache.SetActorState(EActorBodyState.BlackHole, true);

        Vector3 selfMypos = ActorCache.Position;
        // a_caster is set by DoHurtPresentation, so the hit must be handled before entry.
        Vector3 casterPos = a_caster.Position;

        if (b_attractToCaster)
            v_dir = Vector3.Normalize(casterPos - selfMypos);
        else
            v_dir = Vector3.Normalize(v_centerPos - selfMypos);

        // The actor is raised to the pull height above the ground before the pull begins.
        ActorCache.Position = new Vector3(selfMypos.x, ActorCache.GroundHeight + f_blackHoleHeight, selfMypos.z);
    }

    public override void DoAction(AnimatorState _state)
    {
        // The control and pull timers count down separately each frame.
        f_controlDuration -= Time.deltaTime;
        if (f_controlDuration <= 0.00001f)
        {
            ActorCache.Play(ActorCache.Idle_StateName, BaseActionObj.IdleState);
        }

        f_blackHoleDuration -= Time.deltaTime;
        Vector3 offset = Vector3.zero;
        float h_offset = 0;
        if (b_attractToCaster)
        {
            v_dir = Vector3.Normalize(a_caster.transform.position - ActorCache.transform.position);
            // Arrival distance is the two skin widths plus 0.1, compared squared so no square root
            // is needed. Skin widths of 0.5 and 0.4 mean arrival within 1.0.
            float _totalsqRadius = a_caster.SkinWidth + ActorCache.SkinWidth + 0.1f;
            if (Vector3.SqrMagnitude(a_caster.transform.position - ActorCache.transform.position) > _totalsqRadius * _totalsqRadius)
            {
                offset = v_dir * f_velocity * Time.deltaTime;
                f_velocity += f_acceleration * Time.deltaTime;
            }
            else
            {
                // Once the actor has arrived, the fall speed grows by gravity and is negated into
                // a downward offset.
                f_verticalVelocity += Singleton<GeneralDefine>.Instance.Gravity * Time.deltaTime;
                h_offset = -f_verticalVelocity * Time.deltaTime;
                offset = new Vector3(0, h_offset, 0);
            }
        }
        else
        {
            Vector3 _nowdir = Vector3.Normalize(ActorCache.transform.position - v_centerPos);
            // The direction from the centre to the actor opposes the fixed approach direction
            // until the actor reaches the centre or passes it. From then on, the dot product is at
            // least 0 and the actor falls.
            if (Vector3.Dot(_nowdir, v_dir) < 0f)
            {
                offset = v_dir * f_velocity * Time.deltaTime;
                f_velocity += f_acceleration * Time.deltaTime;
            }
            else
            {
                f_verticalVelocity += Singleton<GeneralDefine>.Instance.Gravity * Time.deltaTime;
                h_offset = -f_verticalVelocity * Time.deltaTime;
                offset = new Vector3(0, h_offset, 0);
            }
        }

        // When the pull time is used up, the remaining control time passes to the lie processor;
        // the move below still runs on this frame.
        if (f_blackHoleDuration < 0.00001f)
        {
            AttackedDealState _state_ = ActorCache.AttackedDeal.GetStateProcessor(EActorBodyState.Lie);
            if (_state_ != null)
            {
                NetLieStateProcessor _processor = _state_.processor as NetLieStateProcessor;
                if (_processor != null)
                    _processor.EnterState(f_controlDuration, false);
                else
                    CatDebugger.LogError("processor is null");
            }
            else
                CatDebugger.LogError("can not found state processor");
        }

        processMove(offset);
    }

    public override void DoExit(AnimatorState _enter, AnimatorState _exit)
    {
        base.DoExit(_enter, _exit);
    }

    public override void DoHurtPresentation(AttackInfo _attackInfo)
    {
        if (ActorCache.IsDead)
            return;

        f_controlDuration = _attackInfo.ControlDuration;

        this.b_attractToCaster = _attackInfo.hitData.attractToCaster;
        this.v_centerPos = Vector3.zero;
        this.f_blackHoleDuration = _attackInfo.hitData.BlackHoleDuration;
        this.f_blackHoleHeight = _attackInfo.hitData.BlackHoleHeight;
        this.f_velocity = _attackInfo.hitData.BlackHoleVelocity;
        this.f_verticalVelocity = 0f;
        this.f_acceleration = _attackInfo.hitData.BlackHoleAcceleratedVelocity;
        this.a_caster = _attackInfo.casterActor;
        v_dir = Vector3.zero;

        if (!b_attractToCaster)
        {
            v_centerPos = _attackInfo.hitEffectGenerater.TransformPoint(_attackInfo.hitData.BlackHoleCenterPos);
            // The centre comes from the hit-effect transform, raised to the actor's current height
            // plus the pull height.
            v_centerPos = new Vector3(v_centerPos.x, ActorCache.transform.position.y + f_blackHoleHeight, v_centerPos.z);
        }
        else
        {
            v_centerPos = _attackInfo.casterActor.transform.position;
        }


        //计算所需动画时间
        this.ActorAttackedDeal.LieDuration = Singleton<GeneralDefine>.Instance.DefaultLieDurtaion;

        float _standUpTime = ActorCache.AttackedAnimInfo.StandUp_20;
        float _totalNeedTime = this.ActorAttackedDeal.LieDuration + _standUpTime + f_blackHoleDuration;
        // The pull takes its share of lie + stand-up + pull time out of the control time. Pull 1,
        // lie 2, stand-up 1 and control 2 give 1 / 4 × 2 = 0.5 s.
        f_blackHoleDuration = f_blackHoleDuration / _totalNeedTime * f_controlDuration;

        this.ActorCache.Play(ActorCache.BlackHole_StateName, Actor.BlackHoleAction);
    }

    void processMove(Vector3 motion)
    {
        Vector3 _next_pos = ActorCache.Position + motion;
        // Outside the polygon only the horizontal part is dropped, so the fall still happens.
        if (!ActorCache.InPolygon(_next_pos))
        {
            motion.x = 0;
            motion.z = 0;
        }

        if (ActorCache.Controller != null)
        {
            ActorCache.Controller.Move(motion);
            if (IsGround() && ActorCache.GroundHeightValidate)
            {
                ActorCache.Position = new Vector3(ActorCache.transform.position.x, ActorCache.GroundHeight, ActorCache.transform.position.z);
            }
        }
        else
        {
            ActorCache.Position += motion;
        }
    }
    #endregion
}
