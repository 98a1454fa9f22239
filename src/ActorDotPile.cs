/*
 * Keeps the stack of damage-over-time or heal-over-time effects of one type on one actor. Add
 * checks resistances, pushes a new DotEffect onto the stack, sets or extends the remaining tick
 * count and plays the start effects. A per-frame callback registered in the constructor spreads
 * plague to nearby fighters, runs DoAction on each interval to sum every stacked dot into one Hp
 * change, and removes the pile when its ticks run out. The tick schedule is set only by the first
 * dot; later dots change just the remaining count.
 */
using UnityEngine;
using System.Collections.Generic;


public class ActorDotPile
{
    private ActorInfo parent;
    private BaseBattleManager battleManager;
    private GameObject effectGoBuffer;
    private GameObject headEffectGoBuffer;

    private RefDotType refDotType;
    private List<DotEffect> dotList;
    /// <summary>
    /// Ticks left before the whole pile is removed. DoAction's caller counts it down once per tick,
    /// and Add sets or extends it.
    /// </summary>
    private int times;
    private float nextTriggerTime;      //buffDot下一触发时间
    private float interval;             //buffdot间隔时间
    private int pileUpCeil;            //堆积上限

    /// <summary>
    /// Reused buffer of the stacked dots' ids, refilled on each DoAction and handed to OnHurt.
    /// </summary>
    private List<int> dotid=new List<int>();

    /// <summary>
    /// Reused list that Infect has the battle manager fill with every actor.
    /// </summary>
    private List<ActorInfo> actorInfoList= new List<ActorInfo>();

    //对外Dot数量改变
    public delegate void ActorDotHandler(DotEffect _dot);
    /// <summary>
    /// Backing event for AddDotEvent, raised by Add with the new dot after it is stacked. The
    /// constructor subscribes OnAddDot, so every added dot shows a head-up notice.
    /// </summary>
    private event ActorDotHandler amy;
    public event ActorDotHandler AddDotEvent
    {
        add
        {
            amy += value;
     }
        remove{
            amy -= value;
        }
    }

    public ActorDotPile(DotType _type,ActorInfo _parent)
    {
        parent = _parent;
        refDotType = RefDotType.GetRefdata(_type);
        dotList = new List<DotEffect>();
        // OverLaps from the type data caps how many dots stack; Add drops the oldest once this
        // count is reached.
        pileUpCeil = refDotType.OverLaps;
        battleManager = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr;

        amy += OnAddDot;
        // Registers for per-frame updates; Remove unregisters this callback.
        GameTimer.Instance.UpdateCallBack.Add(UpdateCallBack, false);
    }

    #region 传参
    public RefDotType RefDotType { get { return refDotType; } }

    public List<DotEffect> DotList { get { return dotList; } }

    public int Times { get { return times; } }

    public float NextTriggerTime { get { return nextTriggerTime; } }

    public float Interval { get { return interval; } }

    public int PileUpCeil { get { return pileUpCeil; } }
    #endregion

    public void Add(int _dotId, ActorInfo _caster)
    {
        // A dot whose type matches one of the target's four resist flags is dropped before any
        // data lookup, effect or event.
        if (parent == null || parent.IsDead()) { return; }
        if (refDotType.Type == (int)DotType.Poison && parent.Refdata.poisonRes) { return; }
        if (refDotType.Type == (int)DotType.Burn && parent.Refdata.burnRes) { return; }
        if (refDotType.Type == (int)DotType.Bleed && parent.Refdata.bleedRes) { return; }
        if (refDotType.Type == (int)DotType.Plague && parent.Refdata.plagueRes) { return; }
        RefDotInfo refData = RefDotInfo.GetRefData(_dotId);
        DotEffect dot = DotEffect.CreateDot(refData, _caster, parent);
        if (dotList.Count > 0)   //叠加
        {
            // At the cap the oldest dot (index 0) makes room, so with a cap of 3 a fourth Add
            // leaves dots 2, 3 and 4.
            if (dotList.Count >= pileUpCeil)
            {
                dotList.RemoveAt(0);
            }
            // The start effect below plays again and overwrites effectGoBuffer and
            // headEffectGoBuffer. The old sustain objects are stopped first, because afterwards no
            // field would be left to stop them.
            StopDotSustainEffect();

            dotList.Add(dot);
            // Stacking keeps the first dot's tick schedule and only reworks the remaining count.
            times = CalulateDotSurplusTimes(times, refDotType.Times);
        }
        else
        {
            dotList.Add(dot);
            times = refDotType.Times;
            // Delay and Interval are in thousandths of a second. Delay 500 puts the first tick 0.5
            // s from now, and Interval 1000 spaces later ticks 1 s apart.
            nextTriggerTime = Time.time + refDotType.Delay * 0.001f;
            interval = refDotType.Interval * 0.001f;
        }
        ShowDotStartEffect(RefBuffEffect.GetRefData(refDotType.DotEffectId));
        if (amy != null)
        {
            amy(dot);
        }
    }

    /// <summary>
    /// 强制移除并清空
    /// </summary>
    public void Remove()
    {
        StopDotSustainEffect();
        dotList.Clear();
        GameTimer.Instance.UpdateCallBack.Del(UpdateCallBack);
    }

    private void UpdateCallBack(float _deltaTime)
    {
        // An empty pile does nothing, which covers the frames after Remove has cleared it.
        if (dotList.Count < 1) return;
        // Plague spreads every frame, not only on ticks, once for each stacked dot.
        if (refDotType.Type == (int)DotType.Plague)
        {
            for (int i = 0; i < dotList.Count; i++)
            {
              Infect(dotList[i]);
            }
        }
        // At most one tick fires per frame. Adding the interval to the scheduled time instead of
        // to Time.time keeps the cadence fixed, so ticks missed during a late frame are caught up
        // on the following frames.
        if (Time.time > nextTriggerTime)
        {
            DoAction();
            times--;
            nextTriggerTime += interval;
        }
        // After the last tick, Remove stops the sustain effects, clears the stack and unregisters
        // this callback, and then the end effect plays.
        if (times <= 0 && dotList.Count > 0)
        {
            Remove();
            ShowDotRemoveEffect(refDotType.DotEffectId);
        }
        // The head effect is moved by hand each frame to the mount point plus BuffVector.
        if (headEffectGoBuffer != null && parent != null && !parent.IsDead())
        {
            UpdateHeadEffectPosition();
        }
    }

    private void DoAction()
    {
        // In online play this method applies nothing locally.
        if(Singleton<DungeonMgr>.Instance.CurrentGameplayType == GameplayType.Online)
        {
            return;
        }

        if (parent == null || parent.IsDead()) { return; }
        dotid.Clear();
        int totalValue = 0;
        int valueBuffer = 0;
        // Harm values are signed: a positive value counts as cure for the dot's caster, while zero
        // or a negative value counts as damage.
        for (int i = 0; i < dotList.Count; i++)
        {
            dotid.Add(dotList[i].DotId);
            valueBuffer = dotList[i].CalculateHarmValue(refDotType.DmgType);
            totalValue += valueBuffer;
            if (valueBuffer > 0)
                battleManager.AddCure(dotList[i].DotCaster, valueBuffer);
            else
                battleManager.AddDamage(dotList[i].DotCaster, valueBuffer);
        }
        // The summed value changes Hp once for the whole stack. For example, dots of -30 and -20
        // give -50, while -30 with +40 gives +10, which is then handled as a heal.
        parent.Properties.Get(ActorPropertyType.Hp).Value += totalValue;

        if (totalValue >= 0)
        {
            parent.OnHeal(totalValue);
            battleManager.AddUndertakeCure(parent, totalValue);
        }
        else
        {
            // Invincibility only skips OnHurt; the Hp change above and the damage statistics still
            // apply.
            if (!parent.Actor.IsInvincible()){
            parent.OnHurt(totalValue, EAttackResult.Normal , dotid);}
            battleManager.AddUndertakeDamage(parent, totalValue);
        }

    }

    /// <summary>
    /// 计算残余Dot时间
    /// </summary>
    private int CalulateDotSurplusTimes(int _oldTimes,int _testTimes)
    {
        int bufferTimes = 0;
        // Laser dots reset the count to the full value. Other types extend the count only when
        // more ticks remain than a fresh dot would give: old 7 with full 5 gives 7 + 2 = 9, while
        // old 3 with full 5 keeps 3.
        if (refDotType.Type == (int)DotType.Laser)
        {
            bufferTimes = _testTimes;
        }
        else
        {
            if ((_oldTimes - _testTimes) > 0)
            {
                bufferTimes = _oldTimes + (_oldTimes - _testTimes);
            }
            else
            {
                bufferTimes = _oldTimes;
            }
        }
        return bufferTimes;
    }

    //停止持续性Dot特效
    private void StopDotSustainEffect()
    {
        Singleton<SFXPlay>.Instance.StopSfx(effectGoBuffer);
        Singleton<SFXPlay>.Instance.StopSfx(headEffectGoBuffer);
    }

    //Dot结束特效
    private void ShowDotRemoveEffect(int _effectId)
    {
        RefBuffEffect refEffectInfo = RefBuffEffect.GetRefData(_effectId);
        // Unlike the start effects, the end effect is scaled by BuffScale alone. It is skipped
        // when the carrier is already dead.
        if (refEffectInfo != null && parent!=null && parent.Actor != null && !parent.IsDead() && !string.IsNullOrEmpty(refEffectInfo.EndEffect))
        {
            Singleton<SFXPlay>.Instance.PlayBuffEffect(parent.Actor.gameObject, refEffectInfo.EndEffect, Vector3.zero, parent.Refdata.BuffScale, true, false);
        }
    }

    /// <summary>
    /// Spreads this dot to every fighter outside the caster's group within both fighters' radii
    /// plus InfectRadius (in milliseconds-style thousandths). A target already carrying this type
    /// is only given it when the new DmgPer is higher; the new dot keeps this dot's caster.
    /// </summary>
    private void Infect(DotEffect _dot)
    {
        if (battleManager != null)
        {
            battleManager.GetAllActorList(actorInfoList);
            float distance = 0f;
            for (int i = 0; i < actorInfoList.Count; i++)
            {
                if (actorInfoList[i] == null || actorInfoList[i].Actor == null)
                {
                    continue;
                }
                // Fighters in the caster's group are skipped. The carrier itself gets no separate
                // check and is judged like any other fighter.
                if (actorInfoList[i].GroupID == _dot.DotCaster.GroupID)
                {
                    continue;
                }
                // For example, radii of 0.5 and 0.4 with InfectRadius 1500 give a reach of 2.4.
                distance = actorInfoList[i].Actor.ActorRadius + refDotType.InfectRadius*0.001f + parent.Actor.ActorRadius;
                if (Vector3.Distance(parent.Actor.transform.position, actorInfoList[i].Actor.transform.position) < distance)
                {
                   ActorDotPile pile = actorInfoList[i].DotMgr.GetDotPile(_dot.RefData.Type);
                    if (pile != null && pile.dotList.Count > 0)
                    {
                        // Only the first stacked dot of the target's pile is compared.
                        if (_dot.RefData.DmgPer > pile.dotList[0].RefData.DmgPer)
                        {
                            actorInfoList[i].DotMgr.Add(_dot.RefData.Id, _dot.DotCaster);
                        }
                    }
                    else
                    {
                        actorInfoList[i].DotMgr.Add(_dot.RefData.Id, _dot.DotCaster);
                    }
                }
            }
        }
    }

    private void UpdateHeadEffectPosition()
    {
        headEffectGoBuffer.transform.position = parent.Actor.MountPoint.position + parent.Refdata.BuffVector;
    }

    #region 播放特效

    private void ShowDotStartEffect(RefBuffEffect _effectInfo)
    {
        // Each of the three effects is optional. Only the head and EffectName objects are kept, as
        // the sustain effects that StopDotSustainEffect later stops.
        if (_effectInfo != null)
        {
            if (!string.IsNullOrEmpty(_effectInfo.StartEffect))
            {
                Singleton<SFXPlay>.Instance.PlayBuffEffect(parent.Actor.gameObject, _effectInfo.StartEffect, Vector3.zero, parent.Refdata.BuffScale * parent.Refdata.ActorScale, true, false);
            }
            if (!string.IsNullOrEmpty(_effectInfo.HeadEffect))
            {
                headEffectGoBuffer = Singleton<SFXPlay>.Instance.PlayBuffEffect(parent.Actor.MountPoint.gameObject, _effectInfo.HeadEffect,parent.Refdata.BuffVector, parent.Refdata.BuffScale * parent.Refdata.ActorScale, false, false);
            }
            if (!string.IsNullOrEmpty(_effectInfo.EffectName))
            {
                effectGoBuffer = Singleton<SFXPlay>.Instance.PlayBuffEffect(parent.Actor.gameObject, _effectInfo.EffectName, Vector3.zero, parent.Refdata.BuffScale * parent.Refdata.ActorScale, true, false);
            }
        }
    }

    private void OnAddDot(DotEffect _dot)
    {
        // The text comes from the type's DescriptionId, not from the dot passed in.
        Singleton<HeadUpNoticeMgr>.Instance.RequireHeadUpNotice(parent.Actor, GameMessage.GetLang(refDotType.DescriptionId));
    }

    #endregion

}
