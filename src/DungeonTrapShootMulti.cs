/*
 * Aims the turret's rotation bone flat toward the first actor in range and fires the actor's team
 * skill once per interval. It also looks up the shoot point by name.
 */
using UnityEngine;

/// <summary>
/// 多点位射击型陷阱
/// </summary>
public class DungeonTrapShootMulti : DungeonTrapBase
{
    /// <summary>
    /// 炮塔转动部位
    /// </summary>
    private Transform __turrent_bone;

    public DungeonTrapShootMulti(RefUGCTrap _trap_refdata, Vector3 _pos, Vector3 _dir, EFighterType _fightType, 
        Vector3 _scale = default(Vector3))
        : base(_trap_refdata, _pos, _dir, _fightType, _scale)
    {
        __shoot_point = actorCache.transform.FindChild("1000_ShotPoint_1");
        __turrent_bone = (actorCache as Turret).rotationBone;
    }

    protected override void ProcessUpdate()
    {
        base.ProcessUpdate();
        CalculateTargets();
        if (__range_actor.Count <= 0)
            return;
        actorCache.TargetActor = __range_actor[0];
        if (__turrent_bone != null)
        {
            Vector3 dir = (actorCache.TargetActor.Position - actorCache.Position).normalized;
            // Dropping the height keeps the turret level while turning.
            dir.y = 0;
            __turrent_bone.forward = dir;
        }
        if (Time.time - __began_time < __interval)
            return;
        actorCache.DoTeamSkill();
        __began_time = Time.time;
    }
}
