/*
 * Condition comparing the edge-to-edge distance between the actor and its current target with the
 * configured value.
 */
using System;
using UnityEngine;

[System.Serializable]
public class AICondition_TargetDistance : AICondition_FloatValue
{
    public AICondition_TargetDistance(float _value, CatMathUtil.EValueCompareType _type = CatMathUtil.EValueCompareType.Less) : base("AICondition_TargetDistance", _value, _type)
    {
    }

    public AICondition_TargetDistance() : this(0, CatMathUtil.EValueCompareType.Less)
    {
    }

    public override float GetTargetValue()
    {
        float radiu = BaseGameObject.GetRadiusBetweenTowObj(ActorObj, ActorObj.TargetActor);
        float sqrtDis=ActorData.GetDistance(ActorObj.TargetActor.Position);
       // Centre distance minus the pair radius: a distance of 4 with a pair radius of 1 gives 3.
       return ActorData == null || ActorObj.TargetActor == null ? 0 : sqrtDis - radiu;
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
