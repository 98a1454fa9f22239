using UnityEngine;

/// <summary>
/// The battle camera rig. The rig follows its trace target (or, without one, backupTargetPos)
/// plus offset, turned by destCameraRotUp (pitch) and destCameraRotSide (yaw); the camera sits
/// destDistance behind the rig on its smoothFollow child. Position, turn and zoom each ease toward
/// their targets over their damping durations; Apply snaps all three.
/// </summary>
public class OrbitFollowCameraCtrl : MonoBehaviour
{
    public static OrbitFollowCameraCtrl Instance { get; private set; }

    public Camera cam;
    public Transform smoothFollow;
    public Animation shakeAnimation;
    public CC_RadialBlur radialBlur;

    public Transform traceTarget;
    public Vector3 backupTargetPos;
    public Vector3 offset = new Vector3(0f, 1f, 0f);
    /// <summary>
    /// Following is off until the stage starts it.
    /// </summary>
    public bool start = true;

    public float destDistance = 12f;
    public float destCameraRotUp = 45f;
    public float destCameraRotSide = 0f;

    public float moveDampingDuration = 0.1f;
    public float rotDampingDuration = 0.3f;
    public float zoomDampingDuration = 0.3f;

    public float baseLocalPosY = 0f;
    public float baseLocalPosZ = -12f;

    // The third-person view for arenas: the farther the look point from the scene centre, as a
    // share of tpsSceneR, the higher and farther back the camera.
    public bool useTpsCamera = false;
    public Vector3 tpsSceneCenter;
    public float tpsSceneR = 20f;
    public float tpsFactorY = 0.3f;
    public float tpsFactorZ = 0.4f;

    private Vector3 moveVelocity;
    private float rotUpVelocity;
    private float rotSideVelocity;
    private float zoomVelocity;
    private float curRotUp;
    private float curRotSide;
    private float curDistance;

    void Awake()
    {
        Instance = this;
        if (smoothFollow == null)
        {
            smoothFollow = cam != null ? cam.transform : transform;
        }
        if (cam == null)
        {
            cam = smoothFollow.GetComponent<Camera>();
        }
        curRotUp = destCameraRotUp;
        curRotSide = destCameraRotSide;
        curDistance = destDistance;
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public void ChangeMoveTime(float _time)
    {
        moveDampingDuration = _time;
    }

    public void SetTraceTarget(Transform _target, bool _immediately = false)
    {
        traceTarget = _target;
        if (_immediately)
        {
            transform.position = GetLookAtPoint();
            moveVelocity = Vector3.zero;
        }
    }

    public Vector3 GetLookAtPoint()
    {
        return (traceTarget != null ? traceTarget.position : backupTargetPos) + offset;
    }

    /// <summary>
    /// Moves, turns and zooms the camera to its targets at once.
    /// </summary>
    public void Apply()
    {
        transform.position = GetLookAtPoint();
        curRotUp = destCameraRotUp;
        curRotSide = destCameraRotSide;
        curDistance = destDistance;
        moveVelocity = Vector3.zero;
        rotUpVelocity = rotSideVelocity = zoomVelocity = 0f;
        Place();
    }

    /// <summary>
    /// For the victory shot: pulls the camera in front of anything between it and the look point.
    /// </summary>
    public void VictoryCheckOcclusion()
    {
        Vector3 lookAt = GetLookAtPoint();
        Vector3 back = Quaternion.Euler(destCameraRotUp, destCameraRotSide, 0f) * -Vector3.forward;
        RaycastHit hit;
        if (Physics.Raycast(lookAt, back, out hit, destDistance, ~(1 << gameObject.layer)))
        {
            destDistance = hit.distance;
        }
    }

    void LateUpdate()
    {
        if (!start)
        {
            return;
        }
        transform.position = Vector3.SmoothDamp(transform.position, GetLookAtPoint(), ref moveVelocity, moveDampingDuration);
        curRotUp = Mathf.SmoothDamp(curRotUp, destCameraRotUp, ref rotUpVelocity, rotDampingDuration);
        curRotSide = Mathf.SmoothDamp(curRotSide, destCameraRotSide, ref rotSideVelocity, rotDampingDuration);
        curDistance = Mathf.SmoothDamp(curDistance, destDistance, ref zoomVelocity, zoomDampingDuration);
        Place();
    }

    private void Place()
    {
        transform.rotation = Quaternion.Euler(curRotUp, curRotSide, 0f);
        if (smoothFollow == transform)
        {
            return;
        }
        if (useTpsCamera)
        {
            Vector3 fromCenter = transform.position - tpsSceneCenter;
            fromCenter.y = 0f;
            float share = tpsSceneR > 0f ? Mathf.Clamp01(fromCenter.magnitude / tpsSceneR) : 0f;
            smoothFollow.localPosition = new Vector3(0f, baseLocalPosY + curDistance * tpsFactorY * share, baseLocalPosZ - curDistance * tpsFactorZ * share);
        }
        else
        {
            smoothFollow.localPosition = new Vector3(0f, baseLocalPosY, -curDistance);
        }
    }
}
