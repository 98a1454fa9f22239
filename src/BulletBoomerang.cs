/*
 * Moves a bullet out and back and applies hits along the way. Initialize resets the turn flag and
 * timer, and picks curve movement when the hit data's animation curve has more than one key. After
 * half of Duration the bullet turns. On the curve path it retraces its straight track while the
 * curve adds a sideways offset. On the straight path it steers toward the caster's current
 * position and is marked for destruction within 0.1 units of the caster. ProcessHit checks a
 * sphere around the bullet, stops at the first wind wall it finds, and otherwise hits targets
 * locally or over the network.
 */
using UnityEngine;

public class BulletBoomerang : BulletObject
{
	//true 为转身   false 为出手
    private bool __turn_over;	
	//临时移动位置
    private Vector3 __temp_move_position;	
    /// <summary>
    /// Accumulates frame deltas and is compared against half of Duration.
    /// </summary>
    private float __move_time;

    //曲线移动
    private bool __is_curve_move;

    public override void Initialize(Actor _caster, int _skill_id, HitEvent _hit_event, HitData _hit_data, byte _emitId, uint _skill_inst_id, Vector3 _pos, Vector3 _dir, Transform _bind_transform, Quaternion _rot)
    {
        base.Initialize(_caster, _skill_id, _hit_event, _hit_data, _emitId, _skill_inst_id, _pos, _dir, _bind_transform, _rot);

        __turn_over = false;
        __move_time = 0f;

		//动画曲线大于1才执行曲线移动
        __is_curve_move = __hit_data.animationCure.length > 1;
		
		//起始移动位置
        __temp_move_position = __move_position;
    }

    protected override void ProcessMove(float _delta)
    {
        __move_time += _delta;

		//判断是否到转折点
        if (!__turn_over && __move_time > __hit_data.Duration * 0.5f)
        {
            __turn_over = true;
        }

        if(__is_curve_move)
        {
			//动画曲线移动
            float x_axis_speed = __hit_data.animationCure.Evaluate(__time_scale * __move_time) * __z_axis_speed * _delta;

            if(__turn_over)	//转身
            {
				//返回规道
                __temp_move_position += -__z_axis_speed * __move_direction * _delta;
            }
            else	//出手
            {
				//正常前进
                __temp_move_position += __z_axis_speed * __move_direction * _delta;
				
				//反方向
                x_axis_speed = -x_axis_speed;
            }

			//计算曲线偏移位置
            Vector3 x_axis_move_direction = CatMathUtil.RotateCCW90(__move_direction);
            __move_position = __temp_move_position + new Vector3(x_axis_speed * x_axis_move_direction.x, 0, x_axis_speed * x_axis_move_direction.z);
        }
        else
        {
			//判断转身
            if(__turn_over)
            {
                // Re-aimed every frame, so the bullet follows the caster even when the caster
                // moves.
                __move_direction = (__caster.Position - __move_position).normalized;

                float to_caster_dis_sqr = Vector3.SqrMagnitude(__caster.Position - __move_position);
                // A squared distance of 0.01 means the bullet is within 0.1 units of the caster.
                if(to_caster_dis_sqr < 0.01f)
                {
                    __is_need_destory = true;
                }
            }

            __move_position += __move_direction * __z_axis_speed * _delta;
        }
		
		//计算位移
        if (__bullet_tf != null)
        {
            __bullet_tf.position = __move_position;
        }
    }

    protected override void ProcessHit(float _delta)
    {
        Collider[] colliders = Physics.OverlapSphere(__move_position, __hit_data.Radius, __attack_layermask);
        for (int i = 0; i < colliders.Length; ++i)
        {
            WindWallController wallController = colliders[i].GetComponent<WindWallController>();
            if(wallController !=null)
            {
                // The devour effect plays only for a wall on a different layer from this bullet,
                // turned to the wall's yaw. In every case the bullet is destroyed and the pass
                // ends at this wall.
                if(wallController.gameObject.layer != __object_layer && wallController.GetHitData().WindWallDevourEffect != 0)
                {
                    GameObject sfxGo = Singleton<SFXPlay>.Instance.PlayInPos(colliders[i].ClosestPointOnBounds(__move_position), RefSkillEffect.GetRefData(wallController.GetHitData().WindWallDevourEffect).EffectName);
                    sfxGo.transform.eulerAngles = Unity.SetY(sfxGo.transform.eulerAngles, wallController.gameObject.transform.eulerAngles.y);
                }
                __is_need_destory = true;
                return;
            }

            UnderAttackDealwithBase underAttackDeal = colliders[i].GetComponent<UnderAttackDealwithBase>();
            if (underAttackDeal == null)
                continue;

            if(underAttackDeal is ActorAttackedDeal)
            {
                Actor targetActor = colliders[i].GetComponent<Actor>();
                // Because && binds tighter than ||, this skips targets with no data, and skips
                // dead targets only while no team skill is casting.
                if (targetActor.ActorData == null || targetActor.ActorData.IsDead() && NewTeamSkillMgr.Instance.TeamSkillCasting == false)
                    continue;
                if (__caster.ActorData.CheckCanDamageTarget(targetActor.ActorData, __hit_data.effectTargetType))
                {
                    // Without MultiHit, a target already recorded in __id_to_last_hit_time is not
                    // hit again.
                    if (!__hit_data.MultiHit && __id_to_last_hit_time.ContainsKey(targetActor.InstId))
                        continue;

                    // Outside online play the hit is resolved locally; online, it is sent through
                    // HitTargetNet.
                    if (Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
                    {
                        HitTargetClient(underAttackDeal);

                        //special handle for trap
                        if (__caster is TrapActor && targetActor.InstId == Singleton<PlayerMgr>.Instance.GetMainHero().InstId)
                        {
                            MsgSender.SendMsg(SendType.HeroHurtByTrap);
                        }
                    }
                    else
                    {
                        HitTargetNet(targetActor);
                    }
                }
            }
            else
            {
                // Non-actor targets, such as breakables, are hit only outside online play.
                if (Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
                {
                    HitTargetClient(underAttackDeal);
                }
            }
        }
        // Reached only when no wind wall ended the pass.
        __interval_time = Time.time;
    }
}
