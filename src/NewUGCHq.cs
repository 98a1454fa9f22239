/*
 * Runs a stronghold building that casts its team skill at enemy actors inside an area taken from
 * the skill's first hit data. The constructor checks the configuration and caches the skill, hit
 * data, skill phase, attack interval and squared range. If any piece is missing, it logs an error
 * and stops setup early. Each Update rebuilds the target list with either a circle test (squared
 * distance) or a rect test (a polygon in the x-z plane). It casts the team skill once targets have
 * been present for a full interval. Relocation goes through MoveTo so the polygon follows the
 * building.
 */
using System.Collections.Generic;
using System.Linq;
using PF;
using UnityEngine;

/// <summary>
/// 造物据点
/// </summary>
public class NewUGCHq : NewUGCBuilding {
	private RefSkill __refSkill;
	private HitEvent __hit_event;
	private HitData __hit_data;
	/// <summary>
	/// Built only when the hit data has more than two sweep points; it holds those points as world
	/// x-z coordinates.
	/// </summary>
	private Polygon __polygon;
	private RefSkillPhase __refSkillPhase;
	private int __max_hit_count;
	private float __interval;
	private float __start_time;
	private float __range;
	/// <summary>
	/// Refilled from scratch by every CalculateTargets call; Update only reads its count.
	/// </summary>
	private List<Actor> __range_actor = new List<Actor>();
    /// <summary>
    /// Exposed through FlagStack; nothing in this class pushes or pops it.
    /// </summary>
    private Stack<NewUGCBuilding> __flag_stack = new Stack<NewUGCBuilding>();

	public NewUGCHq(UGCBuildingMapInfo.UGCBuildingBase _baseBuildingInfo, int _group) : base(_baseBuildingInfo, _group) {
		if (actorInfoCache.Refdata.TeamSkillId == 0) {
			CatDebugger.LogError(string.Format("陷阱{0}的TeamSkill上技能数据没有配置！", actorCache.name));
			return;
		}
		__refSkill = RefSkill.GetRefData(actorInfoCache.Refdata.TeamSkillId);
		__hit_event = Singleton<LocalAssetMgr>.Instance.Load_HitEventInfo(actorInfoCache.Refdata.TeamSkillId);
		if (__hit_event == null) {
			CatDebugger.LogError(string.Format("陷阱{0}的技能{1}没有配置HitEvent！", actorCache.name, __refSkill.Id));
			return;
		}
		if (__hit_event.HitDataList.Count == 0) {
			CatDebugger.LogError(string.Format("陷阱{0}的技能{1}没有配置HitData！", actorCache.name, __refSkill.Id));
			return;
		}
		__hit_data = __hit_event.HitDataList[0];
		if (__hit_data.SkillPhaseId == 0) {
			CatDebugger.LogError(string.Format("陷阱{0}的技能{1}没有配置SkillPhase数据！", actorCache.name, __refSkill.Id));
			return;
		}
		if (__hit_data.SweepPos.Count == 0) {
			CatDebugger.LogError(string.Format("陷阱{0}的技能{1}没有配置扫描点！", actorCache.name, __refSkill.Id));
			return;
		}
		// The Rect test needs a polygon, and a polygon needs at least three points, so passing
		// this check guarantees BuildPolygon runs for Rect buildings.
		if (__hit_data.HitTestType == CheckCollideType.Rect && __hit_data.SweepPos.Count < 3) {
			CatDebugger.LogError(string.Format("陷阱{0}的技能{1}范围检测类型为RECT，但是配置的点少于3个", actorCache.name, __refSkill.Id));
			return;
		}
		if (__hit_data.SweepPos.Count > 2) {
			BuildPolygon();
		}
		__refSkillPhase = RefSkillPhase.GetRefData(__hit_data.SkillPhaseId);
		__max_hit_count = __hit_data.maxHitCount;
		__interval = __hit_data.AtkInterval;
		__start_time = Time.time;
		// Distance_f is stored in ten-thousandths of a unit and then squared so it can be compared
		// with sqrMagnitude without a square root: 50000 becomes 5 units and then 25.
		__range = __refSkill.Distance_f * 0.0001f;
		__range *= __range;
	}

    // 旗子栈
    public Stack<NewUGCBuilding> FlagStack {
        get {
            return __flag_stack;
        }
    }

	public override void Update() {
		base.Update();
		if (IsDead()) {
			return;
		}
		CalculateTargets();
		// With no targets the timer keeps restarting, so the first cast needs targets to stay in
		// range for a whole interval: with an interval of 2 and an enemy arriving at 10 s, the
		// skill fires on the first frame at or after 12 s.
		if (__range_actor.Count == 0) {
			__start_time = Time.time;
			return;
		}
		if (Time.time - __start_time < __interval) {
			return;
		}
		// 释放战斗技能
		actorCache.DoTeamSkill();
		// 重置时间
		__start_time = Time.time;
	}

	private void CalculateTargets() {
		__range_actor.Clear();
		// Only actors of other groups are candidates. The circle branch reads positions from
		// ActorInfo, while the rect branch goes through Actor and projects the position onto x and
		// z.
		var _actor_list = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.GetOtherGroupActorList(actorInfoCache.GroupID, false);
		if (__hit_data.HitTestType == CheckCollideType.Circle) {
			for (int i = 0; i < _actor_list.Count; i++) {
				if (_actor_list[i] == null || _actor_list[i].IsDead()) {
					continue;
				}
				var _dis = _actor_list[i].Position - actorCache.Position;
				var _sqrt_dis = _dis.sqrMagnitude;
				if (_sqrt_dis <= __range) {
					__range_actor.Add(_actor_list[i].Actor);
				}
			}
		}
		else if (__hit_data.HitTestType == CheckCollideType.Rect) {
			for (int i = 0; i < _actor_list.Count; i++) {
				var _actor = _actor_list[i].Actor;
				if (_actor == null || _actor.ActorData == null || _actor.ActorData.IsDead()) {
					continue;
				}
				if (__polygon.IncludePoint(new Vector(_actor.Position.x, _actor.Position.z))) {
					__range_actor.Add(_actor);
				}
			}
		}
	}

	/// <summary>
	/// Builds a pooled AttackInfo from the cached skill data and passes it to the target's
	/// under-attack component, skipping targets that are dead or have no data. The hit position
	/// comes from casting that component to ActorAttackedDeal.
	/// </summary>
	protected void HitTarget(Actor _target) {
		if (_target.ActorData == null) {
			return;
		}
		if (_target.ActorData.IsDead()) {
			return;
		}
		if (__hit_data.maxHitCount > 0 && __max_hit_count > __hit_data.maxHitCount) {
			return;
		}
		var _under_attack_deal = _target.GetComponent<UnderAttackDealwithBase>();
		var _attack_info = AttackInfo.Spawn();
		_attack_info.casterActorInfo = actorInfoCache;
		_attack_info.casterActor = actorCache;
		_attack_info.hitData = __hit_data;
		_attack_info.hitPos = (_under_attack_deal as ActorAttackedDeal).hitPos.position;
		_attack_info.hitDir = 0f;
		_attack_info.skillInfo = __refSkill;
		_attack_info.skillPhaseInfo = __refSkillPhase;
		_under_attack_deal.PushAttacked(_attack_info);
	}

	protected override void OnDeadHandler() {
		// On death, plays the explosion effect on the building and points the follow camera at it.
		Singleton<SFXPlay>.Instance.Play(actorCache.gameObject, "E_Crystalexplosion_1");
        OrbitFollowCameraCtrl.Instance.SetTraceTarget(actorCache.transform, true);
	}

	public void MoveTo(Vector3 _pos, Vector3 _dir) {
		actorCache.Position = _pos;
		actorCache.FaceDirectionImmediately(_dir);
		// Only buildings that built a polygon rebuild it; circle-range buildings measure from the
		// live actor position and need nothing here.
		if (__polygon != null) {
			BuildPolygon();
		}
	}

	private void BuildPolygon() {
		var _list = new List<Vector>();
		for (int i = 0; i < __hit_data.SweepPos.Count; ++i) {
			// Sweep points are local to the building and are fixed in world space here;
			// MoveTo rebuilds the polygon at the new position.
			var _point_3d = actorCache.transform.TransformPoint(__hit_data.SweepPos[i]);
			_list.Add(new Vector(_point_3d.x, _point_3d.z));
		}
		__polygon = new Polygon(_list);
	}
}
