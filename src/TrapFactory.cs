/*
 * Builds traps in three ways. CreateTrap loads the effect named by a hit's AmmoName, then scales,
 * rotates and places it by TrapBaseType. It then starts the trap through a TrapChantController.
 * CreateTraps calls CreateTrap for each hit-data index listed in a semicolon-separated string.
 * CreateDungeonTrap builds the dungeon trap class matching its table entry's type and registers it
 * with the current stage's battle manager.
 */
using UnityEngine;
public class TrapFactory : Singleton<TrapFactory>
{
	
    public void CreateTrap(Transform _parent, float _posX, float _posZ, float _rotY, Actor _caster, HitEvent _event, HitData _data, Actor _target = null, bool _createByBullet = false, byte _emitId = 0)
	{
		// May be null; only the baseTarget branch reads it, and it checks for null first.
		ActorSkillInfo skillInfo = _caster.ActorData.SkillMgr.GetSkillInfo(_event.SkillId);		
		
		
		GameObject obj = Singleton<LocalAssetMgr>.Instance.Load_Effect(_data.AmmoName);
		// If the effect asset fails to load, no trap is created and nothing is reported.
		if(obj == null)
		{
			return;
		}

        // Scale combines the caster's table scale with its local x scale; ActorScale 1.5 on a
        // caster scaled 2 gives 3.
        Singleton<SFXPlay>.Instance.ScaleEffect(obj, _caster.ActorData.Refdata.ActorScale * _caster.transform.localScale.x, 1.0f);
		if(_parent != null)
		{
			// Rotation is set before positioning because the Distance offsets below are taken in
			// the trap's own rotated space.
			obj.transform.rotation = _parent.rotation;
		}
		else
		{
			obj.transform.rotation = Quaternion.Euler(0,_rotY,0);        
		}
		switch(_data.TrapBaseType)
		{
			// With no parent, followSelf leaves the trap where the loaded object already is;
			// followTarget sets no position at all.
			case TrapBaseType.followSelf:
				if(_parent != null)
				{
					obj.transform.position = _parent.position;
					obj.transform.SetParent(_parent);			
				}
				break;
			case TrapBaseType.followTarget:
				
				break;
            // The skill's target point is used only while the caster has a living target and
            // skillInfo exists. Otherwise the trap falls back to the given x/z at the caster's
            // height, as in the default case.
            case TrapBaseType.baseTarget:
				/* 由于陷阱调用的方法只有api1.0的方法,所以需要进行容错处理避免崩溃,这种处理感觉不是很靠谱 */
				if(_caster.TargetActor!=null && !_caster.TargetActor.ActorData.IsDead() && skillInfo != null)
				{
					obj.transform.position = skillInfo.GetSkillTargetPos();
					if(_data.Distance != 0)
                    {
						// TransformPoint applies the trap's rotation and scale: with yaw 90 and
						// unit scale, Distance 2 moves it 2 units along world +x. Distance takes
						// precedence over DistanceOffset when both are set.
						obj.transform.position = obj.transform.TransformPoint(0,0,_data.Distance);                    
                    }
                    else if(_data.DistanceOffset != Vector3.zero)
                    {
                        obj.transform.position = obj.transform.TransformPoint(_data.DistanceOffset);
                    }
				}
				else
				{
					obj.transform.position = new Vector3(_posX,_caster.Position.y,_posZ);
                    if(_data.Distance != 0)
                    {
                        obj.transform.position = obj.transform.TransformPoint(0,0,_data.Distance);
                    }
                    else if(_data.DistanceOffset != Vector3.zero)
                    {
                        obj.transform.position = obj.transform.TransformPoint(_data.DistanceOffset);
                    }
				}
                break;
			default:
				obj.transform.position = new Vector3(_posX,_caster.Position.y,_posZ);
                if (_data.Distance != 0)
                {
                    obj.transform.position = obj.transform.TransformPoint(0,0,_data.Distance);
                }
                else if (_data.DistanceOffset != Vector3.zero)
                {
                    obj.transform.position = obj.transform.TransformPoint(_data.DistanceOffset);
                }
				break;
		}
		// Keeping the component disabled while shooter and Init data are set stops Unity from
		// calling its Update before Init; it is then enabled and the object activated.
		TrapChantController TC = obj.AddMissingComponent<TrapChantController>();
		TC.enabled = false;
		TC.shooter = _caster;
		// The skill instance id comes from the caster's SFXEventHelperCache.
		TC.Init(_event.SkillId, _caster.SFXEventHelperCache.skillInstId,_data, _createByBullet, _emitId);
		TC.enabled = true;
		obj.SetActive(true);
	}
	
	public void CreateTraps(Transform _parent, float _posX, float _posZ, float _rotY, Actor _caster, HitEvent _event, string _trap_ids, Actor _target = null, bool _createByBullet = false, byte _emitId = 0)
	{
		// "1;;x;3" yields 1 and 3, because empty entries and non-numbers are skipped. Each number
		// indexes _event.HitDataList, and an index past its end throws.
		string[] tieds = _trap_ids.Split(';');
		int possibleID;
		for(int index = 0; index < tieds.Length; index++)
		{
			if(string.IsNullOrEmpty(tieds[index])) continue;
			if(int.TryParse(tieds[index], out possibleID))
			{
				CreateTrap(_parent,_posX,_posZ,_rotY,_caster,_event,_event.HitDataList[possibleID],_target, _createByBullet, _emitId);
			}
		}
	}

    public void CreateDungeonTrap(int _trap_id, Vector3 _pos, Vector3 _dir, EFighterType _fight_type,Vector3 _scale = default(Vector3))
	{
        RefUGCTrap refTrap = RefUGCTrap.GetRefData(_trap_id);
        DungeonTrapBase dungeonTrap = null;
        switch(refTrap.trapType)
        {
            // Interval and Condition share one class. A type not listed leaves dungeonTrap null,
            // and nothing is registered.
            case UGCTrapType.Interval:
            case UGCTrapType.Condition:
                dungeonTrap = new DungeonTrapInterval(refTrap,_pos,_dir,_fight_type,_scale);
                break;
            case UGCTrapType.Multi:
                dungeonTrap = new DungeonTrapShootMulti(refTrap, _pos, _dir, _fight_type, _scale);
                break;
            case UGCTrapType.Shoot:
                dungeonTrap = new DungeonTrapShootNormal(refTrap, _pos, _dir, _fight_type, _scale);
                break;
            case UGCTrapType.Laser:
                dungeonTrap = new DungeonTrapShootLazer(refTrap, _pos, _dir, _fight_type, _scale);
                break;
        }

        BaseBattleManager battleMgr = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr;
        if (dungeonTrap != null) {
            battleMgr.trapList.Add(dungeonTrap);
            // Every created trap joins trapList, but only the shooting types (Laser, Multi, Shoot)
            // also become actors, with _fight_type serving as both group id and fighter type.
            if (refTrap.trapType == UGCTrapType.Laser || refTrap.trapType == UGCTrapType.Multi || refTrap.trapType == UGCTrapType.Shoot)
                battleMgr.AddActor(dungeonTrap.TrapActorInfo, (int)_fight_type,_fight_type);
        }
	}
}
