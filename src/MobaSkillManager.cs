/*
 * Runs the captain's skill chains as a small state machine fed from two sides: CastMobaSkill
 * issues attack commands, while handlers registered with MsgSender react to the actor's cast,
 * complete and interrupt messages. Shared state is curInfo (the active chain or null),
 * IsCastingMobaSkill and connectEndTime. Init must run first to hook those messages and the
 * GameTimer update that expires connect windows; UnInit unhooks them and clears the same state.
 * Every way out of a chain goes through ExitChain, which stamps the cooldown and raises
 * ExitMobaSkillEvent.
 */
using System;
using UnityEngine;

/// <summary>
/// The captain's chained skills. Casting a chain enters it and casts its first skill; when a
/// skill of the chain completes, the next one may be cast within the connect time, else the chain
/// ends. Ending the chain, after its last skill or on timeout, starts its cooldown. The combo
/// widget follows the chain through the events and advances the chain's NextIndex when a skill
/// starts.
/// </summary>
public class MobaSkillManager
{
    public event Action<ActorMobaSkillInfo> EnterMobaSkillEvent;
    public event Action<ActorMobaSkillInfo, float> ExitMobaSkillEvent;
    public event Action<ActorMobaSkillInfo, int> StartCastMobaSkill;
    public event Action<ActorMobaSkillInfo, int> CastMobaSkillComplete;
    public event Action<int, float> StartConnectEvent;
    /// <summary>
    /// Raised when a window closes, either by the next cast or by timeout, with the seconds still
    /// left, clamped at zero.
    /// </summary>
    public event Action<int, float> EndConnectEvent;

    /// <summary>
    /// Set while a skill of the chain runs; casting is refused then.
    /// </summary>
    public bool IsCastingMobaSkill = false;

    private ActorMobaSkillInfo curInfo;
    private int connectIndex;
    /// <summary>
    /// Time.time at which the open connect window expires, or -1 when none is open; every branch
    /// tests it against zero rather than comparing it with -1.
    /// </summary>
    private float connectEndTime = -1f;

    /// <summary>
    /// Read from RefGeneral on every access, defaulting to 2 seconds, so a changed setting applies
    /// to the next window.
    /// </summary>
    private float ConnectTime
    {
        get { return RefGeneral.GetFloatValue("MobaSkillConnectTime", 2f); }
    }

    public void Init()
    {
        curInfo = null;
        IsCastingMobaSkill = false;
        connectEndTime = -1f;
        MsgSender.RegisterMsg(SendType.ActorCastSkill, OnActorCastSkill);
        MsgSender.RegisterMsg(SendType.ActorCastSkillComplete, OnActorCastSkillComplete);
        MsgSender.RegisterMsg(SendType.ActorSkillInterruptted, OnActorSkillInterruptted);
        // Without a GameTimer, OnUpdate is never hooked and an open connect window never times
        // out.
        if (GameTimer.Instance != null)
        {
            GameTimer.Instance.UpdateCallBack.Add(OnUpdate, false);
        }
    }

    public void UnInit()
    {
        MsgSender.UnregisterMsg(SendType.ActorCastSkill, OnActorCastSkill);
        MsgSender.UnregisterMsg(SendType.ActorCastSkillComplete, OnActorCastSkillComplete);
        MsgSender.UnregisterMsg(SendType.ActorSkillInterruptted, OnActorSkillInterruptted);
        if (GameTimer.Instance != null)
        {
            GameTimer.Instance.UpdateCallBack.Del(OnUpdate);
        }
        curInfo = null;
        IsCastingMobaSkill = false;
        connectEndTime = -1f;
    }

    /// <summary>
    /// The captain casts the next skill of chain _mobaSkillId: the first one when the chain is not
    /// running, else the next one while its connect time lasts.
    /// </summary>
    public bool CastMobaSkill(int _mobaSkillId)
    {
        Player captain = Singleton<PlayerMgr>.Instance.GetMainHero();
        if (captain == null || captain.ActorData == null || IsCastingMobaSkill)
        {
            return false;
        }
        ActorMobaSkillInfo info = captain.ActorData.SkillMgr.GetMobaSkillInfo(_mobaSkillId);
        if (info == null)
        {
            return false;
        }
        // Switching chains is refused while another chain is active, and a chain becomes current
        // only after captain.CheckMobaSkill accepts it.
        if (curInfo != info)
        {
            if (curInfo != null || !captain.CheckMobaSkill(info))
            {
                return false;
            }
            curInfo = info;
            if (EnterMobaSkillEvent != null)
            {
                EnterMobaSkillEvent(info);
            }
        }
        else if (connectEndTime < 0f)
        {
            // This also refuses a repeat press made after the command was issued but before the
            // cast message sets IsCastingMobaSkill.
            return false;
        }

        // Only a continuing chain reaches here with a window open; closing it first raises
        // EndConnectEvent with the time that was left.
        if (connectEndTime >= 0f)
        {
            EndConnect();
        }
        int skillId = info.Skills[info.NextIndex];
        Actor target = captain.TargetActor;
        // With no target actor, the attack aims at the point Position + Direction, in front of the
        // captain.
        ActionCmd cmd = target != null ? ActionCmd.Attack(target, skillId) : ActionCmd.Attack(captain.Position + captain.Direction, skillId);
        if (!captain.ActionController.ExecuteCommand(cmd))
        {
            // A refused first skill drops the chain at once, which also starts its cooldown
            // through ExitChain.
            if (info.NextIndex == 0)
            {
                ExitChain(0f);
            }
            return false;
        }
        return true;
    }

    public float GetCaptainerMobaSkillCD(int _mobaSkillId)
    {
        ActorMobaSkillInfo info = GetCaptainInfo(_mobaSkillId);
        return info != null ? info.MobaSkillCDms : 0f;
    }

    public float GetCaptainerMobaSkillResdueCD(int _mobaSkillId)
    {
        ActorMobaSkillInfo info = GetCaptainInfo(_mobaSkillId);
        return info != null ? info.GetResidueCD(Time.time) : 0f;
    }

    private ActorMobaSkillInfo GetCaptainInfo(int _mobaSkillId)
    {
        Player captain = Singleton<PlayerMgr>.Instance.GetMainHero();
        return captain != null && captain.ActorData != null ? captain.ActorData.SkillMgr.GetMobaSkillInfo(_mobaSkillId) : null;
    }

    /// <summary>
    /// Matches a message only when it names a skill of the active chain cast by that chain's owner;
    /// _objs[0] is the skill id and _objs[1] the actor.
    /// </summary>
    private bool IsChainSkill(object[] _objs)
    {
        return curInfo != null && _objs.Length > 1 && (_objs[1] as Actor) == curInfo.Owner.Actor && curInfo.CheckContainSkill((int)_objs[0]);
    }

    private void OnActorCastSkill(params object[] _objs)
    {
        if (!IsChainSkill(_objs))
        {
            return;
        }
        IsCastingMobaSkill = true;
        int index = curInfo.GetSkillIndex((int)_objs[0]);
        curInfo.NextIndex = index - 1;
        if (StartCastMobaSkill != null)
        {
            StartCastMobaSkill(curInfo, index);
        }
    }

    private void OnActorCastSkillComplete(params object[] _objs)
    {
        if (!IsChainSkill(_objs))
        {
            return;
        }
        IsCastingMobaSkill = false;
        int skillId = (int)_objs[0];
        int index = curInfo.GetSkillIndex(skillId);
        if (CastMobaSkillComplete != null)
        {
            CastMobaSkillComplete(curInfo, index);
        }
        // The last skill ends the chain directly, so no window opens and no connect events fire.
        if (curInfo.IsLastSkill(skillId))
        {
            ExitChain(0f);
            return;
        }
        connectIndex = index;
        // E.g. at Time.time 10.0 with the default 2 seconds, the window closes at 12.0.
        connectEndTime = Time.time + ConnectTime;
        if (StartConnectEvent != null)
        {
            StartConnectEvent(connectIndex, ConnectTime);
        }
    }

    private void OnActorSkillInterruptted(params object[] _objs)
    {
        if (IsChainSkill(_objs))
        {
            IsCastingMobaSkill = false;
            ExitChain(0f);
        }
    }

    private void OnUpdate(float _deltaTime)
    {
        if (curInfo != null && connectEndTime >= 0f && Time.time >= connectEndTime)
        {
            // EndConnect must run before ExitChain, which resets connectEndTime without raising
            // EndConnectEvent.
            EndConnect();
            ExitChain(0f);
        }
    }

    private void EndConnect()
    {
        // E.g. a window ending at 12.0 and closed at Time.time 11.2 reports 0.8; on timeout the
        // result is 0.
        float left = Mathf.Max(0f, connectEndTime - Time.time);
        connectEndTime = -1f;
        if (EndConnectEvent != null)
        {
            EndConnectEvent(connectIndex, left);
        }
    }

    /// <summary>
    /// Callers reach this only with curInfo set, since it dereferences the saved chain without a
    /// check.
    /// </summary>
    private void ExitChain(float _delayTime)
    {
        ActorMobaSkillInfo info = curInfo;
        curInfo = null;
        connectEndTime = -1f;
        info.SetMobaSkillCD(Time.time);
        if (ExitMobaSkillEvent != null)
        {
            ExitMobaSkillEvent(info, _delayTime);
        }
    }
}
