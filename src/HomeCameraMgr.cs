/*
 * Drives the home-screen camera rig: a root transform holding a CameraPivot that rotates and
 * slides, and a CameraZoom child whose local position sets the viewing distance. In the airship
 * area, touch input sets destination yaw, pitch, pan and zoom values each frame, and SmoothDamp
 * steps carry the current values toward them. Scripted moves (viewing a building, returning from
 * it, and the main city intro) run as curve-timed coroutines that set isCameraMoving, and Update
 * skips all input and damping while it is set. Awake must find the child objects before
 * ReSetCameraTransform seeds the current and destination values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HomeCameraMgr : SingletonMonoBehaviour<HomeCameraMgr>
{
    public Vector3 DefaultCameraPivotRotation;
    public Vector3 DefaultCameraZoomPosition;
    public Vector3 DefaultHomePrefabPosition;

    public Vector3 MainCityShowStartPos;

    [NonSerialized]
    public bool isCameraMoving;

    public AnimationCurve CameraRotationCurve = new AnimationCurve();
    public AnimationCurve CameraMoveZCurve = new AnimationCurve();
    public AnimationCurve CameraMoveXZCurve = new AnimationCurve();
    public AnimationCurve FogCurve = new AnimationCurve();
    public AnimationCurve FogCurve2 = new AnimationCurve();
    public AnimationCurve SkyFadeInOutCurve = new AnimationCurve();
    public AnimationCurve SkyFadeInOutCurve2 = new AnimationCurve();
    public AnimationCurve BuildingViewInOutCurve1 = new AnimationCurve();
    public AnimationCurve BuildingViewInOutCurve2 = new AnimationCurve();
    public AnimationCurve MainCityShowCurve = new AnimationCurve();

    private Vector3 defPos = Vector3.zero;
    private Quaternion defRot = Quaternion.identity;
    private Vector3 camDefPos = Vector3.zero;

    GameObject CameraPivot;
    GameObject CameraZoom;
    private bool isAcceptOperation = true;

    public bool IsAcceptOperation
    {
        get
        {
            return isAcceptOperation;
        }
        set
        {
            // Turning input on is ignored while the game guide is running, but turning it off
            // always takes effect.
            if (value && Singleton<GameGuideManager>.Instance.InGuiding)
            {
                return;
            }
            isAcceptOperation = value;
        }
    }

    public float DestRotUp
    {
        get { return destRotUp; }
    }

    public float DestRotSide
    {
        get { return destRotSide; }
    }

    public Vector3 DestMovePos
    {
        get { return destMovePos; }
    }

    public float DestCameraZ
    {
        get { return destCameraZ; }
    }

    /// <summary>
    /// Restores the root to the pose captured in Awake and the children to their inspector
    /// defaults. It then sets each current value equal to its destination so the damping in Update
    /// has nothing left to animate.
    /// </summary>
    public void ReSetCameraTransform()
    {
        transform.position = defPos;
        transform.rotation = defRot;

        CameraPivot.transform.localEulerAngles = DefaultCameraPivotRotation;
        CameraZoom.transform.localPosition = DefaultCameraZoomPosition;

        // Yaw is read back from the pivot's world angles, while pitch comes straight from the
        // default local rotation and also becomes the centre of the pitch clamp in
        // OneFingerHandle.
        curRotSide = destRotSide = CameraPivot.transform.eulerAngles.y;
        curRotUp = destRotUp = defaultRotUp = DefaultCameraPivotRotation.x;

        defaultMovePos = CameraPivot.transform.localPosition;
        curMovePos = destMovePos = defaultMovePos;

        defaultCameraZ = DefaultCameraZoomPosition.z;
        curCameraZ = destCameraZ = defaultCameraZ;
    }

    /// <summary>
    /// Pose saved by CameraObserveBuilding so that the reset methods can return to it.
    /// </summary>
    Vector3 cameraPivotOldRot = Vector3.zero;
    Vector3 cameraZoomOldPos = Vector3.zero;

    bool isObservingBuilding = false;

    /// <summary>
    /// Invoked once by whichever forward coroutine finishes first, then cleared, so it never runs
    /// twice for one observe call.
    /// </summary>
    Action observeBuildingRecv;

    /// <summary>
    /// Chooses the candidate pivot rotation whose yaw is nearest the current yaw, with wrap-around.
    /// For example, a current yaw of 350 and a candidate of 10 give |10-350| = 340, then min(340,
    /// |340-360|) = 20. The zoom position uses the same index, clamped to the last entry of
    /// _posList, and stays zero if that list is empty.
    /// </summary>
    public void CameraObserveBuilding(List<Vector3> _posList, List<Vector3> _rotList, Action _recv)
    {
        isObservingBuilding = true;

        observeBuildingRecv = _recv;

        cameraPivotOldRot = CameraPivot.transform.localEulerAngles;
        cameraZoomOldPos = CameraZoom.transform.localPosition;
        float m = 99999;
        Vector3 point = Vector3.zero;
        Vector3 targetPivotRot = Vector3.zero;
        Vector3 targetZoomPos = Vector3.zero;

        for (int i = 0; i < _rotList.Count; i++)
        {
            var dir = _rotList[i];
            var f = Mathf.Abs(dir.y - CameraPivot.transform.localEulerAngles.y);
            f = Mathf.Min(f, Mathf.Abs(f - 360));
            if (m > f)
            {
                point = dir;
                m = f;
                if (_posList.Count != 0)
                {
                    targetZoomPos = _posList[Mathf.Min(i, _posList.Count - 1)];
                }
            }
        }

        // Places the pivot at its origin with the target rotation to find where the camera would
        // sit in the world. It then puts the pivot back and moves the camera to that world point,
        // so the local zoom target read next cancels the pivot's current pan.
        Vector3 oldPos = CameraPivot.transform.localPosition;
        CameraPivot.transform.localPosition = Vector3.zero;
        CameraPivot.transform.localRotation = Quaternion.Euler(point);
        CameraZoom.transform.localPosition = targetZoomPos;
        Vector3 oldCamPos = CameraZoom.transform.position;
        CameraPivot.transform.localPosition = oldPos;
        CameraZoom.transform.position = oldCamPos;

        targetZoomPos = CameraZoom.transform.localPosition;
        // Puts the saved pose back, because the coroutines read their start values from the
        // transforms.
        CameraPivot.transform.localRotation = Quaternion.Euler(cameraPivotOldRot);
        CameraZoom.transform.localPosition = cameraZoomOldPos;

        StartCoroutine(CO_CameraPivotRotate(point));
        StartCoroutine(Co_ChangeCameraZoomPosZ(targetZoomPos));

        // Makes the destination yaw and pitch equal the current ones, so nothing damps toward an
        // old target once observing ends.
        StopRot();
    }

    Action stopObserveBuildingRecv;

    public void CameraObserveBuildingReset(Action _callBack)
    {
        stopObserveBuildingRecv = _callBack;

        // Both coroutines clear isObservingBuilding, and whichever finishes first runs and clears
        // the callback.
        StartCoroutine(CO_CameraPivotRotate(cameraPivotOldRot, true));
        StartCoroutine(Co_ChangeCameraZoomPosZ(cameraZoomOldPos, true));
    }

    /// <summary>
    /// Snaps back without animating and leaves isObservingBuilding unchanged.
    /// </summary>
    public void CameraObserveBuildingResetImmediately()
    {
        CameraZoom.transform.localPosition = cameraZoomOldPos;
        CameraPivot.transform.localRotation = Quaternion.Euler(cameraPivotOldRot);
    }

    public void MainCityShow(Action _recv)
    {
        StartCoroutine(Co_ChangeCameraZoomPosZ(MainCityShowStartPos, _recv));
    }

    protected override void Awake()
    {
        base.Awake();
        // These child lookups must come before ReSetCameraTransform, which dereferences both
        // objects.
        CameraPivot = transform.Find("CameraPivot").gameObject;
        CameraZoom = CameraPivot.transform.Find("CameraZoom").gameObject;
        CityCamera = UGUITool.GetChildControl<Camera>(CameraZoom, "Main Camera");
        __choukaAnimator = GetComponent<Animator>();

        defPos = transform.position;
        defRot = transform.rotation;
        ReSetCameraTransform();
    }

    Vector3 curPos;
    Vector3 lastPos;
    // Rot
    float deviationMaxRotX, deviationMaxRotY, deviationMinRotX, deviationMinRotY;
    AirCtrlType airCtrlType;
    Vector3 firstTouchPos;

    // side means y
    float curRotSide;
    float destRotSide;
    float curRotSideVel;
    // up means x
    float curRotUp;
    float destRotUp;
    float curRotUpVel;
    float defaultRotUp;

    // Scale
    Vector2 curCamPosOne, curCamPosTwo;
    Vector2 lastCamPosOne, lastCamPosTwo;

    // zoom
    float defaultCameraZ;
    float curCameraZ;
    float destCameraZ;
    float curCameraZVel;

    // actions
    float pressTime;
    float startMoveTime;

    // camera
    Camera CityCamera;

    // move
    Vector3 defaultMovePos;
    Vector3 curMovePos;
    Vector3 destMovePos;
    float curMoveXVel;
    float curMoveZVel;

    // choukaAnimator
    Animator __choukaAnimator;
    public Animator ChoukaAnimator
    {
        get
        {
            return __choukaAnimator;
        }
    }

    /// <summary>
    /// Gesture handling and damping run only for the airship area. When no input is held, all
    /// per-drag state is cleared so that the next touch starts fresh.
    /// </summary>
    void Update()
    {
        if (isCameraMoving)
            return;

        if (!IsAcceptOperation)
        {
            // Zeroed because zero is the "no previous touch" sentinel that OneFingerHandle checks.
            lastPos = Vector3.zero;
            curPos = Vector3.zero;
            return;
        }
        switch (MainStageAreaConverter.CurrentMainStageArea)
        {
            case MainStageAreaType.AirShip:
                DoMouseActionInAirShip();
                UpdateAirRotation();
                UpdateCameraZ();
                UpdateAirMove();
                break;
        }

        if (!Input.anyKey)
        {
            lastPos = Vector3.zero;
            curPos = Vector3.zero;
            curCamPosOne = Vector3.zero;
            curCamPosTwo = Vector3.zero;
            lastCamPosOne = Vector3.zero;
            lastCamPosTwo = Vector3.zero;
            // On release, the zoom target is clamped to the back range, which can differ from the
            // pinch range used in TwoFingerHandle.
            destCameraZ = Mathf.Min(destCameraZ, defaultCameraZ + Singleton<GeneralDefine>.Instance.airScaleMaxBack);
            destCameraZ = Mathf.Max(destCameraZ, defaultCameraZ - Singleton<GeneralDefine>.Instance.airScaleMinBack);
            airCtrlType = AirCtrlType.None;
            // Pan does not persist: letting go sets the destination to the default position, so
            // UpdateAirMove glides the pivot back.
            destMovePos = defaultMovePos;
            pressTime = 0;
        }
    }

    private void DoMouseActionInAirShip()
    {

        if (Input.touchCount == 2)
            TwoFingerHandle();

        if (Input.touchCount == 1)
            OneFingerHandle();
    }

    private bool UpdateAirRotation()
    {
        if (CameraPivot == null)
            return false;

        if (isObservingBuilding)
            return false;

        // Rotation damping stops once both yaw and pitch are within 0.01 of their targets.
        if (Mathf.Abs(curRotSide - destRotSide) < 0.01 && Mathf.Abs(curRotUp - destRotUp) < 0.01)
            return false;
        curRotSide = Mathf.SmoothDamp(curRotSide, destRotSide, ref curRotSideVel, Singleton<GeneralDefine>.Instance.airRotSideDampingDuration);
        curRotUp = Mathf.SmoothDamp(curRotUp, destRotUp, ref curRotUpVel, Singleton<GeneralDefine>.Instance.airRotSideDampingDuration);
        // The Z angle is kept from the pivot's current world rotation.
        CameraPivot.transform.rotation = Quaternion.Euler(curRotUp, curRotSide, CameraPivot.transform.eulerAngles.z);
        return true;
    }

    private bool UpdateCameraZ()
    {
        if (CameraZoom == null)
            return false;

        if (Mathf.Abs(curCameraZ - destCameraZ) < 0.01)
            return false;

        // Casts from the screen centre up to 100 units. If the surface hit is closer than
        // CityCameraMinZoom, a target that is still increasing z is frozen at the current value,
        // while moving back stays allowed.
        Ray ray = CityCamera.ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2, 0));

        RaycastHit hitInfo;
        if (Physics.Raycast(ray, out hitInfo, 100f))
        {
            if (Vector3.Distance(CityCamera.transform.position, hitInfo.point) < Singleton<GeneralDefine>.Instance.CityCameraMinZoom && destCameraZ > curCameraZ)
            {
                destCameraZ = curCameraZ;
            }
        }
        curCameraZ = Mathf.SmoothDamp(curCameraZ, destCameraZ, ref curCameraZVel, Singleton<GeneralDefine>.Instance.airScaleDampingDuration);
        // Only the local z changes; x and y keep whatever CameraZoom already had, for example from
        // a building view.
        CameraZoom.transform.localPosition = Unity.SetZ(CameraZoom.transform.localPosition, curCameraZ);
        return true;
    }

    private bool UpdateAirMove()
    {
        if (CameraPivot == null)
            return false;

        // Distance compares x and z, the axes that movement uses.
        if (VectorUtil.GetMagnitudeFromXZ(curMovePos, destMovePos) < 0.01)
            return false;
        var x = Mathf.SmoothDamp(curMovePos.x, destMovePos.x, ref curMoveXVel, Singleton<GeneralDefine>.Instance.airMoveDampingDuration);
        var z = Mathf.SmoothDamp(curMovePos.z, destMovePos.z, ref curMoveZVel, Singleton<GeneralDefine>.Instance.airMoveDampingDuration);
        // y is forced to 0, so any vertical part of a destination built from the pivot's tilted
        // forward vector is dropped.
        curMovePos = new Vector3(x, 0, z);
        CameraPivot.transform.localPosition = curMovePos;
        return true;
    }

    /// <summary>
    /// Once two fingers have set Scale, single-finger input is ignored until all input is released.
    /// A zero lastPos marks the first frame of a drag, which only records the start point.
    /// </summary>
    private void OneFingerHandle()
    {


        if (airCtrlType == AirCtrlType.Scale)
            return;
        curPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        if (lastPos == Vector3.zero)
        {
            firstTouchPos = curPos;
            lastPos = curPos;
            return;
        }
        pressTime += Time.deltaTime;
        // The hold-time check runs first, so if time and distance both pass in the same frame,
        // Move wins. A mode sticks once chosen, because both checks require None.
        if (pressTime > Singleton<GeneralDefine>.Instance.airStartMoveTime && airCtrlType == AirCtrlType.None)
        {
            airCtrlType = AirCtrlType.Move;
        }
        if (Vector2.Distance(curPos, firstTouchPos) > Singleton<GeneralDefine>.Instance.airRotStartMinMoveLength && airCtrlType == AirCtrlType.None)
        {
            airCtrlType = AirCtrlType.Rotate;
        }
        switch (airCtrlType)
        {
            case AirCtrlType.Move:
                // Horizontal drag pushes the pivot along its forward axis and vertical drag along
                // its right axis, both scaled by airMoveLengthToX.
                destMovePos -= CameraPivot.transform.forward * (lastPos.x - curPos.x) * Singleton<GeneralDefine>.Instance.airMoveLengthToX
                    + CameraPivot.transform.right * (curPos.y - lastPos.y) * Singleton<GeneralDefine>.Instance.airMoveLengthToX;
                // Clamps the magnitude while keeping the sign: x = -12 with a limit of 10 gives
                // -12/12*10 = -10.
                if (Mathf.Abs(destMovePos.x) > Singleton<GeneralDefine>.Instance.airMoveLimitToX)
                    destMovePos = Unity.SetX(destMovePos,
                        destMovePos.x / Mathf.Abs(destMovePos.x) * Singleton<GeneralDefine>.Instance.airMoveLimitToX);
                if (Mathf.Abs(destMovePos.z) > Singleton<GeneralDefine>.Instance.airMoveLimitToY)
                    destMovePos = Unity.SetZ(destMovePos,
                        destMovePos.z / Mathf.Abs(destMovePos.z) * Singleton<GeneralDefine>.Instance.airMoveLimitToY);
                break;
            case AirCtrlType.Rotate:
                // Returning here skips the lastPos update, so sub-pixel motions build up until the
                // total passes 1 pixel.
                if ((curPos - lastPos).magnitude < 1)
                    return;
                destRotSide -= (lastPos.x - curPos.x) * Singleton<GeneralDefine>.Instance.airRotLengthToSide;
                destRotUp -= (curPos.y - lastPos.y) * Singleton<GeneralDefine>.Instance.airRotLengthToUp;
                // Pitch stays within [defaultRotUp - airRotUpMinLimit, defaultRotUp +
                // airRotUpMaxLimit]; yaw is unclamped.
                destRotUp = Mathf.Min(destRotUp, defaultRotUp + Singleton<GeneralDefine>.Instance.airRotUpMaxLimit);
                destRotUp = Mathf.Max(destRotUp, defaultRotUp - Singleton<GeneralDefine>.Instance.airRotUpMinLimit);
                break;
        }
        lastPos = curPos;
    }

    /// <summary>
    /// Pinch zoom changes the z target by the change in finger spread times airScaleLengthToDest.
    /// For example, a spread going from 200 to 260 pixels with a factor of 0.01 adds 0.6, which is
    /// then clamped to [default - airScaleMinLimit, default + airScaleMaxLimit].
    /// </summary>
    private void TwoFingerHandle()
    {
        airCtrlType = AirCtrlType.Scale;
        Touch touchPosOne = Input.touches[0];
        Touch touchPosTwo = Input.touches[1];
        curCamPosOne = touchPosOne.position;
        curCamPosTwo = touchPosTwo.position;
        // The first two-finger frame only records positions, so a pinch never jumps on touch-down.
        if (lastCamPosOne == Vector2.zero)
        {
            lastCamPosOne = curCamPosOne;
            lastCamPosTwo = curCamPosTwo;
            return;
        }
        float lastDis = Vector2.Distance(lastCamPosOne, lastCamPosTwo);
        float curDis = Vector2.Distance(curCamPosOne, curCamPosTwo);
        destCameraZ += (curDis - lastDis) * Singleton<GeneralDefine>.Instance.airScaleLengthToDest;
        destCameraZ = Mathf.Min(defaultCameraZ + Singleton<GeneralDefine>.Instance.airScaleMaxLimit, destCameraZ);
        destCameraZ = Mathf.Max(defaultCameraZ - Singleton<GeneralDefine>.Instance.airScaleMinLimit, destCameraZ);
        lastCamPosOne = curCamPosOne;
        lastCamPosTwo = curCamPosTwo;
    }

    #region Co
    /// <summary>
    /// Duration is the span between the curve's first and last keys; the curve needs at least one
    /// key, and with only one key the loop is skipped and the completion code runs at once.
    /// </summary>
    IEnumerator CO_CameraPivotRotate(Vector3 _targetRot, bool _isReset = false)
    {
        float timeCount = BuildingViewInOutCurve1.keys[BuildingViewInOutCurve1.length - 1].time -
            BuildingViewInOutCurve1.keys[0].time;
        float time = 0;
        float t = 0;

        Quaternion start = Quaternion.Euler(CameraPivot.transform.localEulerAngles);
        Quaternion target = Quaternion.Euler(_targetRot);

        isCameraMoving = true;

        while (time < timeCount)
        {
            time += Time.deltaTime;

            // Clamping the timer makes the final frame evaluate the curve exactly at its end, so
            // the rotation lands on the target.
            time = Mathf.Clamp(time, 0, timeCount);
            t = Mathf.Clamp(BuildingViewInOutCurve1.Evaluate(time), 0, 1);

            if (_isReset)
            {
                CameraPivot.transform.localRotation =
                    Quaternion.Lerp(target, start, 1 - t);
            }
            else
            {
                CameraPivot.transform.localRotation =
                    Quaternion.Lerp(start, target, t);
            }

            yield return null;
        }

        isCameraMoving = false;

        if (_isReset)
        {
            isObservingBuilding = false;
            if (stopObserveBuildingRecv != null)
            {
                stopObserveBuildingRecv();
                stopObserveBuildingRecv = null;
            }
        }
        else if (observeBuildingRecv != null)
        {
            observeBuildingRecv();
            observeBuildingRecv = null;
        }
    }

    /// <summary>
    /// Same timing scheme as CO_CameraPivotRotate, but driven by BuildingViewInOutCurve2 and moving
    /// the full local position of CameraZoom.
    /// </summary>
    IEnumerator Co_ChangeCameraZoomPosZ(Vector3 _end, bool _isReset = false)
    {
        float timeCount = BuildingViewInOutCurve2.keys[BuildingViewInOutCurve2.length - 1].time -
            BuildingViewInOutCurve2.keys[0].time;
        float timer = 0;
        float t = 0;

        Vector3 startPos = CameraZoom.transform.localPosition;

        isCameraMoving = true;

        while (timer < timeCount)
        {
            timer += Time.deltaTime;

            timer = Mathf.Clamp(timer, 0, timeCount);
            t = Mathf.Clamp(BuildingViewInOutCurve2.Evaluate(timer), 0, 1);

            if (_isReset)
            {
                CameraZoom.transform.localPosition =
                    Vector3.Lerp(_end, startPos, 1 - t);
            }
            else
            {
                CameraZoom.transform.localPosition =
                    Vector3.Lerp(startPos, _end, t);
            }
            yield return null;
        }

        isCameraMoving = false;

        if (_isReset)
        {
            isObservingBuilding = false;
            if (stopObserveBuildingRecv != null)
            {
                stopObserveBuildingRecv();
                stopObserveBuildingRecv = null;
            }
        }
        else if (observeBuildingRecv != null)
        {
            observeBuildingRecv();
            observeBuildingRecv = null;
        }
    }

    /// <summary>
    /// Main city intro that moves the zoom from the given start position to
    /// DefaultCameraZoomPosition along MainCityShowCurve. Building input is turned off for its
    /// duration and turned back on before the callback runs.
    /// </summary>
    IEnumerator Co_ChangeCameraZoomPosZ(Vector3 _startPos, Action _recv)
    {
        float timeCount = MainCityShowCurve.keys[MainCityShowCurve.keys.Length - 1].time - MainCityShowCurve.keys[0].time;
        float timer = 0;
        float t = 0;

        Vector3 endPos = DefaultCameraZoomPosition;

        isCameraMoving = true;
        BuildingController.IsAllBuildingAcceptInput = false;
        while (timer < timeCount)
        {
            timer += Time.deltaTime;

            timer = Mathf.Clamp(timer, 0, timeCount);
            t = Mathf.Clamp(MainCityShowCurve.Evaluate(timer), 0, 1);

            CameraZoom.transform.localPosition =
                Vector3.Lerp(_startPos, endPos, t);
            yield return null;
        }

        isCameraMoving = false;
        BuildingController.IsAllBuildingAcceptInput = true;
        if (_recv != null)
        {
            _recv();
            _recv = null;
        }
    }

 
    #endregion

    /// <summary>
    /// Makes the current angles the new targets, stopping any pending rotation damping.
    /// </summary>
    void StopRot()
    {
        destRotSide = curRotSide;
        destRotUp = curRotUp;
    }
}

public enum AirCtrlType
{
    None,
    Scale,
    Rotate,
    Move
}
