/*
 * Aims the turret's rotation bone toward the first actor in range, ignoring height, and fires the
 * actor's team skill once per interval.
 */
using UnityEngine;

/// <summary>
/// 普通射击类型陷阱
/// </summary>
public class DungeonTrapShootNormal : DungeonTrapBase
{
    /// <summary>
    /// 炮塔转动部位
    /// </summary>
    private Transform __turrent_bone;

    public DungeonTrapShootNormal(RefUGCTrap _trap_refdata, Vector3 _pos, Vector3 _dir, EFighterType _fightType, 
        Vector3 _scale = default(Vector3))
        : base(_trap_refdata, _pos, _dir, _fightType, _scale)
    {
        __turrent_bone = (actorCache as Turret).rotationBone;
    }

    protected override void ProcessUpdate()
    {
        base.ProcessUpdate();
        CalculateTargets();
        if (__range_actor.Count == 0)
            return;
        // The target is set on the actor so DoTeamSkill can use it.
        actorCache.TargetActor = __range_actor[0];
        if (__turrent_bone != null)
        {
            Vector3 dir = (actorCache.TargetActor.Position - actorCache.Position).normalized;
            dir.y = 0;
            __turrent_bone.forward = dir;
        }
        if (Time.time - __began_time < __interval)
            return;
        actorCache.DoTeamSkill();
        __began_time = Time.time;
    }
}
