/*
 * An AI action node that queues a flash-skill command toward the AI's stored FaromPos. It does
 * nothing while the actor is comboing, has no target, or the chosen skill cannot be found. Every
 * path returns false, including the one that queues the command.
 */
using UnityEngine;

[System.Serializable]
public class AIAction_FlashSkill : AIActionNode
{
    [SerializeField]
    public int Cnd_SkillIndex;

    public AIAction_FlashSkill(string _name, int _skillIndex = 1) : base("AIAction_FlashSkill")
    {
        Cnd_SkillIndex = _skillIndex;
    }

    public AIAction_FlashSkill(int _skillIndex) : this("AIAction_FlashSkill", _skillIndex)
    {
    }

    public AIAction_FlashSkill() : this(1)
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
        // Index 1 selects the special skill; any other index looks the skill up by its slot index.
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
        // The flash goes to the stored FaromPos, not to the target actor's position.
        ActorObj.PushAct(ActionCmd.FlashSkill(ActorObj.AI.FaromPos, skillInfo.SkillId));

        return false;
    }
}
