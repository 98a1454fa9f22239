/*
 * Each LateUpdate copies some or all of a target's rotation onto this object; Start picks the
 * target once, based on m_targetType.
 */
using UnityEngine;

public class LookAtEx : MonoBehaviour {

    public Transform m_target;

    public TargetType m_targetType;
    public RotateType m_rotateType;

    void Start()
    {
        switch (m_targetType)
        {
            case TargetType.Custom:
                break;
            case TargetType.MainCamera:
                // Custom keeps the target set in the inspector, while MainCamera and
                // OrbitFollowCameraCtrl replace it; the latter leaves it unchanged when no
                // instance exists.
                m_target = Camera.main.transform;
                break;
            case TargetType.OrbitFollowCameraCtrl:
                if (OrbitFollowCameraCtrl.Instance != null)
                {
                    m_target = OrbitFollowCameraCtrl.Instance.cam.transform;
                }
                break;
            default:
                break;
        }
    }

    void LateUpdate()
    {
        if (m_target == null)
        {
            return;
        }
        switch (m_rotateType)
        {
            case RotateType.Straight:
                transform.rotation = m_target.rotation;
                break;
            case RotateType.Vertical:
                // Vertical zeroes the X angle and keeps Y and Z, so a target at (30,90,0) gives
                // (0,90,0); Horizontal zeroes Y instead.
                transform.eulerAngles = new Vector3(0, m_target.eulerAngles.y, m_target.eulerAngles.z);
                break;
            case RotateType.Horizontal:
                transform.eulerAngles = new Vector3(m_target.eulerAngles.x, 0, m_target.eulerAngles.z);
                break;
            default:
                break;
        }
    }

    public enum RotateType
    {
        Straight,
        Vertical,
        Horizontal,
    }

    public enum TargetType
    {
        Custom,
        MainCamera,
        OrbitFollowCameraCtrl,
    }
}
