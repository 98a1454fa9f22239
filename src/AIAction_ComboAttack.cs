/*
 * Drives a combo-attack AI step. While the actor's AI pause timer is running, it counts the timer
 * down and keeps the actor standing. Otherwise, given a target and at least one normal attack, it
 * issues an attack command with skill id 0. The step's result is whatever that attack push
 * returns.
 */
using System;
using UnityEngine;

/// <summary>
/// 连击
/// </summary>
[Serializable]
public class AIAction_ComboAttack : AIActionNode
{
    [SerializeField]
    public bool Act_AttackRest;

    public AIAction_ComboAttack(string _name, bool _isAttackRest)
        : base(_name)
    {
        Act_AttackRest = _isAttackRest;
    }
    public AIAction_ComboAttack()
        : this("AIAction_ComboAttack", false)
    {
    }

    protected override bool DoExecuteEnter()
    {
        return true;
    }
    protected override bool DoExecuteActionCompleted()
    {
        return true;
    }
    protected override bool DoExecuteAction()
    {
        // The rest flag is copied onto the AI on every tick, before the pause check, so it takes
        // effect even while paused.
        ActorObj.AI.AiRest = Act_AttackRest;

        //暂停状态
        if (ActorObj.AI.aitime > 0)
        {
            ActorObj.AI.aitime -= Time.deltaTime;
            ActorData.PushAct(ActionCmd.Stand());
            return false;
        }
        Actor targetActor = ActorObj.TargetActor;
        if (targetActor == null)
        {
            return false;
        }
        if (ActorData.Refdata.normalAttack == null || ActorData.Refdata.normalAttack.Count <= 0)
        {
            return false;
        }
        Actor prevTargetActor = ActorObj.LastTargetActor;
        if (prevTargetActor != null && prevTargetActor != targetActor)
        {
            ActorObj.PushAct(ActionCmd.Stop());
        }


        if (ActorObj.IsMoving)
        {
            ActorData.PushAct(ActionCmd.Stand());
        }
        return ActorObj.PushAct(ActionCmd.Attack(targetActor, 0));
    }
}
