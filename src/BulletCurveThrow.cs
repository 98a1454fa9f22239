/*
 * Flies a thrown projectile on a parabola toward a landing point and applies its hits, using the
 * flight state it inherits from BulletObject. Initialize picks the landing point and initial
 * velocity, and ProcessMove integrates them each frame with a growing downward gravity. ProcessHit
 * either explodes once near the ground or checks a range sphere every frame, sending hits through
 * HitTargetClient offline or HitTargetNet online. ProcessDestory plays the blast effect.
 */
using UnityEngine;

#region ExtraUsingPaths
using NetClient;
#endregion

public class BulletCurveThrow : BulletObject
{
    private bool __is_play_ground_effect;
    /// <summary>
    /// Makes the ground explosion in ProcessHit happen once per flight.
    /// </summary>
    private bool __is_calu_ground_hited;
    protected float __calu_move_time;           //预估飞行的时间

    private Vector3 __speed;                    //加速度
    private Vector3 __gravity;                  //重力

    public override void Initialize(Actor _caster, int _skill_id, HitEvent _hit_event, HitData _hit_data, byte _emitId, uint _skill_inst_id, Vector3 _pos, Vector3 _dir, Transform _bind_transform, Quaternion _rot)
    {
        base.Initialize(_caster, _skill_id, _hit_event, _hit_data, _emitId, _skill_inst_id, _pos, _dir, _bind_transform, _rot);

        Vector3 _target_pos;
        // With no target, or when not aiming, the landing point is Distance along the given
        // direction and flight time is Distance / Speed; otherwise it is the target's position,
        // and the move direction is reset to point from caster to target.
        if (__target == null || !_hit_data.aiming)
        {
            __calu_move_time = __hit_data.Distance / __hit_data.Speed;
            _target_pos = __start_position + _dir * _hit_data.Distance;
        }
        else
        {
            _target_pos = __target.Position;
            float _dis = Vector3.Distance(_target_pos, __start_position);
            __calu_move_time = _dis / __hit_data.Speed;


            Vector3 dir = _target_pos - _caster.Position;
            _dir = dir.normalized;
            __move_direction = _dir;
        }
        
        // The landing height is the caster's height, not the target's.
        _target_pos.y = _caster.Position.y;//修改高度对着目标

        // Velocity covers the horizontal gap in time T and adds 5T vertically to cancel
        // ProcessMove's -10 acceleration, so y(T) = dy. Example: Distance 12, Speed 6 gives T = 2;
        // with equal start and landing heights, vy = 10 and y(2) = 20 - 20 = 0.
        __speed = new Vector3((_target_pos.x - __start_position.x) / __calu_move_time, (_target_pos.y - __start_position.y) / __calu_move_time - (-5f) * __calu_move_time, (_target_pos.z - __start_position.z) / __calu_move_time);

        __is_calu_ground_hited = false;

        __gravity = Vector3.zero;
    }

    protected override void ProcessMove(float _delta)
    {
        // Gravity grows with the inherited __move_duration, so height follows roughly vy*t - 5t²
        // over the flight.
        __gravity.y = -10f * __move_duration;
        __move_position += __speed * _delta;
        __move_position += __gravity * _delta;
        // The computed position advances even without a transform, and the hit tests use it.
        if (__bullet_tf != null)
        {
            __bullet_tf.LookAt(__move_position);
            __bullet_tf.position = __move_position;
        }
    }

    protected override void ProcessHit(float _delta)
    {
        if (__hit_data.hitWhenCollideGround)
        {
            if (!__is_calu_ground_hited)
            {
                float hit_radius = __hit_data.SphereRadius;
                float object_terrain_height;
                // Ground level comes from the caster's living target, else the living main hero,
                // else the caster's own height.
                if (__caster.TargetActor != null && __caster.TargetActor.ActorData != null && !__caster.TargetActor.ActorData.IsDead())
                {
                    object_terrain_height = __caster.TargetActor.GroundHeight;
                }
                else if (Singleton<PlayerMgr>.Instance.GetMainHero() != null && Singleton<PlayerMgr>.Instance.GetMainHero().ActorData != null && !Singleton<PlayerMgr>.Instance.GetMainHero().ActorData.IsDead())
                {
                    object_terrain_height = Singleton<PlayerMgr>.Instance.GetMainHero().GroundHeight;
                }
                else
                {
                    object_terrain_height = __caster.Position.y;
                }

                // Explodes once the bullet is less than 10 * delta above that level; at 60 frames
                // per second the margin is about 0.17.
                if (__move_position.y - object_terrain_height < 10 * _delta)
                {
                    Collider[] _target_array = Physics.OverlapSphere(__move_position, hit_radius * __caster.ActorData.Refdata.ActorScale, __attack_layermask);
                    for (int i = 0; i < _target_array.Length; ++i)
                    {
                        var _dealter = _target_array[i].GetComponent<UnderAttackDealwithBase>();
                        if (_dealter == null)
                        {
                            continue;
                        }

                        if (_dealter is ActorAttackedDeal)
                        {

                            var _actor = _target_array[i].GetComponent<Actor>();
                            if (_actor.ActorData == null || (_actor.ActorData.IsDead() && !NewTeamSkillMgr.Instance.TeamSkillCasting))
                            {
                                continue;
                            }
                            if (__caster.ActorData.CheckCanDamageTarget(_actor.ActorData, __hit_data.effectTargetType))
                            {
                                // Non-MultiHit bullets skip actors already in
                                // __id_to_last_hit_time.
                                if (!__hit_data.MultiHit && __id_to_last_hit_time.ContainsKey(_actor.InstId))
                                {
                                    continue;
                                }

                                if (Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
                                {
                                    HitTargetClient(_dealter);
                                    // Offline trap hits on the main hero also send HeroHurtByTrap.
                                    if (__caster is TrapActor && _actor.InstId == Singleton<PlayerMgr>.Instance.GetMainHero().InstId)
                                    {
                                        MsgSender.SendMsg(SendType.HeroHurtByTrap);
                                    }
                                }
                                else
                                {
                                    HitTargetNet(_actor);
                                }
                            }

                        }
                        else
                        {
                            // Handlers that are not actors are hit only offline.
                            if (Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
                            {
                                HitTargetClient(_dealter);
                            }
                        }
                    }
                    // The explosion ends the bullet and is not repeated, even when nothing was
                    // hit.
                    __is_need_destory = true;
                    __is_calu_ground_hited = true;
                    if (!string.IsNullOrEmpty(__hit_data.EffectShakeName))
                    {
                        SingletonMonoBehaviour<PostEffect>.Instance.DO_CameraShake(__hit_data.EffectShakeName);
                    }
                }
            }
        }
        else
        {
            // Bullets that do not explode on the ground test the Radius sphere at the current
            // position every frame.
            Collider[] _target_array_only_range = Physics.OverlapSphere(__move_position, __hit_data.Radius, __attack_layermask);
            for (int i = 0; i < _target_array_only_range.Length; ++i)
            {
                var wallControllor = _target_array_only_range[i].GetComponent<WindWallController>();
                if (wallControllor != null)
                {
                    //子弹与风墙碰撞吞噬特效
                    if (wallControllor.gameObject.layer != (int)__object_layer && wallControllor.GetHitData().WindWallDevourEffect != 0)
                    {
                        var effect = Singleton<SFXPlay>.Instance.PlayInPos(_target_array_only_range[i].ClosestPointOnBounds(__move_position), RefSkillEffect.GetRefData(wallControllor.GetHitData().WindWallDevourEffect).EffectName);
                        effect.transform.eulerAngles = effect.transform.eulerAngles.SetY(wallControllor.gameObject.transform.eulerAngles.y);
                    }
                    
                    __is_need_destory = true;
                    return;
                }

                var _dealter = _target_array_only_range[i].GetComponent<UnderAttackDealwithBase>();
                if (_dealter == null)
                {
                    continue;
                }

                if (_dealter is ActorAttackedDeal)
                {
                    var _actor = _target_array_only_range[i].GetComponent<Actor>();
                    if (_actor.ActorData == null || (_actor.ActorData.IsDead() && !NewTeamSkillMgr.Instance.TeamSkillCasting))
                    {
                        continue;
                    }
                    if (__caster.ActorData.CheckCanDamageTarget(_actor.ActorData, __hit_data.effectTargetType))
                    {
                        // Non-MultiHit bullets skip actors in __hited_actor_list; each hit adds
                        // the actor to it.
                        if (!__hit_data.MultiHit && __hited_actor_list.Contains(_actor.InstId))
                        {
                            continue;
                        }

                        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
                        {
                            HitTargetClient(_dealter);
                        }
                        else
                        {
                            HitTargetNet(_actor);
                        }
                        __hited_actor_list.Add(_actor.InstId);
                    }

                }
                else
                {
                    if (Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
                    {
                        HitTargetClient(_dealter);
                    }
                }

            }
        }
    }

    protected override void ProcessDestory()
    {
        // The blast plays at the last computed position, lowered to the caster's height for
        // collideWithGround bullets, and m_HasPlayBlastEffect records that it played.
        if (!string.IsNullOrEmpty(__hit_data.blastEffectName))
        {
            Vector3 tempDir = __move_direction;
            tempDir.y = 0;
            Vector3 effectPos = __move_position;
            if (__hit_data.collideWithGround)//爆炸特效与角色的高度保持一致
            {
                effectPos.y = __caster.Position.y;
            }
            Singleton<SFXPlay>.Instance.PlayInPos(effectPos, Quaternion.Euler(tempDir), __hit_data.blastEffectName);

            m_HasPlayBlastEffect = true;
        }
    }
}
