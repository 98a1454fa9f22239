/*
 * Copies the main camera's rotation onto this object in LateUpdate, after rotation changes made
 * during Update.
 */
using UnityEngine;

public class FacingMainCamera : MonoBehaviour
{
    void LateUpdate()
    {
        if (CameraManager.MainCamera == null)
        {
            return;
        }
        transform.rotation = CameraManager.MainCamera.transform.rotation;
    }
}
