/*
 * Generic base for conditions that compare a live value from GetTargetValue with a configured
 * Cnd_Value, using Cnd_Type through CatMathUtil.CompareValue. The int and float subclasses fix T,
 * so concrete conditions only supply GetTargetValue.
 */
using System;
using UnityEngine;

public abstract class AICondition_Value<T> : AIConditionNode where T : IComparable<T>, IEquatable<T>
{
    [UnityEngine.SerializeField]
    public T Cnd_Value;

    [UnityEngine.SerializeField]
    public CatMathUtil.EValueCompareType Cnd_Type;

    public abstract T GetTargetValue();

    public AICondition_Value(string _name, T _value, CatMathUtil.EValueCompareType _type) : base(_name)
    {
        Cnd_Value = _value;
        Cnd_Type = _type;
    }

    protected override bool DoCheckCondition()
    {
        // GetTargetValue runs on every check, so subclasses read current actor data each time.
        return CatMathUtil.CompareValue(Cnd_Type, GetTargetValue(), Cnd_Value);
    }
}

public abstract class AICondition_IntValue : AICondition_Value<int>
{
    public AICondition_IntValue(string _name, int _value, CatMathUtil.EValueCompareType _type) : base(_name, _value, _type)
    {
    }
}

public abstract class AICondition_FloatValue : AICondition_Value<float>
{
    public AICondition_FloatValue(string _name, float _value, CatMathUtil.EValueCompareType _type) : base(_name, _value, _type)
    {
    }
}
