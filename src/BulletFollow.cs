/*
 * Homes a bullet on the caster's target and damages what it overlaps at its current position.
 * While the target lives, ProcessMove steers each step straight at a point half the target's
 * height above its position and turns the effect to face it; otherwise the bullet keeps flying
 * along its original direction. ProcessHit checks one sphere of the hit radius per frame, stops at
 * the first wind wall, and routes actor hits to client or network handling by gameplay type.
 */
using UnityEngine;

/// <summary>
/// 追踪弹道
/// </summary>
public class BulletFollow : BulletObject
{
    public BulletFollow()
    {
    }

    protected override void ProcessMove(float _delta)
    {
        if (__target != null && __target.ActorData != null && !__target.ActorData.IsDead())
        {
            Quaternion followQua = Quaternion.identity;
            if (__target.ActorData != null && __target.ActorData.IsAlive.Value)
            {
                // The aim point is half the target's height above its position, so the bullet
                // heads for the middle of the body rather than its feet. The vector is normalized
                // so the step length stays __z_axis_speed times delta.
                Vector3 targetHitPoint = (__target.Position - __move_position + new Vector3(0, __target.GetHeight() * 0.5f, 0)).normalized;

                followQua *= Quaternion.FromToRotation(__move_direction, targetHitPoint);
                // __move_direction is not changed while homing, so if the target dies the bullet
                // carries on along the direction it was fired with.
                __move_position += targetHitPoint * __z_axis_speed * _delta;
                if (__bullet_tf != null)
                {
                    __bullet_tf.forward = targetHitPoint;
                    __bullet_tf.position = __move_position;
                }
            }
        }
        else
        {
            __move_position = __move_position + __move_direction * __z_axis_speed * _delta;
            if (__bullet_tf != null)
            {
                __bullet_tf.position = __move_position;
            }
        }
    }

    protected override void ProcessHit(float _delta)
    {
        // A single overlap at the new position; __attack_layermask also covers breakables and the
        // ignore-collision layer.
        Collider[] hits = Physics.OverlapSphere(__move_position, __hit_data.Radius, __attack_layermask);
        for (int i = 0; i < hits.Length; i++)
        {
            var wind_wall = hits[i].GetComponent<WindWallController>();
            if (wind_wall)
            {
                // The devour effect plays only for a wall on a different layer from the caster's.
                // Any wall found still ends the bullet and skips the remaining colliders.
                if (wind_wall.gameObject.layer != __object_layer)
                {
                    if (wind_wall.GetHitData().WindWallDevourEffect != 0)
                    {
                        GameObject sfxGo = Singleton<SFXPlay>.Instance.PlayInPos(hits[i].ClosestPointOnBounds(__move_position), RefSkillEffect.GetRefData(wind_wall.GetHitData().WindWallDevourEffect).EffectName, 1);
                        sfxGo.transform.eulerAngles = Unity.SetY(sfxGo.transform.eulerAngles, wind_wall.gameObject.transform.eulerAngles.y);
                    }
                }
                __is_need_destory = true;
                return;
            }

            UnderAttackDealwithBase attack_deal = hits[i].GetComponent<UnderAttackDealwithBase>();
            if (attack_deal == null)
            {
                continue;
            }

            if (attack_deal is ActorAttackedDeal)
            {
                Actor target_actor = hits[i].GetComponent<Actor>();
                if (target_actor.ActorData == null || (target_actor.ActorData.IsDead() && !NewTeamSkillMgr.Instance.TeamSkillCasting))
                {
                    continue;
                }

                if (__caster.ActorData.CheckCanDamageTarget(target_actor.ActorData, __hit_data.effectTargetType))
                {
                    if (!__hit_data.MultiHit && __id_to_last_hit_time.ContainsKey(target_actor.InstId))
                    {
                        continue;
                    }

                    if (Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
                    {
                        HitTargetClient(attack_deal);

                        if (__caster is TrapActor &&
                            target_actor.InstId == Singleton<PlayerMgr>.Instance.GetMainHero().InstId)
                        {
                            MsgSender.SendMsg(SendType.HeroHurtByTrap, null);
                        }
                    }
                    else
                    {
                        HitTargetNet(target_actor);
                    }
                }
            }
            else
            {
                // Other receivers, such as breakables, take damage only offline; online nothing is
                // sent for them.
                if (Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
                {
                    HitTargetClient(attack_deal);
                }
            }
        }
    }
}
