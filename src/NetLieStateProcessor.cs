/*
 * Drives an actor lying on the ground after a hit in networked play. EnterState or
 * DoHurtPresentation resets the timers and splits the control time between lying and the hurt and
 * stand-up clips, scaling the animation speed so the sequence fits. DoAction counts these down
 * each frame and chains LieHurt1 into LieHurt2 into Lie. When the lying time runs out it plays
 * stand-up and passes the remaining control time to the Lie2Stand processor. A knock-back or
 * knock-down hit also sets a horizontal slide, which DoAction applies through ProcessKnockBack.
 */
using UnityEngine;

/// <summary>
/// 被击倒状态处理器
/// </summary>
public class NetLieStateProcessor : AttackedDealProcessorBase
{
    //持续时间
    private float f_controlDuration = 0;
    private float f_lieDuration = 0;

    //计时器
    private float f_horizontalMoveDuration = 0;
    /// <summary>
    /// Elapsed slide time. Sliding goes on while this is below f_horizontalMoveDuration, which
    /// stays 0 when no slide is set.
    /// </summary>
    private float f_totalHorizotalMoveDuration = 0f;

    //速度
    private Vector3 f_horizontalMoveDir = Vector3.zero;

    //动作速度
    private float f_LieHurt_1_speed = 1f;
    private float f_LieHurt_2_speed = 1f;

    #region AnimatorState
    //进入时候的操作
    public override void DoEnter(AnimatorState _enter, AnimatorState _exit)
    {
        ActorCache.SetActorState(EActorBodyState.Lie, true);
    }

    //状态处理中
    public override void DoAction(AnimatorState _state)
    {
        //设置动画播放速度
        ActorCache.AnimatorSpeed = 1f;

        //控制某些值
        f_controlDuration -= Time.deltaTime;
        // Once the control time is spent, idle is played again on every frame while the actor is
        // alive.
        if (f_controlDuration <= 0.00001f)
        {
            if (!ActorCache.IsDead)
                ActorCache.Play(ActorCache.Idle_StateName, BaseActionObj.IdleState);
        }

        //判定是否要进入其他硬直状态
        if (ActorCache.AnimatorStateInfo_BaseLayer.IsName(ActorCache.LieHurt1_StateName))
        {
            // LieHurt1 plays at its scaled speed, and past its end (normalized time above 0.99)
            // LieHurt2 starts.
            ActorCache.AnimatorSpeed = f_LieHurt_1_speed;

            //连续劈砍
            if (ActorCache.AnimatorStateInfo_BaseLayer.normalizedTime > 0.99f)
            {
                ActorCache.AnimatorSpeed = f_LieHurt_2_speed;
                ActorCache.Play(ActorCache.LieHurt2_StateName, Actor.LieHurtAction_2);
            }
        }
        // The else below pairs with this LieHurt2 check only, so the lying countdown also runs
        // while LieHurt1 plays.
        if (ActorCache.AnimatorStateInfo_BaseLayer.IsName(ActorCache.LieHurt2_StateName))
        {
            ActorCache.AnimatorSpeed = f_LieHurt_2_speed;

            if (ActorCache.AnimatorStateInfo_BaseLayer.normalizedTime > 0.99f)
            {
                ActorCache.AnimatorSpeed = 1f;
                ActorCache.Play(ActorCache.Lie_StateName, Actor.LieAction);
            }
        }
        else
        {
            //倒地硬直
            if (f_lieDuration <= 0.00001f)
            {
                // A missing ActorData is treated as alive, so stand-up still plays.
                if (ActorCache.ActorData == null || !ActorCache.ActorData.IsDead())
                {
                    ActorCache.Play(ActorCache.StandUp_StateName, Actor.StandUpAction);

                    AttackedDealState l_lie2Stand = ActorCache.AttackedDeal.GetStateProcessor(EActorBodyState.Lie2Stand);
                    if (l_lie2Stand != null)
                    {
                        // The Lie2Stand state must hold a NetLie2Standprocessor. It receives
                        // whatever control time is left so stand-up can fit into it.
                        var l_processor = l_lie2Stand.processor as NetLie2Standprocessor;
                        if (l_processor != null)
                            l_processor.EnterState(f_controlDuration);
                        else
                            CatDebugger.LogError("processor is null");
                    }
                    else
                        CatDebugger.LogError("can not found state processor");

                    // Returning here skips the slide for this frame.
                    return;
                }
            }
            f_lieDuration -= Time.deltaTime;
        }

        //位移过程
        if (f_totalHorizotalMoveDuration < f_horizontalMoveDuration)
        {
            // The move runs until the set duration has elapsed, and the elapsed time is
            // passed to ProcessKnockBack.
            ProcessKnockBack(f_totalHorizotalMoveDuration, f_horizontalMoveDuration, f_horizontalMoveDir);
            f_totalHorizotalMoveDuration += Time.deltaTime;
        }
    }

    //退出的时候
    public override void DoExit(AnimatorState _enter, AnimatorState _exit)
    {
        //重置击倒状态属性
        ActorAttackedDeal.LieDuration = Singleton<GeneralDefine>.Instance.DefaultLieDurtaion;
    }
    #endregion

    /// <summary>
    /// Starts lying with a given control time. A dead actor with no control time only plays idle
    /// and stops. A dead actor with control time still gets the timers set below.
    /// </summary>
    public void EnterState(float _controlDuration, bool _hurt)
    {
        //重置值
        f_lieDuration = 0;
        f_horizontalMoveDuration = 0;
        f_totalHorizotalMoveDuration = 0f;
        f_horizontalMoveDir = Vector3.zero;
        f_controlDuration = _controlDuration;
        f_LieHurt_1_speed = 1f;
        f_LieHurt_2_speed = 1f;


        //设置动作
        if (!ActorCache.IsDead)
            ActorCache.Play(ActorCache.Lie_StateName, Actor.LieAction);
        else
        {
            if (f_controlDuration < 0.00001f)
            {
                ActorCache.Play(ActorCache.Idle_StateName, BaseActionObj.IdleState);
                return;
            }
        }


        if (_hurt)
        {
            float l_lieDuration = ActorAttackedDeal.LieDuration;
            float l_Lie_Hurt_1 = ActorCache.AttackedAnimInfo.LieHurt_1;
            float l_Lie_Hurt_2 = ActorCache.AttackedAnimInfo.LieHurt_2;
            float l_StandUp = ActorCache.AttackedAnimInfo.StandUp_20;

            float l_total_time = l_lieDuration + l_Lie_Hurt_1 + l_Lie_Hurt_2 + l_StandUp;
            float l_lie_rate = l_lieDuration / l_total_time;
            // Lying gets its share of the whole sequence. With LieDuration 1, LieHurt_1 0.5,
            // LieHurt_2 0.5 and StandUp_20 1, the total is 3, so a control time of 6 gives 2
            // seconds of lying.
            f_lieDuration = l_lie_rate * _controlDuration;

            //失足挥刀攻击， 倒地劈砍攻击  两个动画速度的调整:
            f_LieHurt_1_speed = l_Lie_Hurt_1 / (l_Lie_Hurt_1 / l_total_time * f_controlDuration);
            // Both speeds reduce to total time divided by control time, so each clip is stretched
            // by the same ratio. In the example each plays at 3 / 6 = 0.5.
            f_LieHurt_2_speed = l_Lie_Hurt_2 / (l_Lie_Hurt_2 / l_total_time * f_controlDuration);
            ActorCache.Play(ActorCache.LieHurt1_StateName, Actor.LieHurtAction_1);

        }

        else
        {
            float l_lieDuration = Singleton<GeneralDefine>.Instance.DefaultLieDurtaion;
            float l_StandUp = ActorCache.AttackedAnimInfo.StandUp_20;

            float l_total_time = l_lieDuration + l_StandUp;
            float l_lie_rate = l_lieDuration / l_total_time;
            // Without the hurt clips, only lying and stand-up share the control time, and the
            // default lie duration is used instead of ActorAttackedDeal.LieDuration. With a
            // default of 2, a stand-up of 1 and a control time of 6, lying lasts 4.
            f_lieDuration = l_lie_rate * _controlDuration;

            //设置动作
            ActorCache.Play(ActorCache.Lie_StateName, Actor.LieAction);
        }
    }
    public override void DoHurtPresentation(AttackInfo _attackInfo)
    {
        // A dead actor ignores further hits while lying.
        if (ActorCache.IsDead)
            return;

        //重置值
        f_lieDuration = 0;
        f_horizontalMoveDuration = 0;
        f_totalHorizotalMoveDuration = 0f;
        f_horizontalMoveDir = Vector3.zero;
        f_controlDuration = _attackInfo.ControlDuration;
        f_LieHurt_1_speed = 1f;
        f_LieHurt_2_speed = 1f;

        // A hit with no control time just returns the actor to idle and sets no slide.
        if (f_controlDuration < 0.00001f)
        {
            ActorCache.Play(ActorCache.Idle_StateName, BaseActionObj.IdleState);
            return;
        }
        //计算 失足挥刀攻击， 倒地劈砍攻击  两个动画速度的调整
        float l_lieDuration = Singleton<GeneralDefine>.Instance.DefaultLieDurtaion;

        //拓展规则，支持
        if (_attackInfo.hitData.lieDuration > 0.00001f)
            l_lieDuration = _attackInfo.hitData.lieDuration;

        // A positive lie duration on the hit data replaces the default. The split then follows the
        // same proportions as the hurt branch of EnterState.
        float l_Lie_Hurt_1 = ActorCache.AttackedAnimInfo.LieHurt_1;
        float l_Lie_Hurt_2 = ActorCache.AttackedAnimInfo.LieHurt_2;
        float l_StandUp = ActorCache.AttackedAnimInfo.StandUp_20;

        float l_total_time = l_lieDuration + l_Lie_Hurt_1 + l_Lie_Hurt_2 + l_StandUp;
        float l_lie_rate = l_lieDuration / l_total_time;
        f_lieDuration = l_lie_rate * f_controlDuration;

        //失足挥刀攻击， 倒地劈砍攻击  两个动画速度的调整:
        f_LieHurt_1_speed = l_Lie_Hurt_1 / (l_Lie_Hurt_1 / l_total_time * f_controlDuration);
        f_LieHurt_2_speed = l_Lie_Hurt_2 / (l_Lie_Hurt_2 / l_total_time * f_controlDuration);

        ActorCache.AnimatorSpeed = f_LieHurt_1_speed;
        ActorCache.Play(ActorCache.LieHurt1_StateName, Actor.LieHurtAction_1);



        //计算击退方向
        Vector3 l_hurtedPos = ActorCache.transform.position;
        Vector3 l_casterPos = _attackInfo.casterActor.transform.position;

        //受击效果
        switch (_attackInfo.result.hitEffect)
        {
            // Only KnockBack and KnockDown set a slide. Any other hit effect leaves the actor
            // lying in place.
            case EHitEffect.KnockBack:
                {
                    f_horizontalMoveDuration = _attackInfo.hitData.knockBackDuration;

                    // Positions are flattened to y 0 first, so the push direction is horizontal
                    // and of unit length.
                    l_hurtedPos = new Vector3(ActorCache.transform.position.x, 0, ActorCache.transform.position.z);
                    l_casterPos = new Vector3(_attackInfo.casterActor.transform.position.x, 0, _attackInfo.casterActor.transform.position.z);
                    //固定方向
                    if (_attackInfo.hitData.KnockBack_FixedDir)
                        f_horizontalMoveDir = _attackInfo.casterActor.transform.forward;
                    else
                        f_horizontalMoveDir = (l_hurtedPos - l_casterPos).normalized;

                    f_horizontalMoveDir.y = 0;
                    // The actor turns to face against the push.
                    ActorCache.FaceDirectionImmediately(-f_horizontalMoveDir);
                    // Slide speed is the hit's knock-back speed divided by the actor's mass, so a
                    // speed of 10 on a mass of 2 gives 5.
                    knockBackVelocity = _attackInfo.hitData.KnockBackSpeed / ActorCache.ActorMass;

                    if (ActorCache.KnockBackSpeedCurve != null)
                    {
                        knockBackSpeedCurve.data = ActorCache.KnockBackSpeedCurve;
                        knockBackSpeedCurve.Start(true, f_horizontalMoveDuration);
                    }
                }
                break;
            case EHitEffect.KnockDown:
                {
                    // For knock-down, the slide lasts as long as the base layer state the animator
                    // reports at this moment.
                    f_horizontalMoveDuration = ActorCache.AnimatorStateInfo_BaseLayer.length;
                    // Here the direction is normalized before y is cleared, so a height difference
                    // between the two actors shortens the horizontal push.
                    f_horizontalMoveDir = (l_hurtedPos - l_casterPos).normalized;
                    f_horizontalMoveDir.y = 0;
                    ActorCache.FaceDirectionImmediately(-f_horizontalMoveDir);
                    knockBackVelocity = _attackInfo.hitData.KnockDownSpeed / ActorCache.ActorMass;

                    if (ActorCache.KnockDownSpeedCurve != null)
                    {
                        knockBackSpeedCurve.data = ActorCache.KnockDownSpeedCurve;
                        knockBackSpeedCurve.Start(true, f_horizontalMoveDuration);
                    }
                }
                break;
        }
    }

}
