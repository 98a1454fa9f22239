/*
 * Tracks one chained skill group: an ordered list of skill ids cast one after another, a cursor to
 * the next one, and a shared cooldown measured against Unity's Time.time. Callers ask
 * RequestCastSkill for the skill at NextIndex and advance the cursor themselves. SetMobaSkillCD
 * starts the cooldown, rewinds the chain and broadcasts a window message carrying this object.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActorMobaSkillInfo
{
	protected RefMobaSkill refdata;   
    public ActorInfo Owner { get { return owner; } }
    public RefMobaSkill Refdata { get { return refdata; } }
    public int MobaSkillID { get { return refdata.Id; } }
    public float LastUseTime { get { return lastUseTime; } }
    /// <summary>
    /// Config cooldown scaled by the owner's CoolDown in ten-thousandths, then truncated: skillCD
    /// 8000 with CoolDown 2500 gives 8000 * 0.75 = 6000.
    /// </summary>
    public int MobaSkillCD
    {
        get
        {
            if (Owner != null)
            {
                return (int)(refdata.skillCD * (1 - Owner.Properties.CoolDown / 10000.0f));
            }
            else
            {
                return refdata.skillCD;
            }

        }
    }
    public float MobaSkillCDms { get { return MobaSkillCD / 1000.0f; } }
    protected float lastUseTime;	    //上一次使用这个技能的时间
    public bool IsInMobaSkill { get { return NextIndex > 0; } }
    public List<int> Skills { get { return refdata.mobaSkill; } }
    public int Count { get { return Skills.Count; } }
    private int __nextIndex;
    public int NextIndex 
    { 
        get 
        { return __nextIndex; } 
        // Any value at or past the list length wraps to 0, so with three skills both 3 and 5
        // become 0.
        set
        {
            __nextIndex = value;
            if (__nextIndex >= Skills.Count)
            {
                __nextIndex = 0;
            }
        }
    }
    private ActorInfo owner;     //施法者

    private ActorMobaSkillInfo(int _mobaSkillId)
    {
        Init(RefMobaSkill.GetMobaSkill(_mobaSkillId));
    }
    public ActorMobaSkillInfo(RefMobaSkill _refdata)
    {
        Init(_refdata);
    }

    /// <summary>
    /// Owner is assigned only after the constructor has run Init, so the starting lastUseTime uses
    /// the unscaled skillCD and the group is ready at once.
    /// </summary>
    public static ActorMobaSkillInfo Create(int _id, ActorInfo _owner)
    {
        ActorMobaSkillInfo msInfo = new ActorMobaSkillInfo(_id);
        msInfo.owner = _owner;
        return msInfo;
    }
    private void Init(RefMobaSkill _refdata)
    {
        refdata = _refdata;
        lastUseTime = Time.time - MobaSkillCDms;
        NextIndex = 0;
    }
    public ActorSkillInfo RequestCastSkill()
    {
        // Builds a fresh ActorSkillInfo for the current step; NextIndex is left unchanged.
        ActorSkillInfo skillinfo = ActorSkillInfo.Create(Skills[NextIndex], Owner);
        return skillinfo;
    }
    public bool IsLastSkill(int _skillId)
    {
        return _skillId == Skills[Skills.Count - 1];
    }
    public int GetSkillIndex(int _skillId)
    {
        // One-based position, or 0 when absent: for skills [a, b, c], b gives 2.
        return (Skills.IndexOf(_skillId) + 1);
    }
    public float GetResidueCD(float _now)
    {
        // Example: last use 10, cooldown 6000 (6.0 after dividing), now 13 gives 3; from 16 on it
        // clamps to 0.
        float time = lastUseTime + MobaSkillCDms - _now;
        if (time < 0)
        {
            time = 0;
        }
        return time;
    }

    /// <summary>
    /// 换角时，用于同步技能的上次使用时间
    /// </summary>
    /// <param name="_time"></param>
    public void ReSetLastUseTime(float _time)
    {
        // Shifts the stored time by _time instead of assigning it.
        lastUseTime += _time;
    }
    public bool CheckMobaSkillCanUse(float _now)
    {
        return GetResidueCD(_now) <= 0;
    }
    public bool CheckContainSkill(int _skillId)
    {
        return Skills.Contains(_skillId);
    }
    public void SetMobaSkillCD(float _now)
    {
        lastUseTime = _now;
        NextIndex = 0;
        WinMsg.SendMsg(WinMsgType.MobaSkillEnterCDTime, new object[] { this });
    }

    public int GetMobaSkillIndex()
    {
        int _MobaSkillIndex = -1;
        for (int i = 0; i < Owner.Refdata.mobaSkillIds.Count; i++)
        {
            if (MobaSkillID == Owner.Refdata.mobaSkillIds[i])
            {
                _MobaSkillIndex = i;
                break;
            }
        }
        return _MobaSkillIndex;
    }
    public void ReSet()
    {
        lastUseTime = 0;
        NextIndex = 0;
    }
}
