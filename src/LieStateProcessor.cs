/*
 * Keeps a knocked-down actor on the ground. DoAction moves the LieHurt_1 → LieHurt_2 → Lie chain
 * forward and counts time in Lie_30 until ActorAttackedDeal.LieDuration is reached, then stands a
 * living actor up. While a slide time remains, it also slides the actor horizontally. Each hit
 * through DoHurtPresentation replays the hurt-while-lying animation, restarts the lie timer and
 * sets a slide from the hit effect; DoExit restores the default lie time that other processors
 * also set.
 */
using UnityEngine;
public class LieStateProcessor : AttackedDealProcessorBase
{
    /// <summary>
    /// Time spent in Lie_30; reset on entry and on every hit.
    /// </summary>
    float totalLieDuration = 0;

    Vector3 horizontalMoveDir = Vector3.zero;
    float horizontalMoveDuration = 0;
    /// <summary>
    /// Elapsed slide time; once it reaches horizontalMoveDuration, the slide stops.
    /// </summary>
    float totalHorizotalMoveDuration = 0;

    public LieStateProcessor()
    {

    }

    #region 继承
    public override void DoEnter(AnimatorState _enter, AnimatorState _exit)
    {
        totalLieDuration = 0;
        ActorCache.SetActorState(EActorBodyState.Lie, true);
        // A dead actor does not have its height synced to the ground; a living one does.
        if (ActorCache.ActorData.IsDead())
        {
            SyncGroundHeight = false;
        }
        else
        {
            SyncGroundHeight = true;
        }
    }

    public override void DoAction(AnimatorState _state)
    {
        // A dead actor no longer advances the lie animations and no longer slides.
        if (ActorCache.IsDead)
        {
            return;
        }
        if (ActorCache.AnimatorStateInfo_BaseLayer.IsName("LieHurt_1"))
        {
            ActorCache.LieHurt_2();
        }
        else if (ActorCache.AnimatorStateInfo_BaseLayer.IsName("LieHurt_2"))
        {
            ActorCache.Lie();
        }
        else if (ActorCache.AnimatorStateInfo_BaseLayer.IsName("Lie_30"))
        {
            // Standing up waits for the full lie time; a 1.5 s LieDuration needs about 1.5 s of
            // Lie_30 frames. A null ActorData counts as alive, and the return skips the slide on
            // that frame.
            if (totalLieDuration >= ActorAttackedDeal.LieDuration)
            {
                if (ActorCache.ActorData == null || !ActorCache.ActorData.IsDead())
                {
                    ActorCache.StandUp();
                    return;
                }
            }

            totalLieDuration += Time.deltaTime;
        }

        // ProcessKnockBack uses knockBackVelocity and knockBackSpeedCurve, which
        // DoHurtPresentation sets.
        if (totalHorizotalMoveDuration < horizontalMoveDuration)
        {
            //水平移动
            ProcessKnockBack(totalHorizotalMoveDuration, horizontalMoveDuration, horizontalMoveDir);
            totalHorizotalMoveDuration += Time.deltaTime;
        }

    }

    public override void DoExit(AnimatorState _enter, AnimatorState _exit)
    {
        // Resets the lie time so the next lie does not reuse the time set by a particular hit.
        ActorAttackedDeal.LieDuration = Singleton<GeneralDefine>.Instance.DefaultLieDurtaion;
    }

    public override void DoHurtPresentation(AttackInfo _attackInfo)
    {
        // A hit on a dead actor plays the death instead of the lying hurt.
        if (ActorCache.IsDead)
        {
            ActorCache.Dead();
            return;
        }

        ActorCache.LieHurt();
        totalLieDuration = 0;
        // The default lie time applies unless KnockDown or KnockFly brings a lieDuration above
        // 0.001; KnockBack always keeps the default.
        ActorAttackedDeal.LieDuration = Singleton<GeneralDefine>.Instance.DefaultLieDurtaion;
        Vector3 tarPos = Vector3.zero;
        Vector3 casterPos = Vector3.zero;
        // Any other effect leaves the slide fields as they are, so a slide already under way
        // continues.
        switch (_attackInfo.result.hitEffect)
        {
            case EHitEffect.KnockBack:
                {
                    horizontalMoveDuration = _attackInfo.hitData.knockBackDuration;
                    totalHorizotalMoveDuration = 0;

                    {
                        tarPos = ActorCache.transform.position;
                        Vector3 ownerPos = new Vector3(tarPos.x, 0, ActorCache.transform.position.z);
                        {
                            casterPos = _attackInfo.casterActor.transform.position;
                            Vector3 collisionPos = new Vector3(casterPos.x, 0, _attackInfo.casterActor.transform.position.z);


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

                            // Speed is divided by mass: a speed of 6 on a mass of 2 slides at 3.
                            knockBackVelocity = _attackInfo.hitData.KnockBackSpeed / ActorCache.ActorMass;
                            
                            // The curve data is replaced only when the actor has a curve;
                            // otherwise knockBackSpeedCurve keeps its earlier data.
                            if (ActorCache.KnockBackSpeedCurve != null)
                            {
                                knockBackSpeedCurve.data = ActorCache.KnockBackSpeedCurve;
                                knockBackSpeedCurve.Start(true, horizontalMoveDuration);
                            }
                        }
                    }
                }
                break;
            case EHitEffect.KnockDown:
                {
                    // KnockDown and KnockFly slide for the length of the current base-layer clip.
                    // Their push always points straight away from the caster, whatever
                    // KnockBack_FixedDir says.
                    horizontalMoveDuration = ActorCache.AnimatorStateInfo_BaseLayer.length;
                    totalHorizotalMoveDuration = 0;

                    {
                        tarPos = ActorCache.transform.position;
                        Vector3 ownerPos = new Vector3(tarPos.x, 0, ActorCache.transform.position.z);
                        {
                            casterPos = _attackInfo.casterActor.transform.position;
                            Vector3 collisionPos = new Vector3(casterPos.x, 0, _attackInfo.casterActor.transform.position.z);

                            horizontalMoveDir = (ownerPos - collisionPos).normalized;

                            horizontalMoveDir.y = 0;
                            ActorCache.FaceDirectionImmediately(-horizontalMoveDir);

                            knockBackVelocity = _attackInfo.hitData.KnockDownSpeed / ActorCache.ActorMass;
                            
                            if (ActorCache.KnockDownSpeedCurve != null)
                            {
                                knockBackSpeedCurve.data = ActorCache.KnockDownSpeedCurve;
                                knockBackSpeedCurve.Start(true, horizontalMoveDuration);
                            }
                            if (_attackInfo.hitData.lieDuration > 0.001f)
                            {
                                ActorAttackedDeal.LieDuration = _attackInfo.hitData.lieDuration;
                            }
                        }
                    }
                }
                break;
            case EHitEffect.KnockFly:
                {
                    horizontalMoveDuration = ActorCache.AnimatorStateInfo_BaseLayer.length;
                    totalHorizotalMoveDuration = 0;

                    {
                        tarPos = ActorCache.transform.position;
                        Vector3 ownerPos = new Vector3(tarPos.x, 0, ActorCache.transform.position.z);
                        {
                            casterPos = _attackInfo.casterActor.transform.position;
                            Vector3 collisionPos = new Vector3(casterPos.x, 0, _attackInfo.casterActor.transform.position.z);

                            horizontalMoveDir = (ownerPos - collisionPos).normalized;

                            horizontalMoveDir.y = 0;
                            ActorCache.FaceDirectionImmediately(-horizontalMoveDir);

                            knockBackVelocity = _attackInfo.hitData.KnockFlySpeed / ActorCache.ActorMass;
                            
                            if (ActorCache.KnockFlySpeedCurve != null)
                            {
                                knockBackSpeedCurve.data = ActorCache.KnockFlySpeedCurve;
                                knockBackSpeedCurve.Start(true, horizontalMoveDuration);
                            }
                            if (_attackInfo.hitData.lieDuration > 0.001f)
                            {
                                ActorAttackedDeal.LieDuration = _attackInfo.hitData.lieDuration;
                            }
                        }
                    }
                }
                break;
        }
    }
    #endregion
}
