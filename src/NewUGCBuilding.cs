/*
 * Wraps one battle actor for a UGC map building and ties it to the battle manager, the castle
 * editor and timed skill controls. One constructor makes a bare actor from a trap id with no map
 * info. The other resolves the actor id from the building type's reference data, places the actor
 * on a 4-unit grid, attaches and registers an editor component, scales its stats, registers it
 * with the battle manager and sets its facing. Hurt and death events flow from ActorInfo callbacks
 * through OnHurt and OnDead into virtual handlers that subclasses override. Update ticks the
 * NewUGCBuildingUnderCtrlMgr that AddUnderController fills.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class NewUGCBuilding
{
    protected NewUGCDungeonStage __stage;
    protected NewUGCBattleManager __battle_manager;
    protected Actor actorCache = null;
    protected ActorInfo actorInfoCache = null;
    public UGCBuildingMapInfo.UGCBuildingBase baseBuildingInfo;
    public UGCBuilding editBuilding;
    public NewUGCBuilding parent;
    protected NewUGCBuildingUnderCtrlMgr __under_controll_mgr;
    /// <summary>
    /// Set only for TYPE_TRAP and TYPE_TURRENT, from RefUGCTrap.growFix, and 0 otherwise; only the
    /// defender branch of CalculateProperties reads it.
    /// </summary>
    private float m_GrowFix = 0.0f; //建筑升级系数


    //小站构造函数
    public NewUGCBuilding(UGC_BUILDING_TYPE _type, int _trapId)
    {
        // Needs a NewUGCDungeonStage as the current stage; both constructors read the stage and
        // its battle manager this way.
        __stage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NewUGCDungeonStage;
        __battle_manager = __stage.BattleMgr as NewUGCBattleManager;
        // With no baseBuildingInfo, Type reports TYPE_NONE and Row and Columnn report 0. This
        // constructor does not position the actor, scale its stats or add it to the battle
        // manager.
        actorInfoCache = ActorInfo.CreateActor(__stage.GenerateActorInstId(), _trapId, true, false, 1, ActorMatType.InGame);
        actorCache = actorInfoCache.Actor;
        actorInfoCache.ActionCallBack_OnHurt.Add((int _damge) => { OnHurt(_damge); });
        actorInfoCache.ActionCallBack_OnDead.Add(() => { OnDead(); });
        actorInfoCache.InitBattleProperties(-1,-1,-1,-1,false, string.Empty);
        actorCache.EnableAIControl(false);
        __under_controll_mgr = new NewUGCBuildingUnderCtrlMgr();
    }

    //建筑构造函数
    public NewUGCBuilding(UGCBuildingMapInfo.UGCBuildingBase _baseBuildingInfo, int _group)
    {
        __stage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage() as NewUGCDungeonStage;
        __battle_manager = __stage.BattleMgr as NewUGCBattleManager;
        baseBuildingInfo = _baseBuildingInfo;
        // Fallback actor id for building types the switch does not list, such as TYPE_NONE.
        int actorId = 10000;
        switch (baseBuildingInfo.type)
        {
            case UGC_BUILDING_TYPE.TYPE_BARRACK:
            case UGC_BUILDING_TYPE.TYPE_DEFEND_HQ:
            case UGC_BUILDING_TYPE.TYPE_ATTACK_HQ:
            case UGC_BUILDING_TYPE.TYPE_ATTACK_FLAG:
            case UGC_BUILDING_TYPE.TYPE_DEFEND_FLAG:
                // Barracks, both HQs and both flags take their actor from the RefBarrack row for
                // the building id.
                RefBarrack buildingRef = RefBarrack.GetRefData(baseBuildingInfo.id);
				actorId = buildingRef.actorId;
                break;
            case UGC_BUILDING_TYPE.TYPE_TRAP:
            case UGC_BUILDING_TYPE.TYPE_TURRENT:
                // Traps and turrets take both the actor and the upgrade factor from RefUGCTrap.
                RefUGCTrap trapRef = RefUGCTrap.GetRefData(baseBuildingInfo.id);
                actorId = trapRef.actorID;
				m_GrowFix = trapRef.growFix;
                break;
        }


        RefActor refDataActor = RefActor.GetRefData(actorId);
        // Effects and skill hit events are preloaded before the actor is created.
        RefActorEffects.PreLoadActorEffect(refDataActor.Id, 1);
        __stage.PreLoadAllSkillHitEvent(refDataActor);


        actorInfoCache = ActorInfo.CreateActor(__stage.GenerateActorInstId(), actorId, true, false, 1, ActorMatType.InGame);
        actorCache = actorInfoCache.Actor;
        actorInfoCache.ActionCallBack_OnHurt.Add((int _damge) => { OnHurt(_damge); });
        actorInfoCache.ActionCallBack_OnDead.Add(() => { OnDead(); });
        actorInfoCache.InitBattleProperties(-1,-1,-1,-1,false, string.Empty);
        actorCache.EnableAIControl(false);
        // Each map cell is 4 units wide and the actor sits at its centre; mapPosition (x 3, y 1)
        // gives Row 1 and Columnn 3, so the world position is (6, 0, 14).
        actorCache.Position = new Vector3(Row * 4 + 2, 0, Columnn * 4 + 2);
        // Unit tests skip the editor components and pools, which leaves editBuilding null.
        if (!CatGame.IsUnitTest())
        {
            switch (baseBuildingInfo.type)
            {
                case UGC_BUILDING_TYPE.TYPE_TRAP:
                    // Each trap, turret, barrack and defend HQ gets its editor component,
                    // initialised at the actor position. It is then added to the editor's pool
                    // list for its building id, which is created on first use, and to the matching
                    // used list.
                    editBuilding = UGUITool.AddMissingComponent<UGCEditTrap>(actorCache);
                    editBuilding.Initialize(UGC_BUILDING_TYPE.TYPE_TRAP, _baseBuildingInfo.id, actorCache.Position, _baseBuildingInfo.index);
                    if (!UGCCastleEditMgr.Instance.buildingMgr.trapBuildingPool.ContainsKey(baseBuildingInfo.id))
                    {
                        UGCCastleEditMgr.Instance.buildingMgr.trapBuildingPool.Add(baseBuildingInfo.id, new List<UGCBuilding>());
                    }
                    UGCCastleEditMgr.Instance.buildingMgr.trapBuildingPool[baseBuildingInfo.id].Add(editBuilding);
                    UGCCastleEditMgr.Instance.buildingMgr.usedTrapList.Add(editBuilding);
                    break;
                case UGC_BUILDING_TYPE.TYPE_TURRENT:
                    editBuilding = UGUITool.AddMissingComponent<UGCEditTurret>(actorCache);
                    editBuilding.Initialize(UGC_BUILDING_TYPE.TYPE_TURRENT, _baseBuildingInfo.id, actorCache.Position, _baseBuildingInfo.index);

                    if (!UGCCastleEditMgr.Instance.buildingMgr.turrentBuildingPool.ContainsKey(baseBuildingInfo.id))
                    {
                        UGCCastleEditMgr.Instance.buildingMgr.turrentBuildingPool.Add(baseBuildingInfo.id, new List<UGCBuilding>());
                    }
                    UGCCastleEditMgr.Instance.buildingMgr.turrentBuildingPool[baseBuildingInfo.id].Add(editBuilding);
                    UGCCastleEditMgr.Instance.buildingMgr.usedTurrentList.Add(editBuilding);
                    actorCache.InitLifeBar(false, string.Empty);
                    break;
                case UGC_BUILDING_TYPE.TYPE_BARRACK:
                    editBuilding = UGUITool.AddMissingComponent<UGCEditBarrack>(actorCache);
                    editBuilding.Initialize(UGC_BUILDING_TYPE.TYPE_BARRACK, _baseBuildingInfo.id, actorCache.Position, _baseBuildingInfo.index);
                    if (!UGCCastleEditMgr.Instance.buildingMgr.barrackBuildingPool.ContainsKey(baseBuildingInfo.id))
                    {
                        UGCCastleEditMgr.Instance.buildingMgr.barrackBuildingPool.Add(baseBuildingInfo.id, new List<UGCBuilding>());
                    }
                    UGCCastleEditMgr.Instance.buildingMgr.barrackBuildingPool[baseBuildingInfo.id].Add(editBuilding);
                    UGCCastleEditMgr.Instance.buildingMgr.usedBarrackList.Add(editBuilding);
                    break;
                case UGC_BUILDING_TYPE.TYPE_DEFEND_HQ:
                    editBuilding = UGUITool.AddMissingComponent<UGCEditHQ>(actorCache);
                    editBuilding.Initialize(UGC_BUILDING_TYPE.TYPE_DEFEND_HQ, _baseBuildingInfo.id, actorCache.Position, _baseBuildingInfo.index);
                    // The defend HQ shares the barrack pool and the barrack used list.
                    if (!UGCCastleEditMgr.Instance.buildingMgr.barrackBuildingPool.ContainsKey(baseBuildingInfo.id))
                    {
                        UGCCastleEditMgr.Instance.buildingMgr.barrackBuildingPool.Add(baseBuildingInfo.id, new List<UGCBuilding>());
                    }
                    UGCCastleEditMgr.Instance.buildingMgr.barrackBuildingPool[baseBuildingInfo.id].Add(editBuilding);
                    UGCCastleEditMgr.Instance.buildingMgr.usedBarrackList.Add(editBuilding);
                    break;
                default:
                    // Other types get a plain UGCBuilding component and no pool entry.
                    editBuilding = UGUITool.AddMissingComponent<UGCBuilding>(actorCache);
                    break;
            }

            if (editBuilding != null)
            {
                // Records the editor component under the map index and points it back at this
                // building.
                UGCCastleEditMgr.Instance.RecordBuildingIndex(_baseBuildingInfo.index, editBuilding);
                editBuilding.ugcBuilding = this;
            }
        }

        // Must follow InitBattleProperties, because it scales the base values that call loaded, and
        // it reads the fighter type that the group gives.
        actorInfoCache.FighterType = (EFighterType)_group;
        CalculateProperties();

        // TYPE_NONE buildings stay out of the battle manager; the group number also serves as the
        // fighter type.
        if (Type != UGC_BUILDING_TYPE.TYPE_NONE)
        {
            __battle_manager.AddActor(actorInfoCache, _group, (EFighterType)_group);
        }

        // For the listed types, attackers face Vector3.forward and defenders face Vector3.back;
        // other types keep the actor's default direction.
        if (FightType == EFighterType.Attacker)
        {
            if (Type == UGC_BUILDING_TYPE.TYPE_BARRACK ||
                Type == UGC_BUILDING_TYPE.TYPE_TURRENT ||
                Type == UGC_BUILDING_TYPE.TYPE_ATTACK_HQ ||
                Type == UGC_BUILDING_TYPE.TYPE_ATTACK_FLAG) //兵营朝我方
            {
                actorCache.Direction = Vector3.forward;
            }
        }
        else
        {
            if (Type == UGC_BUILDING_TYPE.TYPE_BARRACK ||
                Type == UGC_BUILDING_TYPE.TYPE_TURRENT ||
                Type == UGC_BUILDING_TYPE.TYPE_DEFEND_HQ ||
                Type == UGC_BUILDING_TYPE.TYPE_DEFEND_FLAG) //兵营朝对方
            {
                actorCache.Direction = Vector3.back;
            }
        }

        actorCache.RefreshGroundHeight();

        __under_controll_mgr = new NewUGCBuildingUnderCtrlMgr();
    }

    public Actor ActorCache
    {
        get
        {
            return actorCache;
        }
    }
    public int InstanceID
    {
        get
        {
            return actorCache != null ? actorCache.InstId : 0;
        }
    }
    public EFighterType FightType
    {
        get
        {
            return actorInfoCache != null ?  actorInfoCache.FighterType : EFighterType.None;
        }
    }
    /// <summary>
    /// BuildingId, Type, Row and Columnn fall back to 0 or TYPE_NONE for a building made by the
    /// trap-id constructor, which has no baseBuildingInfo.
    /// </summary>
    public int BuildingId
    {
        get
        {
            return baseBuildingInfo != null ? baseBuildingInfo.id : 0;
        }
    }
    public UGC_BUILDING_TYPE Type
    {
        get
        {
            return baseBuildingInfo != null ? baseBuildingInfo.type : UGC_BUILDING_TYPE.TYPE_NONE;
        }
    }
    public int Row
    {
        get
        {
            // Row comes from mapPosition.y and Columnn from mapPosition.x, each truncated to int;
            // placement turns Row into world x and Columnn into world z.
            return baseBuildingInfo != null ? (int)baseBuildingInfo.mapPosition.y : 0;
        }
    }
    public int Columnn
    {
        get
        {
            return baseBuildingInfo != null ? (int)baseBuildingInfo.mapPosition.x : 0;
        }
    }

    /// <summary>
    /// Scales the base stats by the local player's or the opponent's progress. Hp is set equal to
    /// each new MaxHp, so the building starts at full health.
    /// </summary>
    void CalculateProperties()
    {
        UGCMapModel mapModel = Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>();
        // Nothing is scaled until the guide is finished.
        if (!mapModel.IsGuideFinished)
        {
            return;
        }

        if (Singleton<UGCCastleEditMgr>.Instance.UgcCampAttr == 0) //自己触发的战斗时不修改建筑属性
        {
            return;
        }

        if (FightType == EFighterType.Attacker)
        {
            // Attacker buildings use the local player's FloatIsland building level for the rank,
            // together with the player's own team level.
            int level = Singleton<PersistentMgr>.Instance.GetInterface<IMainCityData>().GetBuildingData(BuildingType.FloatIsland).level.Value;

            RefFloatIslandRank floatIslandRank = RefFloatIslandRank.GetRefData(level);
            // Team factor = 1 + team level × 0.01 × m_UGCScoreTeamLevelFactor. Team level 50 with
            // a factor constant of 2 gives 2, so MaxHp 1000 with CampHp 0.5 becomes 1000 × 1.5 × 2
            // = 3000.
            float teamLvFactor = 1f + Singleton<CharacterMgr>.Instance.TeamLevel.Value * 0.01f * NewUGCBattleManager.m_UGCScoreTeamLevelFactor;

            float value = actorInfoCache.Properties.Get(ActorPropertyType.MaxHp).Value;
            value = value * (1f + floatIslandRank.CampHp) * teamLvFactor;
            actorInfoCache.Properties.Set(ActorPropertyType.MaxHp, value);
            actorInfoCache.Properties.Set(ActorPropertyType.Hp, value);
        }
        else
        {
            // Defender buildings use the opponent's map level and team level instead.
            UGCSceneOpponentInfo opponentInfo = mapModel.GetCurUGCSceneOpponentInfo();
            RefFloatIslandRank floatIslandRank = RefFloatIslandRank.GetRefData(opponentInfo.mMapLevel);
            float teamLvFactor = 1f + opponentInfo.mTeamLevel * 0.01f * NewUGCBattleManager.m_UGCScoreTeamLevelFactor;

            if (mapModel.IsGuideFinished && baseBuildingInfo.type == UGC_BUILDING_TYPE.TYPE_TURRENT && actorCache.LifeBar != null)
            {
                // Turret life bars show the opponent's trap level, looked up by the building id
                // divided by 100 with integer division.
                actorCache.LifeBar.ResetLevel(mapModel.GetCurOpponentTrapLevelLevel(baseBuildingInfo.id/100));
            }
            // TYPE_NONE and turrets scale both attacks, both defences and MaxHp by (1 + m_GrowFix)
            // and the team factor. TYPE_NONE keeps m_GrowFix at 0, so only the team factor applies
            // to it.
            if (baseBuildingInfo.type == UGC_BUILDING_TYPE.TYPE_NONE || baseBuildingInfo.type == UGC_BUILDING_TYPE.TYPE_TURRENT)
            {
                float value = actorInfoCache.Properties.Get(ActorPropertyType.PhysAtk).Value;
                value = value * (1f + m_GrowFix) * teamLvFactor;
                actorInfoCache.Properties.Set(ActorPropertyType.PhysAtk, value);
                value = actorInfoCache.Properties.Get(ActorPropertyType.MagicAtk).Value;
                value = value * (1f + m_GrowFix) * teamLvFactor;
                actorInfoCache.Properties.Set(ActorPropertyType.MagicAtk, value);
                value = actorInfoCache.Properties.Get(ActorPropertyType.PhysDef).Value;
                value = value * (1f + m_GrowFix) * teamLvFactor;
                actorInfoCache.Properties.Set(ActorPropertyType.PhysDef, value);
                value = actorInfoCache.Properties.Get(ActorPropertyType.MagicDef).Value;
                value = value * (1f + m_GrowFix) * teamLvFactor;
                actorInfoCache.Properties.Set(ActorPropertyType.MagicDef, value);
                value = actorInfoCache.Properties.Get(ActorPropertyType.MaxHp).Value;
                value = value * (1f + m_GrowFix) * teamLvFactor;
                actorInfoCache.Properties.Set(ActorPropertyType.MaxHp, value);
                actorInfoCache.Properties.Set(ActorPropertyType.Hp, value);
            }
            else
            {
                // Every other defender type, traps included, scales only MaxHp, using the
                // opponent's rank CampHp.
                float value = actorInfoCache.Properties.Get(ActorPropertyType.MaxHp).Value;
                value = value * (1f + floatIslandRank.CampHp) * teamLvFactor;
                actorInfoCache.Properties.Set(ActorPropertyType.MaxHp, value);
                actorInfoCache.Properties.Set(ActorPropertyType.Hp, value);
            }
        }
    }

    /// <summary>
    /// Ticks the timed skill controls; NewUGCDefendHq calls this before doing its own work.
    /// </summary>
    public virtual void Update()
    {
        __under_controll_mgr.Update();
    }

    public Vector3 Position
    {
        get
        {
            return actorCache != null ? actorCache.Position : Vector3.zero;
        }
    }
    public Vector3 BornPosition
    {
        get
        {
            // Uses the constructor's cell-centre formula on the untruncated float mapPosition, so
            // it needs baseBuildingInfo.
            return new Vector3(baseBuildingInfo.mapPosition.y * 4 + 2, 0, baseBuildingInfo.mapPosition.x * 4 + 2);
        }
    }
    public float Radius
    {
        get
        {
            return actorCache != null ? actorCache.GetRadius() : 0;
        }
    }

    public void AddUnderController(int _global_skill_id)
    {
        // Global skills of the same type do not stack: a repeat only extends the control that is
        // already running.
        var global_skill_ref = RefUGCGlobalSkill.GetRefData(_global_skill_id);
        if (actorCache != null)
        {
            if (__under_controll_mgr.HasType(global_skill_ref.SkillType))
            {
                __under_controll_mgr.RefreshTime(global_skill_ref.SkillType, global_skill_ref.EffectTime);
            }
            else
            {
                float duration = global_skill_ref.EffectTime;
                UGCMapModel mapModel = Singleton<PersistentMgr>.Instance.GetInterface<UGCMapModel>();
                if (!mapModel.IsGuideFinished)
                {
                    // Before the guide is finished, a new control lasts three times as long; the
                    // refresh path passes the plain EffectTime.
                    duration = duration * 3f;
                }
                __under_controll_mgr.AddControll(actorInfoCache, global_skill_ref.SkillType, global_skill_ref.HitEffectName, duration);
            }
        }
    }

    public Actor GetActor()
    {
        return actorCache;
    }

    /// <summary>
    /// 改变HP的接口
    /// </summary>
    /// <param name="_damge_value"></param>
    public void Hurt(int _damge_value)
    {
        // A TYPE_NONE building drops straight to 0 Hp on any damage; other types take the given
        // amount through HurtBySelf.
        if(baseBuildingInfo.type == UGC_BUILDING_TYPE.TYPE_NONE)
        {
            actorInfoCache.Properties.Set(ActorPropertyType.Hp, 0);
        }
        else
        {
            actorInfoCache.HurtBySelf(_damge_value);
        }
    }

    /// <summary>
    /// 当建筑死亡时
    /// </summary>
    /// <returns></returns>
    bool OnDead()
    {
        // The subclass hook runs before the battle manager learns of the death.
        OnDeadHandler();
        __battle_manager.OnBuildingDead(this);
        return true;
    }
    /// <summary>
    /// 当受伤时
    /// </summary>
    void OnHurt(int _value)
    {
        // Forwards the damage from the ActorInfo hurt callback to the subclass hook.
        OnHurtHandler(_value);
    }

    protected virtual void OnHurtHandler(int _value)
    {

    }
    
    protected virtual void OnDeadHandler()
    {

    }

    public void SetIsInvincible(bool _value)
    {
        if (actorCache != null)
        {
            actorCache.IsProtecting = _value;
        }
    }

    public bool IsDead()
    {
        // The building counts as dead when the actor fails its bool test, when the info is
        // missing, or when the info reports death.
        return !(actorCache && actorInfoCache != null && !actorInfoCache.IsDead());
    }
}
