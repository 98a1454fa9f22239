/*
 * Hands out pooled overhead life bars for actors, one prefab and one GameObjectPoolEx per
 * LifeBarStyle. RequireActorPropertyBar picks the private Require helper for the style. The helper
 * loads that style's prefab on first use and takes an instance from the matching pool. The caller
 * then initialises the bar for the actor and parents it under the 3D widget root. Recycle returns
 * a bar to the pool of the style it is given, so callers must pass the same style they requested
 * with. InitLifeBarPool warms a pool ahead of time, and ToggleDisplay shows or hides several pools
 * at once. Every entry point that creates bars returns null, and ToggleDisplay does nothing, while
 * DebugBasic.HideLifeBarAndHeadUpNum is set.
 */
using System.Collections.Generic;
using UnityEngine;

public class LifeBarMgr
{
    /// <summary>
    /// Prefab templates, one per style. Each is loaded by its Require helper the first time it is
    /// null and then kept, because the fields are static. The digits do not follow the enum order:
    /// style07 is EnemyHero and style08 is AttackMob.
    /// </summary>
    private static GameObject style01 = null;
    private static GameObject style02 = null;
    private static GameObject style03 = null;
    private static GameObject style04 = null;
    private static GameObject style05 = null;
    private static GameObject style06 = null;
    private static GameObject style07 = null;
    private static GameObject style08 = null;

    /// <summary>
    /// One pool per style, and every method uses the same pairing: 01 OwnHero, 02 Mob, 03
    /// UGCAttack, 04 UGCDefence, 05 TaskTarget, 06 MobWithSuperArmor, 07 EnemyHero, 08 AttackMob.
    /// The constructor argument is 30 for the two UGC pools, 5 for pool 08 and 10 for the rest.
    /// </summary>
    private static GameObjectPoolEx lifeBarPool01 = new GameObjectPoolEx(10);
    private static GameObjectPoolEx lifeBarPool02 = new GameObjectPoolEx(10);
    private static GameObjectPoolEx lifeBarPool03 = new GameObjectPoolEx(30);
    private static GameObjectPoolEx lifeBarPool04 = new GameObjectPoolEx(30);
    private static GameObjectPoolEx lifeBarPool05 = new GameObjectPoolEx(10);
    private static GameObjectPoolEx lifeBarPool06 = new GameObjectPoolEx(10);
    private static GameObjectPoolEx lifeBarPool07 = new GameObjectPoolEx(10);
    private static GameObjectPoolEx lifeBarPool08 = new GameObjectPoolEx(5);

    /// <summary>
    /// 获取一个血条界面设施
    /// </summary>
    /// <param name="_actor">血条绑定的角色</param>
    /// <param name="_style">血条样式</param>
    /// <param name="_isAlwaysShow">表示血条是否一直显示（不区分样式）</param>
    /// <param name="_name">头顶文字</param>
    /// <returns>血条界面设施。如果失败返回NULL，</returns>
    public static LifeBar RequireActorPropertyBar(Actor _actor, LifeBarStyle _style, bool _isAlwaysShow = false, string _name = "")
    {
        LifeBar item = null;
        // With the debug hide switch on, no pool is touched and the caller gets null.
        if (DebugBasic.HideLifeBarAndHeadUpNum)
        {
            return item;
        }
        // Each style goes to the helper that owns that style's prefab and pool. AttackMob uses
        // RequireMobPropertyBar1, not the Mob helper.
        switch (_style)
        {
            case LifeBarStyle.OwnHero:
                item = RequireOwnHeroPropertyBar();
                break;
            case LifeBarStyle.EnemyHero:
                item = RequireEnemyHeroPropertyBar();
                break;
            case LifeBarStyle.Mob:
                item = RequireMobPropertyBar();
                break;
            case LifeBarStyle.UGCAttack:
                item = RequireUGCAttackPropertyBar();
                break;
            case LifeBarStyle.UGCDefence:
                item = RequireUGCDefencePropertyBar();
                break;
            case LifeBarStyle.TaskTarget:
                item = RequireTaskTargetPropertyBar();
                break;
            case LifeBarStyle.MobWithSuperArmor:
                item = RequireMobWithSuperArmorPropertyBar();
                break;
            case LifeBarStyle.AttackMob:
                item = RequireMobPropertyBar1();
                break;
        }
        // The offset is read from the general config and falls back to 0. For example, a
        // configured 1.5 becomes a local offset of (0, 1.5, 0) above the actor.
        float lifeBarOffset = RefGeneral.GetFloatValue("LifeBarOffset", 0f);
        item.Init(_actor, _style, new Vector3(0f, lifeBarOffset, 0f), _isAlwaysShow, _name);
        // The bar is placed under the root that UI3DWidgetManager gives for this bar. Its local
        // position, rotation and scale are then reset, so a pooled instance carries no transform
        // left over from its last use.
        Transform parent = UI3DWidgetManager.GetRoot(item.gameObject).transform;
        UnityEngineExtends.SetParentEx(item.transform, parent, Vector3.zero, Quaternion.identity, Vector3.one);
        return item;
    }
    /// <summary>
    /// Warms the pool of one style with _num bars by taking them from the pool and returning them
    /// straight away. EnemyHero has no case here, and any unlisted style leaves its pool unchanged.
    /// </summary>
    public static void InitLifeBarPool(LifeBarStyle _style, int _num)
    {
        List<LifeBar> _leaveList = new List<LifeBar>();
        switch (_style)
        {
            case LifeBarStyle.OwnHero:
                {
                    // All _num bars are taken before any is returned, so the pool has to supply
                    // _num bars at the same time rather than one after another.
                    for (int i = 0; i < _num; i++)
                    {
                        _leaveList.Add(RequireOwnHeroPropertyBar());
                    }
                    for (int i = 0; i < _num; i++)
                    {
                        // The second loop walks _leaveList in the order the first loop filled it,
                        // so every bar taken above goes back to the same pool. This matches
                        // Recycle's pairing of OwnHero with pool 01.
                        lifeBarPool01.Recycle(_leaveList[i].gameObject, false);
                    }
                    break;
                }
            case LifeBarStyle.Mob:
                {
                    for (int i = 0; i < _num; i++)
                    {
                        _leaveList.Add(RequireMobPropertyBar());
                    }
                    for (int i = 0; i < _num; i++)
                    {
                        lifeBarPool02.Recycle(_leaveList[i].gameObject, false);
                    }
                    break;
                }
            case LifeBarStyle.UGCAttack:
                {
                    for (int i = 0; i < _num; i++)
                    {
                        _leaveList.Add(RequireUGCAttackPropertyBar());
                    }
                    for (int i = 0; i < _num; i++)
                    {
                        lifeBarPool03.Recycle(_leaveList[i].gameObject, false);
                    }
                    break;
                }
            case LifeBarStyle.UGCDefence:
                {
                    for (int i = 0; i < _num; i++)
                    {
                        _leaveList.Add(RequireUGCDefencePropertyBar());
                    }
                    for (int i = 0; i < _num; i++)
                    {
                        lifeBarPool04.Recycle(_leaveList[i].gameObject, false);
                    }
                    break;
                }
            case LifeBarStyle.TaskTarget:
                {
                    for (int i = 0; i < _num; i++)
                    {
                        _leaveList.Add(RequireTaskTargetPropertyBar());
                    }
                    for (int i = 0; i < _num; i++)
                    {
                        lifeBarPool05.Recycle(_leaveList[i].gameObject, false);
                    }
                    break;
                }
            case LifeBarStyle.MobWithSuperArmor:
                {
                    for (int i = 0; i < _num; i++)
                    {
                        _leaveList.Add(RequireMobWithSuperArmorPropertyBar());
                    }
                    for (int i = 0; i < _num; i++)
                    {
                        lifeBarPool06.Recycle(_leaveList[i].gameObject, false);
                    }
                    break;
                }
            case LifeBarStyle.AttackMob:
                {
                    for (int i = 0; i < _num; i++)
                    {
                        _leaveList.Add(RequireMobPropertyBar1());
                    }
                    for (int i = 0; i < _num; i++)
                    {
                        lifeBarPool08.Recycle(_leaveList[i].gameObject, false);
                    }
                    break;
                }
        }
    }
    /// <summary>
    /// 请求一个角色的血条，绑定角色自身
    /// </summary>
    /// <returns></returns>
    private static LifeBar RequireOwnHeroPropertyBar()
    {
        LifeBar _lifeBar = null;
        if (DebugBasic.HideLifeBarAndHeadUpNum)
        {
            return _lifeBar;
        }
        // The prefab loads only on first use; later calls reuse the cached template.
        if (style01 == null)
        {
            style01 = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("PlayerPropertyBar", false, true);
        }
        // The pool is asked for an instance of style01 with a null parent. AddMissingComponent
        // then makes sure a LifeBar is on it, even if the prefab has none.
        _lifeBar = lifeBarPool01.Require(null, style01, true).AddMissingComponent<LifeBar>();
        // A missing component is reported as a warning and the caller receives null instead of a
        // bar.
        if (null == _lifeBar)
        {
            CatDebugger.LogWarning("The Component doesn't exist,please create the lifeBar！");
            return null;
        }
        return _lifeBar;
    }
    /// <summary>
    /// 请求一个角色的血条，绑定角色自身
    /// </summary>
    /// <returns></returns>
    private static LifeBar RequireEnemyHeroPropertyBar()
    {
        LifeBar _lifeBar = null;
        if (DebugBasic.HideLifeBarAndHeadUpNum)
        {
            return _lifeBar;
        }
        if (style07 == null)
        {
            // EnemyHero keeps its prefab in style07 and draws from pool 07, matching the EnemyHero
            // case in Recycle.
            style07 = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("EnemyPlayerPropertyBar", false, true);
        }
        _lifeBar = lifeBarPool07.Require(null, style07, true).AddMissingComponent<LifeBar>();
        if (null == _lifeBar)
        {
            CatDebugger.LogWarning("The Component doesn't exist,please create the lifeBar！");
            return null;
        }
        return _lifeBar;
    }


    /// <summary>
    /// 请求一个怪物的血条，绑定角色自身
    /// </summary>
    private static LifeBar RequireMobPropertyBar()
    {
        LifeBar _lifeBar = null;
        if (DebugBasic.HideLifeBarAndHeadUpNum)
        {
            return _lifeBar;
        }
        if (style02 == null)
        {
            // Mob bars come from pool 02; the Mob case of InitLifeBarPool warms that same pool.
            style02 = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("MobPropertyBar", false, true);
        }
        _lifeBar = lifeBarPool02.Require(null, style02, true).AddMissingComponent<LifeBar>();
        if (null == _lifeBar)
        {
            CatDebugger.LogWarning("The Component doesn't exist,please create the lifeBar！");
            return null;
        }
        return _lifeBar;
    }
    //新增目标血条
    private static LifeBar RequireMobPropertyBar1()
    {
        LifeBar _lifeBar = null;
        if (DebugBasic.HideLifeBarAndHeadUpNum)
        {
            return _lifeBar;
        }
        if (style08 == null)
        {
            // AttackMob bars use their own prefab in style08 and pool 08. Recycle and
            // InitLifeBarPool both send AttackMob back to pool 08.
            style08 = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("TaskMobPropertyBar", false, true);
        }
        _lifeBar = lifeBarPool08.Require(null, style08, true).AddMissingComponent<LifeBar>();
        if (null == _lifeBar)
        {
            CatDebugger.LogWarning("The Component doesn't exist,please create the lifeBar！");
            return null;
        }
        return _lifeBar;
    }

    /// <summary>
    /// 请求一个UGC攻击方角色的血条
    /// </summary>
    private static LifeBar RequireUGCAttackPropertyBar()
    {
        LifeBar _lifeBar = null;
        if (DebugBasic.HideLifeBarAndHeadUpNum)
        {
            return _lifeBar;
        }
        if (style03 == null)
        {
            // UGC attackers load their own prefab into style03 and draw from pool 03, the pool
            // built with a capacity argument of 30.
            style03 = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("UGCBluePropertyBar", false, true);
        }
        _lifeBar = lifeBarPool03.Require(null, style03, true).AddMissingComponent<LifeBar>();
        if (null == _lifeBar)
        {
            CatDebugger.LogWarning("The Component doesn't exist,please create the lifeBar！");
            return null;
        }
        return _lifeBar;
    }

    /// <summary>
    /// 请求一个UGC防守方角色的血条
    /// </summary>
    private static LifeBar RequireUGCDefencePropertyBar()
    {
        LifeBar _lifeBar = null;
        if (DebugBasic.HideLifeBarAndHeadUpNum)
        {
            return _lifeBar;
        }

        if (style04 == null)
        {
            // UGC defenders use style04 and pool 04, kept apart from the attacker pool so the two
            // prefabs never mix.
            style04 = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("UGCRedPropertyBar", false, true);
        }
        _lifeBar = lifeBarPool04.Require(null, style04, true).AddMissingComponent<LifeBar>();
        if (null == _lifeBar)
        {
            CatDebugger.LogWarning("The Component doesn't exist,please create the lifeBar！");
            return null;
        }
        return _lifeBar;
    }

    /// <summary>
    /// 请求一个TaskTarget的血条
    /// </summary>
    private static LifeBar RequireTaskTargetPropertyBar()
    {
        LifeBar _lifeBar = null;
        if (DebugBasic.HideLifeBarAndHeadUpNum)
        {
            return _lifeBar;
        }

        if (style05 == null)
        {
            // TaskTarget bars use style05 and pool 05.
            style05 = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("TaskTargetPropertyBar", false, true);
        }
        _lifeBar = lifeBarPool05.Require(null, style05, true).AddMissingComponent<LifeBar>();
        if (null == _lifeBar)
        {
            CatDebugger.LogWarning("The Component doesn't exist,please create the lifeBar！");
            return null;
        }
        return _lifeBar;
    }

    /// <summary>
    /// 请求一个带霸体怪的血条
    /// </summary>
    private static LifeBar RequireMobWithSuperArmorPropertyBar()
    {
        LifeBar _lifeBar = null;
        if (DebugBasic.HideLifeBarAndHeadUpNum)
        {
            return _lifeBar;
        }


        if (style06 == null)
        {
            // Mobs with super armor use style06 and pool 06.
            style06 = Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("MobWithSuperArmorPropertyBar", false, true);
        }
        _lifeBar = lifeBarPool06.Require(null, style06, true).AddMissingComponent<LifeBar>();
        if (null == _lifeBar)
        {
            CatDebugger.LogWarning("The Component doesn't exist,please create the lifeBar！");
            return null;
        }
        return _lifeBar;
    }
    /// <summary>
    /// Returns a bar to its style's pool. The style must be the one it was requested with, because
    /// it alone chooses the pool; a bar passed with another style would go into a pool holding a
    /// different prefab.
    /// </summary>
    public static void Recycle(LifeBar _lifeBar, LifeBarStyle _style)
    {
        switch (_style)
        {
            case LifeBarStyle.OwnHero:
                lifeBarPool01.Recycle(_lifeBar.gameObject, false);
                break;
            case LifeBarStyle.Mob:
                lifeBarPool02.Recycle(_lifeBar.gameObject, false);
                break;
            case LifeBarStyle.UGCAttack:
                lifeBarPool03.Recycle(_lifeBar.gameObject, false);
                break;
            case LifeBarStyle.UGCDefence:
                lifeBarPool04.Recycle(_lifeBar.gameObject, false);
                break;
            case LifeBarStyle.TaskTarget:
                lifeBarPool05.Recycle(_lifeBar.gameObject, false);
                break;
            case LifeBarStyle.MobWithSuperArmor:
                lifeBarPool06.Recycle(_lifeBar.gameObject, false);
                break;
            case LifeBarStyle.EnemyHero:
                lifeBarPool07.Recycle(_lifeBar.gameObject, false);
                break;
            case LifeBarStyle.AttackMob:
                lifeBarPool08.Recycle(_lifeBar.gameObject, false);
                break;
        }
    }
    /// <summary>
    /// 总控制血条的显示状态，为了优化性能
    /// </summary>
    /// <param name="_value"></param>
    public static void ToggleDisplay(bool _value)
    {
        // Under the debug hide switch, the pools are left as they are.
        if (DebugBasic.HideLifeBarAndHeadUpNum)
        {
            return;
        }
        // Only the pools for OwnHero, Mob, UGCAttack and UGCDefence are switched; bars of the
        // other four styles are not affected by this call.
        lifeBarPool01.ToggleDisplay(_value);
        lifeBarPool02.ToggleDisplay(_value);
        lifeBarPool03.ToggleDisplay(_value);
        lifeBarPool04.ToggleDisplay(_value);
    }
}
