/*
 * Condition leaf nodes for the actor AI: each subclass overrides DoCheckCondition and reports pass
 * or fail from the owning actor's state (ActorObj, ActorData and its AI block) and from global
 * singletons such as DungeonMgr, StageMgr and PlayerMgr. Many checks do more than answer: they
 * retarget (TargetActor, NearestMate), store picks for later nodes (RageSkillId, FaromPos) or push
 * movement commands. Some nodes depend on each other through that shared AI state:
 * AICondition_CheckUseRageSkill writes RageSkillId, which AICondition_CheckUseRageSkillRange
 * reads, and AICondition_CheckComposite can set NearestMate for the teammate mode of
 * AICondition_CheckUseSkill. Reset overrides clear per-node timers and counters.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// AI检测使用技能
/// </summary>
[System.Serializable]
public class AICondition_CheckUseSkill : AIConditionNode
{
    //Int类型
    //检查的技能index
    [SerializeField]
    public int Cnd_SkillIndex = 0;

    /// <summary>
    /// Runtime-only and left out of serialization. Reset sets it back to 0; DoCheckCondition below
    /// does not read it.
    /// </summary>
    [System.NonSerialized]
    /// <summary>
    /// 上次使用技能的时间
    /// </summary>
    public float lastUseSkillTime = 0f;

    /// <summary>
    /// 额外的冷却时间
    /// </summary>

    [SerializeField]
    public float ExtraSkillCd = 0;
    /// <summary>
    /// 检查技能类型(攻防技能一样才放)
    /// </summary>
    public bool IsUseTomate = false;
    /// <summary>
    /// 是否检查技能CD
    /// </summary>
    public bool IsCheckCD = true;
    /// <summary>
    /// 是否检查技能距离
    /// </summary>
    public bool IsCheckDis = true;

    /// <summary>
    /// Copies every setting and then calls Reset, so lastUseSkillTime starts at 0. The skill index
    /// defaults to 1 here even though the field initializer is 0, so the chained constructors end
    /// up with index 1.
    /// </summary>
    public AICondition_CheckUseSkill(string _name, int _skillIndex = 1, float _extraskillcd = 0f, bool _IsCheckCD = true,
        bool _IsCheckDis = true, bool _IsUseTomate = false)
        : base(_name)
    {
        Cnd_SkillIndex = _skillIndex;
        ExtraSkillCd = _extraskillcd;
        IsCheckCD = _IsCheckCD;
        IsCheckDis = _IsCheckDis;
        IsUseTomate = _IsUseTomate;
        Reset();
    }
    public AICondition_CheckUseSkill(int _skillIndex, float _extraskillcd, bool _IsCheckCD,
        bool _IsCheckDis, bool _IsUseTomate)
        : this("AICondition_CheckUseSkill", _skillIndex, _extraskillcd, _IsCheckCD, _IsCheckDis, _IsUseTomate)
    {
    }

    /// <summary>
    /// Chains to skill index 1, no extra cooldown, both cooldown and distance checks on, and the
    /// current target rather than a teammate as the subject.
    /// </summary>
    public AICondition_CheckUseSkill() : this(1, 0f, true, true, false)
    {
    }

    public override void Reset()
    {
        lastUseSkillTime = 0f;
    }

    /// <summary>
    /// Runs in this order: the async-battle time limit, choosing the subject actor, skill lookup,
    /// handler presence, range, target-switch stop, then cooldown. Any failing step returns false
    /// at once. The Stop command is pushed before the cooldown test, so a target change can stop
    /// the actor even when the check then fails on cooldown.
    /// </summary>
    protected override bool DoCheckCondition()
    {
        //若开启报名时间限制
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.AsyncBattle &&
            Singleton<AutoFightMgr>.Instance.PVPLimitTime)
            return false;

        // In teammate mode NearestMate must already be set, for example by
        // AICondition_CheckComposite with a non-enemy camp. Without this guard the next line would
        // read .Actor from null.
        if (ActorObj.AI.NearestMate == null && IsUseTomate)
        {
            return false;
        }
        // The subject is the current target normally, or the nearest teammate's actor when
        // IsUseTomate is set. It is used for both the range test and the target-switch test.
        Actor actor = !IsUseTomate ? ActorObj.TargetActor : ActorObj.AI.NearestMate.Actor;
        if (actor == null || actor.IsDead)
        {
            return false;
        }

        // actor is known to be non-null here, so targetInfo is always actor.ActorData.
        ActorInfo targetInfo = actor != null ? actor.ActorData : null;
        ActorSkillInfo info = ActorData.SkillMgr.GetSkillInfoByIndex(Cnd_SkillIndex);
        if (info == null)
            return false;

        // A configured skill that has no handler on the actor object is treated as unusable.
        if (ActorObj.GetSkillHandler(info.SkillId) == null)
            return false;
        if (IsCheckDis)
        {
            // Squared distances are compared so that no square root is taken; the range is squared
            // below to match.
            float dis = targetInfo.GetSqrDistance(ActorData.Position);
            // Range = Distance_f / 10000 times the actor's x scale, plus the combined radius of
            // both bodies. Example: Distance_f 25000, scale 1 and radius sum 0.5 give 3.0, so a
            // squared distance of 8.99 passes and 9.0 fails because the test is >=.
            float Distance = info.Refdata.Distance_f / 10000f * ActorObj.transform.localScale.x;
            Distance += BaseGameObject.GetRadiusBetweenTowObj(ActorObj, targetInfo.Actor);
            if (dis >= Distance * Distance)
                return false;
        }

        // When the last target differs from the current subject, a Stop action is queued so the
        // actor interrupts what it was doing for the old target.
        Actor lastTarget = ActorObj.LastTargetActor;
        if (
            lastTarget != null &&
            lastTarget != actor
            )
        {
            ActorData.PushAct(ActionCmd.Stop());
        }

        // CheckSkillCanUse is always evaluated, but its result only matters when IsCheckCD is
        // true. ExtraSkillCd is passed in as additional cooldown on top of the skill's own.
        if (!info.CheckSkillCanUse(Time.time, ExtraSkillCd) && IsCheckCD)
            return false;

        return true;
    }
}


/// <summary>
/// AI检测随机数判定，以百分比
/// </summary>
[System.Serializable]
public class AICondition_Random : AIConditionNode
{
    //Int类型
    //通过的百分比概率
    [SerializeField]
    public int Randomnumber = 0;

    /// <summary>
    /// Holds only the most recent roll and is overwritten on every check.
    /// </summary>
    [System.NonSerialized]
    private int NowRandomnumber = 0;

    public AICondition_Random(int _interval) : base("AICondition_Random")
    {
        Randomnumber = _interval;
    }
    public AICondition_Random()
        : this(0)
    {
    }
    protected override bool DoCheckCondition()
    {
        // The integer overload of Random.Range excludes the upper bound, so rolls are 0 to 99.
        // Randomnumber is therefore a percentage: 30 passes on rolls 0 to 29 (30 in 100), 0 never
        // passes, and 100 or more always passes.
        NowRandomnumber = Random.Range(0, 100);
        //小于这个概率，就通过
        if (NowRandomnumber < Randomnumber)
        {
            return true;
        }
        return false;
    }
}



/// <summary>
/// 检查角色是否活着
/// </summary>
[System.Serializable]
public class AICondition_Alive : AIConditionNode
{
    public AICondition_Alive()
        : base("AICondition_Alive")
    {
    }
    protected override bool DoCheckCondition()
    {
        // Passes while the owning actor is not dead.
        return !ActorData.IsDead();
    }
}

[System.Serializable]
public class AICondition_BossAlive : AIConditionNode
{
    public AICondition_BossAlive()
        : base("AICondition_BossAlive")
    {
    }
    /// <summary>
    /// Passes while any boss remains. It also passes when there is no current stage or the stage
    /// has no progress manager, so missing data counts as a boss still alive.
    /// </summary>
    protected override bool DoCheckCondition()
    {

        DungeonStage stage = Singleton<DungeonMgr>.Instance.GetCurrentDungeonStage();
        DungeonProgress curProgressMgr = null;

        if (stage != null)
        {
            curProgressMgr = stage.CurProgressMgr;
        }

        return curProgressMgr == null || !curProgressMgr.JudgeAllBossDead();
    }
}



/// <summary>
/// 检查cnd子节点 且次数有限制限制的子节点
/// </summary>
[System.Serializable]
public class AICondition_TimesLimit : AICondition_SetNode
{
    //Int类型
    //检查的次数
    [SerializeField]
    public int Cnd_LimitTimes = 0;

    /// <summary>
    /// Counts successful checks since the last Reset. It is runtime-only, so a reload starts it at
    /// 0.
    /// </summary>
    [System.NonSerialized]
    /// <summary>
    /// 已经通过的次数
    /// </summary>
    private int alreadyTimes = 0;

    /// <summary>
    /// Builds an AND set node, so the children are combined through the base class's check. Reset
    /// runs so the counter starts at 0.
    /// </summary>
    public AICondition_TimesLimit(int _imitTimes) : base("AICondition_TimesLimit", EAIConditionType.AND)
    {
        Cnd_LimitTimes = _imitTimes;
        Reset();
    }
    public AICondition_TimesLimit()
        : this(0)
    {
    }

    /// <summary>
    /// A Cnd_LimitTimes of 0 or less means no limit. Once the limit is reached, the &amp;&amp;
    /// short-circuits and the children are not evaluated at all. Example: with a limit of 2, the
    /// first two checks whose children pass return true, and every later check returns false until
    /// Reset.
    /// </summary>
    protected override bool DoCheckCondition()
    {
        // The counter only increases when the whole check passes, so failed child checks do not
        // use up the allowance.
        bool passed = ((Cnd_LimitTimes <= 0 || alreadyTimes < Cnd_LimitTimes) && base.DoCheckCondition());
        if (passed)
            alreadyTimes++;
        return passed;
    }

    public override void Reset()
    {
        alreadyTimes = 0;
    }
}

/// <summary>
/// 子叶节点：检测强制更新目标
/// </summary>
[System.Serializable]
public class AICondition_ChaneTeam : AIConditionNode
{

    public AICondition_ChaneTeam(int _interval) : base("AICondition_ChaneTeam")
    {
        Reset();
    }
    public AICondition_ChaneTeam()
        : this(0)
    {
    }

    public override void Reset()
    {
    }

    /// <summary>
    /// Only blocks during a leader change. The actor that was the old leader returns false and
    /// keeps walking toward the new leader's position until it arrives, then it is set to stand and
    /// the check passes. Every other case passes.
    /// </summary>
    protected override bool DoCheckCondition()
    {
        //强制合队
        Actor mTarget = null;
        // Without a parent, mTarget stays null and the leader-change branch is skipped, so the
        // check passes.
        if (ActorData.Parent != null)
        {
            mTarget = ActorData.Parent.Actor;
        }

        if (Singleton<PlayerMgr>.Instance.IsChangeLeader && mTarget != null)        //强制更新目标
        {
            if (ActorObj == Singleton<PlayerMgr>.Instance.OldLeader)        //是上队长才执行合队
            {
                // 1.2 is the tolerance given to IsArrivePosition. Arriving switches the walk into
                // a stand and lets the node pass.
                if (ActorObj.IsArrivePosition(Singleton<PlayerMgr>.Instance.NowLeaderPos, 1.2f))
                {

                    ActorObj.PushAct(ActionCmd.Stand());             //更走动成为站立状态
                    return true;
                }
                else
                {
                    // The tracking command is pushed again on each failing check for as long as
                    // the old leader has not arrived.
                    ActorObj.PushAct(ActionCmd.TrackingPosition(Singleton<PlayerMgr>.Instance.NowLeaderPos));             //开始走动
                    return false;
                }

            }
            else
            {
                return true;
            }
        }
        return true;
    }
}

/// <summary>
/// Re-evaluates the current target against the enmity list and retargets to whatever
/// ActorData.CheckEnmityList returns. Scaler is passed through as its ratio argument and defaults
/// to 0.2.
/// </summary>
[System.Serializable]
public class AICondition_CheckEnmitList : AIConditionNode
{
    //检查目前保存的enmit列表,和最近一次设置的值的落差，如果差距在这个比例内，保持当着，反之设置最近值的目标
    [SerializeField]
    public float Scaler;

    public AICondition_CheckEnmitList(float _interval) : base("AICondition_CheckEnmitList")
    {
        Scaler = _interval;
    }
    public AICondition_CheckEnmitList()
        : this(0.2f)
    {
    }
    /// <summary>
    /// In UGC mode, Mob and Elite actors never pass, so they skip enmity retargeting there.
    /// </summary>
    protected override bool DoCheckCondition()
    {
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode)
        {
            if (ActorData.ActorType == EActorType.Mob || ActorData.ActorType == EActorType.Elite)
            {
                return false;
            }
        }

        if (ActorObj.TargetActor == null || ActorObj.TargetActor.ActorData == null)
            return false;


        // A null result means no switch is wanted and the node fails. Otherwise the returned actor
        // becomes the new target and the node passes.
        ActorInfo result = ActorData.CheckEnmityList(ActorObj.TargetActor.ActorData, Scaler);
        if (result == null)
        {
            return false;
        }
        ActorObj.TargetActor = result.Actor;
        return true;
    }
}

/// <summary>
/// 检测警戒范围内的敌人
/// </summary>
[System.Serializable]
public class AICondition_CheckEnemyNumber : AICondition_IntValue
{
    /// <summary>
    /// 行动范围
    /// </summary>
    [SerializeField]
    public float Act_AlertRange = 10.0f;

    /// <summary>
    /// Reused between checks and refilled by reference on each call, so no new list is allocated
    /// per check.
    /// </summary>
    List<ActorInfo> actorListwithin = new List<ActorInfo>();

    /// <summary>
    /// The value and comparison type go to the AICondition_IntValue base, which works with the
    /// count produced by GetTargetValue.
    /// </summary>
    public AICondition_CheckEnemyNumber(int _value, CatMathUtil.EValueCompareType _type = CatMathUtil.EValueCompareType.Less) : base("AICondition_CheckEnemyNumber", _value, _type)
    {
    }

    public AICondition_CheckEnemyNumber(int _value, float _alertRange, CatMathUtil.EValueCompareType _type = CatMathUtil.EValueCompareType.Less) : this(_value, _type)
    {
        Act_AlertRange = _alertRange;
    }

    public AICondition_CheckEnemyNumber()
        : this(0, 10f, CatMathUtil.EValueCompareType.Less)
    {
    }

    /// <summary>
    /// Counts actors of other groups whose squared distance from this actor is within the squared
    /// alert range. Example: a range of 10 gives a limit of 100, so an enemy 9 units away is
    /// counted and one 11 units away is not. Stage must be a DungeonStage for the BattleMgr access
    /// to work.
    /// </summary>
    public override int GetTargetValue()
    {
        DungeonStage stage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
        float sqrAlertRange = Act_AlertRange * Act_AlertRange;
        List<ActorInfo> actorlist = stage.BattleMgr.GetOtherGroupActorList(ActorData.GroupID, false);

        // int.MaxValue is passed as the count limit, so no cap is placed on how many in-range
        // actors are collected.
        BaseBattleManager.GetActorListByDistance(actorlist, ActorData.Position, ref actorListwithin, sqrAlertRange, int.MaxValue);

        return actorListwithin.Count;
    }

    /// <summary>
    /// Only delegates, so the pass/fail logic is entirely the base class comparison on
    /// GetTargetValue.
    /// </summary>
    protected override bool DoCheckCondition()
    {
        return base.DoCheckCondition();
    }
}


[System.Serializable]
public class AICondition_CheckTeammateNumber : AICondition_IntValue
{
    /// <summary>
    /// 行动范围
    /// </summary>
    [SerializeField]
    public float Act_AlertRange = 10.0f;

    /// <summary>
    /// Reused between checks and refilled by reference, as in the enemy counter.
    /// </summary>
    List<ActorInfo> actorListwithin = new List<ActorInfo>();

    public AICondition_CheckTeammateNumber(int _value, CatMathUtil.EValueCompareType _type = CatMathUtil.EValueCompareType.Less) : base("AICondition_CheckTeammateNumber", _value, _type)
    {
    }

    public AICondition_CheckTeammateNumber(int _value, float _alertRange, CatMathUtil.EValueCompareType _type = CatMathUtil.EValueCompareType.Less) : this(_value, _type)
    {
        Act_AlertRange = _alertRange;
    }

    public AICondition_CheckTeammateNumber()
        : this(0, 10f, CatMathUtil.EValueCompareType.Less)
    {
    }

    /// <summary>
    /// Same distance count as the enemy version, but over this actor's own group list. When the
    /// actor has no target, 0 is reported without scanning.
    /// </summary>
    public override int GetTargetValue()
    {
        if (ActorObj.TargetActor == null)
        {
            return 0;
        }

        DungeonStage stage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
        float sqrAlertRange = Act_AlertRange * Act_AlertRange;
        List<ActorInfo> actorlist = stage.BattleMgr.GetGroupActorList(ActorData.GroupID);

        BaseBattleManager.GetActorListByDistance(actorlist, ActorData.Position, ref actorListwithin, sqrAlertRange, int.MaxValue);

        return actorListwithin.Count;
    }

    protected override bool DoCheckCondition()
    {
        return base.DoCheckCondition();
    }
}



/// <summary>
/// 检查enmit列表中，距离自己最远的一个的距离与怪物发现距离的差距
/// </summary>
[System.Serializable]
public class AICondition_CheckEnmitfarthest : AIConditionNode
{
    /// <summary>
    /// AI警戒范围
    /// </summary>
    [SerializeField]
    public float Act_AlertRange = 10.0f;

    [SerializeField]
    public bool IsChangEnmit = true;

    public AICondition_CheckEnmitfarthest(float _alertRange, bool _isChangEnmit) : base("AICondition_CheckEnmitfarthest")
    {
        Act_AlertRange = _alertRange;
        IsChangEnmit = _isChangEnmit;
    }
    public AICondition_CheckEnmitfarthest()
        : this(10f, true)
    {
    }
    /// <summary>
    /// Fails only when there is no current target. If CheckEnmitfarthest returns an actor, it
    /// becomes the new target. With or without a switch, the node passes.
    /// </summary>
    protected override bool DoCheckCondition()
    {
        if (ActorObj.TargetActor == null)
            return false;

        ActorInfo result = ActorData.CheckEnmitfarthest(Act_AlertRange, IsChangEnmit);
        if (result == null)
        {
            return true;
        }
        ActorObj.TargetActor = result.Actor;
        return true;
    }
}

/// <summary>
/// 检测普通技能CD完成
/// </summary>
[System.Serializable]
public class AICondition_CheckComboAttack : AIConditionNode
{
    //Int类型
    //检查的技能index
    [SerializeField]
    public int Cnd_SkillIndex = 0;

    /// <summary>
    /// Cleared by Reset. The cooldown here is tracked instead through the shared
    /// ActorObj.AI.lasttime.
    /// </summary>
    [System.NonSerialized]
    /// <summary>
    /// 上次使用技能的时间
    /// </summary>
    public float lastUseSkillTime = 0f;

    /// <summary>
    /// Minimum seconds between evaluations, measured against ActorObj.AI.lasttime.
    /// </summary>
    [SerializeField]
    public float Cnd_Interval = 0f;

    public AICondition_CheckComboAttack(string _name, int _skillIndex = 1, float _comboCdTime = 0f)
        : base(_name)
    {
        Cnd_SkillIndex = _skillIndex;
        Cnd_Interval = _comboCdTime;
        Reset();
    }
    public AICondition_CheckComboAttack(int _skillIndex, float _comboCdTime)
        : this("AICondition_CheckComboAttack", _skillIndex, _comboCdTime)
    {
    }

    public AICondition_CheckComboAttack()
        : this(1, 0)
    {
    }

    public override void Reset()
    {
        lastUseSkillTime = 0f;
    }

    /// <summary>
    /// The throttle timestamp lives on the actor's AI block, so it is shared with anything else
    /// that writes ActorObj.AI.lasttime. It is updated before the other tests, so a check that
    /// fails later still uses up the interval. Example: interval 1.5, pass the throttle at 10.0,
    /// and then 11.0 returns false while 11.5 proceeds.
    /// </summary>
    protected override bool DoCheckCondition()
    {
        float time = Time.time;
        if (time - ActorObj.AI.lasttime < Cnd_Interval)
        {
            return false;
        }
        ActorObj.AI.lasttime = time;


        //若没有获得匹配Enemy，则不能使用
        Actor target = ActorObj.TargetActor;
        if (target == null|| target.IsDead)
        {
            CatDebugger.LogWarning(NodeName + ".DoCheckCondition => target = null");
            return false;
        }

        ActorInfo targetInfo = target != null ? target.ActorData : null;
        float dis = targetInfo.GetSqrDistance(ActorData.Position);


        // Uses only the first entry of the actor's normalAttack list. An empty or missing list
        // fails.
        if (null == ActorData.Refdata.normalAttack || ActorData.Refdata.normalAttack.Count == 0)
        {
            return false;
        }
        ActorSkillInfo info = ActorData.SkillMgr.GetSkillInfo(ActorData.Refdata.normalAttack[0]);
        if (info == null)
            return false;

        // Same range formula as AICondition_CheckUseSkill: Distance_f / 10000 times the x scale,
        // plus the combined radii. Squared distances at or beyond that range fail.
        float Distance = info.Refdata.Distance_f / 10000f * ActorObj.transform.localScale.x;
        Distance += BaseGameObject.GetRadiusBetweenTowObj(ActorObj, targetInfo.Actor);
        if (dis >= Distance * Distance)
            return false;

        // On a target change a Stop is queued before the cooldown test, so it happens even if the
        // cooldown then fails.
        Actor lastTarget = ActorObj.LastTargetActor;
        if (lastTarget != null && lastTarget != target)
        {
            ActorData.PushAct(ActionCmd.Stop());
        }

        // The cooldown is checked with no extra time added.
        if (!info.CheckSkillCanUse(Time.time, 0))
            return false;

        return true;
    }
}
/// <summary>
/// Chooses a rage skill the actor may use and stores its id in ActorObj.AI.RageSkillId for later
/// nodes such as AICondition_CheckUseRageSkillRange. The three flags enable slots 3, 2 and 1 of
/// RageSkill_1_Ids. The default constructor passes true for IsCheckRage, so a default-built node
/// does check rage despite the field initializer.
/// </summary>
[System.Serializable]
public class AICondition_CheckUseRageSkill : AIConditionNode
{
    //是否检测怒气,不检查怒气时直接使用怒气技能
    [SerializeField]
    public bool IsCheckRage = false;

    [SerializeField]
    public bool RageSkillOne = true;

    [SerializeField]
    public bool RageSkillSec = true;

    [SerializeField]
    public bool RageSkillThirt = true;

    public AICondition_CheckUseRageSkill(bool _sill1, bool _skill2, bool _skill3, bool _isCheckRage) : base("AICondition_CheckUseRageSkill")
    {
        RageSkillOne = _sill1;
        RageSkillSec = _skill2;
        RageSkillThirt = _skill3;
        IsCheckRage = _isCheckRage;
    }
    public AICondition_CheckUseRageSkill()
        : this(true, true, true, true)
    {
    }

    /// <summary>
    /// Only runs for actors that BaseBattleManager.IsTeammate accepts, and not while comboing or
    /// without a target. Slots are tried from the third down to the first, and the first one that
    /// qualifies wins.
    /// </summary>
    protected override bool DoCheckCondition()
    {
        if (!BaseBattleManager.IsTeammate(ActorData))
            return false;
        if (ActorData.Actor.IsComboing)
            return false;
        //若没有获得匹配Enemy，则不能使用
        Actor target = ActorObj.TargetActor;
        if (target == null)
        {
            return false;
        }

        if (RageSkillThirt == true)
        {
            // Reads index 2, so RageSkill_1_Ids needs at least three entries while this slot is
            // enabled. A null skill info logs an error and fails the whole check, which means the
            // lower slots are not tried.
            ActorSkillInfo skillInfo = ActorData.SkillMgr.GetRageSkill_1_Info(ActorData.Refdata.RageSkill_1_Ids[2]);
            if (skillInfo == null)
            {
                CatDebugger.LogError("怒气列表信息非法Key");
                return false;
            }
            if (ActorObj.GetSkillHandler(skillInfo.SkillId) != null)
            {
                // With IsCheckRage off, any slot that has a handler is chosen straight away,
                // whatever the current rage.
                if (!IsCheckRage)
                {
                    ActorObj.AI.RageSkillId = skillInfo.SkillId;
                    return true;
                }
                // With IsCheckRage on, the slot is chosen only when current rage is at least the
                // skill's AngerRequirement. Example: rage 80 and a requirement of 100 skips this
                // slot and moves on to the next one.
                if (ActorData.Rage.Value >= skillInfo.Refdata.AngerRequirement && IsCheckRage)
                {
                    ActorObj.AI.RageSkillId = skillInfo.SkillId;
                    return true;
                }
            }
        }

        if (RageSkillSec == true)
        {
            // Second slot, index 1, with the same handler and rage rules as the third.
            ActorSkillInfo skillInfo = ActorData.SkillMgr.GetRageSkill_1_Info(ActorData.Refdata.RageSkill_1_Ids[1]);
            if (skillInfo == null)
            {
                CatDebugger.LogError("怒气列表信息非法Key");
                return false;
            }

            if (ActorObj.GetSkillHandler(skillInfo.SkillId) != null)
            {
                if (!IsCheckRage)
                {
                    ActorObj.AI.RageSkillId = skillInfo.SkillId;
                    return true;
                }
                if (ActorData.Rage.Value >= skillInfo.Refdata.AngerRequirement && IsCheckRage)
                {
                    ActorObj.AI.RageSkillId = skillInfo.SkillId;
                    return true;
                }
            }
        }

        if (RageSkillOne == true)
        {
            // First slot, index 0, which is the last one tried. If it does not qualify either, the
            // node fails and RageSkillId keeps its previous value.
            ActorSkillInfo skillInfo = ActorData.SkillMgr.GetRageSkill_1_Info(ActorData.Refdata.RageSkill_1_Ids[0]);
            if (skillInfo == null)
            {
                CatDebugger.LogError("怒气列表信息非法Key");
                return false;
            }
            if (ActorObj.GetSkillHandler(skillInfo.SkillId) != null)
            {
                if (!IsCheckRage)
                {
                    ActorObj.AI.RageSkillId = skillInfo.SkillId;
                    return true;
                }
                if (ActorData.Rage.Value >= skillInfo.Refdata.AngerRequirement && IsCheckRage)
                {
                    ActorObj.AI.RageSkillId = skillInfo.SkillId;
                    return true;
                }
            }
        }

        return false;
    }
}
/// <summary>
/// 检测怒气技能范围内是否有目标
/// </summary>
public class AICondition_CheckUseRageSkillRange : AIConditionNode
{
    public AICondition_CheckUseRageSkillRange() : base("AICondition_CheckUseRageSkillRange")
    {

    }

    /// <summary>
    /// Depends on RageSkillId having been set beforehand. A value of 0 means no rage skill is
    /// chosen and the node fails. Passes when the target is within the skill's range.
    /// </summary>
    protected override bool DoCheckCondition()
    {
        if (!BaseBattleManager.IsTeammate(ActorData))
            return false;

        if (ActorData.Actor.IsComboing) return false;
        //若没有获得匹配Enemy，则不能使用
        Actor target = ActorObj.TargetActor;
        if (target == null)
        {
            return false;
        }

        if (ActorObj.AI.RageSkillId != 0)
        {

            if (ActorObj.GetSkillHandler(ActorObj.AI.RageSkillId) != null)
            {
                // Uses the same range formula as the other skill checks, but the comparison is <=,
                // so a target exactly at the range limit passes here.
                float dis = target.ActorData.GetSqrDistance(ActorData.Position);
                ActorSkillInfo skillInfo = ActorData.SkillMgr.GetRageSkill_1_Info(ActorObj.AI.RageSkillId);

                float Distance = skillInfo.Refdata.Distance_f / 10000f * ActorObj.transform.localScale.x;
                Distance += BaseGameObject.GetRadiusBetweenTowObj(ActorObj, target);
                if (dis <= Distance * Distance)
                    return true;
            }
        }
        return false;
    }
}



/// <summary>
/// 能使用SKILLINDEX2技能，并且在有效距离内
/// </summary>
public class AICondition_CheckUseSpecialRange : AIConditionNode
{
    /// <summary>
    /// 检查的技能index 大招
    /// </summary>
    [SerializeField]
    public int Cnd_SkillIndex = 0;

    /// <summary>
    /// Names the node "AICondition_CheckUseSpecialRange" whatever name is passed.
    /// </summary>
    public AICondition_CheckUseSpecialRange(string _name, int _skillIndex = 1)
        : base("AICondition_CheckUseSpecialRange")
    {
        Cnd_SkillIndex = _skillIndex;
    }

    public AICondition_CheckUseSpecialRange(int _skillIndex) : this("AICondition_CheckUseSpecialRange", _skillIndex)
    {
    }

    public AICondition_CheckUseSpecialRange()
        : this(1)
    {
    }

    /// <summary>
    /// Passes when the chosen skill has a handler, is off cooldown and the target is within range
    /// (boundary inclusive). The async-battle time limit, comboing and a missing target all fail
    /// first.
    /// </summary>
    protected override bool DoCheckCondition()
    {
        //若开启报名时间限制
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.AsyncBattle &&
            Singleton<AutoFightMgr>.Instance.PVPLimitTime)
            return false;

        if (ActorData.Actor.IsComboing)
            return false;

        //若没有获得匹配Enemy，则不能使用
        Actor target = ActorObj.TargetActor;
        if (target == null)
        {
            CatDebugger.LogWarning(NodeName + ".DoExecuteAction => target = null");
            return false;
        }

        ActorSkillInfo info;
        // Index 1 selects the actor's special skill through GetSpecialSkillInfo. Any other index
        // is looked up by index.
        if (Cnd_SkillIndex != 1)
            info = ActorData.SkillMgr.GetSkillInfoByIndex(Cnd_SkillIndex);
        else
            info = ActorData.SkillMgr.GetSpecialSkillInfo();
        if (info != null)
        {
            if (ActorObj.GetSkillHandler(info.SkillId) == null)
                return false;

            // The cooldown is checked before distance, so a skill still on cooldown fails without
            // measuring range.
            if (!info.CheckSkillCanUse(Time.time))
                return false;

            float dis = target.ActorData.GetSqrDistance(ActorData.Position);

            float Distance = info.Refdata.Distance_f / 10000f * ActorObj.transform.localScale.x;
            Distance += BaseGameObject.GetRadiusBetweenTowObj(ActorObj, target);
            if (dis <= Distance * Distance)

            {
                return true;
            }
        }
        return false;
    }
}

/// <summary>
/// 添加ai检测是否有阻挡到自己的身体或移动的位置，如有阻挡则找一个最近的没有阻挡的正前方的可以移动的位置
/// </summary>
public class AICondition_CheckFarmFrom : AIConditionNode
{
    [SerializeField]
    public float Cnd_Interval = 0f;

    /// <summary>
    /// Time of the last scan. It is runtime-only and cleared by Reset.
    /// </summary>
    [System.NonSerialized]
    public float lastTime = 0f;//上次检查最近的时间

    /// <summary>
    /// How far ahead, in world units, each probe point is placed along a rotated forward direction.
    /// </summary>
    [SerializeField]
    public int Distance = 0;//查找距离

    /// <summary>
    /// Leaves the interval and distance at 0, so each check scans and every probe point sits on the
    /// actor's own position.
    /// </summary>
    public AICondition_CheckFarmFrom() : base("AICondition_CheckFarmFrom")
    {

    }

    public AICondition_CheckFarmFrom(float _interval, int _radius) : base("AICondition_CheckFarmFrom")
    {
        Cnd_Interval = _interval;
        Distance = _radius;
        Reset();
    }

    public override void Reset()
    {
        lastTime = 0f;
    }

    /// <summary>
    /// At most once per Cnd_Interval, probes one direction per entry in GeneralDefine.angle by
    /// rotating the actor's forward direction around the up axis. It asks the pathing for the
    /// nearest reachable point toward the probe and stores it in ActorObj.AI.FaromPos. The first
    /// acceptable point passes. Throttled calls and scans with no acceptable point fail.
    /// </summary>
    protected override bool DoCheckCondition()
    {
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.UGCMode)
        {
            if (ActorData.ActorType == EActorType.Mob || ActorData.ActorType == EActorType.Elite)
            {
                return false;
            }
        }

        float time = Time.time;
        // Example: interval 0.5 and last scan at 3.0. A call at 3.4 returns false without
        // scanning, and a call at 3.5 scans and records 3.5.
        if (time - lastTime >= Cnd_Interval)
        {
            lastTime = time;
            Quaternion qq = Quaternion.identity;
            for (int i = 0; i < Singleton<GeneralDefine>.Instance.angle.Count; i++)
            {
                qq = Quaternion.AngleAxis((float)Singleton<GeneralDefine>.Instance.angle[i], Vector3.up);
                Vector3 v = qq * ActorObj.transform.forward;
                Vector3 dpos = ActorData.Position + v * Distance;
                // The probe is flattened to y = 0 and uses the actor's radius. FaromPos is
                // overwritten on every iteration, so after a failed scan it holds the last
                // candidate that was tried.
                ActorObj.AI.FaromPos = PF.MovingObject.GetNearestPosition(ActorData.Position, new Vector3(dpos.x, 0f, dpos.z), ActorObj.GetRadius(), true);

                if (ActorObj.AI.FaromPos == ActorData.Position)
                {
                    continue;
                }
                // The squared XZ distance must be at least 2, so candidates closer than about 1.41
                // units are skipped as too small a move.
                if (VectorUtil.GetSqrMagnitudeFromXZ(ActorObj.AI.FaromPos, ActorData.Position) < 2)
                {
                    continue;
                }

                if (ActorObj.PositionInDoor(ActorObj.AI.FaromPos))
                    continue;

                // A zero-vector result ends the whole scan with a failure instead of trying the
                // remaining angles.
                if (ActorObj.AI.FaromPos == Vector3.zero)
                {
                    return false;
                }
                return true;
            }
            return false;
        }
        return false;
    }
}

[System.Serializable]
public class AICondition_SwitchState : AIConditionNode
{
    public AICondition_SwitchState()
        : base("AICondition_SwitchState")
    {
    }
    /// <summary>
    /// Passes while the actor's current animator state is a CombinedState.
    /// </summary>
    protected override bool DoCheckCondition()
    {
        return ActorObj.GetCurrentAnimatorState() is CombinedState;
    }
}

[System.Serializable]
public class AICondition_CheckEnenyHpMin : AIConditionNode
{
    /// <summary>
    /// Both fields are recomputed at the start of every check and only cache values within it.
    /// </summary>
    private DungeonStage stage;
    private float sqrAlertRange;

    /// <summary>
    /// 行动范围
    /// </summary>
    [SerializeField]
    public float Act_AlertRange = 10.0f;

    List<ActorInfo> actorListwithin = new List<ActorInfo>();

    public AICondition_CheckEnenyHpMin(float _alertRange) : base("AICondition_CheckEnenyHpMin")
    {
        Act_AlertRange = _alertRange;
    }

    public AICondition_CheckEnenyHpMin()
        : this(10f)
    {
    }

    /// <summary>
    /// Among enemies within the alert range that can be hit, picks the one with the lowest current
    /// Hp. It switches to that target and passes only when this is a change. Otherwise it passes
    /// whenever any target is set.
    /// </summary>
    protected override bool DoCheckCondition()
    {
        stage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
        sqrAlertRange = Act_AlertRange * Act_AlertRange;
        List<ActorInfo> actorlist = stage.BattleMgr.GetOtherGroupActorList(ActorData.GroupID);

        BaseBattleManager.GetActorListByDistance(actorlist, ActorData.Position, ref actorListwithin, sqrAlertRange, int.MaxValue);
        ActorInfo hpMaxTarget = null;

        //循环找 hp小的目标
        for (int i = 0; i < actorListwithin.Count; i++)
        {
            // The < comparison keeps the earlier actor on ties. Example: Hp values 50, 30 and 30
            // select the first actor with 30.
            if (EmenyCanHit(actorListwithin[i]) &&
                (hpMaxTarget == null || actorListwithin[i].Properties.Hp.Value < hpMaxTarget.Properties.Hp.Value))
            {
                hpMaxTarget = actorListwithin[i];
            }

        }

        // If nothing hittable was found, hpMaxTarget is null and this is skipped. The result then
        // depends only on whether a target already exists.
        if (EmenyCanHit(hpMaxTarget))
        {
            if (ActorObj.TargetActor != hpMaxTarget.Actor)
            {
                ActorObj.TargetActor = hpMaxTarget.Actor;
                return true;
            }

        }

        return ActorObj.TargetActor != null;

    }

    /// <summary>
    /// Counts as hittable only if the info and its actor exist and the actor is neither invincible
    /// nor dead.
    /// </summary>
    private bool EmenyCanHit(ActorInfo _info)
    {
        return _info != null && _info.Actor != null && !_info.Actor.IsInvincible() && !_info.IsDead();
    }
}


[System.Serializable]
public class AICondition_CheckSide : AIConditionNode
{
    /// <summary>
    /// 行动范围碰撞球半径
    /// </summary>
    [SerializeField]
    public float Radius = 0.0f;

    private float sqrAlertRange;
    /// <summary>
    /// 行动范围
    /// </summary>
    [SerializeField]
    public float Act_AlertRange = 10.0f;

    /// <summary>
    /// true 检测右边，false 检测左边
    /// </summary>
    [SerializeField]
    public bool IsRight = true;


    public AICondition_CheckSide(float _alertRange, float _Radius, bool _IsRight) : base("AICondition_CheckSide")
    {
        Act_AlertRange = _alertRange;
        Radius = _Radius;
        IsRight = _IsRight;
    }

    public AICondition_CheckSide()
        : this(10f, 0f, true)
    {
    }

    /// <summary>
    /// Projects a point Act_AlertRange away at 90 degrees (right) or 270 degrees (left) from
    /// forward. It then tests overlap spheres spaced one body diameter apart along that line, and
    /// passes on the first sphere that touches anything in the player layer mask.
    /// </summary>
    protected override bool DoCheckCondition()
    {
        Quaternion qq = Quaternion.identity;
        float angle = IsRight ? 90 : 270;
        qq = Quaternion.AngleAxis(angle, Vector3.up);
        Vector3 v = qq * ActorObj.transform.forward;
        Vector3 dpos = ActorData.Position + v * Act_AlertRange;


        float dis = Vector2.Distance(new Vector2(ActorObj.Position.x, ActorObj.Position.z), new Vector2(dpos.x, dpos.z));
        // Example: distance 10 and radius 0.5 give 10 / 1 + 1 = 11 samples, at offsets 0 to 10 in
        // steps of 1.0. The first sample is at the actor's own position.
        int sampleCount = (int)(dis / (ActorObj.GetRadius() * 2)) + 1;
        Vector3 dv = (dpos - ActorObj.Position).normalized;

        for (int i = 0; i < sampleCount; i++)
        {
            Vector3 vv = ActorData.Position + i * dv * (ActorObj.GetRadius() * 2);

            // Each sphere's radius is the body radius plus the configured Radius margin.
            Collider[] cols = Physics.OverlapSphere(vv,ActorObj.GetRadius()+Radius, Layer.PlayerLayerMask);
            if (cols.Length > 0)
            {
                return true;
            }
        }

        return false;
    }

    private bool EmenyCanHit(ActorInfo _info)
    {
        return _info != null && _info.Actor != null && !_info.Actor.IsInvincible() && !_info.IsDead();
    }
}



/// <summary>
/// 按条件选择范围内的目标
/// </summary>
[System.Serializable]
public class AICondition_CheckComposite : AIConditionNode
{
    /// <summary>
    /// 行动范围
    /// </summary>
    [SerializeField]
    public float Act_AlertRange = 10.0f;

    /// <summary>
    /// 目标筛选方式
    /// </summary>
    public DistanceType distanceType = DistanceType.None;

    /// <summary>
    /// ai的阵营
    /// </summary>
    public AICampType actorCamp = AICampType.Enemy;

    /// <summary>
    /// Upper bound on the Hp / MaxHp ratio. Only the HpMin and HpMinScale modes use it, and the
    /// default of 1 admits anyone not above full health.
    /// </summary>
    public float hpPercent = 1f;

    List<ActorInfo> actorListwithin = new List<ActorInfo>();
    private float sqrAlertRange;

    private DungeonStage stage;

    public AICondition_CheckComposite(AICampType _actorCamp, DistanceType _distanceType) : base("AICondition_CheckComposite")
    {
        actorCamp = _actorCamp;
        distanceType = _distanceType;
    }

    public AICondition_CheckComposite()
        : this(AICampType.Enemy, DistanceType.None)
    {
    }

    /// <summary>
    /// Collects allies or enemies within Act_AlertRange plus the actor's own radius, then picks one
    /// by distanceType and skips the actor itself. An enemy pick becomes the target and an ally
    /// pick becomes NearestMate. The node passes only when a pick was made.
    /// </summary>
    protected override bool DoCheckCondition()
    {
        stage = Singleton<StageMgr>.Instance.Stage as DungeonStage;
        float actorCircleR = ActorObj.GetRadius() + Act_AlertRange;
        sqrAlertRange = actorCircleR * actorCircleR;
        // The enemy list is requested with true as the second argument, unlike the false used by
        // AICondition_CheckEnemyNumber.
        List<ActorInfo> actorlist = actorCamp == AICampType.Enemy
            ? stage.BattleMgr.GetOtherGroupActorList(ActorData.GroupID, true)
            : stage.BattleMgr.GetGroupActorList(ActorData.GroupID);

        BaseBattleManager.GetActorListByDistance(actorlist, ActorData.Position, ref actorListwithin, sqrAlertRange, int.MaxValue);

        //最近的目标
        ActorInfo result = null;

        switch (distanceType)
        {
            // None never selects, so the node always fails in this mode.
            case DistanceType.None:
                return false;
            // The strict > comparison against a starting value of 0 means actors at 0 Hp are never
            // chosen here.
            case DistanceType.HpMax:
                int maxvalueHp = 0;
                for (int i = 0; i < actorListwithin.Count; i++)
                {
                    if (actorListwithin[i] == ActorData)
                        continue;

                    if (actorListwithin[i].Properties.Hp.Value > maxvalueHp)
                    {
                        maxvalueHp = actorListwithin[i].Properties.Hp.Value;
                        result = actorListwithin[i];
                    }
                }


                break;
            case DistanceType.HpMaxScale:
                float maxvalueHpScale = 0f;
                for (int i = 0; i < actorListwithin.Count; i++)
                {
                    if (actorListwithin[i] == ActorData)
                        continue;

                    // Ratio of current to maximum Hp. Example: 300 / 1000 = 0.3.
                    float HpScale = (float)actorListwithin[i].Properties.Hp.Value / (float)actorListwithin[i].Properties.MaxHp.Value;
                    if (HpScale > maxvalueHpScale)
                    {
                        maxvalueHpScale = HpScale;
                        result = actorListwithin[i];
                    }
                }

                break;
            // Lowest absolute Hp among actors whose ratio is within hpPercent. Example: A at
            // 300/1000 (0.3) and B at 200/400 (0.5) with hpPercent 0.4 picks A even though B has
            // less Hp.
            case DistanceType.HpMin:
                int minvalueHp = int.MaxValue;
                for (int i = 0; i < actorListwithin.Count; i++)
                {
                    if (actorListwithin[i] == ActorData)
                        continue;

                    float HpScale = (float)actorListwithin[i].Properties.Hp.Value / (float)actorListwithin[i].Properties.MaxHp.Value;
                    if (actorListwithin[i].Properties.Hp.Value < minvalueHp && HpScale <= hpPercent)
                    {
                        minvalueHp = actorListwithin[i].Properties.Hp.Value;
                        result = actorListwithin[i];
                    }
                }

                break;
            // Lowest ratio that is still at or under hpPercent. Ties keep the earlier actor
            // because of the strict <.
            case DistanceType.HpMinScale:
                float minvalueHpScale = float.MaxValue;
                for (int i = 0; i < actorListwithin.Count; i++)
                {
                    if (actorListwithin[i] == ActorData)
                        continue;

                    float HpScale = (float)actorListwithin[i].Properties.Hp.Value / (float)actorListwithin[i].Properties.MaxHp.Value;
                    if (HpScale < minvalueHpScale && HpScale <= hpPercent)
                    {
                        minvalueHpScale = HpScale;
                        result = actorListwithin[i];
                    }
                }

                break;
            // Compares squared XZ distances. Starting from 0 with a strict >, an actor at exactly
            // the same XZ point is never chosen.
            case DistanceType.DistanceFarthest:
                float Distancefarthest = 0f;
                for (int i = 0; i < actorListwithin.Count; i++)
                {
                    if (actorListwithin[i] == ActorData)
                        continue;

                    float distance = VectorUtil.GetSqrMagnitudeFromXZ(actorListwithin[i].Position, ActorData.Position);
                    if (distance > Distancefarthest)
                    {
                        Distancefarthest = distance;
                        result = actorListwithin[i];
                    }
                }

                break;
            // Nearest by squared XZ distance. Ties keep the earlier actor in the list.
            case DistanceType.DistanceNear:
                float Distancenear = float.MaxValue;
                for (int i = 0; i < actorListwithin.Count; i++)
                {
                    if (actorListwithin[i] == ActorData)
                        continue;

                    float distance = VectorUtil.GetSqrMagnitudeFromXZ(actorListwithin[i].Position, ActorData.Position);
                    if (distance < Distancenear)
                    {
                        Distancenear = distance;
                        result = actorListwithin[i];
                    }
                }

                break;
        }


        if (result != null)
        {
            if (actorCamp == AICampType.Enemy)
            {
                ActorObj.TargetActor = result.Actor;
            }
            else
            {
                // Storing the ally here is what feeds the teammate mode (IsUseTomate) of
                // AICondition_CheckUseSkill.
                ActorObj.AI.NearestMate = result;

            }
            return true;
        }

        return false;
    }

    private bool EmenyCanHit(ActorInfo _info)
    {
        return _info != null && _info.Actor != null && !_info.Actor.IsInvincible() && !_info.IsDead();
    }
}
