/*
 * Condition that passes when the edge-to-edge distance to the current target falls within
 * Cnd_Min..Cnd_Max under the configured range type. The default range is 0 to 1.
 */
using System;
[System.Serializable]
public class AICondition_TargetInDistance : AICondition_FloatValueInRange
{
    public AICondition_TargetInDistance(float _min, float _max, CatMathUtil.EValueCompareRangeType _type = CatMathUtil.EValueCompareRangeType.IN_LCRC) : base("AICondition_TargetInDistance", _min, _max, _type)
    {
    }

    public AICondition_TargetInDistance() : this(0, 1f, CatMathUtil.EValueCompareRangeType.IN_LCRC)
    {
    }

    public override float GetTargetValue()
    {
        // Centre distance minus the pair radius, the same measure used by the target distance
        // condition.
        return ActorData == null || ActorObj.TargetActor == null ? 0 : ActorData.GetDistance(ActorObj.TargetActor.Position) 
            - BaseGameObject.GetRadiusBetweenTowObj(ActorObj, ActorObj.TargetActor);
    }

    protected override bool DoCheckCondition()
    {
        // No target fails outright, before the range comparison.
        if (ActorObj.TargetActor == null)
        {
            return false;
        }
        return base.DoCheckCondition();
    }
}
