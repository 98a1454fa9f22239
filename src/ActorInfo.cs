/*
 * Wraps one scene Actor component together with its RefActor data and per-actor combat state:
 * stats, buff, dot, shield, skill, summon and halo managers, alive and captain flags, rage and an
 * enmity table. CreateActor looks up the reference data, takes a GameObject from ActorGoFactory
 * through Create, and builds an ActorInfo whose Init creates the managers and links
 * actor.ActorData back to it. A hit flows through DealAttacked. It calls CalculateAttackResult to
 * fill AttackInfo.result from caster and target stats, then applies extra effects, callbacks, HP
 * and super armor, and finally the hurt, heal or death handling. NetDealHurt, the buff helpers and
 * the self helpers change HP by other paths. The enmity dictionary is read by the target-picking
 * methods at the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UniRx;
using UnityEngine;

// 角色工具类
public class ActorInfo
{
    /// <summary>
    /// Value type, so an entry read from EnmityList is a copy; changing it means reading, editing
    /// and writing it back, as the damage step in CalculateAttackResult does.
    /// </summary>
    public struct RelativelyEnmity
    {
        public float Enmity;
    }

    /// <summary>
    /// Invoked from OnHurt with the value OnHurt received; DealAttacked passes a negative hurt,
    /// while HurtBySelf passes its positive amount, so the sign depends on the caller.
    /// </summary>
    public ActionCallBack<int> ActionCallBack_OnHurt = new ActionCallBack<int>();// 挨打 int 伤害值
    /// <summary>
    /// Invoked in DealAttacked after the result is calculated and the before-hurt extra effects
    /// ran, but before HP and super armor change, so handlers can still alter _attackInfo.result.
    /// </summary>
    public ActionCallBack<AttackInfo> ActionCallBack_BeforeHurt = new ActionCallBack<AttackInfo>();// 战斗伤害处理前
    /// <summary>
    /// Invoked by OnDead, which then clears all three callback lists, so a handler fires at most
    /// once per registration.
    /// </summary>
    public ActionCallBack ActionCallBack_OnDead = new ActionCallBack();// 死亡

    /// <summary>
    /// Both are assigned once in Init; most members dereference actor without a null check, so an
    /// ActorInfo is only usable with a live actor.
    /// </summary>
    protected Actor actor;
    protected RefActor refdata;
    /// <summary>
    /// Set only through the Parent and Owner properties; Owner receives damage statistics when the
    /// caster is a summon or spirit.
    /// </summary>
    private ActorInfo parent;       // 指向自己的父级
    private ActorInfo __owner;       // 拥有者

    /// <summary>
    /// Keyed by ActorInfo reference; damage from a caster that already has an entry raises its
    /// Enmity in CalculateAttackResult, but no entries are added in this class.
    /// </summary>
    public Dictionary<ActorInfo, RelativelyEnmity> EnmityList = new Dictionary<ActorInfo, RelativelyEnmity>();

    public int UnitID = -1;

    /// <summary>
    /// Scratch lists that CheckEnmityList and CheckEnmitfarthest clear and refill on each call, so
    /// they carry nothing meaningful between calls.
    /// </summary>
    private List<ActorInfo> sameEnmity = new List<ActorInfo>();
    private List<ActorInfo> enmityKeysList = new List<ActorInfo>();

    public bool IsInFight = false; // 是否处于战斗状态

    /// <summary>
    /// Backing field of Rage; AddRage and the rage-reducing extra effects write its Value directly.
    /// </summary>
    private ActorReactiveProperty __rage;
    
    [System.NonSerialized]
    public bool IsPartActor = false;// 是否是CombineActor的附属Actor
    [System.NonSerialized]
    public UGCBarrackType BarrackType = UGCBarrackType.NONE; // 当前角色在调度系统中的类型(友方，敌方还是中立生物)
    [System.NonSerialized]
    public int BarrackId = 0;  // 所绑定调度系统ID

    public static bool isFightScenes = false;

    // actor的实例对象模型
    private GameObject actorShadow;
    // actor的治疗效果
    private GameObject healEffect;

    /// <summary>
    /// Static, so it is shared by every ActorInfo; DestoryCombineActor destroys its GameObjects and
    /// empties it.
    /// </summary>
    public static Dictionary<int, GameObject> combineActorDic = new Dictionary<int, GameObject>();
    
    #region Properties
    public Actor Actor //Actor物件
    {
        get
        {
            return actor;
        }    
    }

    /// <summary>
    /// Returns 0 when no actor is attached.
    /// </summary>
    public int InstId { get { return actor == null ? 0 : actor.InstId; } }
    public EActorType ActorType { get { return actor == null ? EActorType.None : actor.ActorType; } set { actor.ActorType = value; } }

    /// <summary>
    /// Reads give Vector3.zero and writes are ignored while no actor is attached.
    /// </summary>
    public Vector3 Position { get { return actor == null ? Vector3.zero : actor.Position; } set { if (actor != null) { actor.Position = value; } } }

    public RefActor Refdata      // 职业
    {
        get { return refdata; }
    }

    public string Name
    {
        get { return refdata.Name; }
    }

    /// <summary>
    /// CreateActor stores the final uniform scale here, the RefActor scale times the caller's
    /// multiplier, the same value applied to the transform.
    /// </summary>
    public float ActorScle { set; get; }   //角色体缩放级别

    public int UserTag { get; set; }			//用户自己添加的tag
    
    public object UserData {get; set;}//用户自己添加的数据

    /// <summary>
    /// IsEnemy compares only this value, so any two actors with different group ids are enemies and
    /// actors with equal ids are allies.
    /// </summary>
    public int GroupID {get; set; }			//队伍ID，是敌方还是友方

    public EFighterType FighterType { get; set; } // 竞技场玩家类型

    public ActorInfo Parent           //父对象
    {
        set { parent = value; }
        get { return parent; }
    }   

    public ActorInfo Owner //拥有者
    {
        set { __owner = value; }
        get { return __owner; }
    }   

    /// <summary>
    /// Cache for Attack_1_Distance; a negative value means it has not been computed yet.
    /// </summary>
    private float attack_1_Distance = -1; // 普通攻击距离
    /// <summary>
    /// Computed on first read from reference data: the distance of the first normal-attack skill,
    /// otherwise of the first skill of the first moba skill, divided by 1e4 (Distance_f 35000 gives
    /// 3.5). No Refdata caches 0. When no source applies the field stays -1, so the getter returns
    /// -1 and tries again on the next read.
    /// </summary>
    public float Attack_1_Distance
    {
        get
        {
            if (attack_1_Distance < 0)
            {
                if (Refdata != null)
                {
                    if (Refdata.normalAttack != null && Refdata.normalAttack.Count > 0)
                    {
                        attack_1_Distance = RefSkill.GetRefData(Refdata.normalAttack[0]).Distance_f / 1e4f;
                    }
                    else if (Refdata.mobaSkillIds.Count > 0)
                    {
                        // Used only when the actor has no normal attack listed.
                        var mobaskill = RefMobaSkill.GetMobaSkill(Refdata.mobaSkillIds[0]);
                        if (mobaskill != null)
                            attack_1_Distance = RefSkill.GetRefData(mobaskill.mobaSkill[0]).Distance_f / 1e4f;
                    }
                }
                else
                {
                    attack_1_Distance = 0;
                }
            }
            return attack_1_Distance;
        }
    }
    #endregion

    public ActorPropertiesInfo Properties { get; protected set; }
    public ActorBuffManager BuffMgr { get; protected set; }
    public ActorDotManager DotMgr { get; protected set; }
    public ActorShieldManager ShieldMgr { get; protected set; }
    public ActorSkillManager SkillMgr { get; protected set; }
    public ActorSummonManager SummonMgr { get; protected set; }
    public ActorHaloManager HaloMgr { get; protected set; }

    /// <summary>
    /// Driven by the Hp subscription made in Init, so it follows Hp &gt; 0 and is not set anywhere
    /// else.
    /// </summary>
    public UniRx.ReactiveProperty<bool> IsAlive { get; private set; }
    public UniRx.ReactiveProperty<bool> IsCaptain { get; private set; }
    public ActorReactiveProperty Rage { get { return __rage; } private set { __rage = value; } }
    /// <summary>
    /// Adds value to rage. In the Novice dungeon type, and for every non-player actor, the sum is
    /// stored without any cap. For player heroes the sum is tested against configured ceilings 03,
    /// then 02, then 01. At or above a ceiling it is kept whole only if the rage skill at index 2
    /// (stages 03 and 02) or index 1 (stage 01) exists and is unlocked; otherwise it is cut to that
    /// ceiling. With ceilings 100/200/300, rage 90 + 30 = 120 and index 1 locked gives 100.
    /// </summary>
    public void AddRage(int value)
    {
        int _lastValue = __rage.Value + value;
        bool isSingle = Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.Novice;
        if (isSingle || refdata.ActorType != EActorType.Player)
        {
            __rage.Value = _lastValue;
            return;
        }
        // Tested from the highest ceiling down, so the first match is the highest stage the new
        // total reaches; the sum has no lower bound here.
        if (_lastValue >= RefGeneral.GetIntValue("RageSkillStageCeiling03", 0))
        { 
            if (refdata.RageSkill_1_Ids.Count > 2 && HeroModule.BizHero.IsSkillUnlock(refdata.Id, refdata.RageSkill_1_Ids[2]))
            {
                __rage.Value = _lastValue;
            }
            else
            {
                __rage.Value = RefGeneral.GetIntValue("RageSkillStageCeiling03", 0);
            }
        }
        else if (_lastValue >= RefGeneral.GetIntValue("RageSkillStageCeiling02", 0))
        {
            if (refdata.RageSkill_1_Ids.Count > 2 && HeroModule.BizHero.IsSkillUnlock(refdata.Id, refdata.RageSkill_1_Ids[2]))
            {
                __rage.Value = _lastValue;
            }
            else
            {
                __rage.Value = RefGeneral.GetIntValue("RageSkillStageCeiling02", 0);
            }
        }
        else if (_lastValue >= RefGeneral.GetIntValue("RageSkillStageCeiling01", 0))
        {
            if (refdata.RageSkill_1_Ids.Count > 1 && HeroModule.BizHero.IsSkillUnlock(refdata.Id, refdata.RageSkill_1_Ids[1]))
            {
                __rage.Value = _lastValue;
            }
            else
            {
                __rage.Value = RefGeneral.GetIntValue("RageSkillStageCeiling01", 0);
            }
        }
        else
        {
            __rage.Value = _lastValue;
        }
    }

    #region 创建对象
    /// <summary>
    /// Returns null when the RefActor is missing or has id -1, or when Create finds no Actor
    /// component; each failure is logged.
    /// </summary>
    public static ActorInfo CreateActor(long _instId, int _refActorId, 
        bool _active = true, 
        bool _needShow = true, 
        float _scaleMultiple = 1f, 
        ActorMatType _matType = ActorMatType.InGame)
    {
        RefActor refActor = RefActor.GetRefData(_refActorId);

        if (refActor == null || refActor.Id == -1)
        {
            CatDebugger.LogError(string.Format("角色RefActor id {0} 不存在", _refActorId));
            return null;
        }
        // Final scale; it is applied to particles and the transform and stored in ActorScle.
        float scale = refActor.ActorScale * _scaleMultiple;
        Actor actor = ActorInfo.Create(_instId, refActor, _active, _matType);
        ActorInfo actorInfo = null;
        if (actor != null)
        {
            actor.ActorType = refActor.ActorType;
            actorInfo = new ActorInfo(refActor, actor);
            // Loads the audio bank named after the model id, ModelId + ".bank", before the actor
            // is used.
            FMODBankManager.GetInstances().LoadBank(actorInfo.refdata.ModelId + ".bank", true);
            // Resources are preloaded only when the current stage is a DungeonStage.
            if(Singleton<StageMgr>.Instance.Stage is DungeonStage)
            {
                actor.PreloadResource();
            }
            actor.ScaleParticles(scale);

            // In UGCMode the body and weapon renderers neither cast nor receive shadows.
            if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode)
            {
                if (actor.BodyRender != null)
                {
                    actor.BodyRender.castShadows = false;
                    actor.BodyRender.receiveShadows = false;
                }

                if (actor.WeaponRender != null)
                {
                    actor.WeaponRender.castShadows = false;
                    actor.WeaponRender.receiveShadows = false;
                }
            }

            if (actorInfo != null)
            {
                actorInfo.Actor.transform.localScale = new Vector3(scale, scale, scale);
                actorInfo.ActorScle = scale;
                // When shown, the model is first hidden and a Show command is queued, so it
                // appears when the preset command runs; IsProtecting is set true in that case
                // only.
                if(_needShow)
                {
                    actor.IsProtecting = _needShow;
                    actorInfo.Actor.ShowModel(false, false);
                    actorInfo.Actor.AddPresetActionCmd(ActionCmd.Show());
                }
            }
        }
        else
        {
            CatDebugger.LogError(string.Format("创建角色{0}失败", refActor.Name));
        }

        return actorInfo;
    }

    /// <summary>
    /// Builds the main actor, then a second part actor from CombinedPartId that is never shown,
    /// flags it as a part, and hands it to the main actor's SetAssembleActor. Returns null if the
    /// main actor fails.
    /// </summary>
    public static ActorInfo CreateCombinedActor(long _instId, int _refActorId, 
        bool _active = true, 
        bool _needShow = true, 
        float _scaleMultiple = 1f)
    {
        ActorInfo _actor = ActorInfo.CreateActor(_instId, 
                                                 _refActorId, 
                                                 _active, 
                                                 _needShow, 
                                                 _scaleMultiple);
        if (_actor != null)
        {
            DungeonStage _stage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage();
            // Needs a current dungeon stage, which supplies the part's instance id; the result is
            // used without a null check.
            ActorInfo _part = ActorInfo.CreateActor(_stage.GenerateActorInstId(), _actor.refdata.CombinedPartId, _active, false, _scaleMultiple);
            _part.IsPartActor = true;
            (_actor.actor as CombinedActor).SetAssembleActor(_part.actor);
            // Create turns AI control off for every actor; only the combined main actor gets it
            // back on here.
            _actor.actor.EnableAIControl(true);
            FMODBankManager.GetInstances().LoadBank(_actor.refdata.ModelId + ".bank", true);
            FMODBankManager.GetInstances().LoadBank(_part.refdata.ModelId + ".bank", true);
        }
        return _actor;
    }

    /// <summary>
    /// Takes a GameObject from ActorGoFactory for this reference data and resets its position,
    /// rotation and name ("Race_" + ModelId). It activates the object before Exhibition applies the
    /// model and material type, then switches it to _active only if that differs. Destroy returns
    /// the object through the same factory.
    /// </summary>
    public static Actor Create(long _instId, RefActor _refData, bool _active = true, ActorMatType _matType = ActorMatType.InGame)
    {
        GameObject _go = Singleton<ActorGoFactory>.Instance.Get(_refData);
        _go.transform.position = Vector3.zero;
        _go.transform.localRotation = Quaternion.identity;
        _go.name = string.Format("Race_{0}", _refData.ModelId);
        Actor actor = _go.GetComponent<Actor>();

        if (actor != null)
        {
            actor.gameObject.SetActive(true);
            if (actor.ActionController != null)
            {
                actor.ActionController.IsStarted = false;
            }

            // Runs with the object active, before ModelName and InstId are set.
            actor.Exhibition(false, _refData, _matType);

            actor.ModelName = actor.name;
            // The long instance id is narrowed to int here.
            actor.InstId = (int)_instId;
            actor.EnableAIControl(false);

            if (_active != actor.gameObject.activeSelf)
            {
                actor.gameObject.SetActive(_active);
            }

            // Only online gameplay gets a guide arrow bar for the actor.
            if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Online)
            {
                actor.GuideArrow = GuideArrowMgr.RequireActorPropertyBar(actor);
            }

            return actor;
        }
        else
        {
            CatDebugger.LogError(string.Format("角色{0}没有Actor组件", _refData.Name));
        }
        return null;
    }
    #endregion

    #region 合并模块
    public static GameObject CombineSkinnedMeshRenderer(int modelID, GameObject root)
    {
        return root;
    }

    /// <summary>
    /// Acts only when combineActorDic holds more than one entry; it then destroys each non-null
    /// GameObject immediately and clears the dictionary.
    /// </summary>
    public static void DestoryCombineActor()
    {
        if (combineActorDic.Count > 1)
        {
            foreach (var actor in combineActorDic.Values)
            {
                if (actor != null)
                {
                    GameObject.DestroyImmediate(actor);
                }
            }
            combineActorDic.Clear();
        }
    }

    #endregion

    #region 构造函数
    ActorInfo(int _refDataID, Actor _actor)
    {
        Init(RefActor.GetRefData(_refDataID), _actor);
    }

    private ActorInfo(RefActor _refData, Actor _actor)
    {
        Init(_refData, _actor);
    }

    /// <summary>
    /// refdata and actor are stored first because every manager is handed this and may read them.
    /// After the managers exist, IsAlive is tied to Hp and rage is created. actor.ActorData is set
    /// last; other code reaches this ActorInfo from an Actor through it, such as
    /// casterActor.ActorData.
    /// </summary>
    private void Init(RefActor _refData, Actor _actor)
    {
        refdata = _refData;
        actor = _actor;

        Properties = new ActorPropertiesInfo(this);
        BuffMgr = new ActorBuffManager(this);
        DotMgr = new ActorDotManager(this);
        ShieldMgr = new ActorShieldManager(this);
        SkillMgr = new ActorSkillManager(this);
        SummonMgr = new ActorSummonManager(this);
        HaloMgr = new ActorHaloManager(this); ;

        IsAlive = new UniRx.ReactiveProperty<bool>();
        // IsAlive becomes true whenever Hp rises above 0 and false at 0 or below.
        Properties.Hp.Subscribe(x => { IsAlive.Value = x > 0; });
        IsCaptain = new UniRx.ReactiveProperty<bool>(false);

        // Rage is built from the RageSkillStageCeiling04 setting and 0.
        Rage = new ActorReactiveProperty(RefGeneral.GetIntValue("RageSkillStageCeiling04", 0), 0);

        actor.ActorData = this;
    }

    /// <summary>
    /// The -1 defaults are passed on unchanged to the property initializer.
    /// </summary>
    public virtual void InitBattleProperties(int _hp = -1, int _maxHp = -1, int _superArmor = -1, int _maxSuperArmor = -1, bool _isAlwaysShowLifeBar = false, string _name = "")
    {
        // Non-summon defenders in an AsyncBattle dungeon use the async PvP initializer; every
        // other actor uses InitProperties.
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.AsyncBattle && actor.ActorData.FighterType == EFighterType.Defencer && !actor.IsSummonActor)
        {
            Properties.AsyncPvpActorInitProperties(_hp, _maxHp, _superArmor, _maxSuperArmor);
        }
        else
        {
            Properties.InitProperties(_hp, _maxHp, _superArmor, _maxSuperArmor);
        }

        // Only player actors get a life bar here; OnBorn runs for all.
        if (actor.ActorType == EActorType.Player)
        {
            actor.InitLifeBar(_isAlwaysShowLifeBar, _name);
        }
        actor.OnBorn();

    }
    #endregion

    #region 挨打相关
    // 挨揍奶
    public virtual void OnHeal(int _hpChg, bool _showHeal = true)
    {
        // Shows the heal number when asked, then stops and forgets a heal effect that is still
        // active.
        if (_showHeal)
        {
            ShowHealNum(_hpChg);
        }

        if (healEffect != null && healEffect.gameObject.activeInHierarchy)
        {
            healEffect.GetComponent<EffectCtrl>().StopEffect();
            healEffect = null;
        }
    }

    // 挨揍
    public virtual void OnHurt(int _value, EAttackResult _eAttRes, List<int> _buffId, bool _showDamge = true)
    {
        // The value is negated for display, so a hurt of -120 from DealAttacked is shown as 120;
        // only the first buff id is shown, or -1 when there is none. Callbacks get the value
        // unchanged.
        if (_showDamge)
        {
            if (_buffId != null && _buffId.Count > 0)
            {
                ShowHurtNum(-_value, _eAttRes, _buffId[0]);
            }
            else
            {
                ShowHurtNum(-_value, _eAttRes, -1);
            }
        }

        if (ActionCallBack_OnHurt.Count > 0)
        {
            ActionCallBack_OnHurt.Call(_value);
        }
    }
    #endregion

    #region 死亡
    /// <summary>
    /// Stops all manager logic and queued actions through Clear, stops movement, plays the death
    /// event "event:/&lt;Id&gt;/&lt;Id&gt;_death", invokes the death callbacks, and then clears
    /// every callback list.
    /// </summary>
    public virtual void OnDead()
    {
        // 功能模块，停止逻辑
        Clear();

        // 动作停止
        PushAct(ActionCmd.Stop());

        FMODUnity.RuntimeManager.PlayOneShot(string.Format("event:/{0}/{1}_death", Refdata.Id, Refdata.Id));

        if (ActionCallBack_OnDead.Count > 0)
        {
            ActionCallBack_OnDead.Call();
        }

        ClearCallback();
    }

    /// <summary>
    /// Hands the GameObject back to ActorGoFactory under the reference id; nothing happens when no
    /// actor is attached.
    /// </summary>
    public virtual void Destroy()
    {
        if (this.Actor == null)
        {
            return;
        }

        Singleton<ActorGoFactory>.Instance.Release(Refdata.Id, Actor.gameObject);
    }
    #endregion

    #region CheckCanDamage

    /// <summary>
    /// 检测是否可以造成伤害
    /// </summary>
    public bool CheckCanDamageTarget(ActorInfo _targetInfo, HitEffectTargetType _damageTargetType)
    {
        // _isFriendlyFire holds IsEnemy's result, so it is true when the groups differ. Enemy
        // allows other groups, Allies allows the same group, All allows anyone, and any other
        // value allows no one.
        bool _isFriendlyFire = IsEnemy(_targetInfo);

        switch (_damageTargetType)
        {
            case HitEffectTargetType.Enemy:
                return _isFriendlyFire;
            case HitEffectTargetType.Allies:
                return !_isFriendlyFire;
            case HitEffectTargetType.All:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// 检测是否可以产生效果
    /// </summary>
    public bool CheckCanEffectTarget(ActorInfo _targetInfo, HitEffectTargetType _effectTargetType)
    {
        // Same rule as CheckCanDamageTarget, applied to effect targeting.
        bool _isFriendlyFire = IsEnemy(_targetInfo);

        switch (_effectTargetType)
        {
            case HitEffectTargetType.Enemy:
                return _isFriendlyFire;
            case HitEffectTargetType.Allies:
                return !_isFriendlyFire;
            case HitEffectTargetType.All:
                return true;
            default:
                return false;
        }
    }
    #endregion // CheckCanDamage

    #region Attacked
    /// <summary>
    /// Runs only in Standalone gameplay; otherwise _attackInfo.result is left as it came. This
    /// actor is the target and _attackInfo.casterActorInfo the attacker. Steps: base damage by
    /// damage type with shields, super armor damage, buff-triggered extras, enmity, crit, leech
    /// against reflect on the caster, and finally writing hurt, super armor damage, result type and
    /// buff ids into _attackInfo.result.
    /// </summary>
    void CalculateAttackResult(AttackInfo _attackInfo)
    {
        if (Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Standalone)
        {
            RefSkillPhase _skillPhase = _attackInfo.skillPhaseInfo;
            ActorInfo _casterInfo = _attackInfo.casterActorInfo;
            int _casterPhysAtk = _casterInfo.Properties.PhysAtk;		        //攻击方的物理攻击
            int _casterMagicAtk = _casterInfo.Properties.MagicAtk;		        //攻击方的魔法攻击
            int _targetPhysDef = Properties.PhysDef;		                //目标方的物理防御
            int _targetMagicDef = Properties.MagicDef;		                    //目标方的魔法防御
            int _casterCrit = _casterInfo.Properties.Crit.Value;			    //攻击方的暴击率
            int _casterCritDamage = _casterInfo.Properties.CritDamage.Value;	//攻击方的暴击伤害

            // 判断是否是敌友
            bool _isFriendlyFire = CheckCanDamageTarget(_attackInfo.casterActorInfo, _attackInfo.hitData.effectTargetType);

            // The group check above is made from the target's side with the caster as argument.
            // All the outputs start at 0, so a phase with an unknown damage type deals nothing.
            int _totalDmg = 0, _finalPhysHurt, _finalMagcHurt = 0, _finalHeal = 0;
            #region 计算基础伤害
            if (_skillPhase != null)
            {
                float _skillPhysPct = _skillPhase.PhysDmgPercent_f / 1e4f;      // 技能附加物理攻击
                float _skillMagcPct = _skillPhase.MagicDmgPercent_f / 1e4f;     // 技能附加魔法攻击
                float _skillPhysFix = _skillPhase.PhysDmg;          // 技能固定物理伤害
                float _skillMagcFix = _skillPhase.MagicDmg;         // 技能固定魔法伤害
                #region 大招系数变化
                if (_casterInfo.ActorType == EActorType.Player)
                {
                    // The remainder of the skill id by casterRefId*100 picks out the skill slot:
                    // caster 1001 with skill 100125 gives 100125 % 100100 = 25, inside 11..69, so
                    // level scaling applies.
                    int theSkill = _attackInfo.skillInfo.Id % (_attackInfo.casterActorInfo.refdata.Id * 100);
                    if (theSkill > 10 && theSkill < 70)
                    {
                        int _skilllevel = -1;
                        if (Singleton<DungeonMgr>.Instance.EDungeonType != EDungeonType.AsyncBattle)
                        {
                            _skilllevel = HeroModule.BizHero.GetSkillLevel(_casterInfo.refdata.Id, _attackInfo.skillInfo.Id);
                        }
                        else
                        {
                            var async = Singleton<PersistentMgr>.Instance.GetInterface<IAsyncArenaData>();
                            _skilllevel = async.GetPvpSkillLevel(_casterInfo.refdata.Id, _attackInfo.skillInfo.Id, _casterInfo.FighterType);
                        }
                        // The growth rates are stored in units of 1/10000; the level comes from
                        // hero data, or from async arena data in AsyncBattle.
                        RefSkillLevel skilllvl = RefSkillLevel.GetRefData(_attackInfo.skillInfo.Id);
                        float physfixitiate = skilllvl.PhyFixGrowthRate * 0.0001f;
                        float magfixitiate = skilllvl.MagFixGrowthRate * 0.0001f;
                        float persent_physgrow = skilllvl.PhyPerGrowthRate * 0.0001f;
                        float persent_magicgrow = skilllvl.MagPerGrowthRate * 0.0001f;
                        // Percent parts grow linearly with level: 1.5 at level 3 with a 1000 rate
                        // gives 1.5 * (1 + 2 * 0.1) = 1.8.
                        _skillPhysPct = _skillPhysPct * (1f + ((_skilllevel - 1) * persent_physgrow));
                        _skillMagcPct = _skillMagcPct * (1f + ((_skilllevel - 1) * persent_magicgrow));
                        // Fixed parts scale by 1 + (level - 1) raised to the growth rate, a power
                        // rather than a product.
                        _skillPhysFix *= (1f + Mathf.Pow((_skilllevel - 1), physfixitiate));
                        _skillMagcFix *= (1f + Mathf.Pow((_skilllevel - 1), magfixitiate));
                    }
                }
                #endregion
                if (_skillPhase.DamageType == DamageType.PhysDmg)
                {
                    // Each attack stat, minus half the target's physical defence but never below a
                    // quarter of itself, is multiplied by its skill percent, and the fixed
                    // physical damage is added. PhysAtk 1000, PhysDef 800, pct 1.2, no magic, fix
                    // 50: max(600, 250) * 1.2 + 50 = 770. Then PhyDefIgnore (500 gives *1.05 =
                    // 808), the attack-type bonus minus reduction, and the physical bonus minus
                    // reduction are applied, each in 1/10000 and truncated, before shields absorb.
                    _finalPhysHurt = (int)(Mathf.Max(_casterPhysAtk - _targetPhysDef * 0.5f, (int)(_casterPhysAtk * 0.25f)) * _skillPhysPct + Mathf.Max(_casterMagicAtk - _targetPhysDef * 0.5f, (int)(_casterMagicAtk * 0.25f)) * _skillMagcPct + _skillPhysFix);
                    _finalPhysHurt = (int)(_finalPhysHurt * (1 + _casterInfo.Properties.PhyDefIgnore / 1e4f));
                    if (_skillPhase.AttackType == AttackType.NormalAttack)
                    {
                        _finalPhysHurt = (int)(_finalPhysHurt * (1 + _casterInfo.Properties.NormalAtkDmgBounus / 1e4f - Properties.NormalAtkDmgReduction / 1e4f));
                    }
                    else if (_skillPhase.AttackType == AttackType.Skill)
                    {
                        _finalPhysHurt = (int)(_finalPhysHurt * (1 + _casterInfo.Properties.SkillDmgBounus / 1e4f - Properties.SkillDmgReduction / 1e4f));
                    }
                    _finalPhysHurt = (int)(_finalPhysHurt * (1 + _casterInfo.Properties.PhysDmgBounus / 1e4f - Properties.PhysDmgReduction / 1e4f));
                    CalulateShield(DamageType.PhysDmg, ref _finalPhysHurt, _skillPhase);
                    _totalDmg = _finalPhysHurt;
                }
                else if (_skillPhase.DamageType == DamageType.MagicDmg)
                {
                    // Same shape as the physical formula but against magic defence, adding the
                    // fixed magic damage, with the magic ignore, bonus and reduction and the magic
                    // shield path.
                    _finalMagcHurt = (int)(Mathf.Max(_casterPhysAtk - _targetMagicDef * .5f, (int)(_casterPhysAtk * 0.25f)) * _skillPhysPct + Mathf.Max(_casterMagicAtk - _targetMagicDef * 0.5f, (int)(_casterMagicAtk * 0.25f)) * _skillMagcPct + _skillMagcFix);
                    _finalMagcHurt = (int)(_finalMagcHurt * (1 + _casterInfo.Properties.MagicDefIgnore / 1e4f));
                    if (_skillPhase.AttackType == AttackType.NormalAttack)
                    {
                        _finalMagcHurt = (int)(_finalMagcHurt * (1 + _casterInfo.Properties.NormalAtkDmgBounus / 1e4f - Properties.NormalAtkDmgReduction / 1e4f));
                    }
                    else if (_skillPhase.AttackType == AttackType.Skill)
                    {
                        _finalMagcHurt = (int)(_finalMagcHurt * (1 + _casterInfo.Properties.SkillDmgBounus / 1e4f - Properties.SkillDmgReduction / 1e4f));
                    }
                    _finalMagcHurt = (int)(_finalMagcHurt * (1 + _casterInfo.Properties.MagicDmgBounus / 1e4f - Properties.MagicDmgReduction / 1e4f));
                    CalulateShield(DamageType.MagicDmg, ref _finalMagcHurt, _skillPhase);
                    _totalDmg = _finalMagcHurt;
                }
                else if (_skillPhase.DamageType == DamageType.Both)
                {
                    // Each half uses only its own attack stat against its own defence. Both halves
                    // get the attack-type factor, then the magic half goes through shields before
                    // the physical half, and the two are summed.
                    _finalPhysHurt = (int)(Mathf.Max(_casterPhysAtk - _targetPhysDef * .5f, (int)(_casterPhysAtk * 0.25f)) * _skillPhysPct + _skillPhysFix);
                    _finalMagcHurt = (int)(Mathf.Max(_casterMagicAtk - _targetMagicDef * 0.5f, (int)(_casterMagicAtk * 0.25f)) * _skillMagcPct + _skillMagcFix);
                    _finalMagcHurt = (int)(_finalMagcHurt * (1 + _casterInfo.Properties.MagicDefIgnore / 1e4f));
                    _finalPhysHurt = (int)(_finalPhysHurt * (1 + _casterInfo.Properties.PhyDefIgnore / 1e4f));
                    if (_skillPhase.AttackType == AttackType.NormalAttack)
                    {
                        _finalPhysHurt = (int)(_finalPhysHurt * (1 + _casterInfo.Properties.NormalAtkDmgBounus / 1e4f - Properties.NormalAtkDmgReduction / 1e4f));
                        _finalMagcHurt = (int)(_finalMagcHurt * (1 + _casterInfo.Properties.NormalAtkDmgBounus / 1e4f - Properties.NormalAtkDmgReduction / 1e4f));
                    }
                    else if (_skillPhase.AttackType == AttackType.Skill)
                    {
                        _finalPhysHurt = (int)(_finalPhysHurt * (1 + _casterInfo.Properties.SkillDmgBounus / 1e4f - Properties.SkillDmgReduction / 1e4f));
                        _finalMagcHurt = (int)(_finalMagcHurt * (1 + _casterInfo.Properties.SkillDmgBounus / 1e4f - Properties.SkillDmgReduction / 1e4f));
                    }
                    _finalPhysHurt = (int)(_finalPhysHurt * (1 + _casterInfo.Properties.PhysDmgBounus / 1e4f - Properties.PhysDmgReduction / 1e4f));
                    _finalMagcHurt = (int)(_finalMagcHurt * (1 + _casterInfo.Properties.MagicDmgBounus / 1e4f - Properties.MagicDmgReduction / 1e4f));
                    CalulateShield(DamageType.MagicDmg, ref _finalMagcHurt, _skillPhase);
                    CalulateShield(DamageType.PhysDmg, ref _finalPhysHurt, _skillPhase);
                    _totalDmg = _finalPhysHurt + _finalMagcHurt;
                }
                else if (_skillPhase.DamageType == DamageType.Cure)
                {
                    // Healing ignores defence and shields: both attack stats times their percents
                    // plus both fixed values, scaled by the caster's CureFix and the target's
                    // CureBounus. Only this branch sets _finalHeal.
                    _finalHeal = (int)(_casterPhysAtk * _skillPhysPct + _skillPhysFix + (int)(_casterMagicAtk * _skillMagcPct) + _skillMagcFix);
                    _finalHeal = (int)(_finalHeal * (1 + _casterInfo.Properties.CureFix / 1e4f + Properties.CureBounus / 1e4f));
                }
            }
            #endregion
            
            #region 计算护盾
            // Super armor damage is also computed for heal results and stored with them.
            int _fianlSuperArmor;
            if (_skillPhase != null)
            {
                // A non-negative SuperDamage is scaled by caster bonus minus target reduction,
                // with the factor floored at 0.1: 100 with a 9500 reduction gives 10. Negative
                // values pass through unscaled.
                if (_skillPhase.SuperDamage >= 0)
                {
                    _fianlSuperArmor = (int)(_skillPhase.SuperDamage * Mathf.Max(0.1f, 1 + _casterInfo.Properties.SuperArmorDmgBounus / 1e4f - Properties.SuperArmorDmgReduction / 1e4f));
                }
                else
                {
                    _fianlSuperArmor = _skillPhase.SuperDamage;
                }

                
                CalulateShield(DamageType.SuperAmmor, ref _fianlSuperArmor, _skillPhase);
            }
            else
            {
                // Without a skill phase the hit data's damage is taken as is, with no attack or
                // defence math, and DamageType.Both sends it through the shared phyMag shield
                // only.
                _totalDmg = _attackInfo.hitData.damage;
                _fianlSuperArmor = (int)(_attackInfo.hitData.SuperArmorDamage * Mathf.Max(0.1f, 1 + _casterInfo.Properties.SuperArmorDmgBounus / 1e4f - Properties.SuperArmorDmgReduction / 1e4f));
                CalulateShield(DamageType.Both, ref _totalDmg, _skillPhase);
                CalulateShield(DamageType.SuperAmmor, ref _fianlSuperArmor, _skillPhase);
            }
            #endregion // 计算护盾

            #region 附加BUFF影响
            // Crit roll bounds; UnityEngine.Random.Range with ints excludes the upper bound, so
            // rolls run from 1 to 9999.
            int _randomLow = 1;
            int _randomHigh = 10000;
            int _extraRage = 0;
            int _itemEnhanceRate = 0;
            bool findBuff = false;

            // 伤害
            if (_skillPhase != null)
            {
                // Finds the first entry of BuffSetForDamage that the target currently carries, in
                // list order. The extra damage is an integer share of the shielded total: 800 with
                // ExtraDamageByBuff_f 2500 gives 200. The BuffIds of that buff's stack are
                // recorded in the result.
                for (int i = 0; i < _skillPhase.BuffSetForDamage.Count; i++)
                {
                    foreach (int buffID in BuffMgr.BuffDict.Keys)
                    {
                        if (buffID == _skillPhase.BuffSetForDamage[i])
                        {
                            // Computed after shields, so this extra is never absorbed.
                            _itemEnhanceRate = _totalDmg * _skillPhase.ExtraDamageByBuff_f / 10000;

                            var buffs = BuffMgr.BuffDict[buffID];
                            List<int> buffIds = new List<int>();
                            for (int j = 0; j < buffs.Count; j++)
                            {
                                buffIds.Add(buffs[j].BuffId);
                            }
                            _attackInfo.result.enhanceDamageBuffId = buffIds;

                            findBuff = true;
                            break;
                        }
                    }
                    if (findBuff)
                    {
                        break;
                    }
                }

                // buff
                findBuff = false;
                // If the target carries any buff in BuffSetForBuff, every ExtraBuffByBuff entry is
                // added once to the target as a buff, with the caster as source.
                for (int i = 0; i < _skillPhase.BuffSetForBuff.Count; i++)
                {
                    foreach (int buffID in BuffMgr.BuffDict.Keys)
                    {
                        if (buffID == _skillPhase.BuffSetForBuff[i])
                        {
                            findBuff = true;
                            break;
                        }
                    }

                    if (findBuff)
                    {
                        for (int j = 0; j < _skillPhase.ExtraBuffByBuff.Count; j++)
                        {
                            BuffMgr.AddBuff(_skillPhase.ExtraBuffByBuff[j], _attackInfo.casterActorInfo.Actor);
                        }
                        break;
                    }
                }

                // dot
                findBuff = false;
                // Same check against BuffSetForDot; the ExtraBuffByBuff ids are then added to the
                // target as dots.
                for (int i = 0; i < _skillPhase.BuffSetForDot.Count; i++)
                {
                    foreach (int buffID in BuffMgr.BuffDict.Keys)
                    {
                        if (buffID == _skillPhase.BuffSetForDot[i])
                        {
                            findBuff = true;
                            break;
                        }
                    }

                    if (findBuff)
                    {
                        for (int j = 0; j < _skillPhase.ExtraBuffByBuff.Count; j++)
                        {
                            DotMgr.Add(_skillPhase.ExtraBuffByBuff[j], _attackInfo.casterActorInfo.Actor.ActorData);
                        }
                        break;
                    }
                }
            }
            #endregion

            // Enmity, crit and leech below all use the total that includes this extra.
            _totalDmg += _itemEnhanceRate;
            _totalDmg += _extraRage;

            #region 仇恨记录
            // 受到的伤害将会增加仇恨值
            if (EnmityList.Count > 0 && EnmityList.ContainsKey(_casterInfo))
            {
                // Only casters already in the table gain enmity, by the damage before the crit
                // multiplier.
                RelativelyEnmity tem_enmity;
                tem_enmity = EnmityList[_casterInfo];
                tem_enmity.Enmity += _totalDmg;
                EnmityList[_casterInfo] = tem_enmity;
            }
            #endregion


            #region 计算暴击
            EAttackResult _attackRes = EAttackResult.Normal;
            int _startCritRand = UnityEngine.Random.Range(_randomLow, _randomHigh);
            // 暴击
            if (_startCritRand < (_casterCrit - Properties.CritResist.Value))
            {
                // A crit happens when the roll is below caster Crit minus target CritResist (3000
                // - 500 means rolls 1..2499). The damage is then scaled by (CritDamage -
                // CritDmgResist) / 1e4, so 15000 and 2000 give 1.3x.
                _totalDmg = (int)(((_casterCritDamage / 1e4f) - (Properties.CritDmgResist / 1e4f)) * _totalDmg);
                _attackRes = EAttackResult.Critical;
            }
            #endregion // 计算暴击

            #region 荆棘伤害
            int _healingAct = 0, _itemReviveHp = 0;
            // Raises a negative total to 0 and leaves a positive one unchanged.
            _totalDmg = Mathf.Clamp(_totalDmg, 0, _totalDmg);   // 计算吸血血量
            if (_skillPhase != null)
            {
                if (_skillPhase.AttackType == AttackType.NormalAttack)
                {
                    _healingAct = (int)(_totalDmg * (_casterInfo.Properties.NormalAtkLeech / 1e4f));
                }
                else if (_skillPhase.AttackType == AttackType.Skill)
                {
                    _healingAct = (int)(_totalDmg * (_casterInfo.Properties.SkillLeech / 1e4f));
                }
            }
            // Reflect is based on the target's DmgRefelect and leech on the caster's leech for the
            // attack type; they cancel against each other. Total 1000, 10% leech and 5% reflect:
            // 100 - 50 heals the caster by 50.
            _itemReviveHp = (int)(_totalDmg * (Properties.DmgRefelect / 1e4f));     // 计算反射伤害血量

            // The caster's HP changes immediately here, not through DealAttacked.
            int _injurDifferentialValue = _healingAct - _itemReviveHp;
            if (_injurDifferentialValue > 0)
            {
                AttackResultInfo healInfo = new AttackResultInfo();
                healInfo.hurt = _injurDifferentialValue;
                _casterInfo.Properties.Hp.Value += _injurDifferentialValue;
                _casterInfo.OnHeal(healInfo.hurt);
            }
            else if (_injurDifferentialValue < 0 && !_casterInfo.actor.IsInvincible() && !_casterInfo.IsDead() && !(_casterInfo.Actor is TrapActor))
            {
                // Net reflect hurts the caster only when it is not invincible, not dead and not a
                // TrapActor. hurtInfo is fresh, so OnHurt gets its default result type and buff
                // ids.
                AttackResultInfo hurtInfo = new AttackResultInfo();
                hurtInfo.hurt = _injurDifferentialValue;
                _casterInfo.Properties.Hp.Value += _injurDifferentialValue;
                bool showDamage = true;
                if (_skillPhase != null)
                {
                    // A phase with ComboCount 0 hides the damage number.
                    showDamage = (_skillPhase.ComboCount != 0);
                }
                _casterInfo.OnHurt(hurtInfo.hurt, hurtInfo.attackResult, hurtInfo.enhanceDamageBuffId, showDamage);
            }
            #endregion //计算荆棘伤害

            if(_attackInfo.hitData != null)
            {
                _attackInfo.result.hitEffect = _attackInfo.hitData.hitEffect;
            }

            // Healing takes precedence and applies whatever the groups. Otherwise damage is
            // written as a negative hurt when _isFriendlyFire is true; when it is false the result
            // is zeroed. Battle statistics are recorded only for player casters.
            if (_finalHeal > 0)
            {
                _attackInfo.result.hurt = _finalHeal;
                _attackInfo.result.superArmorDamage = _fianlSuperArmor;
                _attackInfo.result.attackResult = _attackRes;
                #region 战报相关
                if (_casterInfo.ActorType == EActorType.Player)
                {
                    Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.AddCure(_casterInfo, _finalHeal);
                    Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.AddUndertakeCure(this, _finalHeal);
                }
                #endregion

                if (_skillPhase != null)
                {
                    for (int i = 0; i < _skillPhase.Buffs.Count; i++)
                    {
                        _attackInfo.result.buffIds.Add(_skillPhase.Buffs[i]);
                    }
                }
            }
            else if (_isFriendlyFire)
            {
                #region 处理连击结束爆头
                // Predicts a kill before HP is applied, since DealAttacked only subtracts later,
                // and reports it for LevelChallenge bosses.
                if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.LevelChallenge && ActorType == EActorType.Boss && Properties.Hp.Value - _totalDmg <= 0)
                {
                    MsgSender.SendMsg(SendType.BossDeathByActorOrSkill, _casterInfo.refdata.Id, _attackInfo.skillInfo.Id);
                }
                #endregion

                _attackInfo.result.hurt = -_totalDmg;
                _attackInfo.result.superArmorDamage = _fianlSuperArmor;
                _attackInfo.result.attackResult = _attackRes;

                #region 战报相关
                if (_casterInfo.ActorType == EActorType.Player)
                {
                    // Damage by summons and spirits is credited to their Owner, and no damage
                    // taken is recorded for the target in that case.
                    if (_casterInfo.actor.IsSummonActor || _casterInfo.actor.isSpirit)
                    {
                        Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.AddDamage(_casterInfo.Owner, _totalDmg);
                    }
                    else
                    {
                        Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.AddDamage(_casterInfo, _totalDmg);
                        Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.AddUndertakeDamage(this, _totalDmg);
                    }
                }
                #endregion //战报相关

                if (_skillPhase != null)
                {
                    for (int i = 0; i < _skillPhase.Buffs.Count; i++)
                    {
                        _attackInfo.result.buffIds.Add(_skillPhase.Buffs[i]);
                    }
                }
            }
            else // 敌方无伤
            {
                _attackInfo.result.hurt = 0;
                _attackInfo.result.superArmorDamage = 0;
                _attackInfo.result.attackResult = EAttackResult.Normal;
            }

            // A hit counts as a control hit when the target is dead or the phase's
            // IgnoreSuperArmor is at least the remaining super armor. Armor 50 with ignore 60
            // keeps the hit effect; armor 50 with ignore 20 clears it to None.
            bool isControlHit = IsDead();
            if (_attackInfo.skillPhaseInfo != null)
            {
                isControlHit = isControlHit || Properties.SuperArmor.Value - _attackInfo.skillPhaseInfo.IgnoreSuperArmor <= 0;
            }

            if (!isControlHit && Properties.SuperArmor.Value > 0)
            {
                _attackInfo.result.hitEffect = EHitEffect.None;
            }

            // Boss不受击飞
            if(this.refdata.giant && (int)_attackInfo.result.hitEffect > 1)
            {
                // For giant reference data, any hit effect whose enum value is above 1 becomes
                // Hurt.
                _attackInfo.result.hitEffect = EHitEffect.Hurt;
            }
        }
    }

    // 处理护盾计算
    void CalulateShield(DamageType _type, ref int _dmgValue, RefSkillPhase _skill_phase)
    {
        // A hit shield absorbs the whole hit of any type for one point of life. Otherwise
        // physical, magic and Both damage meet the phyMag shield first, then physical or magic
        // damage meets its own shield; other types meet the sArm shield. Leftover damage is read
        // back as the negated shield Life after reduction, and a shield left at 0 or more stops
        // the chain with 0 damage.
        ShieldEffect _shield = ShieldMgr.Get(ShieldType.hit);
        if (_shield == null)
        {
            if (_type == DamageType.Both || _type == DamageType.MagicDmg || _type == DamageType.PhysDmg)
            {
                // Unlike the later shields, this one is charged even when _dmgValue is already 0.
                _shield = ShieldMgr.Get(ShieldType.phyMag);
                if (_shield != null)
                {
                    _shield.ReduceShieldLife(_dmgValue, _skill_phase);
                    if (_shield.Life < 0)
                    {
                        // Life 300 against 500 damage: Life ends at -200, so 200 continues to the
                        // next shield.
                        _dmgValue = -(int)_shield.Life;
                    }
                    else
                    {
                        _dmgValue = 0;
                        return;
                    }
                }

                // Both reaches neither branch, so it is absorbed only by the phyMag shield.
                if (_type == DamageType.PhysDmg)
                {
                    _shield = ShieldMgr.Get(ShieldType.phy);
                    if (_shield != null && _dmgValue > 0)
                    {
                        _shield.ReduceShieldLife(_dmgValue, _skill_phase);
                        if (_shield.Life < 0)
                        {
                            _dmgValue = -(int)_shield.Life;
                        }
                        else
                        {
                            _dmgValue = 0;
                            return;
                        }
                    }
                }
                else if (_type == DamageType.MagicDmg)
                {
                    _shield = ShieldMgr.Get(ShieldType.mag);
                    if (_shield != null && _dmgValue > 0)
                    {
                        _shield.ReduceShieldLife(_dmgValue, _skill_phase);
                        if (_shield.Life < 0)
                        {
                            _dmgValue = -(int)_shield.Life;
                        }
                        else
                        {
                            _dmgValue = 0;
                            return;
                        }
                    }
                }
            }
            else
            {
                // Reached for super armor damage and any other non-damage type.
                _shield = ShieldMgr.Get(ShieldType.sArm);
                if (_shield != null && _dmgValue > 0)
                {
                    _shield.ReduceShieldLife(_dmgValue, _skill_phase);
                    if (_shield.Life < 0)
                    {
                        // 剩余伤害
                        _dmgValue = -(int)_shield.Life;
                    }
                    else
                    {
                        _dmgValue = 0;
                    }
                }
            }
        }
        else
        {
            // _dmgValue is zeroed before the log, so the logged amount is 0.
            _dmgValue = 0;
            _shield.ReduceShieldLife(1, _skill_phase);
            CatDebugger.Log(string.Format("Hit护盾吸收伤害：{0}", _dmgValue));
        }
    }

    /// <summary>
    /// Order matters. The result is calculated, then before-hurt extras and callbacks may change
    /// it, then HP and super armor are applied. Next come the death or survival handling, buffs,
    /// dots and shields from the phase, and team energy. Buffs, dots and shields from the phase are
    /// applied only when the target survives.
    /// </summary>
    public virtual void DealAttacked(AttackInfo _attackInfo)
    {


        // In non-Standalone gameplay this leaves the result as the caller filled it.
        CalculateAttackResult(_attackInfo);
        DealSkillExtraEffectBeforeHurt(_attackInfo);

        if (actor.LifeBar == null)
        {
            actor.InitLifeBar(false, string.Empty);
        }
        this.actor.StopRecoverSuperArmorStep();

        if (ActionCallBack_BeforeHurt.Count > 0)
        {
            ActionCallBack_BeforeHurt.Call(_attackInfo);
        }

        // Snapshot taken after the callbacks; a UGC reduction that leaves hurt below it marks the
        // hit as Resist.
        int _originalHurt = _attackInfo.result.hurt;

        // 降低PvP对Boss的伤害
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode && _attackInfo.result.hurt<0)
        {
            // Only damaging results, with hurt below 0, are scaled in UGCMode.
            NewUGCBattleManager.CalculteHurtPersent(_attackInfo.casterActorInfo.Refdata, refdata, ref _attackInfo.result.hurt);
        }

        // Hp
        int _final_hp = Properties.Hp.Value;
        // HP is floored at 0, and the life bar hides when it would go negative; there is no upper
        // clamp to MaxHp here.
        _final_hp += _attackInfo.result.hurt;
        if (_final_hp < 0)
        {
            _final_hp = 0;
            actor.HideLifeBar();
        }
        // Super armor damage is subtracted with no floor.
        Properties.Hp.Value = _final_hp;

        // Super armor
        Properties.SuperArmor.Value -= _attackInfo.result.superArmorDamage;

        bool _showDamage = true;
        // A zero or negative hurt on a killing blow still shows its number and fires OnHurt
        // callbacks. The phase's on-kill extra then runs, control effects are cleared, and the
        // death state is requested. KnockDead is set only if that state actually took.
        if (IsDead())
        {
            if (_attackInfo.result.hurt <= 0)
            {
                if(_attackInfo.skillPhaseInfo != null)
                  _showDamage = (_attackInfo.skillPhaseInfo.ComboCount != 0);
                // Reached when the UGC adjustment left hurt lower than the snapshot.
                if (_attackInfo.result.hurt < _originalHurt)
                {
                    _attackInfo.result.attackResult = EAttackResult.Resist;
                }
                OnHurt(_attackInfo.result.hurt, _attackInfo.result.attackResult, _attackInfo.result.enhanceDamageBuffId, _showDamage);
            }

            // 余波效果在此执行
            DealSkillExtraEffectWhenDead(_attackInfo);

            // OnDead is not called here; it depends on what SetActorState does.
            actor.UnderControlMgr.DellAllUnderControl();
            actor.SetActorState(EActorBodyState.Dead, false);
            if (actor.ActorState == EActorBodyState.Dead)
            {
                _attackInfo.result.hitEffect = EHitEffect.KnockDead;
            }
        }
        else
        {
            if (_attackInfo.result.hurt > 0)
            {
                OnHeal(_attackInfo.result.hurt);
            }
            else if (_attackInfo.result.hurt < 0)
            {
                if (_attackInfo.skillPhaseInfo != null)
                  _showDamage = (_attackInfo.skillPhaseInfo.ComboCount != 0);
                if (_attackInfo.result.hurt < _originalHurt)
                {
                    _attackInfo.result.attackResult = EAttackResult.Resist;
                }
                OnHurt(_attackInfo.result.hurt, _attackInfo.result.attackResult, _attackInfo.result.enhanceDamageBuffId, _showDamage);
            }

            // Phase buffs, dots and shields go to this target, and the Caster lists go to the
            // attacker, all with the attacker as source.
            if (_attackInfo.skillPhaseInfo != null)
            {
                for (int i = 0; i < _attackInfo.skillPhaseInfo.Buffs.Count; i++)
                {
                    BuffMgr.AddBuff(_attackInfo.skillPhaseInfo.Buffs[i], _attackInfo.casterActor);
                }

                for (int i = 0; i < _attackInfo.skillPhaseInfo.Dots.Count; i++)
                {
                    DotMgr.Add(_attackInfo.skillPhaseInfo.Dots[i], _attackInfo.casterActor.ActorData);
                }

                for (int i = 0; i < _attackInfo.skillPhaseInfo.Shields.Count; i++)
                {
                    ShieldMgr.Add(_attackInfo.skillPhaseInfo.Shields[i], _attackInfo.casterActor.ActorData);
                }

                // caster
                for (int i = 0; i < _attackInfo.skillPhaseInfo.CasterBuffs.Count; i++)
                {
                    _attackInfo.casterActor.ActorData.BuffMgr.AddBuff(_attackInfo.skillPhaseInfo.CasterBuffs[i], _attackInfo.casterActor);
                }

                for (int i = 0; i < _attackInfo.skillPhaseInfo.CasterDots.Count; i++)
                {
                    _attackInfo.casterActor.ActorData.DotMgr.Add(_attackInfo.skillPhaseInfo.CasterDots[i], _attackInfo.casterActor.ActorData);
                }

                for (int i = 0; i < _attackInfo.skillPhaseInfo.CasterShields.Count; i++)
                {
                    _attackInfo.casterActor.ActorData.ShieldMgr.Add(_attackInfo.skillPhaseInfo.CasterShields[i], _attackInfo.casterActor.ActorData);
                }
            }
        }

        // Team skill energy grows for team members by the limit times comboHurtM times (|hurt| /
        // MaxHp) / 3 times (1 + bonus / 1e4). 300 of 900 HP with no bonus adds limit * comboHurtM
        // / 9. Heals count too, since the absolute value is used.
        if (Singleton<DungeonMgr>.Instance.TeamSkillAllowable && Singleton<PlayerMgr>.Instance.GetSecondHero() != null &&
            Singleton<PlayerMgr>.Instance.IsTeamPlayer(this.actor.ActorData.refdata.Id))
        {
            NewTeamSkillMgr.Instance.TeamEnergy += (int)(NewTeamSkillMgr.Instance.TeamEnergyUpperLimit * NewTeamSkillMgr.comboHurtM * (((float)Mathf.Abs(_attackInfo.result.hurt) / (float)this.Properties.MaxHp.Value) / 3.0f) * (1f + Properties.TeamSkillEnergeBounus / 1e4f));
        }
    }

    // 处理受击额外效果
    void DealSkillExtraEffectBeforeHurt(AttackInfo _attackInfo)
    {
        // Parameters come from extraEffectVals split on ';'. A value that fails to parse leaves 0,
        // and an index beyond the split parts throws.
        if (_attackInfo.skillPhaseInfo == null) return;

        float _val1 = 0;
        float _val2 = 0;
        UnderControl _ctrlEffect;
        string[] _vals;
        _vals = _attackInfo.skillPhaseInfo.extraEffectVals.Split(new char[] { ';' });
        switch (_attackInfo.skillPhaseInfo.extraEffectType)
        {
            // 距离越远，造成越高伤害
            case AttackExtraEffectType.hurtByDis:
                // Hurt scales with distance: 5 units and 0.1 give hurt * 1.5.
                float.TryParse(_vals[0], out _val1);
                // Full 3D distance, unlike GetDistance, which uses only x and z.
                float _dis = Vector3.Distance(_attackInfo.casterActor.Position, this.Position);
                _attackInfo.result.hurt = (int)(_attackInfo.result.hurt * (1 + _dis * _val1));
                break;

            // 攻击减怒气
            case AttackExtraEffectType.reduceAnger:
                // Rage is lowered by the value, floored at 0 and truncated to int.
                float.TryParse(_vals[0], out _val1);
                _val2 = __rage.Value;
                _val2 -= _val1;
                if (_val2 < 0)
                {
                    _val2 = 0;
                }
                __rage.Value = (int)_val2;
                break;

            // 嘲讽魂被攻击减怒气
            case AttackExtraEffectType.reduceAngerTauntBySelf:
                // Rage is lowered only when the attacker is the one that applied the active
                // Taunted effect, matched by instance id.
                IUnderControl _tauntEffect = actor.UnderControlMgr.GetEffect(UnderControl.Taunted);
                if (_tauntEffect != null && _tauntEffect.Caster != null && _tauntEffect.Caster.InstId == _attackInfo.casterActor.InstId)
                {
                    float.TryParse(_vals[0], out _val1);
                    _val2 = __rage.Value;
                    _val2 -= _val1;
                    if (_val2 < 0)
                    {
                        _val2 = 0;
                    }
                    __rage.Value = (int)_val2;
                }
                break;

            // 对血量较低的目标伤害提高
            case AttackExtraEffectType.addHurtWhenHpLowerThenTarget:
                // Applies when the attacker's HP fraction is below this target's.
                if (IsCasterHpPerLessThanTarget(_attackInfo.casterActorInfo))
                {
                    float.TryParse(_vals[0], out _val1);
                    _attackInfo.result.hurt = (int)(_attackInfo.result.hurt * (1 + _val1));
                }
                break;

            // 对血量较低的目标控制持续时间增加
            case AttackExtraEffectType.addControlDurationWhenHpLowerThenTarget:
                if (IsCasterHpPerLessThanTarget(_attackInfo.casterActorInfo))
                {
                    // Enum.Parse throws if the first value is not an UnderControl name; a duration
                    // of 0 adds nothing.
                    _ctrlEffect = (UnderControl)System.Enum.Parse(typeof(UnderControl), _vals[0]);
                    float.TryParse(_vals[1], out _val1);
                    if (_val1 != 0)
                    {
                        actor.UnderControlMgr.AddUnderControl(_ctrlEffect, _val1, _attackInfo.casterActor, _attackInfo.skillPhaseInfo.CtrlEffectId);
                    }
                }
                break;

            // 灼烧层数增加控制持续时间
            case AttackExtraEffectType.addControlDurationByDotLayer:
                // Duration is the value times the number of burn dots: 0.5 with 3 layers gives
                // 1.5.
                ActorDotPile _dotPile = this.DotMgr.GetDotPile(DotType.Burn);
                if (_dotPile != null)
                {
                    _ctrlEffect = (UnderControl)System.Enum.Parse(typeof(UnderControl), _vals[0]);
                    float.TryParse(_vals[1], out _val1);
                    _val1 *= _dotPile.DotList.Count;
                    if (_val1 != 0)
                    {
                        actor.UnderControlMgr.AddUnderControl(_ctrlEffect, _val1, _attackInfo.casterActor, _attackInfo.skillPhaseInfo.CtrlEffectId);
                    }
                }
                break;
        }
    }

    // 目标剩余血量百分比是否小于攻击方剩余百分比
    bool IsCasterHpPerLessThanTarget(ActorInfo _actor_info)
    {
        // True when the caster's HP fraction is below this actor's: caster 300/1000 = 0.3 and
        // target 600/1000 = 0.6 gives true.
        float _target_info_hp_per = _actor_info.Properties.Hp.Value * 1f / _actor_info.Properties.MaxHp.Value;
        float _cur_hp_per = this.Properties.Hp.Value * 1f / this.Properties.MaxHp.Value;
        return _cur_hp_per > _target_info_hp_per;
    }

    // 大招死亡后，清除技能CD影响
    void DealSkillExtraEffectWhenDead(AttackInfo _attackInfo)
    {
        // Only reduceCdWhenKill acts here; it sets the caster's cooldown for the killing skill to
        // 0.
        if (_attackInfo.skillPhaseInfo == null) return;
        ActorSkillInfo _casterSkillInfo;

        switch (_attackInfo.skillPhaseInfo.extraEffectType)
        {
            case AttackExtraEffectType.reduceCdWhenKill:
                _casterSkillInfo = _attackInfo.casterActor.ActorData.SkillMgr.GetSkillInfo(_attackInfo.skillInfo.Id);
                _casterSkillInfo.SetSkillCDTime(0);
                break;
        }
    }
    #endregion

    /// <summary>
    /// Applies values that were computed elsewhere: hurt is added to HP and _superArmorDamage is
    /// added to super armor, so both arrive signed. HP is not floored. A kill only sets the Dead
    /// state and shows no number; a hurt of 0 goes to OnHurt.
    /// </summary>
    public void NetDealHurt(int _hurt, int _superArmorDamage, EAttackResult _attackRes, List<int> _buffId, bool _showDmg)
    {
        actor.StopRecoverSuperArmorStep();

        if (actor.LifeBar == null)
        {
            actor.InitLifeBar(false, string.Empty);
        }
        Properties.Hp.Value += _hurt;
        // Added here, whereas DealAttacked subtracts result.superArmorDamage.
        Properties.SuperArmor.Value += _superArmorDamage;
        if (IsDead())
        {
            actor.SetActorState(EActorBodyState.Dead, false);
        }
        else if (_hurt <= 0)
        {
            OnHurt(_hurt, _attackRes, _buffId, _showDmg);
        }
        else
        {
            OnHeal(_hurt, _showDmg);
        }
    }

    #region UI相关
    /// <summary>
    /// Returns 0 when no actor is attached.
    /// </summary>
    public virtual int GetSkillIdFromSkillIndex(int _skillIndex)
    {
        return (this.Actor == null) ? 0 : this.Actor.GetSkillIdFromSkillIndex(_skillIndex);
    }

   

    // 显示飘血
    protected void ShowHurtNum(int _value, EAttackResult _eAttRes, int _buffId)
    {
        Actor.ShowDamageNum(_value, _eAttRes, _buffId);
    }

    // 显示飘治疗
    protected void ShowHealNum(int _hp)
    {
        Actor.ShowHealNum(_hp);
    }
    #endregion

    #region 外部接口
    /// <summary>
    /// Keeps the property model and the Actor component in step with the same change.
    /// </summary>
    public void ChangeProp(ActorPropertyType _type, int _value)
    {
        Properties.Add(_type, _value);
        Actor.ChangeProp(_type, _value);
    }

    /// <summary>
    /// Does nothing for a dead or detached actor. Otherwise it queues a pooled AttackInfo with a
    /// positive hurt, result type Buff and no hit effect on the actor's AttackedDeal, so the heal
    /// is handled later rather than here.
    /// </summary>
    public void HealByBuff(BuffEffect _buffEffect, int _hp)
    {
        if (IsDead() || Actor == null)    // 角色已经死亡
        {
            return;
        }

        // The hit direction is 0 and the position is the target's own.
        AttackInfo info = AttackInfo.Spawn();
        info.casterActorInfo = _buffEffect.Caster;
        info.casterActor = _buffEffect.Caster.Actor;
        info.hitDir = 0;
        info.hitPos = Actor.Position;
        if (Actor.AttackedDeal != null)
        {
            info.result.attackResult = EAttackResult.Buff;
            info.result.hitEffect = EHitEffect.None;
            info.result.hurt = _hp;
            Actor.AttackedDeal.PushAttacked(info);
        }
    }

    /// <summary>
    /// Same as HealByBuff, but the damage is queued as a negative hurt.
    /// </summary>
    public void HurtByBuff(BuffEffect _buffEffect, int _damage)
    {
        if (IsDead() || Actor == null)    // 角色已经死亡
        {
            return;
        }

        AttackInfo info = AttackInfo.Spawn();
        info.casterActorInfo = _buffEffect.Caster;
        info.casterActor = _buffEffect.Caster.Actor;
        info.hitDir = 0;
        info.hitPos = Actor.Position;
        if (Actor.AttackedDeal != null)
        {
            info.result.attackResult = EAttackResult.Buff;
            info.result.hitEffect = EHitEffect.None;
            info.result.hurt = -_damage;
            Actor.AttackedDeal.PushAttacked(info);
        }
    }

    /// <summary>
    /// Adds directly to HP and shows the heal, without the attack pipeline; it does nothing but log
    /// for a dead or detached actor.
    /// </summary>
    public void HealBySelf(int _chgHp)
    {
        if (IsDead() || Actor == null)
        {
            CatDebugger.LogError("角色已经死亡");
            return;
        }

        // A negative value is logged but still applied below.
        if (_chgHp < 0)
        {
            CatDebugger.LogError("治疗值小于零");
        }

        Properties.Hp.Value += _chgHp;
        OnHeal(_chgHp, true);

    }

    /// <summary>
    /// Subtracts directly from HP with no floor or shields and does nothing when already dead.
    /// </summary>
    public void HurtBySelf(int _hurt)
    {
        if (IsDead() || Actor == null)
        {
            return;
        }

        Properties.Hp.Value -= _hurt;

        // OnHurt receives the positive amount here, the opposite sign to DealAttacked, so the
        // shown number and the callback value are flipped relative to that path.
        OnHurt(_hurt, EAttackResult.Normal, null, true);
    }

    // 血量强制归零用于关卡击杀死亡
    public void DeadPropertiesHp()
    {
        // Only sets HP; no number, callback or death state follows here.
        Properties.Hp.Value = 0;
    }

    // 自杀，只在关卡中能用
    public void DeadBySelf()
    {
        // Removes exactly the current HP through HurtBySelf, so the number and OnHurt callbacks
        // fire; it does nothing when already dead.
        HurtBySelf(Properties.Hp.Value);
    }

    /// <summary>
    /// Returns false when no actor is attached, otherwise whatever the actor's queue reports.
    /// </summary>
    public bool PushAct(ActionCmd _cmd)
    {
        if (actor != null)
        {
            return actor.PushAct(_cmd);
        }

        return false;
    }

    // 敌人判定
    public bool IsEnemy(ActorInfo actorInfo)
    {
        // Only GroupID is compared; CanAttackTarget uses the same rule.
        return GroupID != actorInfo.GroupID;
    }

    public bool CanAttackTarget(ActorInfo actorInfo)
    {
        return IsEnemy(actorInfo);
    }

    // 获取距离的平方（xz平面）
    public float GetSqrDistance(Vector3 _pos)
    {
        // Ignores height; the target pickers compare squared values to avoid square roots.
        return VectorUtil.GetSqrMagnitudeFromXZ(Position, _pos);
    }

    // 获取距离（xz平面）
    public float GetDistance(Vector3 _pos)
    {
        return VectorUtil.GetMagnitudeFromXZ(Position, _pos);
    }

    /// <summary>
    /// Also counts a missing Hp property as dead.
    /// </summary>
    public bool IsDead()
    {
        return Properties.Hp != null && Properties.Hp.Value > 0 ? false : true;
    }

    public bool IsSuperArmor()
    {
        return Properties.SuperArmor.Value > 0;
    }
    #endregion

    #region 清除系统debuff
    // 清除所有debuff
    public void Clear()
    {
        // Stops effects and pending actions but keeps enmity and callbacks; OnDead clears
        // callbacks separately.
        if (actorShadow != null)
        {
            Singleton<SFXPlay>.Instance.StopSfx(actorShadow);

        }

        BuffMgr.Clear();
        DotMgr.Clear();
        ShieldMgr.Clear();
        SkillMgr.Reset();
        SummonMgr.ClearAllSummon();
        actor.UnderControlMgr.DellAllUnderControl();
        HaloMgr.Clear();

        actor.ClearPresetActionCmdList();
        if (actor.ActionController != null)
        {
            actor.ActionController.ClearCommand();
        }
    }

    /// <summary>
    /// All three callback lists are emptied, including handlers added by other systems.
    /// </summary>
    public void ClearCallback()
    {
        ActionCallBack_OnHurt.Clear();
        ActionCallBack_BeforeHurt.Clear();
        ActionCallBack_OnDead.Clear();
    }

    //检查攻击目标的仇恨值，在某些情况下将会增加自己仇恨
    public float CheckDistanceEnmity(ActorInfo actorinfo)
    {
        // Player targets of class 2 score ((PhysAtk + MagicAtk) * 2.5 + Hp * 0.05) *
        // EnmityCoefficient: 600 attack, 2000 HP and 1.2 give 1920. A non-player, non-summon actor
        // scores defend towers and crystal lights at 150. Everything else scores 100.
        if (actorinfo.ActorType == EActorType.Player && actorinfo.refdata.Class == 2)
        {
            return ((actorinfo.Properties.PhysAtk + actorinfo.Properties.MagicAtk) * 2.5f + actorinfo.Properties.Hp.Value * 0.05f) * actorinfo.refdata.EnmityCoefficient;
        }
        else
        {
            if (ActorType != EActorType.Player && (actorinfo.ActorType == EActorType.DefendTower || actorinfo.ActorType == EActorType.CrystalLight) && !actor.IsSummonActor)
            {
                return 150;
            }
        }
        return 100;
    }

    //清除所有仇恨列表
    public void ClearEnmity()
    {
        EnmityList.Clear();
    }

    //处理复杂情况的仇恨调配
    public ActorInfo CheckEnmityList(ActorInfo actorinfo, float _scaler = 0f)
    {
        // Returns null when the given actor has no entry. Otherwise it collects living entries
        // whose enmity exceeds the given one's by at least its enmity times _scaler, then returns
        // the nearest of them.
        if (EnmityList.ContainsKey(actorinfo))
        {
            RelativelyEnmity _targetEnmity = new RelativelyEnmity();
            EnmityList.TryGetValue(actorinfo, out _targetEnmity);
            enmityKeysList.Clear();
            enmityKeysList.AddRange(EnmityList.Keys);
            sameEnmity.Clear();
            for (int i = 0; i < EnmityList.Count; i++)
            {
                // Target at 100 and _scaler 0.1: an entry needs at least 110; with _scaler 0 any
                // entry at or above 100 qualifies, including the target itself.
                if (EnmityList[enmityKeysList[i]].Enmity - _targetEnmity.Enmity >= _targetEnmity.Enmity * _scaler && !enmityKeysList[i].IsDead())
                {
                    sameEnmity.Add(enmityKeysList[i]);
                }

            }
            // Starting threshold on the squared xz distance minus the radius term; if no candidate
            // comes under it, null is returned.
            float tem_distance = 20000;
            ActorInfo tem_obj = null;
            for (int i = 0; i < sameEnmity.Count; i++)
            {
                if (sameEnmity[i] != null && sameEnmity[i].actor != null)
                {
                    float _distance = this.actor.ActorData.GetSqrDistance(sameEnmity[i].Position);
                    _distance -= BaseGameObject.GetRadiusBetweenTowObj(this.actor, sameEnmity[i].actor);
                    if (_distance < tem_distance)
                    {
                        tem_distance = _distance;
                        tem_obj = sameEnmity[i];
                    }
                }
            }
            return tem_obj;
        }
        else
        {
            return null;
        }
    }

    //选择最远的仇恨,仇恨一样处理：取最近
    public ActorInfo CheckEnmitfarthest(float __alertRange, bool isChang = true)
    {
        // Among living entries it picks the one with the largest squared xz distance, minus the
        // radius term, that is still inside the squared alert range and above 0. Returns null when
        // none qualifies.
        float tem_alert = __alertRange * __alertRange;
        float tem_distan = 0;
        ActorInfo tem_obj = null;

        float highestEnmity = 0;

        enmityKeysList.Clear();
        enmityKeysList.AddRange(EnmityList.Keys);
        for (int i = 0; i < EnmityList.Count; i++)
        {
            if (!enmityKeysList[i].IsDead())
            {
                float _distance = this.actor.ActorData.GetSqrDistance(enmityKeysList[i].Position);
                _distance -= BaseGameObject.GetRadiusBetweenTowObj(this.actor, enmityKeysList[i].actor);

                ActorInfo.RelativelyEnmity tem_enmity = EnmityList[enmityKeysList[i]];
                // The highest enmity is taken over all living entries, not only those in range.
                if (tem_enmity.Enmity > highestEnmity)
                {
                    highestEnmity = EnmityList[enmityKeysList[i]].Enmity;
                }

                // Strict comparisons, so an entry at exactly 0 or exactly the range limit is
                // skipped.
                if (_distance < tem_alert && _distance > tem_distan)
                {
                    tem_distan = _distance;
                    tem_obj = enmityKeysList[i];
                }
            }
        }

        if (tem_obj != null)
        {
            ActorInfo.RelativelyEnmity _lowestEnmity;
            EnmityList.TryGetValue(tem_obj, out _lowestEnmity);
            // With isChang the chosen entry's enmity is raised or lowered to that highest value,
            // tying it with the top entry.
            if (isChang)
            {
                _lowestEnmity.Enmity = highestEnmity * 1f;
                EnmityList[tem_obj] = _lowestEnmity;
            }
        }


        return tem_obj;
    }
    #endregion
}
