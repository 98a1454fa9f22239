/*
 * Translates queued action commands into actor behaviour: InitCommandDic maps each ActionType to a
 * CMD_ handler, and each handler is called with the ActionCmd and returns whether it was accepted.
 * Attack commands pick a target and destination, then either cast a skill through CastSkill or,
 * for action id 0, step through the normal-attack combo chain. Combo state lives in
 * curComboActionId, nextSkillId and a lazily built skill-id successor map. Tracking, Farfrom and
 * TrackingStand are per-call steps that finish themselves with SetComplete, either on arrival or
 * when a countdown stored in args[2] runs out.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 演员动作控制基类
/// </summary>
public class ActorActionCtrl : ActionController
{
    /// <summary>
    /// Action id of the combo skill last started by DoComboAttack; ComboAttack compares it with the
    /// next skill's action id so it does not restart an action already playing.
    /// </summary>
    private int curComboActionId;
    
    /// <summary>
    /// Static, so every instance shares one curve; OnStart loads its data only while it is still
    /// null.
    /// </summary>
    protected static exTimebasedCurve AssaultSpeedCurve = new exTimebasedCurve();

    /// <summary>
    /// Skill id of the combo step last issued; a repeat request for the same id is rejected in
    /// ComboAttack.
    /// </summary>
    private int nextSkillId;
    
    /// <summary>
    /// 加载曲线
    /// </summary>
    protected override void OnStart()
    {
        base.OnStart();
        if (AssaultSpeedCurve.data == null)
            AssaultSpeedCurve.data =
                Resources.Load("Curves/AssaultSpeedCurve", typeof(exTimebasedCurveInfo)) as exTimebasedCurveInfo;
    }

    /// <summary>
    /// 初始化指令队列
    /// </summary>
    protected override void InitCommandDic()
    {
        // The base mappings are registered first, then this class adds its own command types on
        // top of them.
        base.InitCommandDic();

        AddCommandFunc(ActionType.GainSkill, CMD_GainSkill);
        AddCommandFunc(ActionType.Attack, CMD_Attack);
        AddCommandFunc(ActionType.Roll, CMD_Roll);
        AddCommandFunc(ActionType.Show, CMD_Show);
        AddCommandFunc(ActionType.Victory, CMD_Victory);
        AddCommandFunc(ActionType.Play, Cmd_Play);
        // Tracking goes through CMD_Tracking, which dispatches to CMD_TrackingActor or
        // CMD_TrackingPosition; those two are not registered under their own types.
        AddCommandFunc(ActionType.Tracking, CMD_Tracking);
        AddCommandFunc(ActionType.Farfrom, CMD_Farfrom);
        AddCommandFunc(ActionType.FlashSkill, CMD_FlashSkill);
        AddCommandFunc(ActionType.AuToAttack, CMD_AuToAttack);
        AddCommandFunc(ActionType.TrackingStand, CMD_TrackingStand);
    }

    // 自动普攻 _cmd.args[]空
    public bool CMD_AuToAttack(ActionCmd _cmd)
    {
        //isolate 此Handler不需要实例化
        var handler = actor.GetSkillHandler(_cmd.actionId);
        // Auto attack only checks that the skill handler exists, then attacks with the given id
        // directly, with no target refresh and no combo chaining.
        if (handler == null)
            return false;
        return actor.Attack(_cmd.actionId);
    }

    /// <summary>
    /// 攻击目标CMD(追击时的动作)
    /// </summary>
    /// <param name="_cmd"></param>
    /// <returns></returns>
    public bool CMD_TrackingActor(ActionCmd _cmd)
    {
        var targetActor = _cmd.target.GetComponent<Actor>();
        if (targetActor != null)
        {
            var trackingHandler = actor.GetTrackingHandler();
            if (trackingHandler != null)
            {
                // args[0] is passed through to the tracking handler together with the target
                // actor.
                return trackingHandler.TrackingTargetActor(targetActor, _cmd.args[0]);
            }
        }
        return false;
    }

    /// <summary>
    /// 闪烁技能移动CMD
    /// </summary>
    /// <param name="_cmd"></param>
    /// <returns></returns>
    public bool CMD_FlashSkill(ActionCmd _cmd)
    {
        //isolate 此Handler不需要实例化
        var handler = actor.GetSkillHandler(_cmd.actionId);
        if (handler == null)
            return false;
        // Turns instantly toward the flash destination before the skill starts, so the skill is
        // cast along that direction.
        actor.FaceDirectionImmediately(_cmd.dest - actor.Position);
        return actor.Attack(_cmd.actionId);
    }

    /// <summary>
    /// 追击某个目标
    /// </summary>
    /// <param name="_cmd"></param>
    /// <returns></returns>
    public bool CMD_TrackingPosition(ActionCmd _cmd)
    {
        var trackingHandler = actor.GetTrackingHandler();
        if (trackingHandler != null)
            return trackingHandler.TrackingTargetPosition(_cmd.dest);
        return false;
    }

    /// <summary>
    /// 追击目标 (到位置或者到Actor)
    /// </summary>
    /// <param name="_cmd"></param>
    /// <returns></returns>
    public bool CMD_Tracking(ActionCmd _cmd)
    {
        // A non-null target transform selects actor tracking; otherwise the command's dest
        // position is tracked.
        return _cmd.target ? CMD_TrackingActor(_cmd) : CMD_TrackingPosition(_cmd);
    }

    /// <summary>
    /// 追击后待机
    /// </summary>
    /// <param name="_cmd"></param>
    /// <returns></returns>
    public bool CMD_TrackingStand(ActionCmd _cmd)
    {
        var trackingHandler = actor.GetTrackingHandler();
        var moveHandler = actor.GetMoveHandler();
        // args[2] works as a countdown; each call subtracts the frame time. For example, with
        // args[2] = 1.5 and a delta of 0.5, the third call leaves it at 0 and the fourth brings it
        // to -0.5, which forces completion.
        _cmd.args[2] -= Time.deltaTime;
        // args[0] is the arrival radius around dest. Arriving stops the actor and clears any move
        // input; otherwise tracking toward dest continues.
        if (baseActionObj.IsArrivePosition(_cmd.dest, _cmd.args[0]))
        {
            _cmd.SetComplete();
            baseActionObj.Stand();
            if (moveHandler != null)
                moveHandler.OnStopMoveInput();
        }
        else if (trackingHandler != null)
        {
            trackingHandler.TrackingTargetPosition(_cmd.dest);
        }

        // 时间到后强制停止
        if (_cmd.args[2] < 0)
        {
            _cmd.SetComplete();
            baseActionObj.Stand();
        }
        // Always returns true; the command ends only through SetComplete, on arrival or on
        // timeout.
        return true;
    }

    /// <summary>
    /// 追击到特定距离
    /// </summary>
    /// <param name="_cmd">
    /// args[0] 敌方距离
    /// args[1] 执行命令距离
    /// args[2] 最大移动时间 
    /// </param>
    /// <returns></returns>
    public bool CMD_Farfrom(ActionCmd _cmd)
    {
        var trackingHandler = actor.GetTrackingHandler();
        var moveHandler = actor.GetMoveHandler();
        // Arriving within args[0] of dest ends the command and clears move input.
        if (baseActionObj.IsArrivePosition(_cmd.dest, _cmd.args[0]))
        {
            _cmd.SetComplete();
            if (moveHandler != null)
                moveHandler.OnStopMoveInput();
        }
        else if (!actor.TargetActor || actor.TargetActor.ActorData == null || actor.TargetActor.ActorData.IsDead())
        {
            // A missing or dead target leaves nothing to keep distance from, so the command ends.
            _cmd.SetComplete();
        }
        else
        {
            // The XZ distance is a squared value, so the square root is taken before the radii are
            // added.
            var distance = VectorUtil.GetSqrMagnitudeFromXZ(actor.Position, actor.TargetActor.Position);
            distance = Mathf.Sqrt(distance);
            //距离加上敌人半径和玩家半径
            distance = distance + actor.TargetActor.GetRadius() + actor.GetRadius();
            // The gap counts both radii: centres 3 apart with radii 0.5 and 0.5 give 4, so args[1]
            // = 4 completes, while args[1] = 5 keeps moving toward dest.
            if (distance >= _cmd.args[1])
            {
                _cmd.SetComplete();
            }
            else if (trackingHandler != null)
            {
                trackingHandler.TrackingTargetPosition(_cmd.dest);
            }
        }

        // The timeout is checked even after earlier completion; at expiry the actor is also forced
        // to stand.
        _cmd.args[2] -= Time.deltaTime;
        // 时间到后强制停止
        if (_cmd.args[2] < 0)
        {
            _cmd.SetComplete();
            baseActionObj.Stand();
        }
        return true;
    }

    /// <summary>
    /// 演出用的显示处理
    /// </summary>
    /// <returns></returns>
    public bool CMD_Show(ActionCmd _cmd)
    {
        return actor.Show();
    }

    /// <summary>
    /// 演出用的胜利处理
    /// </summary>
    /// <returns></returns>
    public bool CMD_Victory(ActionCmd _cmd)
    {
        return actor.Victory();
    }

    public bool Cmd_Play(ActionCmd _cmd)
    {
        return actor.Play(_cmd.animationName, 0);
    }

    public bool Roll(ActionCmd _cmd)
    {
        //isolate 此Handler不需要实例化
        actor.FaceDirectionImmediately(_cmd.dest);
        // Roll is the shared body behind CMD_Roll, which checks the handler type first.
        return actor.Roll();
    }

    /// <summary>
    /// 翻滚CMD
    /// </summary>
    /// <returns></returns>
    public bool CMD_Roll(ActionCmd _cmd)
    {
        //isolate 此Handler不需要实例化
        var handler = actor.GetSkillHandler(_cmd.actionId) as ISpecialSkillHandler;
        // The roll only goes ahead when the skill handler for this action id implements
        // ISpecialSkillHandler.
        if (handler == null)
            return false;
        return Roll(_cmd);
    }

    /// <summary>
    /// 增益技能CMD,对自身释放
    /// </summary>
    /// <returns></returns>
    public bool CMD_GainSkill(ActionCmd _cmd)
    {
        var handler = actor.GetSkillHandler(_cmd.actionId);
        if (handler == null)
            return false;
        // Id 0 is the normal-attack slot, so using it as a gain skill is logged as an error, but
        // the cast is still attempted.
        if (_cmd.actionId == 0)
            CatDebugger.LogError("增益技能错误");
        return CastSkill(_cmd);
    }

    /// <summary>
    /// 技能攻击CMD
    /// </summary>
    /// <returns></returns>
    public bool CMD_Attack(ActionCmd _cmd)
    {
        //isolate 此Handler不需要实例化
        var handler = actor.GetSkillHandler(_cmd.actionId);
        if (handler == null)
            return false;

        //每次出招前都要更新targetActor
        if (actor.TargetActor == null)
        {
            // Tries to acquire a target within the squared alert range before reading the targets.
            actor.RefreshTargetActor(actor.SqrAlertRange);
        }

        //获得攻击目标和技能目标
        if (actor.TargetBreakable != null)
        {
            // A breakable target takes priority over an actor target.
            _cmd.target = actor.TargetBreakable.transform;
            //攻击过程的定画和转身中  的移动攻击，目标方向 取玩家自身方向
            if ((actor.IsAttacking && actor.AllowTurnInAttaking) || !actor.IsAttacking)
            {
                // While attacking without permission to turn, dest is set one unit ahead along the
                // current facing, so the attack keeps its direction.
                _cmd.dest = actor.TargetBreakable.transform.position;
            }
            else
            {
                // 朝自身当前方向攻击
                _cmd.dest = actor.Position + actor.transform.forward;
            }
        }
        else if (actor.TargetActor != null)
        {
            _cmd.target = actor.TargetActor.transform;
            //攻击过程的定画和转身中  的移动攻击，目标方向 取玩家自身方向
            if ((actor.IsAttacking && actor.AllowTurnInAttaking) || !actor.IsAttacking)
            {
                _cmd.dest = actor.TargetActor.Position;
            }
            else
            {
                // 朝自身当前方向攻击
                _cmd.dest = actor.Position + actor.transform.forward;
            }
        }
        else
        {
            // With neither target set, the refresh is repeated, and _cmd keeps whatever target and
            // dest it arrived with.
            actor.RefreshTargetActor(actor.SqrAlertRange);
        }

        // Id 0 goes through the combo chain; any other id is cast directly as a skill.
        if (_cmd.actionId == 0) //普攻走连击的逻辑
            return ComboAttack(_cmd);
        return CastSkill(_cmd);
    }

    /// <summary>
    /// 方向攻击CMD
    /// </summary>
    /// <param name="_cmd"></param>
    /// <returns></returns>
    public bool CastSkill(ActionCmd _cmd)
    {
        var skillHandler = actor.GetSkillHandler(_cmd.actionId);
        if (skillHandler == null)
            return false;
        // Without reference data for the id, the command fails and returns false.
        var refSkill = RefSkill.GetRefData(_cmd.actionId);
        if (refSkill != null)
        {
            var skill = refSkill;

            // Target and position are stored on the skill info before the attack starts, and the
            // actor then faces dest.
            SetSkillInfo(skill.Id, _cmd.target, _cmd.dest);

            Attack_FaceDirection(_cmd.dest-actor.Position);
            return actor.Attack(skill.Id);
        }
        return false;
    }

    private void SetSkillInfo(int _skillId, Transform _targetObj, Vector3 _targetPos)
    {
        // With no skill info for the id, nothing is stored and the attack still proceeds.
        var info = actor.ActorData.SkillMgr.GetSkillInfo(_skillId);
        if (info != null)
        {
            info.SetTarget(_targetObj);
            info.SetTargetPos(_targetPos);
        }
    }

    /// <summary>
    /// 装逼打击CMD
    /// </summary>
    /// <returns></returns>
    public virtual bool ComboAttack(ActionCmd _cmd)
    {
        // When the control manager forbids normal attacks, the combo is refused.
        if (!actor.UnderControlMgr.CanNormalAtk)
            return false;

        if (actor.IsComboing)
        {
            //连击中
            var curSkillId = actor.GetCurrentSkillId();
            // Looks up the successor of the skill currently playing in the combo chain.
            var skillId = GetNextSkillId(curSkillId);
            //如果和上次连击的技能id一样就不做操作
            if (nextSkillId == skillId)
                return false;

            if (curComboActionId != actor.GetSkillActionId(skillId))
            {
                // When the AI is resting, the combo step is still issued but the result is
                // ignored; reaching the last normal attack sets the AI timer to 0.1.
                if (actor.AI.AiRest)
                {
                    DoComboAttack(skillId, _cmd.target, _cmd.dest);
                    if (skillId == actor.ActorData.Refdata.normalAttack[actor.ActorData.Refdata.normalAttack.Count - 1])
                    {
                        actor.AI.aitime = 0.1f;
                    }
                }
                else
                {
                    return DoComboAttack(skillId, _cmd.target, _cmd.dest);
                }
            }
            // Returns true both when the step was issued and when the action id matched, so the
            // command counts as handled.
            return true;
        }
        else
        {
            //连击结束
            if (actor.IsAttackComplete)
                return DoFirstComboAttack(_cmd.target, _cmd.dest);
            // A previous attack still playing counts as handled without starting anything new.
            return true;
        }
    }

    /// <summary>
    /// 进行第一次连击
    /// </summary>
    /// <param name="_targetObj"></param>
    /// <param name="_targetPos"></param>
    /// <returns></returns>
    protected bool DoFirstComboAttack(Transform _targetObj, Vector3 _targetPos)
    {
        // With no argument, GetNextSkillId returns the first normal attack, and the chain starts
        // from it.
        nextSkillId = GetNextSkillId();
        return DoComboAttack(nextSkillId, _targetObj, _targetPos);
    }

    /// <summary>
    /// Built once, then reused: it maps each normal-attack skill id to the next one in the chain,
    /// and 0 is the entry key.
    /// </summary>
    protected Dictionary<int, int> comboAttackSequenceDict = null;

    protected int GetNextSkillId(int skillId = 0)
    {
        if (comboAttackSequenceDict == null)
        {
            comboAttackSequenceDict = new Dictionary<int, int>();
            //普攻攻击连接序列 第一个攻击到下一个 最后一个到第一个怪 其他相邻连接 NormalAttack 中 0 1 2 0 （最后一个没有用）
            if (actor.ActorData.Refdata.normalAttack != null && actor.ActorData.Refdata.normalAttack.Count > 0)
            {
                // With normalAttack [101, 102, 103], the map ends up 0→101, 101→102, 102→103,
                // 103→0, so the combo wraps back to the start.
                comboAttackSequenceDict[0] = actor.ActorData.Refdata.normalAttack[0];
                comboAttackSequenceDict[actor.ActorData.Refdata.normalAttack[actor.ActorData.Refdata.normalAttack.Count - 1]] = 0;
            }
            // A null or empty list leaves the map empty, and every lookup then returns 0.
            for (int i = 1; actor.ActorData.Refdata.normalAttack != null && i < actor.ActorData.Refdata.normalAttack.Count; i++)
            {
                comboAttackSequenceDict[actor.ActorData.Refdata.normalAttack[i - 1]] = actor.ActorData.Refdata.normalAttack[i];
            }
        }
        int nextSkillId = 0;
        // Ids not in the map fall back to 0, which callers treat as no next step.
        comboAttackSequenceDict.TryGetValue(skillId, out nextSkillId);
        return nextSkillId;
    }

    protected bool DoComboAttack(int _nextSkillId, Transform _targetObj, Vector3 _targetPos)
    {
        // Combo steps need the handler registered for skill 0.
        var handler = actor.GetSkillHandler(0);
        if (handler == null)
            return false;

        // When the chain has reached 0 and the previous attack is finished, the combo restarts
        // from the first normal attack.
        if (_nextSkillId == 0 && actor.IsAttackComplete)
        {
            _nextSkillId = GetNextSkillId();
            nextSkillId = _nextSkillId;
        }

        if (_nextSkillId != 0)
        {
            var refSkill = RefSkill.GetRefData(_nextSkillId);
            if (refSkill != null)
            {
                nextSkillId = _nextSkillId;

                SetSkillInfo(refSkill.Id, _targetObj, _targetPos);

              Attack_FaceDirection(_targetPos - actor.Position);
                // Records the action id of the new step for the repeat check in ComboAttack.
                curComboActionId = actor.GetSkillActionId(nextSkillId);
                return actor.Attack(nextSkillId);
            }
        }
        return false;
    }

    /// <summary>
    /// Virtual, so subclasses can change how the actor turns before an attack; here it calls
    /// FaceDirection, unlike the immediate turns used by flash and roll.
    /// </summary>
    protected virtual void Attack_FaceDirection(Vector3 _dir)
    {
        actor.FaceDirection(_dir);
    }
}
