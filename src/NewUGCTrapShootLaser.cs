/*
 * A laser turret that keeps one locked target and hits it once per interval. It draws line
 * renderers from its shoot point to the target's hit position and places a hit effect there. It
 * fires only while enough enemies are in range; otherwise the effects are hidden and the lock is
 * cleared. Both effects are recycled when the turret dies.
 */
using UnityEngine;

/// <summary>
/// 射击类型陷阱 --- 激光
/// </summary>
public class NewUGCTrapShootLaser : NewUGCTrap {
    private Actor __shootTarget;
    private LineRenderer[] lineRenders;
    private Vector3 prevTargetPosition;
    private GameObject __effect_laser;
    private GameObject __effect_hit;

    public NewUGCTrapShootLaser(UGCBuildingMapInfo.UGCBuildingBase _baseBuildingInfo, int _group, NewUGCBuilding _parent = null)
    :base(_baseBuildingInfo,_group,_parent)
    {
        __shoot_point = actorCache.transform.FindChild("1000_ShotPoint_1");
        __effect_hit = Singleton<LocalAssetMgr>.Instance.Load_Effect("E_Race863@Guangxianta_Hit");

        RefUGCTrap _refbaseTrap = RefUGCTrap.GetRefData(_baseBuildingInfo.id);
        __effect_laser = Singleton<LocalAssetMgr>.Instance.Load_Effect(_refbaseTrap.attackEffectName);

        //Set start position.
        lineRenders = __effect_laser.GetComponentsInChildren<LineRenderer>(true);
        for (int i = 0; i < lineRenders.Length; i++) {
            lineRenders[i].SetPosition(0, __shoot_point.position);
        }

        __effect_laser.transform.position = __shoot_point.position;

        // Hurting the turret makes it shake, which requires the actor to be a Turret.
        actorInfoCache.ActionCallBack_OnHurt.Add((int _damge) => {
            (actorCache as Turret).RandomShake();
        });
    }

    protected override void ProcessUpdate()
    {
        base.ProcessUpdate();
        CalculateTargets();

        //检测到怪，允许攻击的前提是有整张地图怪物的最少数量，否则无法触发攻击(满足防守才开始攻击.)
        if (__range_actor.Count == 0 || __range_actor.Count < __hit_data.maxHitTargetNum) {//CalcualteTraget排除了死亡单位
            DisableAttackEffect();
            return;
        }

        // The lock is kept while the target stays in range; otherwise it moves to the first actor
        // in the list.
        if (!__range_actor.Contains(__shootTarget)) {//判断锁定目标是否还在
            __shootTarget = null;
        }

        if (__shootTarget == null) {
            __shootTarget = __range_actor[0];
        }

        if (__effect_laser != null && !__effect_laser.activeSelf) {
            __effect_laser.SetActive(true);
        }
        if (__effect_hit != null && !__effect_hit.activeSelf) {
            __effect_hit.SetActive(true);
        }
        

        // The beam end and the hit effect move only when the target's hit position changed since
        // the last update.
        if (prevTargetPosition != __shootTarget.AttackedDeal.hitPos.position) {//重设攻击目标
            for (int i = 0; i < lineRenders.Length; i++) {
                lineRenders[i].SetPosition(1, __shootTarget.AttackedDeal.hitPos.position);
            }

            __effect_hit.transform.position = __shootTarget.AttackedDeal.hitPos.position;
            prevTargetPosition = __shootTarget.AttackedDeal.hitPos.position;
        }

        if (Time.time - __began_time < __interval) {
            return;
        }

        // Only the locked target is hit, once per interval.
        HitTarget(__shootTarget);
        __began_time = Time.time;

    }

    protected override void OnDeadHandler() {
        Singleton<LocalAssetMgr>.Instance.RecycleEffect(__effect_laser);
        Singleton<LocalAssetMgr>.Instance.RecycleEffect(__effect_hit);
    }

    protected override void DisableAttackEffect() {
        if (__effect_laser != null && __effect_laser.activeSelf) {
            __effect_laser.SetActive(false);
        }
        if (__effect_hit != null && __effect_hit.activeSelf) {
            __effect_hit.SetActive(false);
        }
        // Clearing the lock makes the next activation pick a fresh target.
        __shootTarget = null;
    }
}
