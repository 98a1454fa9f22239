/*
 * Tracks the buffs on one actor, grouped by the buff table's group id, and separately the property
 * deltas those buffs apply. AddBuff either creates a BuffEffect for a new or emptied group, or
 * refreshes the last effect in the group whose priority the incoming buff meets, and raises
 * AddBuffEvent. DelBuff raises DelBuffEvent, tears the effect down and drops the group once it is
 * empty. Only one head visual is shown at a time: a newer head-effect buff hides the previous one,
 * and deleting the shown one re-shows the remaining one with the longest total_second.
 * ApplyBuffEffect and DelBuffEffect keep groupId2BuffValeDict in step with the deltas added to the
 * parent's properties.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActorBuffManager
{
    protected ActorInfo parent;

    /// <summary>
    /// Maps a group id to the live effects in that group. DelBuff removes a key once its list
    /// empties, but AddBuff still treats a present key with an empty list like a new group.
    /// </summary>
    protected Dictionary<int, List<BuffEffect>> buffDict;
    public Dictionary<int, List<BuffEffect>> BuffDict
    {
        get { return buffDict; }
    }

    /// <summary>
    /// Holds one entry per group id with the single property delta that ApplyBuffEffect recorded.
    /// DelBuffEffect subtracts that delta again, and GetBuffEffect sums the deltas across groups.
    /// </summary>
    private Dictionary<int, Dictionary<ActorPropertyType, int>> groupId2BuffValeDict = new Dictionary<int, Dictionary<ActorPropertyType, int>>();

    public ActorInfo Parent
    {
        get { return parent; }
    }

    public ActorBuffManager(ActorInfo _parent)
    {
        parent = _parent;
        // Init subscribes OnAddBuff, so every AddBuffEvent raised with _showTip true shows
        // floating text over the holder.
        Init();
    }

    #region event

    /// <summary>
    /// The effect whose head visual is currently shown. AddBuff replaces it, and DelBuff hands it
    /// to the best remaining effect when it is removed.
    /// </summary>
    private BuffEffect __current_head_effect;

    public event BuffEditorHandler AddBuffEvent;
    public event BuffEditorHandler DelBuffEvent;

    /// <summary>
    /// _showTip defaults to true. AddBuff passes false when it refreshes an existing effect, so the
    /// floating text is not repeated.
    /// </summary>
    public delegate void BuffEditorHandler(BuffEffect _buff, bool _showTip = true);

    #endregion

    #region func

    private void Init()
    {
        buffDict = new Dictionary<int, List<BuffEffect>>();

        AddBuffEvent += OnAddBuff;
    }

    public void Clear()
    {
        ClearAllBuff();

        // Only OnAddBuff is unsubscribed; any other handlers on AddBuffEvent or DelBuffEvent stay
        // attached.
        AddBuffEvent -= OnAddBuff;
    }

    /// <summary>
    /// 使角色拥有Buff
    /// </summary>
    /// <param name="_buffId"></param>
    public BuffEffect AddBuff(int _buffId, Actor _caster = null)
    {
        // A missing or dead holder gets nothing, and the caller receives null.
        if (parent == null || parent.IsDead())
            return null;

        // This special id is a command rather than a buff. It removes the first effect found with
        // a negative Val or ValPer, and only that one, in dictionary order. It returns null
        // without reading any table row.
        if (_buffId == (int)BuffType.AllRmoveNeGative)
        {
            BuffEffect negativeBuff = null;
            foreach (var stage in buffDict)
            {
                List<BuffEffect> Effects = stage.Value;
                for (int i = 0; i < Effects.Count; i++)
                {
                    var buffEffectInfo = Effects[i];
                    if (buffEffectInfo.Refdata.Val < 0 || buffEffectInfo.Refdata.ValPer < 0.0F)
                    {
                        negativeBuff = buffEffectInfo;
                        break;
                    }
                }

                if (negativeBuff != null)
                {
                    break;
                }
            }

            if (negativeBuff != null)
            {
                // DelBuff runs only after both loops have exited, because it can remove a key from
                // buffDict, and changing the dictionary inside the foreach would throw.
                DelBuff(negativeBuff);
            }

            return null;
        }

        RefBuffInfo refData = RefBuffInfo.GetRefData(_buffId);

        ////////////////////////////////buff创建与状态更新///////////////////////////////////
        BuffEffect buffEffect_AddItself = null;

        if (buffDict.ContainsKey(refData.GroupId))
        {
            List<BuffEffect> buffList = buffDict[refData.GroupId];
            if (buffList.Count == 0)
            {
                // This is reached when the group key exists but its list is empty; it repeats the
                // new-group path without adding the key again.
                buffEffect_AddItself = BuffEffectFactory.Create(_buffId);
                buffEffect_AddItself.Caster = (_caster != null) ? _caster.ActorData : null;
                buffEffect_AddItself.Parent = Parent;

                buffEffect_AddItself.AddEffect();
                buffList.Add(buffEffect_AddItself);

                RefBuffEffect refbuff = RefBuffEffect.GetRefData(buffEffect_AddItself.Refdata.BuffEffectId);
                if (!string.IsNullOrEmpty(refbuff.HeadEffect))
                {
                    // A new head-effect buff hides the shown head visual unless that one comes
                    // from the same buff id, and then becomes the current one.
                    if (__current_head_effect != null && __current_head_effect.BuffId != _buffId)
                    {
                        __current_head_effect.HideHeadEffect(true);
                    }
                    __current_head_effect = buffEffect_AddItself;
                }

                if (AddBuffEvent != null)
                {
                    AddBuffEvent(buffEffect_AddItself);
                }
            }
            else
            {
                BuffEffect buffEffect = null;
                // Scans from the end for the last effect whose priority the incoming buff's
                // priority reaches. With priorities [1, 3], an incoming 2 picks the first effect
                // and an incoming 5 picks the second. An incoming 0 finds none, so the buff is
                // ignored.
                for (int i = buffList.Count - 1; i >= 0; --i)
                {
                    if (refData.Priority >= buffList[i].Refdata.Priority)
                    {
                        buffEffect = buffList[i];
                        break;
                    }
                }

                if (buffEffect != null)
                {
                    // The caster is only replaced when a new one is known; otherwise the effect
                    // keeps its earlier caster.
                    if (_caster != null && _caster.ActorData != null)
                    {
                        buffEffect.Caster = _caster.ActorData;
                    }
                    // Reset restarts the duration and, for a different id, switches the effect to
                    // that id's table row. buffEffect_AddItself stays null on this path, so
                    // callers get an effect back only when a new one was created.
                    buffEffect.Reset(_buffId);

                    if (AddBuffEvent != null)
                    {
                        AddBuffEvent(buffEffect, false);
                    }
                }
            }
        }
        else//没有同类的buff
        {
            List<BuffEffect> newBuffList = new List<BuffEffect>();
            buffDict.Add(refData.GroupId, newBuffList);

            buffEffect_AddItself = BuffEffectFactory.Create(_buffId);
            buffEffect_AddItself.Caster = (_caster != null) ? _caster.ActorData : null;
            buffEffect_AddItself.Parent = Parent;

            buffEffect_AddItself.AddEffect();
            newBuffList.Add(buffEffect_AddItself);

            RefBuffEffect refbuff = RefBuffEffect.GetRefData(buffEffect_AddItself.Refdata.BuffEffectId);
            if (!string.IsNullOrEmpty(refbuff.HeadEffect))
            {
                if (__current_head_effect != null && __current_head_effect.BuffId != _buffId)
                {
                    __current_head_effect.HideHeadEffect(true);
                }
                __current_head_effect = buffEffect_AddItself;
            }

            if (AddBuffEvent != null)
            {
                AddBuffEvent(buffEffect_AddItself);
            }
        }

        return buffEffect_AddItself;
    }

    /// <summary>
    /// 使角色失去Buff
    /// </summary>
    /// <param name="_buffEffect"></param>
    public void DelBuff(BuffEffect _buffEffect)
    {
        // When the shown head effect is removed, the remaining effect that has head_sfx and the
        // largest total_second is shown instead. If none qualifies, __current_head_effect becomes
        // null.
        if (__current_head_effect == _buffEffect)
        {
            float durationMax = float.MinValue;
            BuffEffect nextBufEffect = null;

            foreach (var stage in buffDict)
            {
                List<BuffEffect> buffList = stage.Value;

                for (int i = 0; i < buffList.Count; i++)
                {
                    var item = buffList[i];
                    if (item == _buffEffect || item.head_sfx == null)
                    {
                        continue;
                    }
                    if(item.total_second > durationMax)
                    {
                        durationMax = item.total_second;
                        nextBufEffect = item;
                    }
                }
            }

            if (nextBufEffect != null)
            {
                nextBufEffect.HideHeadEffect(false);
            }
            
            __current_head_effect = nextBufEffect;
        }

        if (DelBuffEvent != null)
        {
            // Handlers run before DelEffect stops the timer and the visuals, so they still see the
            // effect intact.
            DelBuffEvent(_buffEffect);
        }
        _buffEffect.DelEffect();

        if (buffDict.ContainsKey(_buffEffect.Refdata.GroupId))
        {
            buffDict[_buffEffect.Refdata.GroupId].Remove(_buffEffect);

            // Empty groups are dropped, so a later AddBuff for the group takes the new-group path.
            if (buffDict[_buffEffect.Refdata.GroupId].Count == 0)
            {
                buffDict.Remove(_buffEffect.Refdata.GroupId);
            }
        }
    }

    private void ClearAllBuff()
    {
        foreach (var stage in buffDict)
        {
            List<BuffEffect> buffList = stage.Value;

            // Each effect gets DelBuffEvent and DelEffect directly instead of DelBuff, and the
            // lists and the dictionary are only cleared after the loops, so nothing is modified
            // during the foreach.
            for(int i = buffList.Count - 1; i >= 0; --i)
            {
                var item = buffList[i];

                if (DelBuffEvent != null)
                {
                    DelBuffEvent(item);
                }
                item.DelEffect();
            }

            buffList.Clear();
        }

        buffDict.Clear();
    }

    /// <summary>
    /// Computes a property delta from the buff row and records it per group. The reference value
    /// comes from the caster or the holder, chosen by RefTarget. It is either the current value of
    /// ChangeProperty (GreenBase) or the pre-battle OrigonProperties entry at RefProperty. The
    /// delta is always added to the parent, whichever actor supplied the reference.
    /// </summary>
    public void ApplyBuffEffect(int buffId, ActorInfo caster)
    {
        var info = RefBuffInfo.GetRefData(buffId);
        var greenBase = info.GreenBase;
        var refTarget = info.RefTarget;
        var changePlayerPerperty = info.ChangeProperty;
        var refProperty = (int)info.RefProperty;
        var groupId = info.GroupId;

        // 选施法者还是受击者
        var target = (refTarget == LifeFrom.caster) ? caster : parent;

        // 判空
        if (target.Properties.OrigonProperties == null || target.Properties.OrigonProperties.Length <= (int)changePlayerPerperty
            || target.Properties.OrigonProperties.Length <= refProperty)
        {
            // Both indices must fall inside OrigonProperties; otherwise an error is logged and
            // nothing is applied or recorded.
            CatDebugger.LogError("角色的战前属性OrigonProperties未初始化");
            return;
        }

        int refPropertyVal = 0;
        // 如果存在已有的debuff，则去掉之前的debuff属性值
        if (groupId2BuffValeDict.ContainsKey(groupId))
        {
            // Reapplying a group first reverts its previous delta, so deltas within a group never
            // stack and the current value read below excludes it.
            DelBuffEffect(groupId);
        }
        // 选择参照初始属性还是参照基础属性
        if (greenBase)
        {
            refPropertyVal = target.Properties.Get(changePlayerPerperty).Value;
        }
        else
        {
            // The delta is (int)(ref * ValPer / 100 + Val). For example, a reference of 1000 with
            // ValPer 10 and Val 5 gives 105, and ValPer -20 with Val 0 gives -200. The cast
            // truncates toward zero, so a reference of 10 with ValPer 15 gives 1.
            refPropertyVal = target.Properties.OrigonProperties[refProperty];
        }

        // 参照属性乘以百分比加值
        var newOneAdd = (int)(refPropertyVal * (info.ValPer / 100f) + info.Val);

        // 记录新增buff的属性值
        groupId2BuffValeDict.Add(groupId, new Dictionary<ActorPropertyType, int>() { { changePlayerPerperty, newOneAdd } });

        // 加上新的debuff对应属性值
        if (!(Singleton<StageMgr>.Instance.Stage is MultiDungeonStage))
        {
            // Inside a MultiDungeonStage the delta is recorded but not added. DelBuffEffect skips
            // the subtraction under the same test, so the two match as long as the stage does not
            // change between the calls.
            parent.Properties.Add(info.ChangeProperty, newOneAdd);
        }
    }

    /// <summary>
    /// Reverts a group's recorded delta by adding its negation, then forgets the group. An unknown
    /// group id logs an error and changes nothing.
    /// </summary>
    public void DelBuffEffect(int groupId)
    {
        if (!groupId2BuffValeDict.ContainsKey(groupId))
        {
            CatDebugger.LogError(string.Format("对象身上没有buff, groupId = {0}", groupId));
            return;
        }

        if (!(Singleton<StageMgr>.Instance.Stage is MultiDungeonStage))
        {
            // 去除对应debuff值
            foreach (KeyValuePair<ActorPropertyType, int> kv in groupId2BuffValeDict[groupId])
            {
                parent.Properties.Add(kv.Key, -kv.Value);
            }
        }
        groupId2BuffValeDict.Remove(groupId);
    }

    /// <summary>
    /// Returns a new dictionary summing the recorded deltas per property. For example, one group
    /// adding Atk +50 and another Atk -20 give Atk 30. It includes deltas recorded but not applied
    /// inside a MultiDungeonStage.
    /// </summary>
    public Dictionary<ActorPropertyType, int> GetBuffEffect()
    {
        var propertyGroup = new Dictionary<ActorPropertyType, int>();
        foreach (Dictionary<ActorPropertyType, int> temp in groupId2BuffValeDict.Values)
        {
            foreach (KeyValuePair<ActorPropertyType, int> kv in temp)
            {
                if (propertyGroup.ContainsKey(kv.Key))
                {
                    propertyGroup[kv.Key] += kv.Value;
                }
                else
                {
                    propertyGroup.Add(kv.Key, kv.Value);
                }
            }
        }

        return propertyGroup;
    }

    private void OnAddBuff(BuffEffect _buff, bool _showTip)//增加Buff飘字
    {
        if (_showTip == false)
            return;

        // A buff counts as a downward trend when either Val or ValPer is below zero, the same test
        // the AllRmoveNeGative command uses.
        bool trend = true;
        if(_buff.Refdata.Val < 0 || _buff.Refdata.ValPer < 0.0F)
        {
            trend = false;
        }

        // No floating text is shown when the row has no DescriptionId.
        if (!string.IsNullOrEmpty(_buff.Refdata.DescriptionId))
        {
            Singleton<HeadUpNoticeMgr>.Instance.RequireHeadUpNotice(parent.Actor, GameMessage.GetLang(_buff.Refdata.DescriptionId), trend);
        }
    }
    #endregion
}
