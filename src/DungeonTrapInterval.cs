/*
 * Attacks in two phases. Phase 0 waits until someone is in range and the interval has passed, then
 * plays the attack animation and effect and arms EffectiveDelay. Phase 1 counts that delay down,
 * then hits every actor in range at that moment and restarts the interval.
 */
using UnityEngine;

/// <summary>
/// 间隔类型陷阱
/// </summary>
public class DungeonTrapInterval : DungeonTrapBase
{
    public DungeonTrapInterval(RefUGCTrap _trap_refdata, Vector3 _pos, Vector3 _dir,EFighterType _fightType, 
        Vector3 _scale = default(Vector3))
        : base(_trap_refdata, _pos, _dir, _fightType, _scale)
    {
        __attack_phase = 0;
    }

    protected override void ProcessUpdate()
    {
        CalculateTargets();
        switch (__attack_phase)
        {
            case 0:
                if (__range_actor.Count == 0)
                    return;
                if (Time.time - __began_time < __interval)
                    return;
                __delay_time = __hit_data.EffectiveDelay;
                __attack_phase = 1;
                if (actorCache.Animator != null)
                {
                    actorCache.Animator.Play("Attack");
                }
                if (!string.IsNullOrEmpty(__refdata.attackEffectName))
                {
                    Singleton<SFXPlay>.Instance.Play(actorCache.gameObject, __refdata.attackEffectName);
                }
                break;
            case 1:
                // Targets are recalculated each frame, so the hit lands on whoever is in range
                // when the delay ends, not when the attack started.
                __delay_time -= Time.deltaTime;
                if (__delay_time <= 0)
                {
                    for (int i = 0; i < __range_actor.Count; i++)
                    {
                        HitTarget(__range_actor[i]);
                    }
                    __began_time = Time.time;
                    __attack_phase = 0;
                }
                break;
        }
    }
}
