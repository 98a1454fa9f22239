/*
 * Models one damage-absorbing shield on an actor. Initialize computes its capacity from caster or
 * target stats, plays its visual effects and hooks Update into GameTimer's update callbacks.
 * Damage lowers the capacity through ReduceShieldLife. Update ends the shield when its duration
 * elapses or the capacity reaches zero, optionally dealing area damage first, then hands it to the
 * actor's ShieldMgr.Remove. That call runs RemoveSelf, whose DoRemove unhooks Update and stops the
 * effects, so each Initialize must be paired with a removal.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShieldEffect
{
    public RefShield RefData;
    protected ActorInfo __Caster;//施法者
    protected ActorInfo __ActorInfo;

    private float __BeganTime;
    private float __life;
    //不会被反伤减少护盾值影响，只有护盾值消失的时候作为计算伤害的基数
    private float __recordLife;
    private GameObject __Effect;
    private GameObject __Head_Effect;
    private GameObject __Start_Effect;
    public ShieldEffect(RefShield _shield)
    {
        RefData = _shield;
    }
    /// <summary>
    /// 施法者
    /// </summary>
    public ActorInfo Caster { get { return __Caster; } }
    public int ShieldId { get { return RefData.id; } }
    public int GroupId { get { return RefData.group; } }
    /// <summary>
    /// Residual volume水盾残余量
    /// </summary>
    public float Life { get { return __life; } }
    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="_caster"></param>
    /// <param name="_target"></param>
    public void Initialize(ActorInfo _caster, ActorInfo _target)
    {
        __Caster = _caster;
        __ActorInfo = _target;
        __BeganTime = Time.time;
        // Any lifeFrom other than caster reads the target's stats.
        ActorInfo from = (RefData.lifeFrom != LifeFrom.caster ? _target : _caster);
        // A lifeBase not listed leaves the base at its current value, which is 0 for a new shield.
        switch (RefData.lifeBase)
        {
            case ShieldLifeBase.hpMax:
                __life = from.Properties.Get(ActorPropertyType.MaxHp).Value;
                break;
            case ShieldLifeBase.magAtk:
                __life = from.Properties.Get(ActorPropertyType.MagicAtk).Value;
                break;
            case ShieldLifeBase.magDef:
                __life = from.Properties.Get(ActorPropertyType.MagicDef).Value;
                break;
            case ShieldLifeBase.phyAtk:
                __life = from.Properties.Get(ActorPropertyType.PhysAtk).Value;
                break;
            case ShieldLifeBase.phyDef:
                __life = from.Properties.Get(ActorPropertyType.PhysDef).Value;
                break;
        }
     
        // Base times valPer percent plus a flat val: MaxHp 5000, valPer 20 and val 100 give 1100,
        // stored in both fields.
        __recordLife = __life = __life * RefData.valPer / 100 + RefData.val;
        RefBuffEffect BuffInfo = RefBuffEffect.GetRefData(RefData.effectId);
        if (BuffInfo != null)
        {
            if (!string.IsNullOrEmpty(BuffInfo.StartEffect))
            {
                __Start_Effect = Singleton<SFXPlay>.Instance.PlayBuffEffect(__ActorInfo.Actor.gameObject, BuffInfo.StartEffect, Vector3.zero, __ActorInfo.Refdata.BuffScale);
                __Start_Effect.SetActive(true);
            }
            if (!string.IsNullOrEmpty(BuffInfo.HeadEffect))
            {
                // The head effect sits on the mount point with the actor's BuffVector offset; the
                // other two are attached to the actor's own object.
                __Head_Effect = Singleton<SFXPlay>.Instance.PlayBuffEffect(__ActorInfo.Actor.MountPoint.gameObject, BuffInfo.HeadEffect, __ActorInfo.Refdata.BuffVector, __ActorInfo.Refdata.BuffScale, false, false);
                 __Head_Effect.SetActive(true);
            }
            if (!string.IsNullOrEmpty(BuffInfo.EffectName))
            {
                __Effect = Singleton<SFXPlay>.Instance.PlayBuffEffect(__ActorInfo.Actor.gameObject, BuffInfo.EffectName, Vector3.zero, __ActorInfo.Refdata.BuffScale);
                __Effect.SetActive(true);
            }
            if (__Effect != null)
            {
                __Effect.SetActive(true);
            }
        }
        // This registration is undone only in DoRemove.
        GameTimer.Instance.UpdateCallBack.Add(Update);
    }
    private void Update(float _delta)
    {
        // BindingType 1 keeps the main effect at the mount point plus the offset, facing the same
        // way as the main camera on each tick.
        if (__Effect != null && RefData.BindingType == 1)
        {
            __Effect.transform.position = __ActorInfo.Actor.MountPoint.position + __ActorInfo.Refdata.BuffVector;
            __Effect.transform.rotation = CameraManager.MainCamera.transform.rotation;
        }
        bool remove = false;
        // duration is in milliseconds, so 3000 ends the shield three seconds after Initialize.
        if (Time.time - __BeganTime >= RefData.duration / 1000f)
        {
            remove = true;
        }
        if (__life <= 0)
        {
            remove = true;
            if (RefData.damagePer > 0)
            {
                //这里应该是伤害
                EFighterType actorType = __Caster.FighterType == EFighterType.Attacker ? EFighterType.Defencer : EFighterType.Attacker;
                // Targets are the other fighter side within range of the caster's position, while
                // the attack is credited to the shielded actor. Damage uses the initial capacity,
                // so 1100 with damagePer 5000 deals 550 to each target.
                List<ActorInfo> list = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr.GetRangeActorInfo((int)actorType, __Caster.Position, RefData.range);
                int damage = (int)(__recordLife * RefData.damagePer * 0.0001f);
                for (int i = 0; i < list.Count; i++)
                {
                    AttackInfo attackInfo = AttackInfo.Spawn();
                    attackInfo.casterActor = __ActorInfo.Actor;
                    attackInfo.casterActorInfo = __ActorInfo;
                    attackInfo.hitData = new HitData();
                    attackInfo.hitData.effectTargetType = HitEffectTargetType.Enemy;
                    attackInfo.hitData.damage = damage;
                    list[i].Actor.AttackedDeal.PushAttacked(attackInfo);
                }
            }
        }
        if (remove)
        {
            // The rage gain for the shield's end is skipped in online play.
            if (Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
            {
                __ActorInfo.Rage.Value += RefData.disappearIncreaseRage;
            }
            if (__ActorInfo != null && !__ActorInfo.IsDead() && __ActorInfo.Actor != null)
            {
                RefBuffEffect BuffInfo = RefBuffEffect.GetRefData(RefData.effectId);
                if (!string.IsNullOrEmpty(BuffInfo.EndEffect))
                {
                    Singleton<SFXPlay>.Instance.PlayBuffEffect(__ActorInfo.Actor.gameObject, BuffInfo.EndEffect, Vector3.zero, __ActorInfo.Refdata.BuffScale);
                }
            }
            // Remove calls RemoveSelf, which unhooks this Update, so this is the shield's last
            // tick.
            __ActorInfo.ShieldMgr.Remove(this);
        }
    }
    public void ReduceShieldLife(int _value, RefSkillPhase _skill_phase)
    {
        // Missing phase data logs an error and leaves the shield untouched.
        if(_skill_phase == null)
        {
            CatDebugger.LogError(string.Format("{0}护盾的_skill_phase不存在", ShieldId));
            return;
        }
        if(_skill_phase.extraEffectVals == null)
        {
            CatDebugger.LogError(string.Format("{0}护盾的_skill_phase.extraEffectVals不存在", ShieldId));
            return;
        }
        string[] vals = _skill_phase.extraEffectVals.Split(';');
        // For incShieldHurt, the first ';' field is a rate added to 1: 200 with "0.5" becomes 300.
        // An unparsable field leaves the rate at 0.
        if (_skill_phase.extraEffectType == AttackExtraEffectType.incShieldHurt)
        {
            float incHurtRate = 0;
            float.TryParse(vals[0], out incHurtRate);
            _value = (int)(_value * (1 + incHurtRate));
        }
        // Life may go below zero; Update removes the shield on its next call.
        __life -= _value;

        if (RefData.reduceLifeToRage > 0 && Singleton<DungeonMgr>.Instance.CurrentGameplayType != GameplayType.Online)
        {
            // Rage is based on the amplified amount.
            __ActorInfo.Rage.Value += (int)(_value * RefData.reduceLifeToRage);
        }
    }
    public float RemainingTime()
    {
        // Negative once the duration has passed but before Update has removed the shield.
        return RefData.duration / 1000f - (Time.time - __BeganTime);
    }
    /// <summary>
    /// overrided
    /// </summary>
    protected virtual void DoAction()
    {
    }
    /// <summary>
    /// like distruct
    /// </summary>
    public void RemoveSelf()
    {
        DoRemove();
    }
    /// <summary>
    /// overrided
    /// </summary>
    protected virtual void DoRemove()
    {
        GameTimer.Instance.UpdateCallBack.Del(Update);
        RefBuffEffect BuffInfo = RefBuffEffect.GetRefData(RefData.effectId);
        // Effects are stopped only when the buff effect record is found.
        if(BuffInfo != null)
        {
            Singleton<SFXPlay>.Instance.StopSfx(__Effect);
            Singleton<SFXPlay>.Instance.StopSfx(__Head_Effect);
            Singleton<SFXPlay>.Instance.StopSfx(__Start_Effect);
        }
        
    }
}
