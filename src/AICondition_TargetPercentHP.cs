/*
 * Condition comparing the current target's HP ratio with the configured float.
 */
using System;

[System.Serializable]
public class AICondition_TargetPercentHP : AICondition_FloatValue
{
    public AICondition_TargetPercentHP(float _value, CatMathUtil.EValueCompareType _type = CatMathUtil.EValueCompareType.Less) : base("AICondition_TargetPercentHP", _value, _type)
    {
    }

    public AICondition_TargetPercentHP() : this(0, CatMathUtil.EValueCompareType.Less)
    {
    }

    public override float GetTargetValue()
    {
        if (ActorData != null && ActorObj.TargetActor != null)
        {
           ActorPropertiesInfo info = ActorObj.TargetActor.ActorData.Properties;
            // Hp 50 of MaxHp 200 gives 0.25, so thresholds are fractions.
            return (float)info.Hp.Value / (float)info.MaxHp.Value;
        }
        return 0;
    }
    protected override bool DoCheckCondition()
    {
        // No target fails before the base comparison runs.
        if (ActorObj.TargetActor == null)
        {
            return false;
        }
        return base.DoCheckCondition();
    }
}
