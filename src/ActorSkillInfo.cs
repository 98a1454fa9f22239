/*
 * Holds runtime state for one skill of an actor: its config, cooldown clock, use count and aim
 * target. For skills with a cooldown and CumulativeTimes above 1, lastUseSkillTime acts as a
 * charge clock. The number of charges is the elapsed time divided by the cooldown, capped at
 * CumulativeTimes. SetSkillCDTime consumes a use, and the Check, GetLeft and GetSkillCDTime
 * methods read the same clock, in seconds from Time.time unless a time is passed in.
 */
using UnityEngine;

public class ActorSkillInfo
{
    private RefSkill refdata;              // 技能配置数据
    public string skillEffectName;                // 技能特效名称
    //
    protected int useSkillTimes;                  // 已经释放的次数
    protected float lastUseSkillTime;             // 上一次使用这个技能的时间
    protected Vector3 targetPos;                  // 技能释放的目标位置
    protected Transform targetObj;                // 技能银弹的目标actor
    //
    private ActorInfo owner;
    // 私有的构造
    private ActorSkillInfo(int _refDataID, ActorInfo _owner)
    {
        owner = _owner;
        Init(RefSkill.GetRefData(_refDataID));
    }
    // 保护的构造
    protected ActorSkillInfo(RefSkill _refData)
    {
        Init(_refData);
    }
    public RefSkill Refdata { get { return refdata; } }
    public int SkillId { get { return refdata.Id; } }
    public string SkillIconName { get { return refdata.Icon; } }
    public float LastUseSkillTime { get { return lastUseSkillTime; } }
    public int SkillCD 
    {
        get 
        {
            if (owner != null)
            {
                // Same scaling as the chained-skill cooldown: SkillCD 5000 with CoolDown 2000
                // gives 4000.
                return (int)(refdata.SkillCD * (1 - owner.Properties.CoolDown / 10000.0f));
            }
            else
            {
                return refdata.SkillCD;
            }

        }
    }
    public float SkillCDms { get { return SkillCD / 1000.0f; } }
    public int CumulativeTimes { get { return refdata.CumulativeTimes; } }
    public ActorInfo Owner { get { return owner; } }
    public static ActorSkillInfo Create(int _refDataID, ActorInfo _owner)
    {
        ActorSkillInfo skillData = new ActorSkillInfo(_refDataID, _owner);
        return skillData;
    }
    protected virtual void Init(RefSkill _refData)
    {
        refdata = _refData;
        useSkillTimes = 0;
        // Backdates the last use by CumulativeTimes full cooldowns so every charge is available at
        // creation. The private constructor sets owner first, so the owner's cooldown reduction
        // applies here.
        lastUseSkillTime = Time.time - refdata.CumulativeTimes * SkillCDms;
        targetPos = Vector3.zero;
        targetObj = null;
    }
    public void SetTarget(Transform _targetObj)
    {
        targetObj = _targetObj;
    }
    public void SetTargetPos(Vector3 _targetPos)
    {
        targetPos = _targetPos;
    }
    public Vector3 GetTargetPos()
    {
        return targetPos;
    }
    public Transform GetTargetObj()
    {
        return targetObj;
    }
    public Vector3 GetSkillTargetPos()
    {
        // Ground skills aim at the stored position. Other skills follow the target transform when
        // one is set and otherwise fall back to the position.
        switch (refdata.SkillType)
        {
            case SkillType.Ground:
                return targetPos;
            default:
                break;
        }
        if (targetObj != null)
        {
            return targetObj.position;
        }
        return targetPos;
    }
    /// <summary>
    /// 获取技能的CD时间
    /// </summary>
    /// <param name="_now">当前时间</param>
    /// <returns></returns>
    public float GetSkillCDTime(float _now)
    {
        // Returns elapsed progress, not remaining time: with cooldown 5, elapsed 2 gives 2 and
        // elapsed 7 gives 5.
        float deltaTime = _now - lastUseSkillTime;
        if (deltaTime > SkillCDms)
            return SkillCDms;
        return deltaTime;
    }
    public float GetSkillCDTime()
    {
        return GetSkillCDTime(Time.time);
    }
    /// <summary>
    /// 返回该技能剩余的cd
    /// </summary>
    /// <param name="_now">当前时间</param>
    /// <param name="_extra">额外的技能cd时间</param>
    /// <returns></returns>
    public float GetLeftSkillCDTime(float _now, float _extra = 0)
    {
        float tm = 0;
        if (SkillCD > 0)
        {
            if (Refdata.CumulativeTimes > 1)
            {
                // Moment all charges would be full; the remainder modulo one cooldown is the wait
                // for the next charge. Cooldown 4000, three charges, last 4, now 10: full at 16,
                // 6000 % 4000 = 2000, so 2.0.
                float times = lastUseSkillTime + SkillCDms * Refdata.CumulativeTimes;
                if (times > _now)
                {
                    tm = (int)((times - _now) * 1000 % SkillCD) / 1000.0f;
                }
            }
            else
            {
                // Single-charge skills wait one cooldown plus _extra after the last use; _extra is
                // used only here.
                float time = lastUseSkillTime + SkillCDms + _extra;
                if (time > _now)
                {
                    tm = time - _now;
                }
            }
        }
        return tm;
    }
    public float GetLeftSkillCDTime()
    {
        return GetLeftSkillCDTime(Time.time, 0);
    }
    /// <summary>
    /// 获取这个技能剩余的可使用次数
    /// </summary>
    /// <param name="_now"></param>
    /// <returns></returns>
    public int GetLeftUseSkillTimes(float _now)
    {
        int tm = 0;
        if (SkillCD > 0)
        {
            // Whole cooldowns elapsed since the clock: last 4, now 10, cooldown 4 gives 1 charge.
            tm = (int)((_now - lastUseSkillTime) / SkillCDms);
            if (tm > Refdata.CumulativeTimes && Refdata.CumulativeTimes > 0)
            {
                tm = Refdata.CumulativeTimes;
            }
        }
        else
        {
            // Without a cooldown, charges are CumulativeTimes minus useSkillTimes. With one charge
            // or fewer it reports 1.
            if (Refdata.CumulativeTimes > 1)
            {
                tm = Refdata.CumulativeTimes - useSkillTimes;
            }
            else
            {
                tm = 1;
            }
        }
        return tm;
    }
    public int GetLeftUseSkillTimes()
    {
        return GetLeftUseSkillTimes(Time.time);
    }
    /// <summary>
    /// 检查技能是否可以使用
    /// </summary>
    /// <param name="_now"></param>
    /// <param name="_extra"></param>
    /// <returns></returns>
    public bool CheckSkillCanUse(float _now, float _extra = 0)
    {
        // While a CombinedActor is assembled and in a CombinedState, readiness comes from the
        // assembled actor's skill with id SkillId + 100, using only its remaining cooldown. If
        // that skill is missing, the normal checks below apply.
        if (owner != null && owner.Actor is CombinedActor)
        {
            CombinedActor combined = owner.Actor as CombinedActor;
            if (combined.Assembled && combined.GetCurrentAnimatorState() is CombinedState)
            {
                ActorSkillInfo skillInfo = combined.AssembleActor.ActorData.SkillMgr.GetSkillInfo(SkillId + 100);
                if (skillInfo != null)
                {
                    return skillInfo.GetLeftSkillCDTime(_now, _extra) <= 0;
                }
            }
        }
        if (SkillCD > 0 && Refdata.CumulativeTimes > 1)
        {
            return GetLeftUseSkillTimes(_now) > 0;
        }
        float leftTime = GetLeftSkillCDTime(_now, _extra);
        return leftTime <= 0;
    }
    public void SetSkillCDTime()
    {
        SetSkillCDTime(Time.time);
    }
    public void SetSkillCDTime(float _now)
    {
        if (SkillCD > 0 && Refdata.CumulativeTimes > 0)
        {
            // Charges held right now. At or above the cap, the clock is rebuilt so that cap minus
            // one remain and recharge starts now. Otherwise one cooldown is added, consuming a
            // charge while keeping partial progress. Cooldown 4000, cap 3, last 0: at now 10 there
            // are 2 charges and the clock moves to 4; at now 20 the skill is full and the clock
            // becomes 20 - 8 = 12.
            int times = (int)((_now - lastUseSkillTime) * 1000 / SkillCD);
            if (times >= Refdata.CumulativeTimes)
            {
                times = Refdata.CumulativeTimes - 1;
                lastUseSkillTime = _now - times * SkillCDms;
            }
            else
            {
                lastUseSkillTime += SkillCDms;
            }
        }
        else
        {
            // Without charges or a cooldown, the clock is simply restarted.
            lastUseSkillTime = _now;
        }
        useSkillTimes += 1;
    }
    public bool CheckSkillRefumeAll(float _now)
    {
        return GetLeftUseSkillTimes(_now) >= Refdata.CumulativeTimes;
    }
    public bool CheckSkillRefumeAll()
    {
        return CheckSkillRefumeAll(Time.time);
    }
    public void Reset()
    {
        useSkillTimes = 0;
        // A zero clock reads as a last use at game start, so a single-charge skill counts as ready
        // once Time.time passes one cooldown.
        lastUseSkillTime = 0;
        targetPos = Vector3.zero;
        targetObj = null;
    }
    /// <summary>
    /// 换角时，用于同步技能的上次使用时间
    /// </summary>
    /// <param name="_time"></param>
    public void ReSetLastUseTime(float _time)
    {
        lastUseSkillTime += _time;
    }
}
