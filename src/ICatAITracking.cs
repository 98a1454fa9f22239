/*
 * Tracking input handler for an actor within a distance or for a point, each returning a bool.
 */
using UnityEngine;

public interface ICatAITracking : ICatGameInputHandler
{
    bool TrackingTargetActor(Actor _TargetActor, float _distance);
    bool TrackingTargetPosition(Vector3 _Dest);
}
