/*
 * A base receiver for attacks on a GameObject. Callers pass an AttackInfo to PushAttacked or
 * NetPushAttacked, which run the overridable handler and log any exception instead of rethrowing.
 * Both always return the AttackInfo to its pool through Recover. Subclasses override the two
 * handlers; the base versions only log or do nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UnderAttackDealwithBase : MonoBehaviour
{
    [System.NonSerialized]
    public int[] DropId;

    bool started;
    [System.NonSerialized]
    public Actor actorCache;
    protected Queue<AttackInfo> attackQueue = new Queue<AttackInfo>();
    
    protected virtual void Awake()
    {
    }
    protected virtual void Start()
    {
        started = true;
    }
    protected virtual void OnEnable()
    {
        // Mirrors the pattern of restarting on enable in case Start has not run for this enable
        // cycle.
        if (!started)
        {
            Start();
        }
    }

    /// <summary>
    /// Takes ownership of _attackInfo, which is recovered in finally, so callers must not use it
    /// after this call returns.
    /// </summary>
    public void PushAttacked(AttackInfo _attackInfo)
    {
        try
        {
            //*********攻击逻辑从这里开始*************
            RealAttackDealwith(_attackInfo);
            //*********攻击逻辑从这里结束*************
        }
        catch (System.Exception ex)
        {
            CatDebugger.LogError(string.Format(
                "msg - {0} stackTrace -{1}",
                ex.Message, ex.StackTrace));
        }
        finally
        {
            _attackInfo.Recover();
        }
    }

    public void NetPushAttacked(AttackInfo _attackInfo)
    {
        try
        {
            NetRealAttackDealwith(_attackInfo);
        }
        catch (System.Exception ex)
        {
            CatDebugger.LogError(string.Format(
                "msg - {0} stackTrace -{1}",
                ex.Message, ex.StackTrace));
        }
        finally
        {
            _attackInfo.Recover();
        }
    }

    protected virtual void RealAttackDealwith(AttackInfo _attackInfo)
    {
        string str = "{0} 被攻击! 攻击者: {1} 攻击技能：{2} 攻击阶段： {3} ";
        // Needs skillInfo, casterActorInfo and skillPhaseInfo to be non-null. Otherwise the
        // exception is caught and logged by PushAttacked.
        string skillstrName = GameMessage.GetLang(_attackInfo.skillInfo.SkillNameKey);
        str = string.Format(str, this.gameObject.name, _attackInfo.casterActorInfo.Name, skillstrName, _attackInfo.skillPhaseInfo.Id.ToString());
        CatDebugger.LogWarning(str);
    }
    protected virtual void NetRealAttackDealwith(AttackInfo _attackInfo)
    {
    }
}
