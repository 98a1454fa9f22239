/*
 * Hides a UI element from canvas raycasts so pointer events pass through it, and can remove that
 * behaviour after a countdown.
 */
using UnityEngine;
using UnityEngine.UI;

public class IgnoreRaycast : MonoBehaviour, ICanvasRaycastFilter
{
    private const float EPSILON = 1e-05f;

    [System.NonSerialized]
    public float LifeTime = 0f;

    public void OnEnable()
    {

    }

    public void OnDisable()
    {

    }

    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        return false;
    }

    public void SetDestroyCountTime(float _lifeTime)
    {
        LifeTime = _lifeTime;
    }

    private void Update()
    {
        // A lifetime below EPSILON, including the default 0, means no countdown is running.
        if (LifeTime < EPSILON)
        {
            return;
        }

        LifeTime = LifeTime - Time.deltaTime;
        if (LifeTime < EPSILON)
        {
            // Destroy(this) removes only this component, so the element becomes hittable again
            // while its GameObject stays.
            Destroy(this);
        }
    }

}
