/*
 * Condition comparing the actor's current Hp with the configured integer using the configured
 * compare type. Without actor data, the value read is 0.
 */
using System;

[System.Serializable]
public class AICondition_SelfHP : AICondition_IntValue
{
    public AICondition_SelfHP(int _value, CatMathUtil.EValueCompareType _type = CatMathUtil.EValueCompareType.Less) : base("AICondition_SelfHP", _value, _type)
    {
    }

    public AICondition_SelfHP() : this(0, CatMathUtil.EValueCompareType.Less)
    {
    }

    public override int GetTargetValue()
    {
        return ActorData == null ? 0 : ActorData.Properties.Hp.Value;
    }
}
