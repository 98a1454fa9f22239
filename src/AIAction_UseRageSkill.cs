/*
 * An AI action node that attacks the current target with the skill stored in AI.RageSkillId. It
 * skips the attack while the actor is comboing, has no target, or the id is 0.
 */
using UnityEngine;

[System.Serializable]
public class AIAction_UseRageSkill : AIActionNode
{
    public AIAction_UseRageSkill() : base("AIAction_UseRageSkill")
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
        if (ActorData.Actor.IsComboing)
        {
            return false;
        }
        Actor target = ActorObj.TargetActor;
        if (target == null)
        {
            CatDebugger.LogWarning(NodeName + ".DoExecuteAction => target = null");
            return false;
        }

        if (ActorObj.AI.RageSkillId == 0)
        {
            return false;
        }
        
        ActorObj.PushAct(ActionCmd.Attack(target, ActorObj.AI.RageSkillId));
        // Clearing the id makes each stored rage skill fire once, until something stores a new id.
        ActorObj.AI.RageSkillId = 0;
        return true;
    }
}
