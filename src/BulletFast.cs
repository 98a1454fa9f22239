/*
 * Moves a bullet in a straight line and checks hits along the whole segment it covered during the
 * frame, so a fast bullet cannot step over a target between ticks. ProcessMove stores the previous
 * position before advancing, and ProcessHit, which the base Update runs right after it, sweeps
 * from that point to the new one. Wind walls are tested first with a row of overlap spheres.
 * Actors and breakables are then tested with segment scans.
 */
using UnityEngine;
using System.Collections.Generic;

public class BulletFast : BulletObject
{

    /// <summary>
    /// Position before this frame's step; ProcessHit uses it as the start of the swept segment.
    /// </summary>
    Vector3 __prevPosition;

    public BulletFast()
    {

    }

    protected override void ProcessMove(float _delta)
    {
        // Saved before advancing; otherwise the sweep in ProcessHit would have zero length.
        __prevPosition = __move_position;
        __move_position = __prevPosition + __move_direction * __z_axis_speed * _delta;
        if (__bullet_tf != null)
        {
            __bullet_tf.transform.position = __move_position;
        }
    }

    protected override void ProcessHit(float _delta)
    {
        DungeonStage curstage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage();
        __curHitTargetInfoList.Clear();

        ActorInfo actor_info;
        Actor actor;
        UnderAttackDealwithBase attack_deal;
        float radius;
        float height;
        var dis = Vector3.Distance(__move_position, __prevPosition);
        // A hit radius below 0.01 falls back to 0.5, so the sphere spacing below never divides by
        // a near-zero value.
        radius = __hit_data.Radius < 0.01f ? 0.5f : __hit_data.Radius;
        // Spheres are placed one radius apart to cover the segment. For example, a step of 1.2
        // with radius 0.5 gives (int)2.4 + 1 = 3 spheres, centred at 0, 0.5 and 1.0 along the
        // direction from the previous position.
        var count = (int) (dis / radius) + 1;

        for (var i = 0; i < count; i++)
        {
            var position = __prevPosition + __move_direction.normalized * radius * i;
            // Only wind walls are acted on in this pass; the mask is the side opposite the
            // caster's layer plus breakables.
            int mask = __caster.ActorLayer != Layer.PlayerLayer ? Layer.PlayerLayerMask : Layer.MobLayerMask;
            Collider[] hits = Physics.OverlapSphere(position, radius, mask | Layer.BreakableLayerMask);
            if (hits.Length > 0)
            {
                for (int j = 0; j < hits.Length; j++)
                {
                    var wind_wall = hits[j].GetComponent<WindWallController>();
                    if (wind_wall)
                    {
                        // With the ignore flag set, wind walls are passed through. Otherwise the
                        // devour effect, if configured, plays on the wall's surface turned to the
                        // wall's yaw, and the bullet ends before any damage is dealt this frame.
                        if (!__is_ignoreWindWall)
                        {
                            if (wind_wall.GetHitData().WindWallDevourEffect != 0)
                            {
                                GameObject sfxGo = Singleton<SFXPlay>.Instance.PlayInPos(hits[j].ClosestPointOnBounds(__move_position), RefSkillEffect.GetRefData(wind_wall.GetHitData().WindWallDevourEffect).EffectName, 1);
                                sfxGo.transform.eulerAngles = Unity.SetY(sfxGo.transform.eulerAngles, wind_wall.gameObject.transform.eulerAngles.y);
                            }
                            __is_need_destory = true;
                            return;
                        }
                    }
                }
            }
        }

        curstage.BattleMgr.GetAllActorList(avf);
        // Actors are walked from the end of the list, which GetAllActorList refills into the
        // shared avf buffer.
        for (int i = avf.Count - 1; i >= 0; i--)
        {
            actor_info = avf[i];
            if (actor_info == null || (actor_info.IsDead() && !NewTeamSkillMgr.Instance.TeamSkillCasting))
            {
                continue;
            }

            actor = actor_info.Actor;
            if ((actor_info.Actor.ActorLayerMask & __attack_layermask) == 0)
            {
                continue;
            }

            if (actor_info.IsPartActor)
            {
                continue;
            }

            attack_deal = actor.GetComponent<UnderAttackDealwithBase>();
            if (attack_deal == null)
            {
                continue;
            }

            radius = actor.GetRadius();
            height = actor.GetHeight();
            // Scans the frame's segment with the bullet's configured radius, not the fallback used
            // for the spheres, against the actor's position, height and radius.
            if (CollisionHelper.ScanCollide(__prevPosition, __move_position, __hit_data.Radius, actor.Position, height, radius) &&
                __caster.ActorData.CheckCanDamageTarget(actor.ActorData, __hit_data.effectTargetType))
            {
                if (!__hit_data.MultiHit && __id_to_last_hit_time.ContainsKey(actor.InstId))
                {
                    continue;
                }

                if (Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
                {
                    HitTargetClient(attack_deal);

                    if (__caster is TrapActor &&
                        actor.InstId == Singleton<PlayerMgr>.Instance.GetMainHero().InstId)
                    {
                        MsgSender.SendMsg(SendType.HeroHurtByTrap, null);
                    }
                }
                else
                {
                    HitTargetNet(actor);
                }
            }
        }

        List<BreakableAttackedDeal> breakableList = curstage.breakableList;
        for (int i = breakableList.Count - 1; i >= 0; i--)
        {
            attack_deal = breakableList[i];
            if (attack_deal == null)
            {
                continue;
            }

            // Breakables use a fixed radius of 0.5 and height of 1.0, and are hit client-side
            // whatever the gameplay type.
            radius = 0.5f;
            height = 1.0f;
            if (CollisionHelper.ScanCollide(__prevPosition, __move_position, __hit_data.Radius, attack_deal.transform.position, height, radius))
            {
                HitTargetClient(attack_deal);
            }
        }
    }
}
