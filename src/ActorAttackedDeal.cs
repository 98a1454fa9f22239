/*
 * Turns an attack landing on an actor into damage, control effects and visible reactions.
 * RealAttackDealwith resolves a hit locally: it returns early in several cases such as
 * invincibility, then applies damage, control and skill-phase ids, and calls
 * DealAttackPresentation. NetRealAttackDealwith applies a result that arrives already computed,
 * first to the target and then to the caster. DealAttackPresentation blocks body reactions when a
 * shield covers the damage type. HitPresentation picks the next body state and hands the hit to
 * the matching AttackedDealState, and PlayHitSFX spawns a hit or shield effect. ShowHitEffect and
 * Update share a flag and a start time to flash a shader property briefly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Actor 受击
/// </summary>
[RequireComponent(typeof(Actor))]
public class ActorAttackedDeal : UnderAttackDealwithBase
{
    //是否定对象 处理状态时输出状态Log信息
    public bool PrintStateInfo;
    //受击点
    public Transform hitPos;

    /// <summary>
    /// 受击处理状态
    /// </summary>
    public List<AttackedDealState> attackedDealStateList = new List<AttackedDealState>();

    /// <summary>
    /// 当前的Actor
    /// </summary>
    [System.NonSerialized]
    public GameObject placeholderGO;

    /// <summary>
    /// 下一个状态
    /// </summary>
    EActorBodyState nextAtkDealState = EActorBodyState.None;

    /// <summary>
    /// Exposed through WaitForHitPresent. Within this class it is only ever set to true, by
    /// HitPresentation, when a processor ran for a state other than the actor's current one.
    /// </summary>
    bool __waitForHitPresent = false;

    /// <summary>
    /// Last plain hit effect spawned by PlayHitSFX. A new hit stops and replaces it, and
    /// OnHitEffectPlayCompelete clears it when it finishes, so only one is tracked at a time.
    /// </summary>
    EffectCtrl _current_hit_effect;
    /// <summary>
    /// Shield-hit counterpart of _current_hit_effect, replaced and cleared the same way through
    /// OnShieldHitEffectPlayCompelete.
    /// </summary>
    EffectCtrl _current_shield_effect;


    // Hit Shader Attribute
    int __hitHitPropertyId = -1;
    /// <summary>
    /// Length in seconds of the flash window checked in Update. It is static, so every actor shares
    /// the same duration.
    /// </summary>
    static float __hitColorDuration = 0.2f;
    /// <summary>
    /// Time.time at the last ShowHitEffect call. Update measures the flash window from this value,
    /// so a new hit restarts the window.
    /// </summary>
    float m_HitEffectBeganTime = 0f;
    // Hit Shader Attribute End

    /// <summary>
    /// 根据action类型得到处理状态
    /// </summary>
    /// <param name="_actorBodyState"></param>
    /// <returns></returns>
    public AttackedDealState GetStateProcessor(EActorBodyState _actorBodyState)
    {
        // Linear scan that returns the first entry whose BodyState matches. If the same state is
        // listed twice, the later entry is never returned. Null means no processor is configured
        // for that state.
        for (int i = 0; i < attackedDealStateList.Count; i++)
        {
            if (attackedDealStateList[i].BodyState == _actorBodyState)
                return attackedDealStateList[i];
        }

        return null;
    }

    /// <summary>
    /// Initialised in Init from GeneralDefine's default value.
    /// </summary>
    public float LieDuration
    {
        get;
        set;
    }

    /// <summary>
    /// True while the hit flash is active. Update clears it when the window ends, and
    /// DoShowHitEffect clears it when its curve runs out.
    /// </summary>
    bool hitEffectShowed = false;
    /// <summary>
    /// Built in Init with the stage curve captured at Awake time. Only DoShowHitEffect steps it.
    /// </summary>
    exTimebasedCurve hitEffectCurve;

    public exTimebasedCurveInfo HitEffectCurve
    {
        // Returns a value only when the current stage is a DungeonStage. Otherwise it returns
        // null, which makes DoShowHitEffect exit without touching the material.
        get
        {
            DungeonStage stage= Singleton<StageMgr>.Instance.Stage as DungeonStage;
            if (stage != null)
                return stage.HitEffectCurve;
            return null;
        }
    }

    void Init()
    {
        LieDuration = GeneralDefine.Instance.DefaultLieDurtaion;
        hitEffectCurve = new exTimebasedCurve();
        hitEffectCurve.data = this.HitEffectCurve;
        // RequireComponent(typeof(Actor)) puts an Actor on the same object, so this cache is
        // filled before any hit is handled.
        actorCache = transform.GetComponent<Actor>();
        _current_hit_effect = null;
    }

    protected override void Awake()
    {
        base.Awake();

        Init();
    }

    protected override void Start()
    {
        base.Start();
    }

    public void PreloadResource()
    {
        // Preloads one instance of the blood effect. PlayBloodEffect plays only when the pool for
        // that name reports an available instance.
        Singleton<LocalAssetMgr>.Instance.PreLoadEffect(GeneralDefine.MobBloodEffectName, 1);
    }
    /// <summary>
    /// 战斗受击逻辑
    /// </summary>
    /// <param name="_attackInfo"></param>
    protected override void RealAttackDealwith(AttackInfo _attackInfo)
    {
        // In UGC mode, a barrack actor that is protecting ignores the hit entirely, before any
        // damage or Hold removal.
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode)
        {
            if (actorCache is BarrackActor)
            {
                if (actorCache.IsProtecting)
                    return;
            }
        }
        // Invincibility and a running boss show drop the hit before any damage is calculated.
        if (actorCache.IsInvincible() || Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().IsInBossShow)
            return;

        if (actorCache.CastingTeamSkill)
        {
            // 蓄力技能释放过程中，不会收到攻击
            return;
        }

        // UGC buildings skip the blind check. For other casters, a blinded caster whose current
        // skill is found in normalAttackInfoDict shows Miss and deals nothing.
        if (_attackInfo.casterActor.ActorType != EActorType.UGCBuild)
        {
            if (_attackInfo.casterActor.UnderControlMgr.HasUnderControl(UnderControl.Blind))
            {
                if (_attackInfo.casterActor.ActorData.SkillMgr.normalAttackInfoDict.ContainsKey(_attackInfo.casterActor.GetCurrentSkillId()))
                {
                    // 使用普通攻击飘MISS字热
                    Singleton<HeadUpNoticeMgr>.Instance.RequireHeadUpNotice(actorCache, GameMessage.GetLang("Miss"));
                    return;
                }


            }
        }


        // Hold is removed on every hit that gets past the early returns, before damage is applied.
        actorCache.UnderControlMgr.DelUnderControl(UnderControl.Hold);

        // ActorData computes the full result. Without it, the result is copied straight from
        // hitData with damage negated, for example damage 30 gives hurt -30. That negative value
        // is what DealAttackPresentation checks to show the flash.
        if (actorCache.ActorData != null)
        {
            actorCache.ActorData.DealAttacked(_attackInfo);
        }
        else
        {
            _attackInfo.result.attackResult = EAttackResult.Normal;
            _attackInfo.result.hitEffect = _attackInfo.hitData.hitEffect;
            _attackInfo.result.hurt = -_attackInfo.hitData.damage;
            _attackInfo.result.superArmorDamage = _attackInfo.hitData.SuperArmorDamage;
        }

        // Defend towers take damage but get no control effect, no buff or dot ids and no
        // presentation.
        if (actorCache.ActorType == EActorType.DefendTower)
        {
            return;
        }

        RefSkillPhase skillPhaseInfo = _attackInfo.skillPhaseInfo;

        // Control effects are applied only when the phase defines one. The phase's buff and dot
        // ids are appended to the result here rather than applied to the actor.
        if (skillPhaseInfo != null)
        {
            if (skillPhaseInfo.EffectType != UnderControl.None)
            {
                if (actorCache.UnderControlMgr != null)
                    actorCache.UnderControlMgr.AddUnderControl(skillPhaseInfo.EffectType, skillPhaseInfo.LastTime, _attackInfo.casterActor, skillPhaseInfo.CtrlEffectId);
            }

            _attackInfo.result.buffIds.AddRange(_attackInfo.skillPhaseInfo.Buffs);
            _attackInfo.result.dotIds.AddRange(_attackInfo.skillPhaseInfo.Dots);
        }

        //接受击特效
        if (_attackInfo.hitData != null)
            DealAttackPresentation(_attackInfo);
    }

    /// <summary>
    /// 多人  服务器判定
    /// </summary>
    /// <param name="_attackInfo"></param>
    protected override void NetRealAttackDealwith(AttackInfo _attackInfo)
    {
        // Unlike RealAttackDealwith, this path has none of the invincibility, boss-show or blind
        // early exits. It applies the given result as it stands.
        AttackResultInfo result = _attackInfo.result;
        ActorInfo actor = actorCache.ActorData;
        Actor caster = _attackInfo.casterActor;
        ActorInfo casterInfo = _attackInfo.casterActorInfo;
        #region 受伤者处理
        // The last argument is true only when a skill phase is present and its ComboCount is
        // non-zero.
        actor.NetDealHurt(result.hurt, result.superArmorDamage, result.attackResult, _attackInfo.result.enhanceDamageBuffId, _attackInfo.skillPhaseInfo != null && !(_attackInfo.skillPhaseInfo.ComboCount == 0));
        // A locally dead target has its hit effect forced to KnockDead, so presentation plays the
        // Dead state.
        if (actor.IsDead())
        {
            result.hitEffect = EHitEffect.KnockDead;
        }
        else
        {
            // The server says dead but local health disagrees: the actor is killed locally to
            // resync. Buffs, dots, shields and control from this result are then skipped.
            if (result.dead == true)
            {
                //同步错误
                CatDebugger.Log("受施者血量不同步");
                actor.DeadBySelf();
            }
            else
            {
                for (int i = 0; i < result.buffIds.Count; i++)
                {
                    actor.BuffMgr.AddBuff(_attackInfo.result.buffIds[i], actorCache);
                }
                for (int i = 0; i < result.dotIds.Count; i++)
                {
                    actor.DotMgr.Add(result.dotIds[i], casterInfo);
                }
                for (int i = 0; i < result.shieldsIds.Count; i++)
                {
                    actor.ShieldMgr.Add(result.shieldsIds[i], casterInfo);
                }
                //控制态由攻击方客户端通知受方客户端，受方服务器进行验证，
                if (result.underControl != UnderControl.None)
                {
                    // The duration arrives in seconds and is multiplied by 1000, for example 1.5
                    // becomes 1500.
                    actorCache.UnderControlMgr.AddUnderControl(result.underControl, result.controlDurationSec * 1000, caster, _attackInfo.skillPhaseInfo.CtrlEffectId);
                }
            }
        }
        //增加Miss标志
        if (_attackInfo.hitData != null)
        {
            // Miss shows only for a blinded caster's normal attack that did exactly 0 hurt. In
            // every other case Hold is removed and presentation plays, and both happen only when
            // hitData is present.
            if (_attackInfo.casterActor.UnderControlMgr.HasUnderControl(UnderControl.Blind)
                && _attackInfo.casterActor.ActorData.SkillMgr.normalAttackInfoDict.ContainsKey(_attackInfo.casterActor.GetCurrentSkillId())
                && result.hurt == 0)
            {
                // 使用普通攻击飘MISS字热
                Singleton<HeadUpNoticeMgr>.Instance.RequireHeadUpNotice(actorCache, GameMessage.GetLang("Miss"));
            }
            else
            {
                actorCache.UnderControlMgr.DelUnderControl(UnderControl.Hold);
                DealAttackPresentation(_attackInfo);
            }
        }
        #endregion
        #region 攻击者处理
        // Leech heals the caster by the result value as given.
        if (result.leech != 0)//加血效果由攻击方客户端表现，服务计算，服务器通知受方客户端，受方计算，验证，攻击方表现。
        {
            casterInfo.HealBySelf(result.leech);
 
        }
        if (result.reflect!=0)//反射效果  由于多人较复杂，改为攻击方客户端预判，带到服务器验证，
        {
            // Reflect is passed negated, for example a reflect of 20 reaches HurtBySelf as -20.
            casterInfo.HurtBySelf(-result.reflect);

        }
        // The caster side mirrors the target side: a server-dead caster that is still alive
        // locally is killed, and otherwise the caster buffs, dots and shields are added.
        if (!casterInfo.IsDead())
        {
            if (result.casterDead == true)
            {
                //同步错误
                CatDebugger.Log("释放者血量不同步");
                casterInfo.DeadBySelf();
            }
            else
            {
                for (int i = 0; i < result.casterBuffIds.Count; i++)
                {
                    casterInfo.BuffMgr.AddBuff(_attackInfo.result.casterBuffIds[i], actorCache);
                }
                for (int i = 0; i < result.casterDotIds.Count; i++)
                {
                    casterInfo.DotMgr.Add(result.casterDotIds[i], casterInfo);
                }

                for (int i = 0; i < result.casterShieldsIds.Count; i++)
                {
                    casterInfo.ShieldMgr.Add(result.casterShieldsIds[i], casterInfo);
                }

            }
        }
        #endregion
    }

    /// <summary>
    /// 下一个受击状态
    /// </summary>
    public EActorBodyState NextAtkDealState
    {
        get { return nextAtkDealState; }
        set
        {
            // HitPresentation never resets this to None, so a value left from an earlier hit
            // carries over unless other code clears it.
            nextAtkDealState = value;
        }
    }

    public bool WaitForHitPresent
    {
        get { return __waitForHitPresent; }
        set { __waitForHitPresent = value; }
    }

    /// <summary>
    /// 击倒表现
    /// </summary>
    /// <param name="_attackInfo"></param>
    private void HitPresentation(AttackInfo _attackInfo)
    {
        // A hit with no effect produces no state change, no sound and no processor call.
        if (_attackInfo.result.hitEffect == EHitEffect.None)
            return;

        // 如果我们受击打断会的话被打断

        if (!actorCache.IsAcceptHitEffect())
        {
            return;
        }

        // Each effect maps to a body state unless the actor resists it, and a resisted effect
        // returns before any sound or presentation. A resisted KnockJuggled falls back to
        // Staggered instead. KnockDead has no resist check. IsCanSetNewState can still refuse each
        // state, and effects not listed here leave NextAtkDealState unchanged.
        switch (_attackInfo.result.hitEffect)
        {
            case EHitEffect.KnockJuggled:
                if (actorCache.ActorData.Properties.KnockJuggledResist)
                {
                    if (actorCache.IsCanSetNewState(EActorBodyState.Staggered))
                        NextAtkDealState = EActorBodyState.Staggered;
                }
                else
                {
                    if (actorCache.IsCanSetNewState(EActorBodyState.Juggled))
                        NextAtkDealState = EActorBodyState.Juggled;
                }
                break;
            case EHitEffect.KnockDown:
                if (actorCache.ActorData.Properties.KnockDownResist)
                {
                    return;
                }
                if (actorCache.IsCanSetNewState(EActorBodyState.KnockDown))
                    NextAtkDealState = EActorBodyState.KnockDown;
                break;
            case EHitEffect.KnockFly:
                if (actorCache.ActorData.Properties.KnockFlyResist)
                {
                    return;
                }
                if (actorCache.IsCanSetNewState(EActorBodyState.KnockFly))
                    NextAtkDealState = EActorBodyState.KnockFly;
                break;
            case EHitEffect.KnockDead:
                if (actorCache.IsCanSetNewState(EActorBodyState.Dead))
                    NextAtkDealState = EActorBodyState.Dead;
                break;
            case EHitEffect.Hurt:
                if (actorCache.ActorData.Properties.StaggerResist)
                {
                    return;
                }
                if (actorCache.IsCanSetNewState(EActorBodyState.Staggered))
                    NextAtkDealState = EActorBodyState.Staggered;
                break;
            case EHitEffect.KnockBack:
                if (actorCache.ActorData.Properties.KnockBackResist)
                {
                    return;
                }
                if (actorCache.IsCanSetNewState(EActorBodyState.KnockBack))
                    NextAtkDealState = EActorBodyState.KnockBack;
                break;
            case EHitEffect.BlackHole:
                if (actorCache.ActorData.Properties.BlackHoleResist)
                {
                    return;
                }
                if (actorCache.IsCanSetNewState(EActorBodyState.BlackHole))
                    NextAtkDealState = EActorBodyState.BlackHole;
                break;

        }

        // The hit sound keys off NextAtkDealState, which may still hold an earlier value.
        if (NextAtkDealState != EActorBodyState.None)
        {
            if(!string.IsNullOrEmpty(actorCache.ActorData.Refdata.HitedSound))
                FMODBankManager.GetInstances().PlayOneShot(actorCache.ActorData.Refdata.HitedSound, actorCache.Position);
        }

        // A knocked-down actor hit with no new state moves to Lie, so hits on a downed actor play
        // the lying reaction.
        if (actorCache.ActorState == EActorBodyState.KnockDown && NextAtkDealState == EActorBodyState.None)
        {
            NextAtkDealState = EActorBodyState.Lie;
        }

        // With no next state, the current state's processor plays its hurt presentation again.
        EActorBodyState currState = NextAtkDealState;

        if (currState == EActorBodyState.None)
        {
            currState = actorCache.ActorState;
        }


        // 天霸强制表现成 普通受击
        if (_attackInfo.skillInfo != null && _attackInfo.skillInfo.Force && actorCache.GetCurrentAnimatorState() is TeamSkillState && actorCache.ActorState == EActorBodyState.KnockFly)
        {
            // A forced skill hitting an actor that is knocked flying while in a TeamSkillState is
            // presented as Juggled.
            currState = EActorBodyState.Juggled;
        }

        // If no processor matches currState, nothing plays and the wait flag is left untouched.
        for (int i = 0; i < attackedDealStateList.Count; i++)
        {
            if (attackedDealStateList[i].BodyState == currState)
            {
                attackedDealStateList[i].HurtPresentation(_attackInfo);
                if (actorCache.ActorState != currState)
                    __waitForHitPresent = true;
                break;
            }
        }
    }
    void DealAttackPresentation(AttackInfo _attackInfo)
    {
        // A failed result skips everything, including PlayHitSFX.
        if (_attackInfo.result.IsSucceed() == false)
        {
            return;
        }

        // Body reactions need either no skillInfo or no shield covering the damage type. Magic
        // damage is blocked by a mag or phyMag shield, physical damage by phy or phyMag, and Both
        // only by phyMag. PlayHitSFX runs whether or not a shield blocks.
        if (_attackInfo.skillInfo == null || (
            _attackInfo.skillInfo.SkillDmgType == SkillDmgType.MagicDmg && !actorCache.ActorData.ShieldMgr.Has(ShieldType.mag) && !actorCache.ActorData.ShieldMgr.Has(ShieldType.phyMag)

                                                || (_attackInfo.skillInfo.SkillDmgType == SkillDmgType.PhysDmg && !actorCache.ActorData.ShieldMgr.Has(ShieldType.phy) && !actorCache.ActorData.ShieldMgr.Has(ShieldType.phyMag))
                                                || (_attackInfo.skillInfo.SkillDmgType == SkillDmgType.Both && !actorCache.ActorData.ShieldMgr.Has(ShieldType.phyMag))))
        {
            // The flash needs real damage, meaning negative hurt, or a non-zero super-armor hit.
            if (_attackInfo.result.hurt < 0 || _attackInfo.result.superArmorDamage != 0)
            {
                ShowHitEffect();
            }

            if (_attackInfo.result.hitEffect != EHitEffect.None)
            {
                HitPresentation(_attackInfo);

            }
        }
        // 播放受击特效
        PlayHitSFX(_attackInfo);
    }



    // 播放受击特效
    protected void PlayHitSFX(AttackInfo _attackInfo)
    {
        // 检查当前技能受击描述是否有效
        if (string.IsNullOrEmpty(_attackInfo.hitData.hitEffectName)) return;

        // 计算受击方向
        Quaternion hitRotation = Quaternion.identity;
        // A zero direction keeps identity, because LookRotation cannot build a rotation from a
        // zero vector.
        if (_attackInfo.hitDir_by_sp != Vector3.zero)
        {
            hitRotation = Quaternion.LookRotation(_attackInfo.hitDir_by_sp);
        }

        GameObject effectObj = null;

        Vector3 vHitPos = _attackInfo.hitPos;

        // The first shield found wins, checked in the order hit, mag, phy, phyMag, sArm. A missing
        // ActorData leaves it null.
        ShieldEffect shieldEffectInfo = actorCache.ActorData != null ? actorCache.ActorData.ShieldMgr.Get(ShieldType.hit) : null;

        if (shieldEffectInfo == null && actorCache.ActorData != null)
        {
            shieldEffectInfo = actorCache.ActorData.ShieldMgr.Get(ShieldType.mag);
            if (shieldEffectInfo == null)
            {
                shieldEffectInfo = actorCache.ActorData.ShieldMgr.Get(ShieldType.phy);
                if (shieldEffectInfo == null)
                {
                    shieldEffectInfo = actorCache.ActorData.ShieldMgr.Get(ShieldType.phyMag);
                    if (shieldEffectInfo == null)
                    {
                        shieldEffectInfo = actorCache.ActorData.ShieldMgr.Get(ShieldType.sArm);
                    }
                }
            }
        }




        if (shieldEffectInfo != null)
        {
            if (!string.IsNullOrEmpty(shieldEffectInfo.RefData.hitedEffectString))
            {
                // The previous shield effect is unsubscribed before it is stopped, so its
                // completion callback cannot clear the new one.
                if (_current_shield_effect != null)
                {
                    _current_shield_effect.EffectCompleteEvent -= OnShieldHitEffectPlayCompelete;
                    SFXPlay.Instance.StopSfx(_current_shield_effect.gameObject);
                    _current_shield_effect = null;
                }

                // The shield effect is played on this object with a zero offset and turned to face
                // the caster.
                effectObj = Singleton<SFXPlay>.Instance.Play(gameObject, shieldEffectInfo.RefData.hitedEffectString, Vector3.zero, Quaternion.LookRotation(_attackInfo.casterActor.Position - actorCache.Position), actorCache.ActorData.Refdata.BuffScale);

                //查找到命名为OnHit的点
                Transform tranHitPos = effectObj.transform.Find("all/OnHit");

                //记录下这个位置，用于后面判定hitPos的地方
                vHitPos = effectObj.transform.TransformPoint(tranHitPos.localPosition);

                _current_shield_effect = effectObj.GetComponent<EffectCtrl>();
                if (_current_shield_effect != null)
                {
                    _current_shield_effect.EffectCompleteEvent += OnShieldHitEffectPlayCompelete;
                }
            }
        }
        else
        {
            // The previous plain hit effect is stopped and unsubscribed before the new one spawns.
            if (_current_hit_effect != null)
            {
                _current_hit_effect.EffectCompleteEvent -= OnHitEffectPlayCompelete;
                SFXPlay.Instance.StopSfx(_current_hit_effect.gameObject);
                _current_hit_effect = null;
            }
            // Only these three effect names receive the isPlayHitAudio flag. Other names use
            // PlayInPos's default.
            if (_attackInfo.hitData.hitEffectName == "E_Hit_Blade_1" || _attackInfo.hitData.hitEffectName == "E_Hit_Blunt_1" || _attackInfo.hitData.hitEffectName == "E_Combo_Hit_1")
            {
                effectObj = SFXPlay.Instance.PlayInPos(vHitPos, hitRotation, _attackInfo.hitData.hitEffectName, _attackInfo.isPlayHitAudio);
            }
            else
            {
                effectObj = SFXPlay.Instance.PlayInPos(vHitPos, hitRotation, _attackInfo.hitData.hitEffectName);
            }
            // An effect without EffectCtrl is not tracked, so the next hit will not stop it.
            _current_hit_effect = effectObj.GetComponent<EffectCtrl>();
            if (_current_hit_effect != null)
            {
                _current_hit_effect.EffectCompleteEvent += OnHitEffectPlayCompelete;
            }
        }
    }

    /// <summary>
    /// Runs from EffectCompleteEvent. A mismatch with the tracked effect is logged only. The
    /// handler then unsubscribes and clears the tracked effect regardless.
    /// </summary>
    void OnHitEffectPlayCompelete(EffectCtrl _effect_ctrl)
    {
        if (_current_hit_effect != null)
        {
            if (_current_hit_effect != _effect_ctrl)
            {
                CatDebugger.Log(string.Format("播放完成的受击特效 {0} 与缓存的受击特效 {1}不相同, 请检测", _effect_ctrl.name, _current_hit_effect.name));
            }
        }
        if (_effect_ctrl != null)
        {
            _effect_ctrl.EffectCompleteEvent -= OnHitEffectPlayCompelete;
        }
        _current_hit_effect = null;
    }

    /// <summary>
    /// Shield-effect version of OnHitEffectPlayCompelete with the same log, unsubscribe and clear
    /// steps.
    /// </summary>
    void OnShieldHitEffectPlayCompelete(EffectCtrl _effect_ctrl)
    {
        if (_current_shield_effect != null)
        {
            if (_current_shield_effect != _effect_ctrl)
            {
                CatDebugger.Log(string.Format("播放完成的受击特效 {0} 与缓存的受击特效 {1}不相同, 请检测", _effect_ctrl.name, _current_shield_effect.name));
            }
        }
        if (_effect_ctrl != null)
        {
            _effect_ctrl.EffectCompleteEvent -= OnShieldHitEffectPlayCompelete;
        }
        _current_shield_effect = null;
    }
    // 播放血液流动特效
    protected void PlayBloodEffect(AttackInfo _attackInfo)
    {
        // 检查配置的血液流动特效是否有效
        if (!string.IsNullOrEmpty(GeneralDefine.MobBloodEffectName))
        {
            // 检查血液流动特效是否有效
            exEffectPool bloodEffect = Singleton<LocalAssetMgr>.Instance.GetEffectPoolByName(GeneralDefine.MobBloodEffectName);
            // Plays only when the pool exists and has a free instance, so otherwise the blood
            // effect is skipped without notice. The effect faces from this actor toward the
            // caster.
            if (bloodEffect != null && bloodEffect.GetAvaliableCount > 0)
            {
                // 计算血液流动方向
                Vector3 bloodDir = _attackInfo.casterActor.transform.position - this.transform.position;
                Quaternion bloodQuaternion = Quaternion.identity;
                if (bloodDir != Vector3.zero)
                {
                    bloodQuaternion = Quaternion.LookRotation(bloodDir);
                }

                // 开始播放血液特效
                Singleton<SFXPlay>.Instance.PlayInPos(_attackInfo.hitPos, bloodQuaternion, GeneralDefine.MobBloodEffectName);
            }
        }
    }

    void Update()
    {
        // While the window lasts, the property is written as 1.2 every frame, then set to 0 once.
        // For example, a hit at t=10.0 flashes until 10.2, and a second hit at 10.1 extends it to
        // 10.3.
        if (hitEffectShowed)
        {
            if (Time.time - m_HitEffectBeganTime < __hitColorDuration)
            {
                actorCache.BodyRender.material.SetFloat(__hitHitPropertyId, 1.2f);
            }
            else
            {
                actorCache.BodyRender.material.SetFloat(__hitHitPropertyId, 0f);
                hitEffectShowed = false;
            }
        }
    }

    void ShowHitEffect()
    {
        // Resolves the property ID lazily, once per instance.
        if (__hitHitPropertyId == -1)
        {
            __hitHitPropertyId = Shader.PropertyToID("_Hit");
        }
        hitEffectShowed = true;
        m_HitEffectBeganTime = Time.time;
    }

    /// <summary>
    /// Curve-driven version of the flash. It sets the same hitEffectShowed flag that Update reads.
    /// </summary>
    IEnumerator DoShowHitEffect()
    {
        if (__hitHitPropertyId == -1)
        {
            __hitHitPropertyId = Shader.PropertyToID("_Hit");
        }

        if (actorCache == null || actorCache.BodyRender == null)
        {
            yield break;
        }

        // The curve data is null when Awake ran outside a DungeonStage, so nothing is shown.
        if (hitEffectCurve.data == null)
        {
            yield break;
        }

        hitEffectShowed = true;
        float currValue = 2f;

        while(true)
        {
            // Step advances the curve. A value returned on the step that reports time up is not
            // applied, and the property is reset to 0 after the loop.
            currValue = hitEffectCurve.Step();

            if(hitEffectCurve.IsTimeUp())
            {
                break;
            }
            actorCache.BodyRender.material.SetFloat(__hitHitPropertyId, currValue);
            yield return null;
        }

        actorCache.BodyRender.material.SetFloat(__hitHitPropertyId, 0f);
        hitEffectShowed = false;
    }
}
