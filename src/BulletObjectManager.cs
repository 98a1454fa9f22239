/*
 * Pools bullet objects by ammo type and spawns them from skill hits. Initialize clears state,
 * creates an empty free list for each of seven pooled ammo types, and registers Update with the
 * game timer. Destroy unregisters Update and empties both maps, so Initialize must run again
 * before Request can succeed. Shoot finds the shoot points and picks an ammo type; for each point
 * it takes a bullet from Request, initializes it and hands it to Add, which files it in the active
 * map. Update ticks every active bullet each frame, and Recyle moves a finished bullet from its
 * active list back to its free list for reuse.
 */
using UnityEngine;
using System.Collections.Generic;

public class BulletObjectManager : Singleton<BulletObjectManager>
{
	/// <summary>
	/// Active bullets keyed by (int)AmmoType; each list is created the first time Add sees that
	/// type.
	/// </summary>
	private Dictionary<int, List<BulletObject>> __active = new Dictionary<int, List<BulletObject>>();
	/// <summary>
	/// Reusable bullets keyed by (int)AmmoType; only the keys added in Initialize exist, and
	/// Request refuses any other type.
	/// </summary>
	private Dictionary<int, List<BulletObject>> __free = new Dictionary<int, List<BulletObject>>();
	
	public void Initialize()
	{
		__active.Clear();
		
		__free.Clear();
		__free.Add((int)AmmoType.BulletNormal, new List<BulletObject>());
		__free.Add((int)AmmoType.BulletFastBullet, new List<BulletObject>());
		__free.Add((int)AmmoType.BulletCurveThrow, new List<BulletObject>());
		__free.Add((int)AmmoType.BulletFollow, new List<BulletObject>());
		__free.Add((int)AmmoType.Boomerang, new List<BulletObject>());
		__free.Add((int)AmmoType.BulletWaveFollow , new List<BulletObject>());
		__free.Add((int)AmmoType.BulletLaser, new List<BulletObject>());
		// Pairs with the Del in Destroy; without this registration no pooled bullet is ticked by
		// this manager.
		GameTimer.Instance.UpdateCallBack.Add(Update,false);
	}

	/// <summary>
	/// ret is never set to true, so every path returns false.
	/// </summary>
	static public bool Shoot(ActorInfo _caster, HitEvent _hitEvent, HitData _hit_data, byte _emit_id, uint _skill_inst_id, Transform _parent_effect = null, Actor _target = null)
	{
		bool ret = false;
		// skillInfo may be null; the air-strike branch reads a target position from it, and the
		// aim correction below uses it only when it is not null.
		ActorSkillInfo skillInfo = _caster.SkillMgr.GetSkillInfo(_hitEvent.SkillId);
		
		/* 空袭处理 */
		if(_hit_data.AmmoType == AmmoType.AirTillery)
		{
			//子弹特效
			GameObject bulletEffect = Singleton<LocalAssetMgr>.Instance.Load_Effect(_hit_data.ShootEffectName);
			// Air-strike path: the loaded effect acts as a carrier whose bones mark drop points.
			// Each point spawns an ammo effect aimed straight down and driven by its own
			// BulletCtrl, outside this manager's pools.
			if(bulletEffect != null)
			{
				Singleton<SFXPlay>.Instance.ScaleEffect(bulletEffect,_caster.Refdata.ActorScale, 1.0f);
				bulletEffect.SetActive(true);
				if(_hit_data.BaseTarget)
				{
					bulletEffect.transform.position = skillInfo.GetTargetPos();	
				}
				
				// More than one drop bone is still fired; the warning only reports it.
				List<Transform> Tran = bulletEffect.transform.SearchTransforms(_hit_data.ShootBoneName);
				if(Tran.Count >1)
					CatDebugger.LogWarning("发射点数量大于1");
				for(int i=0;i<Tran.Count;i++)
				{
					GameObject ammoEffect = Singleton<LocalAssetMgr>.Instance.Load_Effect(_hit_data.AmmoName);
					if(ammoEffect!=null)
					{
						ammoEffect.transform.position = Tran[i].position;
						ammoEffect.transform.rotation = Quaternion.LookRotation(Vector3.down);
						// Keeping the component disabled while Initialize runs stops Unity from
						// calling its Update before its data is set.
						BulletCtrl BC = ammoEffect.AddMissingComponent<BulletCtrl>();
						BC.enabled = false;
						BC.Initialize(_caster.Actor,_hitEvent.SkillId,_hit_data, _emit_id, _skill_inst_id,_hitEvent);
						BC.enabled = true;
						ammoEffect.SetActive(true);
					}
				}
				// The carrier is hidden once the spawn positions have been copied from its bones.
				bulletEffect.SetActive(false);
			}
			
			return ret;
		}
		
		// Model searches the caster's hierarchy. Effect searches _parent_effect and leaves the
		// list null when no parent is passed, which the check below turns into warnings and a
		// false return.
		List<Transform> shootPointList = null;
		switch(_hit_data.ShootBoneType)
		{
		case ShootBoneParentType.Model:
			shootPointList = _caster.Actor.transform.SearchTransforms(_hit_data.ShootBoneName);
			break;
		case ShootBoneParentType.Effect:
			if(_parent_effect != null)
			{
				shootPointList = _parent_effect.SearchTransforms(_hit_data.ShootBoneName);
			}
			break;
		}
		if(shootPointList == null || shootPointList.Count == 0)
		{
			CatDebugger.LogWarning(string.Format("无法找到发射骨骼{0}！",_hit_data.ShootBoneName));
			CatDebugger.LogWarning(string.Format("当前发射骨骼特效{0}",_parent_effect != null ? _parent_effect.name : "null"));
			string shootbonetype = _hit_data.ShootBoneType == ShootBoneParentType.Model ? "ShootBoneParentType.Model" : " ShootBoneParentType.Effect";
			CatDebugger.LogWarning(string.Format("当前骨骼寻找模式{0}",shootbonetype));
			ret = false;
			return ret;
		}
			
		/* 子弹移动方式处理 */
		Quaternion skillRotation = Quaternion.identity;
		// The correction applies only when the caster has a living target and the hit is
		// target-based. It rotates the caster's forward onto the direction to the skill target and
		// is premultiplied onto each shoot point's rotation for the single-bullet types.
		if(skillInfo != null && _caster.Actor.TargetActor != null && !_caster.Actor.TargetActor.ActorData.IsDead() && _hit_data.BaseTarget)
		{
			skillRotation *= Quaternion.FromToRotation(_caster.Actor.transform.forward,skillInfo.GetSkillTargetPos() - _caster.Actor.Position);
		}	
		BulletObject bulletObj = null;	
		// Each matching shoot point fires on its own, so two bones with the same name fire two
		// volleys.
		for(int index = 0; index < shootPointList.Count; index ++)
		{
			Transform ShootPoint = shootPointList[index];
			/*单体子弹发射*/
			if(_hit_data.AmmoType == AmmoType.BulletNormal)
			{				
				bulletObj = Singleton<BulletObjectManager>.Instance.Request(AmmoType.BulletNormal);
				if(bulletObj != null)
				{
					bulletObj.Initialize(_caster.Actor, _hitEvent.SkillId,_hitEvent, _hit_data, _emit_id, _skill_inst_id, ShootPoint.position, ShootPoint.forward, ShootPoint,skillRotation * ShootPoint.rotation);
					Singleton<BulletObjectManager>.Instance.Add(bulletObj);
				}
			}
			else if(_hit_data.AmmoType == AmmoType.Boomerang)
			{
				bulletObj = Singleton<BulletObjectManager>.Instance.Request(AmmoType.Boomerang);
				if(bulletObj != null)
				{
					bulletObj.Initialize(_caster.Actor, _hitEvent.SkillId,_hitEvent, _hit_data, _emit_id, _skill_inst_id, ShootPoint.position, ShootPoint.forward,ShootPoint, skillRotation * ShootPoint.rotation);
					Singleton<BulletObjectManager>.Instance.Add(bulletObj);
				}
			}
			else if(_hit_data.AmmoType == AmmoType.BulletFastBullet)
			{
				bulletObj = Singleton<BulletObjectManager>.Instance.Request(AmmoType.BulletFastBullet);
				if(bulletObj != null)
				{
					bulletObj.Initialize(_caster.Actor, _hitEvent.SkillId,_hitEvent, _hit_data, _emit_id, _skill_inst_id, ShootPoint.position, ShootPoint.forward, ShootPoint,skillRotation * ShootPoint.rotation);
					Singleton<BulletObjectManager>.Instance.Add(bulletObj);
				}
			}
			else if(_hit_data.AmmoType == AmmoType.BulletFollow)
			{
				bulletObj = Singleton<BulletObjectManager>.Instance.Request(AmmoType.BulletFollow);
				if(bulletObj != null)
				{
					bulletObj.Initialize(_caster.Actor, _hitEvent.SkillId,_hitEvent, _hit_data, _emit_id, _skill_inst_id, ShootPoint.position, ShootPoint.forward,ShootPoint, skillRotation * ShootPoint.rotation);
					Singleton<BulletObjectManager>.Instance.Add(bulletObj);
				}
			}
			else if(_hit_data.AmmoType == AmmoType.BulletCurveThrow)
			{
				// Only the horizontal part of the bone's forward is kept, so a tilted bone still
				// throws along the ground plane.
				Vector3 dir = ShootPoint.forward;
				dir.y = 0;
				
				bulletObj = Singleton<BulletObjectManager>.Instance.Request(AmmoType.BulletCurveThrow);
				if(bulletObj != null)
				{
					bulletObj.Initialize(_caster.Actor, _hitEvent.SkillId,_hitEvent, _hit_data, _emit_id, _skill_inst_id, ShootPoint.position, dir,ShootPoint, skillRotation * ShootPoint.rotation);
					Singleton<BulletObjectManager>.Instance.Add(bulletObj);
				}
			}
			else if(_hit_data.AmmoType == AmmoType.BulletMutil) // 目前只是攻占前方的
			{
				// The multi-shot type has no pool of its own; its bullets come from the
				// BulletNormal or BulletFollow pools below.
				int shotCount = _hit_data.shootCount; //shootCount个子弹
				int angleSpace = _hit_data.angleSpace;  //每个子弹之间的角度间隔
				//计算起始角度
				float dirAngle = ShootPoint.eulerAngles.y;
				// startAngle centres the fan on the bone's yaw. With 4 shots 10 apart the first is
				// yaw-15, giving yaw-15, -5, +5, +15. With 3 shots the first is yaw-10, giving
				// yaw-10, yaw, yaw+10.
				float startAngle = 0;
				//根据子弹数量的奇偶性，读取起始发射角度
				if(shotCount %2 ==0)
				{
					startAngle = dirAngle-(int)(shotCount*0.5f-1)*angleSpace-0.5f*angleSpace;
				}
				else
				{
					startAngle = dirAngle-(int)(shotCount*0.5f)*angleSpace;
				}
				
				//与导出的模型旋转方向相反 参考怪物Y轴的方向）
				if(startAngle <0)
				{
					// Adding 360 to a negative angle does not change the sine and cosine taken
					// below.
					startAngle +=360;
				}
				// The 90 offset turns yaw into the circle angle used below. Because
				// -cos(a+90)=sin(a) and sin(a+90)=cos(a), the vector built below equals Unity's
				// forward for yaw a, so the middle shot of an odd fan points along the bone.
				startAngle+=90;
				
				if(_hit_data.MutilBulletAttackType == MutilBulletType.Normal)
				{
					for(int i = 0; i < shotCount;i++)
					{
						float curAngle = (startAngle + i*angleSpace)*Mathf.PI/180;
						float curZ = Mathf.Sin(curAngle);
						float curX = -Mathf.Cos(curAngle);
						// Adding the bone's forward pulls each shot toward the centre and narrows
						// the spread; a shot 90 degrees off ends up 45 degrees off.
						Vector3 dir = new Vector3(curX,0,curZ)+ShootPoint.forward;
						Quaternion rota = Quaternion.LookRotation(dir);
						bulletObj = Singleton<BulletObjectManager>.Instance.Request(AmmoType.BulletNormal);
						if(bulletObj != null)
						{
							bulletObj.Initialize(_caster.Actor, _hitEvent.SkillId,_hitEvent, _hit_data, _emit_id, _skill_inst_id, ShootPoint.position, dir, ShootPoint, rota);
							Singleton<BulletObjectManager>.Instance.Add(bulletObj);
						}
					}
				}
				else if(_hit_data.MutilBulletAttackType == MutilBulletType.Follow)
				{
					RefSkill skillData = RefSkill.GetRefData(_hitEvent.SkillId);
					// Distance_f is scaled by 0.0001, so 50000 gives a 5-unit search radius around
					// the caster.
					float distance = skillData.Distance_f*0.0001f;
					BaseBattleManager battleMgr = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr;
					// A Player caster searches DUMMYCAMP1; any other group searches the Player
					// camp.
					int side = (_caster.GroupID != (int)CampType.Player)? (int)CampType.Player : (int)CampType.DUMMYCAMP1;
					List<ActorInfo> tager_list = battleMgr.GetRangeActorInfo(side,_caster.Position,distance);

					//只能对范围大于子弹数的目标实现追踪，否则依次按照目标序列实现追踪
					if (_hit_data.controlCount && tager_list.Count < shotCount) {
						// With controlCount set, the volley shrinks to the number of targets in
						// range, down to zero shots when none are found.
						shotCount = tager_list.Count;
					}

					for(int i = 0; i < shotCount ;i++)
					{
						float curAngle = (startAngle + i*angleSpace)*Mathf.PI/180;
						float curZ = Mathf.Sin(curAngle);
						float curX = -Mathf.Cos(curAngle);
						// In Follow mode no forward is added, so the fan keeps its full spread.
						Vector3 dir = new Vector3(curX,0,curZ);
						//前几个子弹尽量对准不同的怪
						if(tager_list.Count > 0)
							_caster.Actor.TargetActor = tager_list[i % tager_list.Count].Actor;
						Quaternion rota = Quaternion.LookRotation(dir);
						bulletObj = Singleton<BulletObjectManager>.Instance.Request(AmmoType.BulletFollow);
						if(bulletObj != null)
						{
							bulletObj.Initialize(_caster.Actor, _hitEvent.SkillId,_hitEvent, _hit_data, _emit_id, _skill_inst_id, ShootPoint.position, dir, ShootPoint, rota);
							Singleton<BulletObjectManager>.Instance.Add(bulletObj);
						}
					}

				}

			}
			else if(_hit_data.AmmoType == AmmoType.BulletWaveFollow)
			{
				bulletObj = Singleton<BulletObjectManager>.Instance.Request(AmmoType.BulletWaveFollow);
				if(bulletObj != null)
				{
					bulletObj.Initialize(_caster.Actor, _hitEvent.SkillId,_hitEvent, _hit_data, _emit_id, _skill_inst_id, ShootPoint.position, ShootPoint.forward,ShootPoint, skillRotation * ShootPoint.rotation);
					Singleton<BulletObjectManager>.Instance.Add(bulletObj);
				}
			}
			else if(_hit_data.AmmoType == AmmoType.BulletLaser)
			{
				bulletObj = Singleton<BulletObjectManager>.Instance.Request(AmmoType.BulletLaser);
				if(bulletObj != null)
				{
					bulletObj.Initialize(_caster.Actor, _hitEvent.SkillId,_hitEvent, _hit_data, _emit_id, _skill_inst_id, ShootPoint.position, ShootPoint.forward,ShootPoint, skillRotation * ShootPoint.rotation);
					Singleton<BulletObjectManager>.Instance.Add(bulletObj);
				}
			}
		}
		
		return ret;
	}
	
	/// <summary>
	/// Ticks the active list of each of the seven pooled types in a fixed order; a type with no
	/// entry in __active is skipped.
	/// </summary>
	public void Update(float _delta)
	{
		//normal bullet
		int bulletTy = (int)AmmoType.BulletNormal;
		if(__active.ContainsKey(bulletTy))
		{
			// Walking each list from the end keeps the loop valid if a bullet's Update removes it
			// from the list, for instance through Recyle.
			for(int index = __active[bulletTy].Count - 1; index >=0 ; index--)
			{
				__active[bulletTy][index].Update(_delta);
			}
		}
		
		//fast bullet
		bulletTy = (int)AmmoType.BulletFastBullet;
		if(__active.ContainsKey(bulletTy))
		{
			for(int index = __active[bulletTy].Count - 1; index >=0 ; index--)
			{
				__active[bulletTy][index].Update(_delta);
			}
		}
		
		//BulletCurveThrow bullet
		bulletTy = (int)AmmoType.BulletCurveThrow;
		if(__active.ContainsKey(bulletTy))
		{
			for(int index = __active[bulletTy].Count - 1; index >=0 ; index--)
			{
				__active[bulletTy][index].Update(_delta);
			}
		}
		
		//follow bullet
		bulletTy = (int)AmmoType.BulletFollow;
		if(__active.ContainsKey(bulletTy))
		{
			for(int index = __active[bulletTy].Count - 1; index >=0 ; index--)
			{
				__active[bulletTy][index].Update(_delta);
			}
		}
		
		//boomerang bullet
		bulletTy = (int)AmmoType.Boomerang;
		if(__active.ContainsKey(bulletTy))
		{
			for(int index = __active[bulletTy].Count - 1; index >=0 ; index--)
			{
				__active[bulletTy][index].Update(_delta);
			}
		}
		
		//WaveFollow
		bulletTy = (int)AmmoType.BulletWaveFollow;
		if(__active.ContainsKey(bulletTy))
		{
			for(int index = __active[bulletTy].Count - 1; index >=0 ; index--)
			{
				__active[bulletTy][index].Update(_delta);
			}
		}
		
		//Laser
		bulletTy = (int)AmmoType.BulletLaser;
		if(__active.ContainsKey(bulletTy))
		{
			for(int index = __active[bulletTy].Count - 1; index >=0 ; index--)
			{
				__active[bulletTy][index].Update(_delta);
			}
		}
	}
	
	/// <summary>
	/// Returns a bullet for the caller to initialize, reusing a freed one when one exists.
	/// </summary>
	public BulletObject Request(AmmoType _type)
	{
		int key = (int)_type;
		BulletObject bulletObj = null;
		List<BulletObject> list;
		// Unknown types are logged and null is returned; every caller in Shoot checks for null.
		if(!__free.TryGetValue(key ,out list))
		{
			CatDebugger.LogWarning(string.Format("请求的子弹类型不存在,子弹类型为{0}",_type));
			return null;
		}
		//看看同类型的子弹有没有已经可以释放掉的
		if(list.Count > 0)
		{
			// Takes the oldest freed bullet. It is not reset here, so the caller must initialize
			// it before use.
			bulletObj = list[0];
			list.RemoveAt(0);
		}
		else
		{
			// A new object is built only when the free list is empty, so each pool grows to the
			// peak number of bullets of that type alive at once.
			switch(_type)
			{
			case AmmoType.BulletNormal:
				bulletObj = new BulletNormal();
				break;
			case AmmoType.BulletFollow:
				bulletObj = new BulletFollow();
				break;
			case AmmoType.BulletFastBullet:
				bulletObj = new BulletFast();
				break;
			case AmmoType.BulletCurveThrow:
				bulletObj = new BulletCurveThrow();
				break;
			case AmmoType.Boomerang:
				bulletObj = new BulletBoomerang();
				break;
			case AmmoType.BulletWaveFollow:
				bulletObj = new BulletWaveFollow();
				break;
			case AmmoType.BulletLaser:
				bulletObj = new BulletLaser();
				break;
			}
		}
		// Stamping the type is what lets Add and Recyle find the right list key.
		bulletObj.type = _type;
		return bulletObj;
	}
	
	/// <summary>
	/// Nothing checks for duplicates; the same object added twice is updated twice per frame.
	/// </summary>
	public void Add(BulletObject _bullet_object)
	{
		int key = (int)_bullet_object.type;
		if(!__active.ContainsKey(key))
		{
			__active.Add(key,new List<BulletObject>());
		}
		__active[key].Add(_bullet_object);
	}
	
	/// <summary>
	/// Precondition: Initialize has run and the bullet went through Add, because both lookups throw
	/// KeyNotFoundException when the type has no list.
	/// </summary>
	public void Recyle(BulletObject _bullet_object)
	{
		int key = (int)_bullet_object.type;
		__active[key].Remove(_bullet_object);
		__free[key].Add(_bullet_object);
	}
	
	/// <summary>
	/// After this, Request returns null for every type until Initialize fills __free again.
	/// </summary>
	public void Destroy()
	{
		GameTimer.Instance.UpdateCallBack.Del(Update);
		
		foreach(List<BulletObject> list in __active.Values)
		{
			list.Clear();
		}
		__active.Clear();
		
		foreach(List<BulletObject> list in __free.Values)
		{
			list.Clear();
		}
		__free.Clear();
		
		CatDebugger.Log(string.Format("```````````````子弹管理器销毁```````````````."));
	}
}
