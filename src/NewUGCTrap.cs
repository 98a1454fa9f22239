/*
 * Base class for defensive trap buildings. The constructor reads the trap config and the first hit
 * data of its team skill, checking each step. It then precomputes the interval, the squared attack
 * radius and, when there are more than two sweep points, a ground polygon. Update stops on death,
 * on a dead parent barrack and inside frost or electromagnetic areas, and otherwise calls the
 * ProcessUpdate hook that subclasses override. Subclasses fill __range_actor with CalculateTargets
 * and use HitTarget to send one target an attack built from the skill data.
 */
using UnityEngine;
using PF;
using System.Collections.Generic;

public class NewUGCTrap : NewUGCBuilding
{
    /// <summary>
    /// Checked in Update; when it is set and dead, this trap kills itself.
    /// </summary>
    protected NewUGCBarrack __parentBarrack;

    protected RefUGCTrap __refdata;

    protected HitEvent __hit_event;
    protected HitData __hit_data;
    protected RefSkill __refSkill;
    protected RefSkillPhase __refSkillPhase;

    protected float __max_hit_count;//最大攻击目标为数
    protected float __interval;//间隔时间
    /// <summary>
    /// Time of the last attack or summon; subclasses compare Time.time minus this value against
    /// __interval.
    /// </summary>
    protected float __began_time;//开始时间
    /// <summary>
    /// Squared attack radius used by the Radius hit test.
    /// </summary>
    protected float __range;//范围
    /// <summary>
    /// Ground shape in world x/z used by the Rect hit test; it is built only when there are more
    /// than two sweep points.
    /// </summary>
    protected Polygon __polygon;

    protected UnityEngine.GameObject __attack_effect;

    protected UnityEngine.Transform __shoot_point;

    protected float __attack_delay_time;

    public NewUGCStationHero stationHero;

    /// <summary>
    /// Reused list of enemies in the hit area, cleared and refilled by each CalculateTargets call.
    /// </summary>
    protected List<Actor> __range_actor = new List<Actor>();

    public NewUGCTrap(UGCBuildingMapInfo.UGCBuildingBase _baseBuildingInfo, int _group, NewUGCBuilding _parent = null)
    :base(_baseBuildingInfo,_group)
    {
        __refdata = RefUGCTrap.GetRefData(_baseBuildingInfo.id);
        parent = _parent; //父建筑.

        actorInfoCache.FighterType = EFighterType.Defencer;
        actorInfoCache.GroupID = 2;

        // Each failed check below logs an error and returns early, so the skill fields after it
        // stay unassigned.
        if (actorInfoCache.Refdata.TeamSkillId == 0) {
            CatDebugger.LogError(string.Format("陷阱{0}的TeamSkill上技能数据没有配置！",actorCache.name));
            return;
        }
        __refSkill = RefSkill.GetRefData(actorInfoCache.Refdata.TeamSkillId);


        __hit_event = Singleton<LocalAssetMgr>.Instance.Load_HitEventInfo(actorInfoCache.Refdata.TeamSkillId);
        if (__hit_event == null) {
            CatDebugger.LogError(string.Format("陷阱{0}的技能{1}没有配置HitEvent！",actorCache.name,__refSkill.Id));
            return;
        }

        if (__hit_event.HitDataList.Count == 0) {
            CatDebugger.LogError(string.Format("陷阱{0}的技能{1}没有配置HitData！",actorCache.name,__refSkill.Id));
            return;
        }
        __hit_data = __hit_event.HitDataList[0];

        if (__hit_data.SkillPhaseId == 0) {
            CatDebugger.LogError(string.Format("陷阱{0}的技能{1}没有配置SkillPhase数据！",actorCache.name,__refSkill.Id));
            return;
        }

        if (__hit_data.SweepPos.Count == 0) {
            CatDebugger.LogError(string.Format("陷阱{0}的技能{1}没有配置扫描点！",actorCache.name,__refSkill.Id));
            return;
        }

        if (__hit_data.HitTestType == CheckCollideType.Rect && __hit_data.SweepPos.Count < 3) {
            CatDebugger.LogError(string.Format("陷阱{0}的技能{1}范围检测类型为RECT，但是配置的点少于3个",actorCache.name,__refSkill.Id));
            return;
        }

        // Sweep points are local to the trap. They are moved to world space with the trap's
        // transform as it is at construction and projected onto x/z, so the polygon does not
        // follow later movement.
        if (__hit_data.SweepPos.Count >2) {
            List<Vector> _points = new List<Vector>();
            for (int i = 0; i < __hit_data.SweepPos.Count; i++) {
                Vector3 _pos = actorCache.transform.TransformPoint(__hit_data.SweepPos[i]);
                _points.Add(new Vector(_pos.x,_pos.z));
            }
            __polygon = new Polygon(_points);
        }

        __refSkillPhase = RefSkillPhase.GetRefData(__hit_data.SkillPhaseId);

        // Both values are scaled: an intervalTime of 1500 gives 1.5 seconds against Time.time, and
        // a Distance_f of 50000 gives 5, stored squared as 25.
        __interval = __refdata.intervalTime * 0.001f; //子弹间隔时间.
        __range = __refSkill.Distance_f * 0.0001f;
        __range *= __range;
    }

    public override void Update()
    {
        base.Update();

        if (actorInfoCache == null || actorInfoCache.IsDead())
        {
            return;
        }

        if (__parentBarrack != null && __parentBarrack.IsDead())
        {
            // Subtracting the current HP from itself drives it to zero.
            actorInfoCache.Properties.Hp.Value -= actorInfoCache.Properties.Hp.Value;
            return;
        }

        //check under control manager.
        actorCache.UnderControlMgr.Process();

        // While a frost or electromagnetic area affects the trap, its attack effect is hidden and
        // ProcessUpdate is skipped for that frame.
        if (__under_controll_mgr.HasType(UGCGlobalSkillType.FrostAreas)
            || __under_controll_mgr.HasType(UGCGlobalSkillType.ElectromagneticAreas)) {
            DisableAttackEffect();
            return;
        }

        ProcessUpdate();
    }

    protected virtual void ProcessUpdate() {

    }

    protected virtual void DisableAttackEffect() {

    }

    protected override void OnDeadHandler()
    {
        base.OnDeadHandler();

        //play blast effect.
        if (!string.IsNullOrEmpty(__refdata.blastEffect)) {
            Singleton<SFXPlay>.Instance.PlayInPos(actorCache.Position,__refdata.blastEffect);
        }
    }


    /// <summary>
    /// Enemies come from the current dungeon stage's battle manager, and null or dead entries are
    /// skipped. Radius compares squared distances and includes actors exactly on the edge; Rect
    /// tests each actor's x/z position against the polygon.
    /// </summary>
    protected void CalculateTargets() {
        __range_actor.Clear();
        List<ActorInfo> _actor_list = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.GetOtherGroupActorList(actorInfoCache.GroupID);
        if (this.__hit_data.HitTestType == CheckCollideType.Radius) {
            for (int i = 0; i < _actor_list.Count; i++) {
                if (_actor_list[i] == null || _actor_list[i].IsDead()) {
                    continue;
                }
                Vector3 _range = _actor_list[i].Position - actorCache.Position;
                float _distance = _range.sqrMagnitude;
                if (_distance <= this.__range) {
                    this.__range_actor.Add(_actor_list[i].Actor);
                }
            }
        }
        else if (__hit_data.HitTestType == CheckCollideType.Rect) {
            for (int j = 0; j < _actor_list.Count; j++) {
                Actor _actor = _actor_list[j].Actor;
                if (_actor != null && _actor.ActorData != null && !_actor.ActorData.IsDead()) {
                    if (__polygon.IncludePoint(new Vector(_actor.Position.x,_actor.Position.z))) {
                        __range_actor.Add(_actor);
                    }
                }

            }
        }
    }

    /// <summary>
    /// Flying targets are immune unless the trap type is Shoot, Laser or Multi, and a target whose
    /// trapRes lists this trap's class is also immune. In both cases an immune notice shows over
    /// the target and no attack is sent.
    /// </summary>
    protected void HitTarget(Actor _target) {
        ArmsType _arms_type = _target.ActorData.Refdata.armsType;
        if (_arms_type == ArmsType.FlyMeele || _arms_type == ArmsType.FlyRange || _arms_type == ArmsType.FlySiege) {
            if (__refdata.trapType != UGCTrapType.Shoot && __refdata.trapType != UGCTrapType.Laser && __refdata.trapType != UGCTrapType.Multi) {
                Singleton<HeadUpNoticeMgr>.Instance.RequireHeadUpNotice(_target, GameMessage.GetLang("BattleImmuneTips"), false);
                return;
            }
        }

        if (_target.ActorData.Refdata.trapRes.Contains(__refdata.trapClass)) {
            Singleton<HeadUpNoticeMgr>.Instance.RequireHeadUpNotice(_target, GameMessage.GetLang("BattleImmuneTips"), false);
            return;
        }

        if (_target.ActorData == null) {
            return;
        }
        if (_target.ActorData.IsDead()) {
            return;
        }

        // The handler is cast to ActorAttackedDeal for its hitPos, so targets need that component
        // for the hit position.
        UnderAttackDealwithBase _target_act = _target.GetComponent<UnderAttackDealwithBase>();

        AttackInfo _atk = AttackInfo.Spawn();

        _atk.casterActorInfo = actorInfoCache;
        _atk.casterActor = actorCache;
        _atk.hitData = __hit_data;
        _atk.hitPos = (_target_act as ActorAttackedDeal).hitPos.position;
        _atk.hitDir = 0f;
        _atk.skillInfo = __refSkill;
        _atk.skillPhaseInfo = __refSkillPhase;

        _target_act.PushAttacked(_atk);

    }
}
