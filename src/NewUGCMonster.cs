/*
 * Spawns and drives a single lane monster for either side of a UGC battle. The constructor copies
 * its lane's grid waypoints from the battle manager and keeps only those still ahead of the spawn
 * point. It then creates and registers the actor, announces it, and scales its stats. Each Update
 * chooses between walking to the next waypoint with pathfinding and handing control to the AI to
 * fight, based on nearby opponents and whether the path is used up. When the actor dies, its
 * summon card spawns extra monsters around it before the battle manager is told of the death.
 */
using System.Collections.Generic;
using UnityEngine;
public class NewUGCMonster {
	private enum UGCActionType {
		Move,
		Fight,
		End,
	}
	private UGCActionType __action_type;
    public UGCWayType wayType;
	/// <summary>
	/// Nine offsets: the centre first, then the four sides, then the four corners. OnDead scales
	/// them by 0.5 and cycles with i % 9, so a tenth summon lands on the centre again.
	/// </summary>
	private float[,] __summon_pos = { { 0, 0 }, { -1, 0 }, { 0, 1 }, { 1, 0 }, { 0, -1 }, { -1, -1 }, { -1, 1 }, { 1, -1 }, { 1, 1 } };
	private NewUGCDungeonStage __stage;
	private NewUGCBattleManager __battle_manager;
	private Actor __actor_cache;
	private ActorInfo __actor_info_cache;
	private int __waypoint_index;
	/// <summary>
	/// Waypoints are cells of a 4-unit grid; x and y map to world x and z as cell * 4 + 2, the
	/// centre of the cell.
	/// </summary>
	private List<Vector2> __waypoint = new List<Vector2>();
    public RefMosterCard MonsterCardRefData;
	public NewUGCMonster(UGCWayType _wayType, RefMosterCard _ref_data, EFighterType _fightType, Vector3 _bron_pos, NewUGCDungeonStage _stage, NewUGCBattleManager _battleManager) {
        wayType = _wayType;
        __stage = _stage;
		__battle_manager = _battleManager;
        MonsterCardRefData = _ref_data;
		m_GrowFix = _ref_data.growFix;
		__waypoint_index = 0;
        // Indexed by lane type; the elements are copied into this monster's own list, so trimming
        // and reversing here leaves the manager's lane list unchanged.
        __waypoint.AddRange(__battle_manager.wayPoint[(int)_wayType]);

        /// 获得路径点
        if (_fightType == EFighterType.Defencer)
        {
			// Camp1
            // 反转路径
            __waypoint.Reverse();
            // 浮点精度问题
            int _pos_z = (int)((_bron_pos.z) / 4f);

            // 设置正确路径
            for (int i = __waypoint.Count - 1; i >= 0; i--)
            {
                // The row is the spawn z divided by 4 and truncated, so z 18.5 gives row 4.
                // Defenders walk the lane reversed, so any cell with y at or above that row lies
                // behind them and is removed. Iterating from the end keeps RemoveAt from skipping
                // items.
                var _waypoint = __waypoint[i];
                if (_waypoint.y >= _pos_z)
                    __waypoint.RemoveAt(i);
            }
        }
        else
        {
			// Camp0
            // 浮点精度问题
            int _tower_z = (int)((_bron_pos.z ) / 4f);

            // 设置正确路径
            for (int i = __waypoint.Count - 1; i >= 0; --i)
            {
                // Attackers move toward higher y, so cells at or below the spawn row are already
                // passed; row 4 drops cells with y 0 to 4.
                if (__waypoint[i].y <= _tower_z)
                    __waypoint.RemoveAt(i);
            }
        }

        ActorMatType _material_type = _fightType == EFighterType.Defencer ? ActorMatType.Enemy_2 : ActorMatType.Enemy_1;
        __actor_info_cache = ActorInfo.CreateActor (__stage.GenerateActorInstId (), MonsterCardRefData.actorId, true, false, 1f, _material_type);
		__actor_cache = __actor_info_cache.Actor;
        __actor_info_cache.FighterType = _fightType;
		// Registered with _use_once false, so the callback is kept after it fires.
		__actor_info_cache.ActionCallBack_OnDead.Add(() => { 
			OnDead(); 
			return; 
		}, _use_once:false);
		__actor_info_cache.Position = _bron_pos;
		// Stats must exist before CalculateProperties, which reads and multiplies them at the end
		// of the constructor.
		__actor_info_cache.InitBattleProperties(-1, -1, -1, -1, false);
        __actor_cache.InitLifeBar(false);
        if (_fightType == EFighterType.Defencer)
        {
            __actor_cache.Direction = Vector3.back;
            MsgSender.SendMsg(SendType.UGCActorCreated, UGCActorType.UGCActorDefMonster, this);
        }
        else
        {
            __actor_cache.Direction = Vector3.forward;
            MsgSender.SendMsg(SendType.UGCActorCreated, UGCActorType.UGCActorAtkMonster, this);
        }

		__battle_manager.AddActor(__actor_info_cache, (int)_fightType, _fightType);
		// A collideWithOther value of 0 lets the actor pass through other units.
		if (__actor_info_cache.Refdata.collideWithOther == 0) {
			__actor_cache.IgnoreUnitCollisions(true);
		}
        this.CalculateProperties();
	}

    public ActorInfo ActorData
    {
        get
        {
            // Returns null once the actor is dead, so callers can treat null as dead or missing.
            if (__actor_info_cache == null || __actor_info_cache.IsDead())
                return null;
            return __actor_info_cache;
        }
    }

    public string Name {
        get {
            return __actor_info_cache != null ? __actor_info_cache.Name : "未知";
        }
    }

    public EFighterType FightType
    {
        get
        {
            return __actor_info_cache != null ? __actor_info_cache.FighterType : EFighterType.None;
        }
    }

    float m_GrowFix = 1f;
    /// <summary>
    /// Scales attack, defence and max HP by (1 + card growFix) times a team-level factor, and
    /// resets the life bar to the card level. It does nothing until the guide is finished and a
    /// camp attribute is set. Defenders use the opponent's team level and card levels; attackers
    /// use the player's own. Example: growFix 0.5 and a team-level factor of 1.2 multiply every
    /// stat by 1.5 * 1.2 = 1.8.
    /// </summary>
    private void CalculateProperties()
    {
        var _ugc_center = Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>();
        if (!_ugc_center.IsGuideFinished)
        {
            return;
        }
        if (Singleton<UGCCastleEditMgr>.Instance.UgcCampAttr == EUgcCampAttrType.None)
        {
            return;
        }
        RefFloatIslandRank _map_rank_ref_data;
        float _growFix;
        if (this.FightType == EFighterType.Defencer)
        {

            var _score_info = _ugc_center.GetCurUGCSceneOpponentInfo();
            _map_rank_ref_data = RefFloatIslandRank.GetRefData(_score_info.mMapLevel);

            // Each team level adds 1% times m_UGCScoreTeamLevelFactor: level 20 with a factor of 1
            // gives 1.2.
            _growFix = 1f + _score_info.mTeamLevel * 0.01f * NewUGCBattleManager.m_UGCScoreTeamLevelFactor;
            if (_ugc_center.IsGuideFinished)
            {
                /// 获得对手的士兵信息。
                var _card_level = _ugc_center.GetCurOpponentDefCardLevel(this.MonsterCardRefData.id / 100);
                __actor_cache.LifeBar.ResetLevel(_card_level);
            }
        }
        else
        {
			var _float_island_data = Singleton<PersistentMgr>.Instance.GetInterface<IMainCityData>().GetBuildingData(BuildingType.FloatIsland);
            int _float_island_level = _float_island_data.level.Value;
            _map_rank_ref_data = RefFloatIslandRank.GetRefData(_float_island_level);

            _growFix = 1f + Singleton<CharacterMgr>.Instance.TeamLevel.Value * 0.01f * NewUGCBattleManager.m_UGCScoreTeamLevelFactor;
            /// 获得自己的卡牌等级。
            if (_ugc_center.IsGuideFinished)
            {
                var _card_level = _ugc_center.GetAtkInUsedCardLevel(this.MonsterCardRefData.id / 100);
                __actor_cache.LifeBar.ResetLevel(_card_level);
            }
        }
		float _phy_atk = __actor_info_cache.Properties.Get(ActorPropertyType.PhysAtk).Value;
		_phy_atk *= (1f + m_GrowFix) * _growFix;
		__actor_info_cache.Properties.Set(ActorPropertyType.PhysAtk, _phy_atk);

		float _magic_atk = __actor_info_cache.Properties.Get(ActorPropertyType.MagicAtk).Value;
		_magic_atk *= (1f + m_GrowFix) * _growFix;
		__actor_info_cache.Properties.Set(ActorPropertyType.MagicAtk, _magic_atk);

		float _phy_def = __actor_info_cache.Properties.Get(ActorPropertyType.PhysDef).Value;
		_phy_def *= (1f + m_GrowFix) * _growFix;
		__actor_info_cache.Properties.Set(ActorPropertyType.PhysDef, _phy_def);

		float _magic_def = __actor_info_cache.Properties.Get(ActorPropertyType.MagicDef).Value;
		_magic_def *= (1f + m_GrowFix) * _growFix;
		__actor_info_cache.Properties.Set(ActorPropertyType.MagicDef, _magic_def);

		float _hp = __actor_info_cache.Properties.Get(ActorPropertyType.MaxHp).Value;
		_hp *= (1f + m_GrowFix) * _growFix;
		__actor_info_cache.Properties.Set(ActorPropertyType.MaxHp, _hp);
		// Current HP is set to the new maximum so the monster starts at full health.
		__actor_info_cache.Properties.Set (ActorPropertyType.Hp, _hp);
	}

	public void Update() {
        if (__actor_info_cache == null || __actor_info_cache.IsDead()) {
            return;
        }
        List<ActorInfo> _match_actor_infos = __battle_manager.GetOtherGroupActorList (__actor_info_cache.GroupID, false);
        // While the target is a barrack, the monster stays in Fight. Once past the last waypoint
        // with any other target, the state from the previous frame is kept.
        if (__actor_cache.TargetActor != null && __actor_cache.TargetActor is BarrackActor)
        {
            __action_type = UGCActionType.Fight;
        }
        else if (__waypoint_index < __waypoint.Count)
        {
			__action_type = UGCActionType.Move;
			for (int i = 0; i < _match_actor_infos.Count; ++i) {
				float _dis = Vector3.SqrMagnitude (_match_actor_infos[i].Position - __actor_info_cache.Position);
				float _t = _match_actor_infos [i].Actor.GetRadius () + __actor_cache.GetRadius ();
				// Subtracting the squared sum of the radii gives a rough edge-to-edge test.
				// Centres 5 apart with radii of 0.5 each give 25 - 1 = 24, which is inside an
				// alert range of 5 (25), so the monster fights.
				_dis -= _t * _t;
				if (_dis < __battle_manager.UgcConfigs.amrsAlertRange * __battle_manager.UgcConfigs.amrsAlertRange) {
					__action_type = UGCActionType.Fight;
					break;
				}
			}
		}
		switch (__action_type) {
			case UGCActionType.Move:
				// Walking is driven by pushed tracking commands, so the AI is switched off and
				// pathfinding is switched on.
				if (__actor_cache.AI.enabled) {
					__actor_cache.EnableAIControl (false);
				}
				__actor_cache.UsePathFinding = true;
                if (__waypoint_index < __waypoint.Count)
                {
                    Vector2 _w = __waypoint[__waypoint_index];
                    Vector3 _pos = new Vector3(_w.x * 4f + 2f, __actor_info_cache.Position.y, _w.y * 4f + 2f);
                    __actor_cache.PushAct(ActionCmd.TrackingPosition(_pos));
                    float _dis = Vector3.SqrMagnitude(_pos - __actor_info_cache.Position);
					// Within 4 units (16 squared) the waypoint counts as reached. Reaching the
					// last one moves the index past the end and switches to Fight, which ends the
					// Move checks for good.
					if (_dis < 16)
                    {
                        if (__waypoint_index + 1 < __waypoint.Count)
                        {
							__waypoint_index += 1;
						} else {
							__waypoint_index = __waypoint.Count;
							__action_type = UGCActionType.Fight;
						}
					}
				}
				break;
			case UGCActionType.Fight:
				if (!__actor_cache.AI.enabled) {
					__actor_cache.EnableAIControl(true);
				}
				break;
		}
	}

	/// <summary>
	/// Spawns summonCardCount monsters of summonCardId on the same side at the __summon_pos offsets
	/// around the dead actor. An offset outside the walkable polygons (index -1) falls back to the
	/// actor's own position. Each summon gets a lane from GetWayType and is added to the manager's
	/// attack or defend dictionary for that lane, and then the manager is notified of this death.
	/// </summary>
	private bool OnDead() {
		if (MonsterCardRefData.summonCardId != 0) {
			for (int i = 0; i < MonsterCardRefData.summonCardCount; ++i) {
		        // 从攻击路线中随机抽取刷怪点
		        UGCWayType _way_type = __battle_manager.GetWayType(this.FightType);
                // 召唤怪物ID
                RefMosterCard _ref_monster_card = RefMosterCard.GetRefData(MonsterCardRefData.summonCardId);
		        // 确定刷怪位置
                Vector3 _pos;
                // 重生单位出生的目标点有可能在路线范围以外，则以当前点重生
                _pos = new Vector3(__actor_cache.Position.x + __summon_pos[i % 9, 0] * 0.5f, __actor_cache.Position.y, __actor_cache.Position.z + __summon_pos[i % 9, 1] * 0.5f);
                if (PF.MovingObject.GetPointInPolygonIndex(_pos) == -1) {
                    _pos = __actor_cache.Position;
                }
		        // 生成一个怪物
		        var _actor = new NewUGCMonster(_way_type, _ref_monster_card, this.FightType, _pos, __stage, __battle_manager);
		        // 放入攻击怪物队列并计数+1
		        if (this.FightType == EFighterType.Attacker) {
		            __battle_manager.attackWayMonsterDict[_way_type].Add(_actor);
		        } else {
		            __battle_manager.defendWayMonsterDict[_way_type].Add(_actor);
		        }
			}
		}
		__battle_manager.OnMonsterDead (this);
		return true;
	}
}
