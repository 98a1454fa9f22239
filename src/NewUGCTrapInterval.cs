/*
 * Attacks in two phases. Phase 0 waits for a target and the interval, then starts the attack
 * animation and effect. Phase 1 counts down the hit data's EffectiveDelay and then hits every
 * enemy in range.
 */
using UnityEngine;

/// <summary>
/// 间断性攻击.
/// </summary>
public class NewUGCTrapInterval : NewUGCTrap {

    private int __attack_phase;

    public NewUGCTrapInterval(UGCBuildingMapInfo.UGCBuildingBase _baseBuildingInfo, int _group, NewUGCBuilding _parent = null)
    :base(_baseBuildingInfo,_group,_parent){
        __attack_phase = 0;
    }

    protected override void ProcessUpdate()
    {
        CalculateTargets(); 

        switch (__attack_phase) { 
        case 0:

            if (__range_actor.Count == 0) {
                return;
            }

            if (Time.time - __began_time < __interval) {
                return;
            }

            // For example, a delay of 0.3 lasts about 18 frames at 60 fps before the hit lands.
            __attack_delay_time = __hit_data.EffectiveDelay;
            __attack_phase = 1;

            if (actorCache.Animator != null) {
                actorCache.Animator.Play("Attack");
            }

            if (!string.IsNullOrEmpty(__refdata.attackEffectName)) {
                Singleton<SFXPlay>.Instance.Play(actorCache.gameObject,__refdata.attackEffectName,1f,true);
            }


            break;
        case 1:
            
            __attack_delay_time -= Time.deltaTime;

            if (__attack_delay_time <= 0) {

                // Targets are recalculated every frame, so the hit lands on whoever is in range
                // when the delay ends, not when the attack started.
                for (int i = 0; i < __range_actor.Count; i++) {
                    HitTarget(__range_actor[i]);
                }

                __began_time = Time.time;
                __attack_phase = 0;
            }
        

            break;
        }


    }
}
