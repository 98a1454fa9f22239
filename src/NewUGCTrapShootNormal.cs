/*
 * Turret that targets the first enemy in range, turns its rotation bone toward it and casts the
 * team skill every __interval seconds. Actors that are not a Turret still fire; they only skip the
 * aiming and the hurt shake.
 */
using UnityEngine;

/// <summary>
/// 射击类型陷阱---普通活普通加强.
/// </summary>
public class NewUGCTrapShootNormal : NewUGCTrap {

    private Transform __turrent_bone;

    public NewUGCTrapShootNormal(UGCBuildingMapInfo.UGCBuildingBase _baseBuildingInfo, int _group, NewUGCBuilding _parent = null)
    :base(_baseBuildingInfo,_group,_parent){

        if (actorCache is Turret) {
            __turrent_bone = (actorCache as Turret).rotationBone;
        }

        actorInfoCache.ActionCallBack_OnHurt.Add((int _damge) => {
            if (actorCache is Turret) {
                (actorCache as Turret).RandomShake();
            }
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
            // Zeroing y keeps the turn horizontal.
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
