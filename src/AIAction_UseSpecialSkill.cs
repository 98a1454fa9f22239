/*
 * An AI action node that queues an attack on the current target with a chosen skill. It skips the
 * attack while the actor is comboing, has no target, or the skill is not found. Every path returns
 * false, including the one that queues the attack.
 */
using UnityEngine;

[System.Serializable]
public class AIAction_UseSpecialSkill : AIActionNode
{
    [SerializeField]
    public int Cnd_SkillIndex;

    public AIAction_UseSpecialSkill(string _name, int _skillIndex = 1) : base("AIAction_UseSpecialSkill")
    {
        Cnd_SkillIndex = _skillIndex;
    }

    public AIAction_UseSpecialSkill(int _skillIndex) : this("AIAction_UseSpecialSkill", _skillIndex)
    {
    }

    public AIAction_UseSpecialSkill() : this(1)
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
        ActorSkillInfo skillInfo;
        // Index 1 selects the special skill; any other index looks the skill up by slot index.
        if (Cnd_SkillIndex != 1)
        {
            skillInfo = ActorData.SkillMgr.GetSkillInfoByIndex(Cnd_SkillIndex);
        }
        else
        {
            skillInfo = ActorData.SkillMgr.GetSpecialSkillInfo();
        }

        if (skillInfo == null)
        {
            return false;
        }
        // Unlike the flash node, this attacks the target actor directly with the chosen skill id.
        ActorObj.PushAct(ActionCmd.Attack(target, skillInfo.SkillId));

        return false;
    }
}
