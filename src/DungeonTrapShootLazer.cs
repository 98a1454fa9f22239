/*
 * Keeps a laser beam on one target. The first actor in range is chosen and kept while it stays in
 * range. The beam end and hit effect move only when the target's hit point moves, the target is
 * damaged once per interval, and both effects are recycled on death.
 */
using UnityEngine;

/// <summary>
/// 激光射击型陷阱
/// </summary>
public class DungeonTrapShootLazer : DungeonTrapBase
{
    /// <summary>
    /// 射击目标
    /// </summary>
    private Actor __shootTarget;

    /// <summary>
    /// 射击时的激光显示
    /// </summary>
    public LineRenderer[] lineRenders;

    /// <summary>
    /// 攻击目标坐标
    /// </summary>
    public Vector3 targetPosition;

    /// <summary>
    /// 之前的目标坐标
    /// </summary>
    private Vector3 prevTargetPosition;

    /// <summary>
    /// 激光头部特效偏离射击点坐标
    /// </summary>
    private Vector3 __shoot_offset;

    private GameObject __effect_laser;

    private GameObject __effect_hit;

    public DungeonTrapShootLazer(RefUGCTrap _trap_refdata, Vector3 _pos, Vector3 _dir,EFighterType _fightType, 
        Vector3 _scale = default(Vector3))
        : base(_trap_refdata, _pos, _dir, _fightType, _scale)
    {
        __shoot_point = actorCache.transform.Find("1000_ShotPoint_1");
        __effect_hit = Singleton<LocalAssetMgr>.Instance.Load_Effect("E_Race863@Guangxianta_Hit");
        __effect_laser = Singleton<LocalAssetMgr>.Instance.Load_Effect(_trap_refdata.attackEffectName);
        // The beam start is set once at the shoot point, since the trap does not move after
        // construction.
        lineRenders = __effect_laser.GetComponentsInChildren<LineRenderer>(true);
        for (int i = 0; i < lineRenders.Length; i++)
        {
            lineRenders[i].SetPosition(0, __shoot_point.position);
        }
        __effect_laser.transform.position = __shoot_point.position;
    }

    protected override void ProcessUpdate()
    {
        base.ProcessUpdate();
        CalculateTargets();
        // The beam also shuts off when fewer actors are in range than maxHitTargetNum; for
        // example, with maxHitTargetNum 2 and one actor in range, nothing is fired.
        if (__range_actor.Count == 0 || __range_actor.Count < __hit_data.maxHitTargetNum)
        {
            //如果之前有目标
            if (__effect_laser != null && __effect_laser.activeSelf)
            {
                __effect_laser.SetActive(false);
            }
            if (__effect_hit != null && __effect_hit.activeSelf)
            {
                __effect_hit.SetActive(false);
            }
            __shootTarget = null;
            return;
        }
        // A target that left range is dropped, and the first in-range actor is chosen instead.
        if (!__range_actor.Contains(__shootTarget))
        {
            __shootTarget = null;
        }
        if (__shootTarget == null)
        {
            __shootTarget = __range_actor[0];
        }
        if (__effect_laser != null && !__effect_laser.activeSelf)
        {
            __effect_laser.SetActive(true);
        }
        if (__effect_hit != null && !__effect_hit.activeSelf)
        {
            __effect_hit.SetActive(true);
        }
        if (prevTargetPosition != __shootTarget.AttackedDeal.hitPos.position)
        {
            for (int i = 0; i < lineRenders.Length; i++)
            {
                lineRenders[i].SetPosition(1, __shootTarget.AttackedDeal.hitPos.position);
            }
            if (__effect_hit != null)
            {
                __effect_hit.transform.position = __shootTarget.AttackedDeal.hitPos.position;
            }
            prevTargetPosition = __shootTarget.AttackedDeal.hitPos.position;
        }
        // Because __began_time starts at 0, the first shot comes once Time.time reaches the
        // interval.
        if (Time.time - __began_time < __interval)
            return;
        HitTarget(__shootTarget);
        __began_time = Time.time;
    }

    protected override void OnDeadHandler()
    {
        Singleton<LocalAssetMgr>.Instance.RecycleEffect(__effect_laser);
        Singleton<LocalAssetMgr>.Instance.RecycleEffect(__effect_hit);
    }
}
