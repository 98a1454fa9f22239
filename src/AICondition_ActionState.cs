/*
 * Condition that maps the actor's state to an EAIActionState, which the base class compares with
 * Cnd_Value. A missing actor gives None.
 */
using System;

[System.Serializable]
public class AICondition_ActionState : AICondition_EnumValue
{
    public AICondition_ActionState(string _name, EAIActionState _value = EAIActionState.None) : base(_name, _value)
    {
    }

    public AICondition_ActionState() : this("AICondition_ActionState", EAIActionState.None)
    {
    }

    public override Enum GetTargetValue()
    {
        if (ActorObj == null)
        {
            return EAIActionState.None;
        }

        // Checks run in priority order: CastSkill, then AttackCombo, Idle and Move. An actor that
        // is casting and moving reports CastSkill.
        if (ActorObj.IsCastSkill)
        {
            return EAIActionState.CastSkill;
        }

        if (ActorObj.IsComboing)
        {
            return EAIActionState.AttackCombo;
        }

        if (ActorObj.IsIdle)
        {
            return EAIActionState.Idle;
        }

        if (ActorObj.IsMoving)
        {
            return EAIActionState.Move;
        }

        return EAIActionState.None;
    }
}
