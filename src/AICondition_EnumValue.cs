/*
 * Base condition that passes when the subclass's GetTargetValue equals Cnd_Value. Enum.Equals
 * needs both the enum type and the value to match.
 */
using System;

public abstract class AICondition_EnumValue : AIConditionNode
{
    [UnityEngine.SerializeField]
    public Enum Cnd_Value;

    public abstract Enum GetTargetValue();

    public AICondition_EnumValue(string _name, Enum _value) : base(_name)
    {
        Cnd_Value = _value;
    }

    protected override bool DoCheckCondition()
    {
        return GetTargetValue().Equals(Cnd_Value);
    }
}
