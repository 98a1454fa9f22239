/*
 * Generic base for conditions that pass when GetTargetValue lies between Cnd_Min and Cnd_Max under
 * Cnd_Type, checked through CatMathUtil.CompareValueRange. The float subclass fixes T for
 * distance-style checks.
 */
using System;
using UnityEngine;

public abstract class AICondition_ValueInRange<T> : AIConditionNode where T : IComparable<T>, IEquatable<T>
{
    [SerializeField]
    public T Cnd_Min;
    [SerializeField]
    public T Cnd_Max;

    abstract public T GetTargetValue();

    /// <summary>
    /// The initializer is overwritten by the constructor's _type, since every instance goes through
    /// that constructor.
    /// </summary>
    [SerializeField]
    public CatMathUtil.EValueCompareRangeType Cnd_Type = CatMathUtil.EValueCompareRangeType.IN_LCRC;

    public AICondition_ValueInRange(string _name, T _min, T _max, CatMathUtil.EValueCompareRangeType _type) : base(_name)
    {
        Cnd_Min = _min;
        Cnd_Max = _max;
        Cnd_Type = _type;
    }

    protected override bool DoCheckCondition()
    {
        return CatMathUtil.CompareValueRange(Cnd_Type, GetTargetValue(), Cnd_Min, Cnd_Max);
    }
}

public abstract class AICondition_FloatValueInRange : AICondition_ValueInRange<float>
{
    public AICondition_FloatValueInRange(string _name, float _min, float _max, CatMathUtil.EValueCompareRangeType _type) : base(_name, _min, _max, _type)
    {
    }
}
