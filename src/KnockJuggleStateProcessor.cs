/*
 * Moves an actor that a hit has launched, knocked back, knocked down or sent flying. DoEnter
 * places a helper CharacterController at the actor's feet to carry the horizontal movement.
 * DoHurtPresentation takes the direction, speed curve, stagger and juggle height from each hit,
 * and DoAction applies curved horizontal speed and gravity every frame through processMove.
 * DoAction also steps the KnockJuggle_1, _2 and _3 animation phases until the actor lies down, and
 * DoExit returns the helper controller. The fields carry one hit's motion across frames and are
 * reset on every hit.
 */
using UnityEngine;
public class KnockJuggleStateProcessor : AttackedDealProcessorBase
{
    Vector3 horizontalMoveDir = Vector3.zero;
    /// <summary>
    /// Multiplier for horizontal speed. Each hit restarts it with that hit's move time, and
    /// DoAction samples it by elapsed time divided by move time.
    /// </summary>
    exTimebasedCurve horizontalVelocityCurve = new exTimebasedCurve();
    float horizontalMoveDuration = 0;
    float totalHorizotalMoveDuration = 0;
    float staggerDuration = 0;
    float juggleHeight = 0;
    float totalStaggerDuration = 0;
    /// <summary>
    /// Set by every new launch. It lets KnockJuggle_1 raise the actor and KnockJuggle_2 snap it to
    /// full height once; clearing it afterwards lets landing be detected.
    /// </summary>
    bool restartJuggle = true;

    /// <summary>
    /// Helper controller that only ever moves horizontally; processMove copies its x and z back
    /// onto the actor.
    /// </summary>
    CharacterController placeholder;
    float horizontalVelocity = 0;
    float verticalVelocity = 0;

    public KnockJuggleStateProcessor()
    {
    }

    public override void DoEnter(AnimatorState _enter, AnimatorState _exit)
    {
        ActorCache.SetActorState(EActorBodyState.Juggled, true);
        placeholder = SpawnPlaceHolder();
        placeholder.gameObject.SetActive(true);
        // Detached so that its world position changes only through its own Move calls.
        placeholder.gameObject.transform.SetParent(null);
        // When the ground height is known, the controller starts on the ground under the actor;
        // otherwise it starts at the actor's position.
        if (ActorCache.GroundHeightValidate)
        {
            placeholder.gameObject.transform.position = new Vector3(ActorCache.Position.x, ActorCache.GroundHeight, ActorCache.Position.z);
        }
        else
        {
            placeholder.gameObject.transform.position = ActorCache.Position;
        }
        placeholder.enabled = true;
        // The grounded processors in this set turn SyncGroundHeight on; it stays off while the
        // actor is airborne.
        SyncGroundHeight = false;
    }

    public override void DoHurtPresentation(AttackInfo _attackInfo)
    {
        // Clearing the motion first means a hit whose case sets nothing, such as Hurt, leaves no
        // earlier push or fall speed behind.
        horizontalVelocityCurve.data = null;
        horizontalVelocity = 0;
        verticalVelocity = 0;

        totalHorizotalMoveDuration = 0;
        totalStaggerDuration = 0;
        staggerDuration = 0;
        // Starts from the default lie time; a hit can replace it only with a lieDuration above
        // 0.001.
        ActorAttackedDeal.LieDuration = Singleton<GeneralDefine>.Instance.DefaultLieDurtaion;
        Vector3 tarPos = ActorCache.transform.position;
        // Both positions are flattened to y = 0, so a computed push direction is purely
        // horizontal.
        Vector3 ownerPos = new Vector3(tarPos.x, 0, ActorCache.transform.position.z);
        {
            Vector3 casterPos = _attackInfo.casterActor.transform.position;
            Vector3 collisionPos = new Vector3(casterPos.x, 0, _attackInfo.casterActor.transform.position.z);

            // While IsActiveState is true, the hit restarts the juggle fall and branches on its
            // effect. Otherwise a fresh juggle starts from the caster's facing.
            if (IsActiveState)
            {
                ActorCache.AttackedRestartJuggleDown();
                switch (_attackInfo.result.hitEffect)
                {
                    case EHitEffect.KnockJuggled:
                        {
                            horizontalVelocity = _attackInfo.hitData.KnockBackSpeed;
                            horizontalMoveDir = _attackInfo.casterActor.Direction;
                            horizontalMoveDir.y = 0;
                            // The actor turns toward the side the push comes from, opposite its
                            // direction of travel.
                            ActorCache.FaceDirectionImmediately(-horizontalMoveDir);
                            horizontalVelocityCurve.data = ActorCache.KnockBackSpeedCurve;
                            horizontalVelocityCurve.Start(false, _attackInfo.hitData.knockBackDuration);
                            horizontalMoveDuration = _attackInfo.hitData.knockBackDuration;

                            staggerDuration = _attackInfo.hitData.StaggeredDuration;
                            juggleHeight = _attackInfo.hitData.JuggleHeight;
                            // A JuggleHeight below 0.001 counts as unset, and the global default
                            // height is used instead.
                            if (juggleHeight < 0.001f)
                                juggleHeight = Singleton<GeneralDefine>.Instance.JuggleHeight;

                            restartJuggle = true;
                            if (_attackInfo.hitData.lieDuration > 0.001f)
                            {
                                ActorAttackedDeal.LieDuration = _attackInfo.hitData.lieDuration;
                            }
                        }
                        break;
                    case EHitEffect.KnockBack:
                        {
                            horizontalVelocity = _attackInfo.hitData.KnockBackSpeed;
                            if (_attackInfo.hitData.KnockBack_FixedDir)
                            {
                                horizontalMoveDir = _attackInfo.casterActor.transform.forward;
                            }
                            else
                            {
                                horizontalMoveDir = (ownerPos - collisionPos).normalized;
                            }

                            horizontalMoveDir.y = 0;
                            ActorCache.FaceDirectionImmediately(-horizontalMoveDir);
                            horizontalVelocityCurve.data = ActorCache.KnockBackSpeedCurve;
                            horizontalVelocityCurve.Start(false, _attackInfo.hitData.knockBackDuration);
                            horizontalMoveDuration = _attackInfo.hitData.knockBackDuration;
                            // KnockBack uses the slide time as its stagger, so vertical motion
                            // stays held for exactly as long as the slide.
                            staggerDuration = horizontalMoveDuration;
                        }
                        break;
                    case EHitEffect.KnockDown:
                        {
                            horizontalVelocity = _attackInfo.hitData.KnockDownSpeed;
                            horizontalVelocityCurve.data = ActorCache.KnockDownSpeedCurve;

                            if (_attackInfo.hitData.KnockBack_FixedDir)
                            {
                                horizontalMoveDir = _attackInfo.casterActor.transform.forward;
                            }
                            else
                            {
                                horizontalMoveDir = (ownerPos - collisionPos).normalized;
                            }

                            horizontalMoveDir.y = 0;
                            ActorCache.FaceDirectionImmediately(-horizontalMoveDir);
                            // The slide lasts as long as the clip currently playing on the base
                            // layer.
                            horizontalMoveDuration = ActorCache.AnimatorStateInfo_BaseLayer.length;
                            horizontalVelocityCurve.Start(false, horizontalMoveDuration);

                            // An initial fall speed is given only when NewTeamSkillMgr reports the
                            // caster as the last caster. Otherwise the vertical speed keeps the 0
                            // set above.
                            if (NewTeamSkillMgr.Instance.IsLastCaster(_attackInfo.casterActor))
                            {
                                verticalVelocity = Singleton<GeneralDefine>.Instance.InitFallVelocity;
                            }

                            if (_attackInfo.hitData.lieDuration > 0.001f)
                            {
                                ActorAttackedDeal.LieDuration = _attackInfo.hitData.lieDuration;
                            }
                        }
                        break;
                    case EHitEffect.KnockFly:
                        {
                            horizontalVelocity = _attackInfo.hitData.KnockFlySpeed;
                            horizontalVelocityCurve.data = ActorCache.KnockFlySpeedCurve;
                            if (_attackInfo.hitData.KnockBack_FixedDir)
                            {
                                horizontalMoveDir = _attackInfo.casterActor.transform.forward;
                            }
                            else
                            {
                                horizontalMoveDir = (ownerPos - collisionPos).normalized;
                            }

                            horizontalMoveDir.y = 0;
                            ActorCache.FaceDirectionImmediately(-horizontalMoveDir);
                            horizontalVelocityCurve.data = ActorCache.KnockFlySpeedCurve;
                            horizontalMoveDuration = ActorCache.AnimatorStateInfo_BaseLayer.length;
                            horizontalVelocityCurve.Start(false, horizontalMoveDuration);
                            verticalVelocity = Singleton<GeneralDefine>.Instance.InitFallVelocity;
                            if (_attackInfo.hitData.lieDuration > 0.001f)
                            {
                                ActorAttackedDeal.LieDuration = _attackInfo.hitData.lieDuration;
                            }
                        }
                        break;
                    // Hurt and any unlisted effect set only a stagger. The horizontal speed stays
                    // 0, so DoAction adds no push.
                    case EHitEffect.Hurt:
                    default:
                        {
                            staggerDuration = _attackInfo.hitData.StaggeredDuration;
                        }
                        break;
                }
            }
            else
            {
                // A dead actor is not launched again unless a team skill is being cast.
                if (ActorCache.ActorData.IsDead() && !NewTeamSkillMgr.Instance.TeamSkillCasting)
                {
                    return;
                }
                horizontalVelocity = _attackInfo.hitData.KnockBackSpeed;
                horizontalMoveDir = _attackInfo.casterActor.Direction;
                horizontalMoveDir.y = 0;
                ActorCache.FaceDirectionImmediately(-horizontalMoveDir);
                horizontalVelocityCurve.data = ActorCache.KnockBackSpeedCurve;
                horizontalVelocityCurve.Start(false, _attackInfo.hitData.knockBackDuration);
                horizontalMoveDuration = _attackInfo.hitData.knockBackDuration;

                staggerDuration = _attackInfo.hitData.StaggeredDuration;
                juggleHeight = _attackInfo.hitData.JuggleHeight;
                if (juggleHeight < 0.001f)
                    juggleHeight = Singleton<GeneralDefine>.Instance.JuggleHeight;

                restartJuggle = true;
                if (_attackInfo.hitData.lieDuration > 0.001f)
                {
                    ActorAttackedDeal.LieDuration = _attackInfo.hitData.lieDuration;
                }
                ActorCache.AttackedJuggle();
            }
        }
    }

    /// <summary>
    /// Current vertical speed, positive upward; DoAction lowers it by gravity on every airborne
    /// frame.
    /// </summary>
    public float VerticalVelocity { get { return verticalVelocity; } }

    private void processMove(Vector3 motion)
    {
        // The intended position is tested first. If the actor may not stand there, only the
        // horizontal part of the step is dropped, and the fall still happens.
        Vector3 nextPosition = ActorCache.Position + motion;

        //如果是障碍物，则水平方向不能被移动
        if (!ActorCache.IsActorCanMove(nextPosition))
        {
            motion.x = 0;
            motion.z = 0;
        }

        // Outside Online play, with an enabled controller, the helper controller takes the
        // horizontal step and the actor's controller takes the full step. The actor's x and z are
        // then copied from the helper controller, while its y advances by motion.y alone.
        if (ActorCache.Controller != null && ActorCache.Controller.enabled && Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
        {
            placeholder.Move(new Vector3(motion.x, 0, motion.z));
            ActorCache.Controller.Move(motion);
            ActorCache.Position = new Vector3(placeholder.transform.position.x, ActorCache.Position.y + motion.y, placeholder.transform.position.z);
        }
        else
        {
            ActorCache.Position += motion;
        }

        // On landing with a known ground height, the actor's y is pinned to the ground.
        if (IsGround() && ActorCache.GroundHeightValidate)
        {
            //落地
            ActorCache.Position = new Vector3(ActorCache.transform.position.x, ActorCache.GroundHeight, ActorCache.transform.position.z);
        }
    }

    public override void DoAction(AnimatorState _state)
    {
        ActorCache.AnimatorSpeed = 1;
        Vector3 horizontalOffset = Vector3.zero;

        float curved = 0;
        float resultVelocity = 0;

        // The slide runs while elapsed time is at most the move time. With a 0.5 s slide at 60
        // fps, the curve is sampled from about 0.033 / 0.5 up to roughly 1.
        if (horizontalMoveDuration >= totalHorizotalMoveDuration)
        {
            totalHorizotalMoveDuration += Time.deltaTime;
            if (horizontalVelocity > 0.0001f)
            {
                //水平移动
                curved = 1;
                curved = horizontalVelocityCurve.Step(totalHorizotalMoveDuration / horizontalMoveDuration);
                resultVelocity = horizontalVelocity * curved;
                horizontalOffset = horizontalMoveDir * resultVelocity * Time.deltaTime;
            }
        }

        // Motion, horizontal included, is applied only while airborne. During the stagger window
        // the horizontal offset is used with no vertical change, so the actor hangs in the air.
        if (!IsGround())
        {
            if (staggerDuration > 0 && staggerDuration >= totalStaggerDuration)
                totalStaggerDuration += Time.deltaTime;
            else
            {
                // 垂直移动
                float verticalOffset = verticalVelocity * Time.deltaTime - Singleton<GeneralDefine>.Instance.Gravity * 0.5f * Time.deltaTime * Time.deltaTime;
                horizontalOffset.y = verticalOffset;
                verticalVelocity -= Singleton<GeneralDefine>.Instance.Gravity * Time.deltaTime;
            }

            processMove(horizontalOffset);
        }

        // Rise phase: y = ground + juggleHeight × clamped normalized time. A 2 m juggle at time
        // 0.5 puts the actor 1 m above the ground.
        if (ActorCache.AnimatorStateInfo_BaseLayer.IsName("KnockJuggle_1"))
        {
            if (restartJuggle)
            {
                float positionY = juggleHeight * Mathf.Clamp01(ActorCache.AnimatorStateInfo_BaseLayer.normalizedTime) + ActorCache.GroundHeight;
                positionY = Mathf.Clamp(positionY, ActorCache.GroundHeight, juggleHeight + ActorCache.GroundHeight);
                ActorCache.Position = new Vector3(ActorCache.transform.position.x, positionY
                    , ActorCache.transform.position.z);
            }
            // Requested every frame of the rise phase, so the fall-down animation follows once the
            // rise completes.
            ActorCache.AttackedJuggleDown();
        }
        else if (ActorCache.AnimatorStateInfo_BaseLayer.IsName("KnockJuggle_2"))
        {
            if (restartJuggle)
            {
                // Peak phase: the first frame snaps the actor to full height and clears
                // restartJuggle. Later frames land the actor once it is grounded, or freeze the
                // animation past 95% while it is still falling.
                float positionY = juggleHeight + ActorCache.GroundHeight;
                ActorCache.Position = new Vector3(ActorCache.transform.position.x, positionY
                    , ActorCache.transform.position.z);
                restartJuggle = false;
            }
            else if (IsGround())
            {
                ActorCache.AttackedJuggleGround();
            }
            else
            {
                if (ActorCache.AnimatorStateInfo_BaseLayer.normalizedTime > 0.95f)
                {
                    ActorCache.AnimatorSpeed = 0;
                }
            }
        }
        else if (ActorCache.AnimatorStateInfo_BaseLayer.IsName("KnockJuggle_3"))
        {
            // Once the fall animation is past 95% and no new launch is pending, the actor is sent
            // to lie down.
            if (!restartJuggle)
            {
                if (ActorCache.AnimatorStateInfo_BaseLayer.normalizedTime > 0.95f)
                {
                    ActorCache.Lie(true);
                }
            }
        }
    }

    public override void DoExit(AnimatorState _enter, AnimatorState _exit)
    {
        ActorCache.AnimatorSpeed = 1;
        ReturnPlaceHolder();
    }
}
