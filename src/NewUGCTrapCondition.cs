/*
 * Hits every enemy in range at once, then waits __interval before it can hit again. Because
 * __can_hit starts true, the first enemy to arrive is hit right away.
 */
using UnityEngine;

/// <summary>
/// 条件攻击 ：僵尸来了后再攻击.
/// </summary>
public class NewUGCTrapCondition : NewUGCTrap
{

    private bool __can_hit;

    public NewUGCTrapCondition(UGCBuildingMapInfo.UGCBuildingBase _baseBuildingInfo, int _group, NewUGCBuilding _parent = null)
    :base(_baseBuildingInfo,_group,_parent){
        __can_hit = true;
    }

    protected override void ProcessUpdate()
    {
        CalculateTargets();
        if (!__can_hit) {
            // Once the cooldown ends, the next hit comes one frame later at the earliest.
            if (Time.time - __began_time >= __interval) {
                __can_hit = true;
            }
            return;
        }

        if (__range_actor.Count == 0) {
            return;
        }

        for (int i = 0; i < __range_actor.Count; i++) {
            HitTarget(__range_actor[i]);
        }

        __can_hit = false;
        __began_time = Time.time;
   }

}
