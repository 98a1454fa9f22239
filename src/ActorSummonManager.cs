/*
 * Tracks the summons an actor owns, keyed by the summoned actor's instance id. CreateSummonInfo
 * builds a new actor in the current dungeon stage, wraps it, registers it here and adds it to the
 * battle. It then raises its stats by a share of the owner's stats. DelSummonInfo removes an entry
 * and triggers its OnRemove, and ClearAllSummon makes every living summon die without removing
 * entries itself.
 */
using System.Collections.Generic;

using UnityEngine;

public class ActorSummonManager
{
    protected ActorInfo parent;
    /// <summary>
    /// Keyed by ActorSummonInfo.SummonId, which is the summoned actor's InstId.
    /// </summary>
    protected Dictionary<long, ActorSummonInfo> SummonInfoDict;

    public ActorSummonManager(ActorInfo _parent)
    {
        parent = _parent;
        SummonInfoDict = new Dictionary<long, ActorSummonInfo>();
    }

    public ActorInfo Parent
    {
        get { return parent; }
    }

    //返回召唤物总数量
    public int GetSummonCount()
    {
        return SummonInfoDict.Count;
    }

    //根据目标的instid获得该目标召唤物实例
    public ActorSummonInfo GetSummonInfo(long _summonId)
    {
        if (!SummonInfoDict.ContainsKey(_summonId))
            return null;
        return SummonInfoDict[_summonId];
    }

    //生成残影
    public ActorSummonInfo CreateSummonInfo(int _actorId, Vector3 _pos, float coefficient = 0)
    {
        // With no current dungeon stage, nothing is created and null is returned.
        DungeonStage currentStage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage();
        if (null != currentStage)
        {
            bool bSuspended = false;
            // Actor id 920 is created with the suspended flag set; every other id is created
            // without it.
            if (_actorId == 920)
            {
                bSuspended = true;
            }
            ActorInfo actorInfo = ActorInfo.CreateActor(currentStage.GenerateActorInstId(), _actorId, true, bSuspended, 1, ActorMatType.InGame);
            if (actorInfo == null)
            {
                CatDebugger.LogWarning(string.Format("ActorSummonManager.CreateSummonInfo: failed, by mob id = {0}", _actorId));
                return null;
            }

            // Marks the actor as a summon before it is wrapped and added to the battle.
            actorInfo.Actor.IsSummonActor = true;

            ActorSummonInfo summonInfo = ActorSummonInfo.Create(actorInfo);
            if (summonInfo == null)
            {
                CatDebugger.LogWarning(string.Format("ActorSummonManager.CreateSummonInfo: failed"));
                return null;
            }
            // A duplicate instance id aborts here, before the actor joins the battle. The
            // wrapper's Update is already registered by then.
            if (!AddSummonInfo(summonInfo))
            {
                return null;
            }

            // The summon joins the battle on the owner's fighter side.
            currentStage.BattleMgr.AddActor(actorInfo, (int)parent.FighterType, parent.FighterType);
            //的属性加成
            actorInfo.InitBattleProperties();

            // Scaling runs after InitBattleProperties, so the owner's share is added on top of the
            // initialised values. Example: with coefficient 0.5, summon MaxHp 1000 and owner MaxHp
            // 2000, the new MaxHp is 1000 + 1000 = 2000. The int cast truncates any fraction.
            int maxhp = actorInfo.Properties.Get(ActorPropertyType.MaxHp).Value;
            int orgin_maxhp = parent.Properties.Get(ActorPropertyType.MaxHp).Value;
            maxhp += (int)(orgin_maxhp * coefficient);
            actorInfo.Properties.Set(ActorPropertyType.MaxHp, maxhp, 0, 0);
            // Hp is set to the new MaxHp, so the summon starts at full health.
            actorInfo.Properties.Set(ActorPropertyType.Hp, maxhp, 0, 0);

            int phyatk = actorInfo.Properties.Get(ActorPropertyType.PhysAtk).Value;
            int orgin_phyatk = parent.Properties.Get(ActorPropertyType.PhysAtk).Value;
            phyatk += (int)(orgin_phyatk * coefficient);
            actorInfo.Properties.Set(ActorPropertyType.PhysAtk, phyatk, 0, 0);

            int magatk = actorInfo.Properties.Get(ActorPropertyType.MagicAtk).Value;
            int orgin_magaatk = parent.Properties.Get(ActorPropertyType.MagicAtk).Value;
            magatk += (int)(orgin_magaatk * coefficient);
            actorInfo.Properties.Set(ActorPropertyType.MagicAtk, magatk, 0, 0);

            int phydef = actorInfo.Properties.Get(ActorPropertyType.PhysDef).Value;
            int orgin_def = parent.Properties.Get(ActorPropertyType.PhysDef).Value;
            phydef += (int)(orgin_def * coefficient);
            actorInfo.Properties.Set(ActorPropertyType.PhysDef, phydef, 0, 0);

            int magdef = actorInfo.Properties.Get(ActorPropertyType.MagicDef).Value;
            int orgin_magdef = parent.Properties.Get(ActorPropertyType.MagicDef).Value;
            magdef += (int)(orgin_magdef * coefficient);
            actorInfo.Properties.Set(ActorPropertyType.MagicDef, magdef, 0, 0);

            actorInfo.Position = _pos;
            actorInfo.Actor.EnableAIControl(true);

            return summonInfo;
        }

        return null;
    }

    public bool AddSummonInfo(ActorSummonInfo _summonInfo)
    {
        if (SummonInfoDict.ContainsKey(_summonInfo.SummonId))
        {
            return false;
        }

        // Setting Owner also sets the summoned actor's Parent, through the property setter.
        _summonInfo.Owner = parent;
        SummonInfoDict.Add(_summonInfo.SummonId, _summonInfo);

        return true;
    }

    public ActorSummonInfo AddSummonInfo(ActorInfo _actorInfo)
    {
        ActorSummonInfo summonInfo = ActorSummonInfo.Create(_actorInfo);
        if (summonInfo != null)
        {
            // The bool result is dropped, so a duplicate id still returns the new, unstored
            // wrapper.
            AddSummonInfo(summonInfo);
        }
        return summonInfo;
    }

    //根据召唤物的instId取消该召唤物。
    public bool DelSummonInfo(long _summonId)
    {
        if (SummonInfoDict.ContainsKey(_summonId))
        {
            // OnRemove runs while the entry is still in the dictionary and before Remove.
            SummonInfoDict[_summonId].OnRemove();
            SummonInfoDict.Remove(_summonId);

            return true;
        }

        return false;
    }

    //取消该Actor所有召唤物。
    public void ClearAllSummon()
    {
        // Iterates a snapshot of the values, so changes to SummonInfoDict during the loop do not
        // break the enumeration.
        List<ActorSummonInfo> summonInfoList = new List<ActorSummonInfo>(SummonInfoDict.Values);
        for (int i = 0; i < summonInfoList.Count; i++)
        {
            ActorInfo actorInfo = summonInfoList[i].ActorData;
            // Summons with null data or already dead are skipped.
            if (actorInfo != null && !actorInfo.IsDead())
            {
                actorInfo.DeadBySelf();
            }
        }
    }
}
