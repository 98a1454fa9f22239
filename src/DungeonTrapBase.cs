/*
 * Provides the shared behaviour of placed traps. The constructor creates and places the trap's
 * actor, loads the first hit entry of its team skill, and, for three or more sweep points, builds
 * a fixed world-space polygon on the ground plane. Update forwards to the subclass's ProcessUpdate
 * only after setup fully succeeded and while the trap is alive. Subclasses call CalculateTargets
 * to fill __range_actor with living actors of other groups inside the sphere radius or polygon,
 * then call HitTarget or fire the actor's team skill. Death is routed through OnDead to
 * OnDeadHandler for subclass cleanup.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 陷阱控制类
/// </summary>
public class DungeonTrapBase
{
    /// <summary>
    /// 当前陷阱的Actor对象
    /// </summary>
    protected Actor actorCache;

    /// <summary>
    /// 当前陷阱的ActorInfo
    /// </summary>
    protected ActorInfo actorInfoCache;

    /// <summary>
    /// 当前记录对象状态
    /// </summary>
    protected int __attack_phase;

    /// <summary>
    /// 攻击后延迟判定时间
    /// </summary>
    protected float __attack_delay_time;

    /// <summary>
    /// 陷阱类型
    /// </summary>
    public UGCTrapType trapType;

    /// <summary>
    /// ugctrapbase配置信息
    /// </summary>
    protected RefUGCTrap __refdata;

    /// <summary>
    /// 技能判定配置
    /// </summary>
    protected HitEvent __hit_event;

    /// <summary>
    /// 技能判定数据
    /// </summary>
    protected HitData __hit_data;

    /// <summary>
    /// 陷阱绑定的技能配置
    /// </summary>
    protected RefSkill __refSkill;

    /// <summary>
    /// 陷阱绑定的技能阶段配置
    /// </summary>
    protected RefSkillPhase __refSkillPhase;

    /// <summary>
    /// 最大攻击次数，装饰陷阱单次攻击方法只有这一个直接可以记录的数据
    /// </summary>
    protected float __max_hit_count;

    /// <summary>
    /// 攻击间隔
    /// </summary>
    protected float __interval;

    /// <summary>
    /// 上一次攻击时间点
    /// </summary>
    protected float __began_time;

    /// <summary>
    /// 技能范围多边形（矩形）
    /// </summary>
    protected PF.Polygon __polygon;

    /// <summary>
    /// 攻击时需要播放的特效
    /// </summary>
    protected GameObject __attack_effect;

    /// <summary>
    /// 射击炮口
    /// </summary>
    protected Transform __shoot_point;

    /// <summary>
    /// 当前战斗场景
    /// </summary>
    protected DungeonStage __stage;

    /// <summary>
    /// 战斗管理器
    /// </summary>
    protected BaseBattleManager __battle_manager;

    /// <summary>
    /// 技能攻击后的延迟时间
    /// </summary>
    protected float __delay_time;

    /// <summary>
    /// 范围内的角色
    /// </summary>
    protected List<Actor> __range_actor = new List<Actor>();

    /// <summary>
    /// 构造是否完整完成
    /// </summary>
    private bool __setup_done;

    public ActorInfo TrapActorInfo
    {
        get { return actorInfoCache; }
    }

    /// <summary>
    /// 配置陷阱的Actor和陷阱类型
    /// </summary>
    public DungeonTrapBase(RefUGCTrap _trap_refdata, Vector3 _pos, Vector3 _dir, EFighterType _fightType, Vector3 _scale=default(Vector3))
    {
        //基本数据  
        __refdata = _trap_refdata;
        trapType = __refdata.trapType;
        // The trap binds to whichever dungeon stage is current when it is built.
        __stage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage();
        __battle_manager = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr;

        //创建角色
        actorInfoCache = ActorInfo.CreateActor(__stage.GenerateActorInstId(), __refdata.actorID, true,
			false, 1f, ActorMatType.InGame);
        actorInfoCache.FighterType = _fightType;
        // The group id equals the fighter type value, so GetOtherGroupActorList returns the
        // opposing side's actors.
        actorInfoCache.GroupID = (int)_fightType;
        actorInfoCache.ActionCallBack_OnDead.Add(() => { OnDead(); }, false);
        // Assumes the trap's actor is a Turret; shaking on hurt goes through that cast.
        actorInfoCache.ActionCallBack_OnHurt.Add((int _damge) => { (actorCache as Turret).RandomShake(); }, false);
        actorInfoCache.InitBattleProperties();
        actorCache = actorInfoCache.Actor;
        actorCache.EnableAIControl(false);
        actorCache.Position = _pos;
        actorCache.transform.eulerAngles = _dir;
        // The default all-zero scale means keep the actor's existing scale.
        if (_scale.x != 0 || _scale.y != 0 || _scale.z != 0)
        {
            actorCache.transform.localScale = _scale;
        }
        actorCache.RefreshGroundHeight();

        //技能类型
        if (actorInfoCache.Refdata.TeamSkillId == 0)
        {
            // Each check from here on logs and returns before __setup_done is set, leaving a trap
            // whose Update never does anything.
            CatDebugger.LogError(string.Format("陷阱{0}的TeamSkill上技能数据没有配置！", actorCache.name));
            return;
        }
        __refSkill = RefSkill.GetRefData(actorInfoCache.Refdata.TeamSkillId);


        //创建攻击判定，即Hit部分
        __hit_event = Singleton<LocalAssetMgr>.Instance.Load_HitEventInfo(actorInfoCache.Refdata.TeamSkillId);
        if (__hit_event == null)
        {
            CatDebugger.LogError(string.Format("陷阱{0}的技能{1}没有配置HitEvent！", actorCache.name, __refSkill.Id));
            return;
        }
        if (__hit_event.HitDataList.Count == 0)
        {
            CatDebugger.LogError(string.Format("陷阱{0}的技能{1}没有配置HitData！", actorCache.name, __refSkill.Id));
            return;
        }

        //取第一个
        __hit_data = __hit_event.HitDataList[0];
        // Only the first HitData entry of the skill's HitEvent is used.
        if (__hit_data.SkillPhaseId == 0)
        {
            CatDebugger.LogError(string.Format("陷阱{0}的技能{1}没有配置SkillPhase数据！", actorCache.name, __refSkill.Id));
            return;
        }
        if (__hit_data.SweepPos.Count == 0)
        {
            CatDebugger.LogError(string.Format("陷阱{0}的技能{1}没有配置扫描点！", actorCache.name, __refSkill.Id));
            return;
        }
        if (__hit_data.HitTestType == CheckCollideType.Rect && __hit_data.SweepPos.Count < 3)
        {
            CatDebugger.LogError(string.Format("陷阱{0}的技能{1}范围检测类型为RECT，但是配置的点少于3个",actorCache.name,__refSkill.Id));
            return;
        }
        //创建判定范围
        if (__hit_data.SweepPos.Count > 2)
        {
            // Sweep points are taken from the actor's local space into world space using the
            // position, rotation and scale set above, then projected to (x, z). The polygon is
            // therefore fixed at build time and does not follow later movement.
            List<PF.Vector> pos_list = new List<PF.Vector>();
            for (int i = 0; i < __hit_data.SweepPos.Count; i++)
            {
                var world_pos = actorCache.transform.TransformPoint(__hit_data.SweepPos[i]);
                pos_list.Add(new PF.Vector(world_pos.x, world_pos.z));
            }
            __polygon = new PF.Polygon(pos_list);
        }
        __refSkillPhase = RefSkillPhase.GetRefData(__hit_data.SkillPhaseId);
        __max_hit_count = __hit_data.maxHitCount;
        // The interval is configured in milliseconds; for example, 1500 becomes 1.5 seconds.
        __interval = __refdata.intervalTime * 0.001f;
        __setup_done = true;
    }

    public void Update()
    {
        if (!__setup_done || actorInfoCache == null || actorInfoCache.IsDead())
        {
            return;
        }
        ProcessUpdate();
    }

    /// <summary>
    /// 更新
    /// </summary>
    protected virtual void ProcessUpdate()
    { }

    /// <summary>
    /// 计算攻击范围
    /// </summary>
    protected void CalculateTargets()
    {
        // Rebuilt from scratch on every call, so the list reflects only the current frame.
        __range_actor.Clear();
        var other_group = __battle_manager.GetOtherGroupActorList(actorInfoCache.GroupID);
        Actor a;
        float dis = __refSkill.Distance_f * 0.0001f;
        // Distance_f is scaled by 0.0001 and squared so it can be compared with sqrMagnitude
        // without a square root; for example, 50000 gives 5, compared against 25.
        dis *= dis;
        if (__hit_data.HitTestType == CheckCollideType.Sphere)
        {
            for (int i = 0; i < other_group.Count; i++)
            {
                if (other_group[i] == null || other_group[i].IsDead())
                {
                    continue;
                }
                var distance = other_group[i].Position - actorCache.Position;
                var dis_2 = distance.sqrMagnitude;
                if (dis_2 <= dis)
                {
                    __range_actor.Add(other_group[i].Actor);
                }
            }
        }
        else if (__hit_data.HitTestType == CheckCollideType.Rect)
        {
            //判定点如果没有任何单位在多边形内，则方法没有任何反应
            for (int i = 0; i < other_group.Count; i++)
            {
                a = other_group[i].Actor;
                // Flying actors are skipped by polygon traps unless the trap is a Shoot type.
                if (a != null && a.ActorData != null && a.ActorData.Refdata.ifFly && __refdata.trapType != UGCTrapType.Shoot)
                {
                    continue;
                }
                if (a != null && a.ActorData != null && !a.ActorData.IsDead())
                {
                    if (__polygon.IncludePoint(new PF.Vector(a.Position.x, a.Position.z)))
                    {
                        __range_actor.Add(a);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 伤害一个目标
    /// </summary>
    protected void HitTarget(Actor _target)
    {
        // Dead or dataless targets are ignored.
        if (_target.ActorData == null)
            return;
        if (_target.ActorData.IsDead()) return;

        if (__hit_data.maxHitCount > 0 && __max_hit_count > __hit_data.maxHitCount)
        {
            return;
        }

        UnderAttackDealwithBase target = _target.GetComponent<UnderAttackDealwithBase>();
        AttackInfo ai = AttackInfo.Spawn();
        ai.casterActorInfo = actorInfoCache;
        ai.casterActor = actorCache;
        ai.hitData = __hit_data;
        // Expects the target's damage handler to be an ActorAttackedDeal so its hit point can be
        // read.
        ai.hitPos = (target as ActorAttackedDeal).hitPos.position;
        ai.hitDir = 0;
        ai.skillInfo = __refSkill;
        ai.skillPhaseInfo = __refSkillPhase;
        target.PushAttacked(ai);

        // The main hero being hit also raises a separate message.
        if (Singleton<PlayerMgr>.Instance.GetMainHero().InstId == _target.InstId)
        {
            MsgSender.SendMsg(SendType.HeroHurtByTrap, null);
        }
    }

    /// <summary>
    /// 陷阱死亡
    /// </summary>
    private bool OnDead()
    {
        // Wired to the actor's death callback in the constructor.
        OnDeadHandler();
        return true;
    }

    /// <summary>
    /// 死亡时被调用
    /// </summary>
    protected virtual void OnDeadHandler()
    { }
}
