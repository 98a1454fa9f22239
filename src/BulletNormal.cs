/*
 * Flies a bullet straight, or along an S-shaped path when its HitData carries an animation curve,
 * and damages whatever it overlaps at its current position. A curved bullet keeps a hidden
 * straight base position and adds a sideways offset read from the curve each frame. ProcessHit
 * matches BulletFollow's checks: the first wind wall ends the bullet, actors are hit client-side
 * offline or reported to the network online, and other receivers are hit offline only.
 */
using UnityEngine;
using NetClient;

public class BulletNormal : BulletObject
{
    private bool __is_curve_move = false;
    private Vector3 __temp_move_position;
    private float __move_time;
    
    public BulletNormal()
    {

    }

    public override void Initialize(Actor _caster, int _skill_id, HitEvent _hit_event, HitData _hit_data, byte _emitId, uint _skill_inst_id, Vector3 _pos, Vector3 _dir, Transform _bind_transform, Quaternion _rot)
    {
        base.Initialize(_caster, _skill_id, _hit_event, _hit_data, _emitId, _skill_inst_id, _pos, _dir, _bind_transform, _rot);

        // s型弹道
        __is_curve_move = (__hit_data.animationCure.length > 1);
        __move_time = 0;
        // The straight base line starts at the spawn point; the curve offset is applied on top of
        // it each frame.
        __temp_move_position = __move_position;
    }

    protected override void ProcessMove(float _delta)
    {
        __move_time += _delta;
        if (!__is_curve_move)
        {
            __move_position = __move_position + __move_direction * __z_axis_speed * _delta;
        }
        else
        {
            // Curve time is move time scaled by __time_scale, which maps the curve's last key onto
            // Duration: a last key at 2 s and a Duration of 1 s give scale 2, so at 0.5 s the
            // curve is read at 1.0. The offset is the curve value times speed times this frame's
            // delta, not a running sum: value 2, speed 10 and delta 0.02 give 0.4 units sideways.
            float curv = __hit_data.animationCure.Evaluate(__time_scale * __move_time) * __z_axis_speed * _delta; //曲线偏移量公式
            __temp_move_position = __temp_move_position + __z_axis_speed * __move_direction * _delta;   //真正基准偏移量公式

            Vector3 ver = CatMathUtil.RotateCCW90(__move_direction); // 逆时针旋转90度

            // The offset stays in the horizontal plane; height comes only from the base line.
            __move_position = __temp_move_position + (new Vector3(curv * ver.x, 0, curv * ver.z)); // 计算最终的偏移量
        }

        if (__bullet_tf != null)
        {
            __bullet_tf.position = __move_position;
        }
    }

    protected override void ProcessHit(float _delta)
    {
        Collider[] hits = Physics.OverlapSphere(__move_position, __hit_data.Radius, __attack_layermask);
        for (int i = 0; i < hits.Length; i++)
        {
            var wind_wall = hits[i].GetComponent<WindWallController>();
            if (wind_wall)
            {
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
                        if (__caster is TrapActor && target_actor.InstId == Singleton<PlayerMgr>.Instance.GetMainHero().InstId)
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
                if (Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
                {
                    HitTargetClient(attack_deal);
                }
            }
        }
        // Records the time of this scan every frame, whether or not anything was hit.
        __interval_time = Time.time;
    }
}
