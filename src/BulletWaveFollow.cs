/*
 * Moves a bullet that launches upward with a random sideways tilt and then curves toward an end
 * point. The end point tracks a living target or, without one, sits at skill range ahead of the
 * caster with a random scatter. Initialize picks the end point and the launch direction.
 * ProcessMove steers and advances the bullet; on arrival it flags the bullet for destruction and
 * plays the blast effect once. ProcessHit checks overlaps, stopping at wind walls and applying
 * hits to damageable actors or to other hit handlers.
 */
using UnityEngine;

public class BulletWaveFollow : BulletObject
{
	/// <summary>
	/// Steering end point. It is refreshed from the live target on each move and stays fixed once
	/// the target is missing or dead.
	/// </summary>
	Vector3 m_NoneTargetFinalPosition = Vector3.zero;
	public BulletWaveFollow()
	{
		
	}
	
	public override void Initialize(Actor _caster, int _skill_id, HitEvent _hit_event, HitData _hit_data, byte _emitId, uint _skill_inst_id, Vector3 _pos, Vector3 _dir,Transform _bind_transform, Quaternion _rot)
	{
		base.Initialize(_caster, _skill_id, _hit_event, _hit_data,_emitId, _skill_inst_id, _pos, _dir,_bind_transform, _rot);
		
		if(__target != null && 
		   __target.ActorData != null && 
		   !__target.ActorData.IsDead())
		{
			//目标点为目标位置
			m_NoneTargetFinalPosition = __target.Position;
		}
		else
		{
			//说明攻击者当前没有目标，则使用距离信息来计算碰撞点
			RefSkill skillData = RefSkill.GetRefData(_hit_event.SkillId);
			
			// Without a target, the end point is at skill range ahead of the caster; Distance_f
			// 50000 puts it 5 units out. A random offset of up to 4 units on the ground plane is
			// then added.
			m_NoneTargetFinalPosition = __caster.Position + __caster.Direction * (skillData.Distance_f*0.0001f);
			//修改攻击点偏移
			Vector2 random_circle = Random.insideUnitCircle * 4;
			m_NoneTargetFinalPosition += new Vector3(random_circle.x,0,random_circle.y);
		}
		// The launch direction is up plus a random left/right part in [-1,1], so its length is
		// between 1 and about 1.41 and the bullet rises before turning.
		__move_direction = Vector3.up + Vector3.left * UnityEngine.Random.Range(-1.0f,1.0f);
	}
	
	protected override void ProcessMove(float _delta)
	{
		//移动
		float sqrLeftDistance = Vector3.SqrMagnitude(__move_position - m_NoneTargetFinalPosition);
		if(__target != null && 
		   __target.ActorData != null && 
		   !__target.ActorData.IsDead())
		{
			//目标点为目标位置
			m_NoneTargetFinalPosition = __target.Position;
		}
		
		Vector3 dir = (m_NoneTargetFinalPosition - __move_position).normalized;
		// A squared distance is compared with a one-frame step. Speed 10 and deltaTime 0.02 give
		// 0.2, so arrival triggers within about 0.45 units.
		if(sqrLeftDistance <= __z_axis_speed * Time.deltaTime)
		{		
			//准备进入销毁状态
			__is_need_destory = true;

			if(__hit_data.blastEffectName != null && !string.IsNullOrEmpty(__hit_data.blastEffectName))
			{
				// The flag stops the blast from playing again on later arrival ticks.
				if(!m_HasPlayBlastEffect)
				{
					Vector3 ter_dir = __move_direction;
					ter_dir.y = 0;				
					Vector3 effect_pos = __move_position;
					// The blast sits at the bullet's XZ and the end point's height, facing against
					// the horizontal travel direction.
					Singleton<SFXPlay>.Instance.PlayInPos(new Vector3(effect_pos.x, m_NoneTargetFinalPosition.y, effect_pos.z),Quaternion.LookRotation(-ter_dir),__hit_data.blastEffectName);
					m_HasPlayBlastEffect = true;
				}
			}
			
			return ;
		}
		else
		{
			// Within 2 units (squared 4) the heading snaps straight at the end point; farther out
			// it turns at most 0.2 radians per call.
			if(sqrLeftDistance < 4)
			{
				__move_direction = dir;
			}
			else
			{
				// A zero magnitude delta keeps the heading's length. The launch length of up to
				// about 1.41 therefore scales speed until the snap sets a unit vector.
				__move_direction = Vector3.RotateTowards(__move_direction, dir, 0.2f,0);
			}
		}
		__move_position += __move_direction * __z_axis_speed * _delta;
		if(__bullet_tf != null)
		{
			__bullet_tf.forward = __move_direction;
			__bullet_tf.position = __move_position;
		}
	}
	
	protected override void ProcessDestory()
	{
		
	}
	
	protected override void ProcessHit(float _delta)
	{
		Actor actor;
		
		// Sphere of __hit_data.Radius around the current position, limited to __attack_layermask.
		Collider[] colliders = Physics.OverlapSphere(__move_position,__hit_data.Radius,__attack_layermask);
		for(int index = 0; index < colliders.Length; index ++)
		{
			//检测是否被护盾拦截到 
			WindWallController windWall = colliders[index].GetComponent<WindWallController>();
			if(windWall != null)
			{
				// The devour effect plays only for a wall on a different layer than the bullet and
				// with a nonzero effect id; either way the wall absorbs the bullet.
				if(windWall.gameObject.layer != __object_layer && windWall.GetHitData().WindWallDevourEffect != 0){
					//内外吞噬特效表现			
					GameObject WinWallCloth = Singleton<SFXPlay>.Instance.PlayInPos(colliders[index].ClosestPointOnBounds(__move_position), RefSkillEffect.GetRefData(windWall.GetHitData().WindWallDevourEffect).EffectName);
					WinWallCloth.transform.eulerAngles = Unity.SetY(WinWallCloth.transform.eulerAngles,windWall.gameObject.transform.eulerAngles.y);
				}
				// Returning here skips every collider after the wall, so targets overlapping in
				// the same tick take no hit.
				__is_need_destory = true;
				return;
			}
			UnderAttackDealwithBase underAttackDealwith = colliders[index].GetComponent<UnderAttackDealwithBase>();
			if(underAttackDealwith == null)
				continue;
			//如果是玩家角色
			if(underAttackDealwith is ActorAttackedDeal)
			{
				actor = colliders[index].GetComponent<Actor>();				
				
				if(actor.ActorData == null)
					continue;
				// Dead actors can still be hit while a team skill is casting.
				if(actor.ActorData.IsDead() && !NewTeamSkillMgr.Instance.TeamSkillCasting)
					continue;		
				//确保阵营是正确的
				if(__caster.ActorData.CheckCanDamageTarget(actor.ActorData,__hit_data.effectTargetType))
				{
					// Without MultiHit, an actor already listed in __id_to_last_hit_time is
					// skipped.
					if(!__hit_data.MultiHit && __id_to_last_hit_time.ContainsKey(actor.InstId))
						continue;
					
					// Offline play resolves the hit locally; online play sends it through
					// HitTargetNet instead.
					if(Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
					{
						HitTargetClient(underAttackDealwith);	
						// A bullet cast by a trap that hits the main hero also sends
						// HeroHurtByTrap.
						if(__caster is TrapActor && actor.InstId == Singleton<PlayerMgr>.Instance.GetMainHero().InstId)
						{
							MsgSender.SendMsg(SendType.HeroHurtByTrap,null);
						}
					}
					else
					{	
						HitTargetNet(actor);
					}
				}
			}
			else
			{
				//非player的特殊处理
				if(Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
				{
					//如果是掉落物拾取物的特殊处理
					HitTargetClient(underAttackDealwith);	
				}
			}
		}
	}
}
