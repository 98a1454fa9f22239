using UnityEngine;

/// <summary>
/// Keeps a widget over a point of the 3D world: each frame, after everything has moved, it goes to
/// followObj's position plus offset; on the 2D UI layer that point is carried onto the UI plane
/// through the main camera.
/// </summary>
public class FollowGameObject : MonoBehaviour
{
    public Transform followObj;
    public Vector3 offset = Vector3.zero;

    private void Awake()
    {
        OnAwake();
    }

    protected virtual void OnAwake()
    {
    }

    protected virtual void LateUpdate()
    {
        if (followObj == null)
        {
            return;
        }
        if (gameObject.layer == Layer.UILayer)
        {
            transform.position = UI3DWidgetManager.WorldToUgui(followObj.position + offset);
        }
        else
        {
            transform.position = followObj.position + offset;
        }
    }

    protected virtual void OnDestroy()
    {
    }
}
