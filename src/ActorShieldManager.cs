/*
 * Keeps the shields on one actor, grouped by the shield config's group id, with each group a list
 * whose last entry is the most recent. Add builds and initializes a ShieldEffect from its id,
 * replacing the shields of a group already present. Remove tears a shield down through RemoveSelf
 * and drops groups that become empty, so Has(groupId) reflects live groups only. Shields call
 * Remove on their own actor's manager when they expire or run out.
 */
using System.Collections.Generic;


public class ActorShieldManager
{
    private ActorInfo __Parent;
    private Dictionary<int, List<ShieldEffect>> __Id2Shield = new Dictionary<int, List<ShieldEffect>>();
    public ActorShieldManager(ActorInfo _parent)
    {
        __Parent = _parent;
    }
    /// <summary>
    /// A public GetEnumerator lets callers foreach over the group-to-list map directly.
    /// </summary>
    public Dictionary<int, List<ShieldEffect>>.Enumerator GetEnumerator()
    {
        return __Id2Shield.GetEnumerator();
    }
    public static ShieldEffect Create(RefShield _shield)
    {
        if (_shield == null)
        {
            return null;
        }
        switch (_shield.type)
        {
            case ShieldType.hit: break;
            case ShieldType.mag: break;
            case ShieldType.phy: break;
            case ShieldType.phyMag: break;
            case ShieldType.sArm: break;
            default: break;
        }
        return null;
    }
    public void Add(int _shieldId, ActorInfo _caster = null)
    {
        if (__Parent == null || __Parent.IsDead())
        {
            return;
        }
        RefShield rs = RefShield.GetRefData(_shieldId);
        List<ShieldEffect> list;
        ShieldEffect effect = null;
        if (__Id2Shield.TryGetValue(rs.group, out list))
        {
            if (list.Count == 0)
            {
                effect = new ShieldEffect(rs);
                effect.Initialize(_caster, __Parent);
                list.Add(effect);
            }
            else
            {
                //将现有护盾中时间最后的护盾替换掉  否则同一组的护盾进来会将其消除 影响不能叠加的护盾效果不统一
                for (int i = list.Count - 1; i >= 0; --i)
                {
                    // The loop breaks on its first pass, so this is the last entry, the most
                    // recent one.
                    effect = list[i];
                    break;
                }
                if (effect != null)
                {
                    // Each recursive call removes the last entry again until the group key is
                    // gone. The new-group branch below then builds a fresh list holding only the
                    // new shield.
                    Remove(effect);
                    Add(_shieldId, _caster);
                }
            }
        }
        else
        {
            list = new List<ShieldEffect>();
            __Id2Shield.Add(rs.group, list);
            effect = new ShieldEffect(rs);
            effect.Initialize(_caster, __Parent);
            list.Add(effect);
        }
    }
    public bool Has(int _groupId)
    {
        return __Id2Shield.ContainsKey(_groupId);
    }
    /// <summary>
    /// Scans groups in the dictionary's enumeration order and each list from newest to oldest,
    /// returning the first shield of the requested type or null.
    /// </summary>
    public ShieldEffect Get(ShieldType _type)
    {
        Dictionary<int, List<ShieldEffect>>.Enumerator enumerator = __Id2Shield.GetEnumerator();
        while (enumerator.MoveNext())
        {
            List<ShieldEffect> list = enumerator.Current.Value;
            for (int i = list.Count - 1; i >= 0; --i)
            {
                if (list[i].RefData.type == _type)
                {
                    return list[i];
                }
            }
        }
        return null;
    }
    public bool Has(ShieldType _type)
    {
        Dictionary<int, List<ShieldEffect>>.Enumerator enumerator = __Id2Shield.GetEnumerator();
        while (enumerator.MoveNext())
        {
            List<ShieldEffect> list = enumerator.Current.Value;
            for (int i = list.Count - 1; i >= 0; --i)
            {
                if (list[i].RefData.type == _type)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Removes at most one shield per group. Matches are collected first and removed after the
    /// enumeration ends.
    /// </summary>
    public void RemoveWithID(int _shield_id)
    {
        // Remove may delete a dictionary key, and changing a Dictionary while enumerating it makes
        // the enumerator throw, hence the two passes.
        List<ShieldEffect> found = new List<ShieldEffect>();
        Dictionary<int, List<ShieldEffect>>.Enumerator enumerator = __Id2Shield.GetEnumerator();
        while (enumerator.MoveNext())
        {
            List<ShieldEffect> list = enumerator.Current.Value;
            for (int i = list.Count - 1; i >= 0; --i)
            {
                if (list[i].RefData.id == _shield_id)
                {
                    found.Add(list[i]);
                    break;
                }
            }
        }
        for (int i = 0; i < found.Count; ++i)
        {
            Remove(found[i]);
        }
    }
    public void Remove(ShieldEffect _shield)
    {
        // RemoveSelf runs even when the shield is not in the map, unhooking its update callback
        // and stopping its effects.
        _shield.RemoveSelf();
        if (__Id2Shield.ContainsKey(_shield.GroupId) && __Id2Shield[_shield.GroupId].Contains(_shield))
        {
            __Id2Shield[_shield.GroupId].Remove(_shield);
            // Empty groups are dropped so that Has(groupId) and the replacement logic in Add see
            // the group as absent.
            if (__Id2Shield[_shield.GroupId].Count == 0)
            {
                __Id2Shield.Remove(_shield.GroupId);
            }
        }
    }
    /// <summary>
    /// Removes all.
    /// </summary>
    public void Clear()
    {
        Dictionary<int, List<ShieldEffect>>.Enumerator enumerator = __Id2Shield.GetEnumerator();
        while (enumerator.MoveNext())
        {
            List<ShieldEffect> list = enumerator.Current.Value;
            for (int i = list.Count - 1; i >= 0; --i)
            {
                // RemoveSelf is called directly rather than through Remove, so the dictionary is
                // not modified until the enumeration is over.
                list[i].RemoveSelf();
            }
            list.Clear();
        }
        __Id2Shield.Clear();

    }
}
