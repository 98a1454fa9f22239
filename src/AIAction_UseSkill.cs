/*
 * Makes the actor use the skill at Act_SkillIndex. It fails while the actor is comboing or when no
 * skill exists at that index. The target is the nearest mate when IsUseTomate is set, else the
 * current target, and AlwaysSkill falls back to the parent actor. The main hero routes through the
 * AI's MainHeroSkill; other actors push a gain-skill command for a mate or an attack command
 * otherwise.
 */
using System;
using UnityEngine;

[Serializable]
public class AIAction_UseSkill : AIActionNode
{
    [SerializeField]
    public int Act_SkillIndex;
    [SerializeField]
    public bool AlwaysSkill;
    public bool IsUseTomate;
    public AIAction_UseSkill(string _name, int _skillIndex, bool _IsUseTomate)
        : base(_name)
    {
        Act_SkillIndex = _skillIndex;
        IsUseTomate = _IsUseTomate;
    }
    public AIAction_UseSkill(int _skillIndex, bool _IsUseTomate)
        : this("AIAction_UseSkill", _skillIndex, _IsUseTomate)
    { }
    public AIAction_UseSkill()
        : this(1, false)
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
        Actor targetActor = IsUseTomate ? ActorObj.AI.NearestMate.Actor : ActorObj.TargetActor;
        if (targetActor == null)
        {
            if (AlwaysSkill)
            {
                targetActor = ActorObj.ActorData.Parent.Actor;
            }
            else
                return false;
        }

        ActorSkillInfo tSkillInfo = ActorData.SkillMgr.GetSkillInfoByIndex(Act_SkillIndex);
        if (tSkillInfo == null)
            return false;
        if (ActorObj.IsMoving)
        {
            ActorData.PushAct(ActionCmd.Stand());
        }
        if (ActorData.ActorType == EActorType.Player)
        {
            //AI模拟释放技能设置为播放顺序
            int skillid = ActorData.Refdata.ModelId * 100 + Act_SkillIndex;
            var MobaSkillInfo = ActorData.SkillMgr.GetMobaSkillInfo(skillid);
            ActorObj.AI.Coboinfo = MobaSkillInfo;
            ActorObj.AI.AIskillId = tSkillInfo.SkillId;
            ActorObj.AI.AiButtleSkillId = Act_SkillIndex / 20;
        }

        if (ActorData.Actor == Singleton<PlayerMgr>.Instance.GetMainHero())
        {

          return  ActorObj.AI.MainHeroSkill(Act_SkillIndex / 20);
        }
        else
        {
            if (IsUseTomate)
            {
                // Helping a mate also makes that mate the actor's target.
                ActorObj.TargetActor = targetActor;
                return ActorObj.PushAct(ActionCmd.GainSkill(targetActor, tSkillInfo.SkillId));
            }
            else
                return ActorObj.PushAct(ActionCmd.Attack(targetActor, tSkillInfo.SkillId));
        }
    }
}
