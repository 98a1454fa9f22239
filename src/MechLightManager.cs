using UnityEngine;

/// <summary>
/// Keeps a scene's lights around the hero: the manager's object follows centerPoint each frame.
/// </summary>
public class MechLightManager : SingletonMonoBehaviour<MechLightManager>
{
    public Transform centerPoint;

    void LateUpdate()
    {
        if (centerPoint != null)
        {
            transform.position = centerPoint.position;
        }
    }
}
