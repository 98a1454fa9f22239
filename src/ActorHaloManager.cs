/*
 * Runs the auras an actor emits and the halos it receives from other actors' auras. Every half
 * second the manager first updates each received Halo, which reapplies its buff and removes itself
 * once its caster has died or moved out of range. It then scans the groups chosen by each aura's
 * camp and adds a halo to every target-type actor within the aura's radius on the XZ plane. Each
 * Halo owns the visual effect it spawns and destroys it when replaced, removed or cleared.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActorHaloManager
{
    private ActorInfo parent;
    private BaseBattleManager battleMgr;
    /// <summary>
    /// Time accumulated since the last half-second pass.
    /// </summary>
    private float updataTime;
    private List<RefAuras> aurasList = new List<RefAuras>();
    private List<Halo> haloList=new List<Halo>();
    private List<ActorInfo> tempAttackerInfoList;
    private List<ActorInfo> tempDefencerInfoList;
    private float distance;

    public ActorHaloManager(ActorInfo _parent)
    {
        parent = _parent;
        battleMgr = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage().BattleMgr;
        RefAuras aura = null;
        for (int i = 0; i < _parent.Refdata.auras.Count; i++)
        {
            aura = RefAuras.GetRefData(_parent.Refdata.auras[i]);
            if (aura != null)
            {
                aurasList.Add(aura);
            }
        }
        GameTimer.Instance.UpdateCallBack.Add(Updata, false);
    }

    public ActorInfo Parent
    {
        get { return parent; }
    }

    private void Updata(float _delta)
    {
        if (parent == null||parent.IsDead()|| battleMgr == null) { return; }
        // Uses Time.deltaTime rather than the _delta argument. Subtracting 0.5 keeps the
        // remainder, so 0.52 s leaves 0.02 s toward the next pass.
        updataTime += Time.deltaTime;
        if (updataTime >= 0.5f)
        {
            updataTime -= 0.5f;
            // Walks backwards because Halo.Updata can call DelHalo and remove itself from this
            // list during the loop.
            for (int i = haloList.Count-1; i >= 0 ; i--)
            {
                haloList[i].Updata();
            }
            GetActorAndAddHalo();
        }
    }

    public void Clear()
    {
        // Unregistering is skipped when GameBase is no longer valid.
        if (SingletonMonoBehaviour<GameBase>.IsValid())
        {
            GameTimer.Instance.UpdateCallBack.Del(Updata);
        }
        aurasList.Clear();
        for (int i = 0; i < haloList.Count; i++)
        {
            haloList[i].Clear();
        }
        haloList.Clear();
    }

    public void AddHalo(ActorInfo _caster,int _haloId)
    {
        RefAuras refAura = RefAuras.GetRefData(_haloId);
        for (int i = 0; i < haloList.Count; i++)
        {
            // One halo per id. For the same type, a higher typeLv replaces the existing halo in
            // place; a lower or equal one is dropped.
            if (haloList[i].refdata.id == _haloId)
            {
                return;
            }
            if (haloList[i].refdata.type == refAura.type)
            {
                if (refAura.typeLv > haloList[i].refdata.typeLv)
                {
                    haloList[i].ReSetHalo(parent, _caster, _haloId);
                }
                return;
            }
        }
        // No halo of this id or type exists yet, so a new one is added.
        haloList.Add(new Halo(parent, _caster, _haloId));
    }

    public void DelHalo(Halo _halo)
    {
        if (haloList.Contains(_halo))
        {
            haloList.Remove(_halo);
        }
    }

    private void GetActorAndAddHalo()
    {
        if (aurasList.Count == 0) { return; }
        // Attacker-camp auras reach the holder's own group, and Defencer-camp auras reach the
        // other groups.
        tempAttackerInfoList = battleMgr.GetGroupActorList(parent.GroupID);
        tempDefencerInfoList = battleMgr.GetOtherGroupActorList(parent.GroupID);
        List<ActorInfo> tempList = null;
        for (int i = 0; i < aurasList.Count; i++)
        {
            if(aurasList[i].camp == EFighterType.Attacker)
            {
                tempList = tempAttackerInfoList;
            }else if (aurasList[i].camp==EFighterType.Defencer)
            {
                tempList = tempDefencerInfoList;
            }
            for (int j = 0; j < tempList.Count; j++)
            {
                for (int k = 0; k < aurasList[i].target.Count; k++)
                {
                    if (tempList[j].ActorType == aurasList[i].target[k])
                    {
                        // Comparing the squared XZ distance against the squared radius avoids a
                        // square root. With radius 3, dx 2 and dz 2 give 8, which is within 9, but
                        // dx 3 and dz 1 give 10, which is not.
                        distance = ((tempList[j].Position.x - parent.Position.x) * (tempList[j].Position.x - parent.Position.x) +
                                    (tempList[j].Position.z - parent.Position.z) * (tempList[j].Position.z - parent.Position.z));
                        if (distance <= aurasList[i].radius*aurasList[i].radius)
                        {
                            // Adding again on each pass does nothing for targets that already hold
                            // this halo, since AddHalo returns early on a matching id. If the
                            // holder itself is a target, its halo shows casterEffect.
                            tempList[j].HaloMgr.AddHalo(parent, aurasList[i].id);
                        }
                    }
                }
            }
        }
    }

}

public class Halo
{
    private ActorInfo parent;
    private ActorInfo caster;
    private GameObject Go_HaloEffect;
    private float distance;
    /// <summary>
    /// Aura data for this halo; AddHalo compares its id, type and typeLv.
    /// </summary>
    public RefAuras refdata;

    public Halo(ActorInfo _parent,ActorInfo _caster,int _id)
    {
        Init(_parent,_caster,_id);
    }

    public ActorInfo Parent
    {
        get { return parent; }
    }
    public ActorInfo Caster
    {
        get { return caster; }
    }

    private void Init(ActorInfo _parent, ActorInfo _caster, int _id)
    {
        parent = _parent;
        caster = _caster;
        refdata = RefAuras.GetRefData(_id);
        // Only a reset through ReSetHalo reaches this with an effect already spawned, which is
        // destroyed before the new one is created.
        if (Go_HaloEffect != null)
        {
            UnityEngineExtends.Destroy(Go_HaloEffect);
        }
        // A halo on the aura holder itself plays casterEffect, and a halo on anyone else plays
        // targetEffect.
        if (_parent.InstId == _caster.InstId)
        {
            if (!string.IsNullOrEmpty(refdata.casterEffect))
            {
                Go_HaloEffect = Singleton<SFXPlay>.Instance.Play(_parent.Actor.gameObject, refdata.casterEffect, 1, true, false);
            }
        }
        else
        {
            if (!string.IsNullOrEmpty(refdata.targetEffect))
            {
                Go_HaloEffect = Singleton<SFXPlay>.Instance.Play(_parent.Actor.gameObject, refdata.targetEffect, 1, true, false);
            }
        }
    }

    public void Updata()
    {
        if (parent == null || parent.IsDead() || caster == null) { return; }
        // The buff is added on every half-second pass with no caster, even on the pass where the
        // halo ends.
        parent.BuffMgr.AddBuff(refdata.buffid, null);
        distance = ((caster.Position.x - parent.Position.x) * (caster.Position.x - parent.Position.x) +
                    (caster.Position.z - parent.Position.z) * (caster.Position.z - parent.Position.z));
        // Leaving the radius or the caster's death destroys the effect and removes this halo from
        // its holder's manager.
        if (distance > refdata.radius * refdata.radius||caster.IsDead())
        {
            if (Go_HaloEffect != null)
            {
                UnityEngineExtends.Destroy(Go_HaloEffect);
            }
            parent.HaloMgr.DelHalo(this);
        }
    }
    public void ReSetHalo(ActorInfo _parent, ActorInfo _caster, int _id)
    {
        Init(_parent, _caster, _id);
    }

    public void Clear()
    {
        if (Go_HaloEffect != null)
        {
            UnityEngineExtends.Destroy(Go_HaloEffect);
        }
    }
}
