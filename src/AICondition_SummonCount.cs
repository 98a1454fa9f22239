/*
 * Condition comparing the number of summons from the actor's SummonMgr with the configured
 * integer. Without actor data, the value read is 0.
 */
using System;

[System.Serializable]
public class AICondition_SummonCount : AICondition_IntValue
{
    public AICondition_SummonCount(int _value, CatMathUtil.EValueCompareType _type = CatMathUtil.EValueCompareType.Less) : base("AICondition_SummonCount", _value, _type)
    {
    }

    public AICondition_SummonCount() : this(0, CatMathUtil.EValueCompareType.Less)
    {
    }

    public override int GetTargetValue()
    {
        return ActorData == null ? 0 : ActorData.SummonMgr.GetSummonCount();
    }
}
