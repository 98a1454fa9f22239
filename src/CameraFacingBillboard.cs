/*
 * Turns this object each frame to match a camera's orientation, and falls back to CameraManager's
 * UI 3D camera when none is set.
 */
using UnityEngine;

public class CameraFacingBillboard : MonoBehaviour
{
    public Camera m_Camera;

    void Start()
    {
        if (m_Camera == null)
        {
            m_Camera = CameraManager.UGUI3DCamera;
        }
    }

    void Update()
    {
        if (m_Camera == null)
        {
            return;
        }

        // The forward axis is set to the camera's back vector and the up axis to the camera's up,
        // so the object's front faces back toward the viewer.
        transform.LookAt(transform.position + m_Camera.transform.rotation * Vector3.back,
                m_Camera.transform.rotation * Vector3.up);
    }
}
