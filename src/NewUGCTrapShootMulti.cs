/*
 * Turret that aims at the first enemy in range and casts its actor's team skill every __interval
 * seconds, turning its rotation bone toward the target. The actor must be a Turret, because it is
 * cast without a check both for the bone and for the hurt shake.
 */
using UnityEngine;

/// <summary>
/// 射击类型炮塔 --- 多重攻击
/// </summary>
public class NewUGCTrapShootMulti : NewUGCTrap{

    private Transform __turrent_bone;

    public NewUGCTrapShootMulti(UGCBuildingMapInfo.UGCBuildingBase _baseBuildingInfo, int _group, NewUGCBuilding _parent = null)
    :base(_baseBuildingInfo,_group,_parent)
    {
        __shoot_point = actorCache.MountPoint;
        __turrent_bone = (actorCache as Turret).rotationBone;
        
        actorInfoCache.ActionCallBack_OnHurt.Add((int _damge) => {
            (actorCache as Turret).RandomShake();
        });
    }

    protected override void ProcessUpdate()
    {
        base.ProcessUpdate();
        CalculateTargets();

        if (__range_actor.Count == 0) {
            return;
        }

        actorCache.TargetActor = __range_actor[0];

        if (__turrent_bone != null) {
            // Zeroing y flattens the direction so the bone turns only horizontally.
            Vector3 _v = (actorCache.TargetActor.Position - actorCache.Position).normalized;
            _v.y = 0f;
            __turrent_bone.forward = _v;
        }

        if (Time.time - __began_time < __interval) {
            return;
        }

        actorCache.DoTeamSkill();
        __began_time = Time.time;
    }
}
