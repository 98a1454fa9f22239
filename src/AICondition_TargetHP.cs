/*
 * Condition comparing the current target's Hp with the configured integer.
 */
using System;

[System.Serializable]
public class AICondition_TargetHP : AICondition_IntValue
{
    public AICondition_TargetHP(int _value, CatMathUtil.EValueCompareType _type = CatMathUtil.EValueCompareType.Less) : base("AICondition_TargetHP", _value, _type)
    {
    }

    public AICondition_TargetHP() : this(0, CatMathUtil.EValueCompareType.Less)
    {
    }

    public override int GetTargetValue()
    {
        return ActorData == null || ActorObj.TargetActor == null ? 0 : ActorObj.TargetActor.ActorData.Properties.Hp.Value;
    }
    /// <summary>
    /// Without a target it returns false, so a Less check never passes on the 0 that GetTargetValue
    /// would give.
    /// </summary>
    protected override bool DoCheckCondition()
    {
        if (ActorObj.TargetActor == null)
        {
            return false;
        }
        return base.DoCheckCondition();
    }
}
