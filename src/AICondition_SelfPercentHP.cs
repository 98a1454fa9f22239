/*
 * Condition comparing the actor's current HP ratio with the configured float.
 */
using System;

[System.Serializable]
public class AICondition_SelfPercentHP : AICondition_FloatValue
{
    public AICondition_SelfPercentHP(float _value, CatMathUtil.EValueCompareType _type = CatMathUtil.EValueCompareType.Less) : base("AICondition_SelfPercentHP", _value, _type)
    {
    }

    public AICondition_SelfPercentHP() : this(0, CatMathUtil.EValueCompareType.Less)
    {
    }

    public override float GetTargetValue()
    {
        // Hp 30 of MaxHp 120 gives 0.25, so Cnd_Value is a fraction rather than a percent.
        return ActorData == null ? 0 : ((float)ActorData.Properties.Hp.Value) / ((float)ActorData.Properties.MaxHp.Value);
    }
}
