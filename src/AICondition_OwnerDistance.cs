/*
 * Condition comparing the edge-to-edge distance to the owner (Parent) with the configured value.
 * Actors flagged IsNonecaptain always pass, and actors without a Parent fail.
 */
using System;
[System.Serializable]
public class AICondition_OwnerDistance : AICondition_FloatValue
{
    public AICondition_OwnerDistance(float _value, CatMathUtil.EValueCompareType _type = CatMathUtil.EValueCompareType.Less) : base("AICondition_OwnerDistance", _value, _type)
    {
    }

    public AICondition_OwnerDistance() : this(0, CatMathUtil.EValueCompareType.Less)
    {
    }

    public override float GetTargetValue()
    {
        // Centre distance minus the pair radius: a distance of 5 with a pair radius of 1.5 gives
        // 3.5.
        return ActorData == null || ActorData.Parent == null ? 0 : ActorData.GetDistance(ActorData.Parent.Position) 
            - BaseGameObject.GetRadiusBetweenTowObj(ActorObj,ActorData.Parent.Actor);
    }
    protected override bool DoCheckCondition()
    {
        if (ActorObj.AI.IsNonecaptain)
        {
            return true;
        }
        if (ActorData.Parent == null)
        {
            return false;
        }
         return base.DoCheckCondition();
    }
}
