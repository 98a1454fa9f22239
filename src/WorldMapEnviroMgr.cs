/*
 * Drives a world-map camera rig. The object's local x/z position is the pan, and the child
 * camera's local z is the zoom. Update eases both toward destMovePos and destZoomZ with
 * SmoothDamp, and touch handling only edits those targets: one-finger drags pan and two-finger
 * pinches zoom. On release, the targets are pulled back inside chapter or world limits. ZoomIn and
 * ZoomOut switch between world view and a chapter view, with callbacks that UpdateZoom fires as
 * the camera arrives. Awake must run before input or zoom calls, since it finds the camera
 * transforms. Shader globals follow the rig's focal point and curvature.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldMapEnviroMgr : SingletonMonoBehaviour<WorldMapEnviroMgr>
{
    /// <summary>
    /// Pushed once to the global shader float _Curvature in Start; later edits are not re-sent.
    /// </summary>
    public float WorldCurvature = 0.000111f;
    public int lastChapterId = -1;
    /// <summary>
    /// Zoom target for world view; ZoomOut and SetZoomOutState both return to it.
    /// </summary>
    public float cameraMaxZoom;
    /// <summary>
    /// Overwritten with the entered chapter's CameraMinZoom by ZoomIn and SetZoomInState.
    /// </summary>
    public float cameraMinZoom;
    /// <summary>
    /// Radius around the nearest unlocked chapter that a world-view pan may end inside;
    /// BackNearestChapter pulls the target back onto this circle.
    /// </summary>
    public float cameraMaxDragDist = 20;
    /// <summary>
    /// Screen pixels to world units for panning: the max factor applies in world view, the min
    /// factor inside a chapter. A 50 px drag moves the target 5 units outside a chapter and 0.75
    /// inside one.
    /// </summary>
    public float maxFingerLengthToMove = 0.1f;
    public float minFingerLengthToMove = 0.015f;
    /// <summary>
    /// Pixels of pinch-spread change to zoom units, again max outside a chapter and min inside.
    /// </summary>
    public float maxFingerLengthToZ = 0.1f;
    public float minFingerLengthToZ = 0.01f;
    /// <summary>
    /// SmoothDamp smooth time for panning; SetCurVel can swap it temporarily.
    /// </summary>
    public float moveDamping = 0.2f;
    public float zoomDamping = 0.3f;


    float curMoveXVel = 0;
    float curMoveZVel = 0;
    /// <summary>
    /// Copy of moveDamping saved by SetCurVel for RestoreCurVal.
    /// </summary>
    float moveDampingShadow;

    /// <summary>
    /// Pixels a finger must travel from its first contact before a one-finger touch counts as a
    /// drag.
    /// </summary>
    public float moveStartTolerance = 10;
    public float TwoFingerZoomStartDist = 100;
    /// <summary>
    /// Rig position captured in Awake; SetZoomOutState snaps back to it.
    /// </summary>
    Vector3 originalPos = Vector3.zero;

    public Vector3 curMovePos;

    public Vector3 destMovePos;

    /// <summary>
    /// Touch positions are stored as (screenX, 0, screenY), so vertical finger motion drives world
    /// z. A zero lastTouchPos means no drag anchor has been taken yet.
    /// </summary>
    Vector3 firstTouchPos;

    Vector3 lastTouchPos;

    Vector3 curTouchPos;

    /// <summary>
    /// None until a drag passes the tolerance (Move) or two fingers touch (Scale); ReleaseHandle
    /// resets it.
    /// </summary>
    WorldCtrlType worldCtrlType = WorldCtrlType.None;

    public bool isAcceptOperationForChapter = true;
    public bool isAcceptOperation = true;
    Vector3 oldPos = Vector3.zero;
    [System.NonSerialized]
    public bool isClickInGuide = true;

    /// <summary>
    /// Enabling is ignored while a guide is running; disabling always takes effect.
    /// </summary>
    public bool IsAcceptOperation
    {
        get { return isAcceptOperation; }
        set
        {
            if (value && Singleton<GameGuideManager>.Instance.InGuiding) return;
            isAcceptOperation = value;
        }
    }

    /// <summary>
    /// True while input was held on the previous frame, so ReleaseHandle runs once, on the first
    /// frame with no input.
    /// </summary>
    bool isTouch;

    public float curZoomZ;
    float curZoomZVel;
    public float destZoomZ;

    public float curCamPovitRotX;
    float curCamPovitRotXVel;
    public float destCamPovitRotX;

    /// <summary>
    /// Child camera whose local z is the zoom.
    /// </summary>
    Transform worldZoomTransform;

    Transform cameraPivot;

    public Transform CameraPivot { get { return cameraPivot; } }

    public Transform GetWorldCamera()
    {
        return worldZoomTransform;
    }

    protected override void Awake()
    {
        base.Awake();

        worldZoomTransform = UGUITool.GetChildControl<Transform>(gameObject, "CameraPivot/Main Camera");
        cameraPivot = UGUITool.GetChildControl<Transform>(gameObject, "CameraPivot");
        // Pan starts at rest where the rig is placed, and that spot becomes the zoom-out home.
        curMovePos = destMovePos = originalPos = transform.localPosition;
        curZoomZ = worldZoomTransform.localPosition.z;

        // inChapter is still false here, so the first zoom target is cameraMaxZoom.
        destZoomZ = !inChapter ? cameraMaxZoom : cameraMinZoom;
    }
    void Start()
    {
        Shader.SetGlobalVector("_CameraFocalPoint", transform.position);
        Shader.SetGlobalFloat("_Curvature", WorldCurvature);

        // Both handlers are removed in OnDestroy with the same keys.
        MsgSender.RegisterMsg(SendType.AreaChallengeNewPassAniEnd, OnAreaChallengeNewPass);
        MsgSender.RegisterMsg(SendType.OnEnterAreaMap, OnEnterAreaMap);
    }

    void OnDestroy()
    {
        MsgSender.UnregisterMsg(SendType.AreaChallengeNewPassAniEnd, OnAreaChallengeNewPass);
        MsgSender.UnregisterMsg(SendType.OnEnterAreaMap, OnEnterAreaMap);
    }
    void Update()
    {
        // Easing runs before the input gate, so the camera keeps settling even while input is
        // blocked.
        UpdateMove();
        UpdateZoom();

        // Input is skipped only when operations are disabled and no guide is running. During a
        // guide each handler returns early on InGuiding, so only isTouch changes.
        if (!IsAcceptOperation && !Singleton<GameGuideManager>.Instance.InGuiding)
            return;

        OperationHandle();
    }

    void LateUpdate()
    {
        // Re-sends the focal point only when the rig has moved; oldPos starts at zero, so the
        // first frame away from the origin sends it.
        if (oldPos != transform.position)
        {
            Shader.SetGlobalVector("_CameraFocalPoint", transform.position);
            oldPos = transform.position;
        }
    }

    void UpdateMove()
    {
        // Stops easing once within 0.01 units, which leaves the velocity from the last step in
        // curMoveXVel/curMoveZVel.
        if (Vector3.Distance(curMovePos, destMovePos) < 0.01)
        {
            return;
        }

        float x = Mathf.SmoothDamp(curMovePos.x, destMovePos.x, ref curMoveXVel, moveDamping);
        float z = Mathf.SmoothDamp(curMovePos.z, destMovePos.z, ref curMoveZVel, moveDamping);

        // Height is forced to 0 on every step.
        curMovePos = new Vector3(x, 0, z);
        transform.localPosition = curMovePos;
    }

    #region 相机拉近
    public bool InZoom { get { return inZoom; } }
    System.Action zoomFinishCallBack;
    System.Action zoomFinishOpenWintCallBack;
    public bool InChapter { get { return inChapter; } }
    public ChapterBiz mChapterBiz; 
    void UpdateZoom()
    {
        // The finish callback fires only when the zoom has fully arrived, within 0.01, and is
        // cleared so it runs once.
        if (Mathf.Abs(curZoomZ - destZoomZ) < 0.01f)
        {
            if (zoomFinishCallBack != null)
            {
                zoomFinishCallBack();
                zoomFinishCallBack = null;
            }
        }

        // The near-arrival callback fires earlier, within 10 units. With dest -30 and current -38,
        // it fires now while the finish callback waits.
        if (Mathf.Abs(curZoomZ - destZoomZ) < 10)
        {
            if (zoomFinishOpenWintCallBack != null)
            {
                // inZoom is cleared here as well as in the finish callback, so input resumes as
                // soon as the near-arrival callback runs.
                inZoom = false;
                zoomFinishOpenWintCallBack();
                zoomFinishOpenWintCallBack = null;
            }
        }

        // Easing runs after the checks, so each check sees the value from the previous frame.
        curZoomZ = Mathf.SmoothDamp(curZoomZ, destZoomZ, ref curZoomZVel, zoomDamping);
        worldZoomTransform.localPosition = Unity.SetZ( worldZoomTransform.localPosition, curZoomZ);
    }

    #endregion


    void OperationHandle()
    {
        // 章节动画期间是否接收点击
        if (SingletonMonoBehaviour<CrossFadeExample>.Instance.InProgress)
            return;

        // 镜头拉近期间是否接收操作
        if (inZoom)
            return;

        // Input.anyKey stays true for each frame input is held; the frame it drops, ReleaseHandle
        // runs once through isTouch.
        if (Input.anyKey)
        {
            isTouch = true;
            DownHandle();
        }
        else
        {
            if (isTouch)
            {
                isTouch = false;
                ReleaseHandle();
            }
        }
    }

    void DownHandle()
    {
        // Only exactly one or two touches act; three or more do nothing.
        if (Input.touchCount == 2)
        {
            TwoFingerHandle();
        }
        if (Input.touchCount == 1)
        {
            OneFingerHandle();
        }
    }

    void OneFingerHandle()
    {
        if (Singleton<GameGuideManager>.Instance.InGuiding) return;

        // Once a pinch has started, a single remaining finger cannot pan until every finger lifts.
        if (worldCtrlType == WorldCtrlType.Scale)
        {
            return;
        }

        curTouchPos = new Vector3(Input.mousePosition.x, 0, Input.mousePosition.y);

        // The first frame of a touch only records the anchor and the previous position.
        if (lastTouchPos == Vector3.zero)
        {
            firstTouchPos = curTouchPos;
            lastTouchPos = curTouchPos;

            return;
        }

        // Drag mode is chosen once, when the finger moves past the tolerance from where it first
        // landed; tolerance is measured from first contact, not frame to frame.
        if (Vector3.Distance(curTouchPos, firstTouchPos) > moveStartTolerance && worldCtrlType == WorldCtrlType.None)
        {
            worldCtrlType = WorldCtrlType.Move;
        }

        switch (worldCtrlType)
        {
            case WorldCtrlType.None:
                break;
            case WorldCtrlType.Move:
                // Subtracting the delta makes the map follow the finger. A 30 px move right in
                // world view lowers the target x by 3.
                destMovePos -= (curTouchPos - lastTouchPos) * (!inChapter ? maxFingerLengthToMove : minFingerLengthToMove);
                lastTouchPos = curTouchPos;
                break;
        }
    }


    Vector2 firstTouchOne;
    Vector2 firstTouchTwo;

    Vector2 lastTouchOne;
    Vector2 lastTouchTwo;

    Vector2 curTouchOne;
    Vector2 curTouchTwo;

    void TwoFingerHandle()
    {
        if (Singleton<GameGuideManager>.Instance.InGuiding) return;

        worldCtrlType = WorldCtrlType.Scale;

        Touch rTouch0 = Input.touches[0];
        Touch rTouch1 = Input.touches[1];

        curTouchOne = rTouch0.position;
        curTouchTwo = rTouch1.position;

        // The first pinch frame only records both fingers; zoom changes start on the next frame.
        if (lastTouchOne == Vector2.zero)
        {
            firstTouchOne = curTouchOne;
            firstTouchTwo = curTouchTwo;

            lastTouchOne = curTouchOne;
            lastTouchTwo = curTouchTwo;

            return;
        }

        float lastDist = Vector2.Distance(lastTouchOne, lastTouchTwo);
        float curDist = Vector2.Distance(curTouchOne, curTouchTwo);
        // Spreading the fingers raises destZoomZ. A spread from 200 to 260 px in world view adds 6
        // before clamping.
        destZoomZ += (curDist - lastDist) * (!inChapter ? maxFingerLengthToZ : minFingerLengthToZ);

        if (inChapter)
        {
            // Inside a chapter the zoom is clamped to that chapter's
            // AreaMapMinInnerDist..AreaMapMaxInnerDist.
            RefChapter mInnerRefChapter = RefChapter.GetRefData(mChapterBiz.mChapterData.GetCurChapterId().Value);
             if (destZoomZ > mInnerRefChapter.AreaMapMaxInnerDist) destZoomZ = mInnerRefChapter.AreaMapMaxInnerDist;
             if (destZoomZ < mInnerRefChapter.AreaMapMinInnerDist) destZoomZ = mInnerRefChapter.AreaMapMinInnerDist;
        }
        else
        {
            // In world view the bounds come from general config values.
            float minZoom = RefGeneral.GetFloatValue("WorldMapMinInnerDist");
            float maxZoom = RefGeneral.GetFloatValue("WorldMapMaxInnerDist");

            if (destZoomZ < minZoom)
                destZoomZ = minZoom;

            if (destZoomZ > maxZoom)
                destZoomZ = maxZoom;
        }

        lastTouchOne = curTouchOne;
        lastTouchTwo = curTouchTwo;
    }

    void ReleaseHandle()
    {
        if (Singleton<GameGuideManager>.Instance.InGuiding) return;

        switch (worldCtrlType)
        {
            case WorldCtrlType.None:
                // No drag or pinch means the touch was a tap.
                ClickCheck();
                break;
            default:
                if (inChapter)
                {
                    // After a drag or pinch inside a chapter, the pan is pulled back into the
                    // chapter's radius.
                    CheckChapterMoveLimit();

                    RefChapter mRefChapter = RefChapter.GetRefData(mChapterBiz.mChapterData.GetCurChapterId().Value);
                    // The zoom springs back inside a margin narrower than the pinch clamp. With
                    // max 50 and AreaMapInnerSpringBack 5, a target of 48 becomes 45; the lower
                    // bound gets AreaMapOuterSpringBack the same way.
                    float maxzoom = (mRefChapter.AreaMapMaxInnerDist - RefGeneral.GetFloatValue("AreaMapInnerSpringBack"));
                    if (destZoomZ > maxzoom)
                    {
                        destZoomZ = maxzoom;
                    }
                    else
                    {
                        float minzoom = (mRefChapter.AreaMapMinInnerDist + RefGeneral.GetFloatValue("AreaMapOuterSpringBack"));
                        if (destZoomZ < minzoom)
                        {
                            destZoomZ = minzoom;
                        }
                    }

                    // A pass flag set by SetChapterZoomZ is consumed here: the zoom is reset to
                    // the chapter's minimum once.
                    if (WorldMapChapter.isChapterPass)
                    {
                        WorldMapChapter.isChapterPass = false;
                        destZoomZ = cameraMinZoom;
                    }
                }
                else
                    BackNearestChapter();
                break;
        }

        CheckChapterZoomLimit();

        // Clearing the mode and touch anchors makes the next touch start fresh.
        worldCtrlType = WorldCtrlType.None;
        lastTouchPos = Vector3.zero;

        lastTouchOne = Vector2.zero;
        lastTouchTwo = Vector2.zero;
    }

    void BackNearestChapter()
    {
        WorldMapChapter nearestWorldMapChapter = null;
        float minDist = 99999;

        // Only non-null, unlocked chapters count. Being within cameraMaxDragDist of any one of
        // them ends the check with the target unchanged.
        foreach (WorldMapChapter mWorldMapChapter in mChapterBiz.mapChapterList)
        {
            float dist = 0;
            if (null == mWorldMapChapter ||
                false == mChapterBiz.CheckChapterUnlock(mWorldMapChapter.mBindChapterId, Singleton<DungeonMgr>.Instance.ChallengeDifficulty))
            {
                continue;
            }

            dist = Vector3.Distance(mWorldMapChapter.gameObject.transform.localPosition, destMovePos);

            if (dist <= this.cameraMaxDragDist)
            {
                return;
            }

            if (dist < minDist)
            {
                nearestWorldMapChapter = mWorldMapChapter;
                minDist = dist;
            }
        }

        // With no unlocked chapter, the target is left where it is.
        if (null == nearestWorldMapChapter)
            return;

        // Projects the target onto the circle around the nearest chapter. With the chapter at the
        // origin, a target of (30,0,40) at distance 50 and a radius of 20 becomes (12,0,16).
        destMovePos = Vector3.Normalize(destMovePos - nearestWorldMapChapter.gameObject.transform.localPosition) * this.cameraMaxDragDist + nearestWorldMapChapter.gameObject.transform.localPosition;
    }

    void CheckChapterMoveLimit()
    {
        WorldMapChapter curWorldMapChapter = mChapterBiz.GetCurWorldMapChapter();
        if (curWorldMapChapter == null)
            return;

        if (Vector3.Distance(curWorldMapChapter.CenterPoint, destMovePos) > curWorldMapChapter.cameraMaxDragDist)
        {
            // Same projection, using the chapter's own CenterPoint and radius.
            destMovePos = Vector3.Normalize(destMovePos - curWorldMapChapter.CenterPoint) * curWorldMapChapter.cameraMaxDragDist + curWorldMapChapter.CenterPoint;
        }
    }

    void CheckChapterZoomLimit()
    {
        
    }

    void ClickCheck()
    {
    }

    public void SetChapterZoomZ(RefChapter mRefChapter, int challengeIndesPos,NormalOrElite type)
    {
        // GamePlay chapters keep whatever camera targets were already set.
        if (mRefChapter.ChapterType == IslandType.GamePlay)
        {
            return;
        }

        List<int> refdatas=null;
        if (type == NormalOrElite.Elite)
        {
            refdatas = mRefChapter.EliteID;
        }
        else
        {
            refdatas =mRefChapter.ChallengeIds;
        }

        int passIndex = mChapterBiz.mChapterData.GetPassIndexBeforBattle(); 
        // Pass state is judged from the first challenge of the chosen list.
        RefChallenge mRef = RefChallenge.GetRefdata(refdatas[0]);
        bool ischapterpass = mChapterBiz.mChapterData.ChapterIsPass(mRefChapter.ChapterId, mRef.challengeType);
        // The story counts as passed only if the saved story record has reached passIndex and the
        // chapter is passed; a record of 3 against a passIndex of 4 gives false.
        bool isstorypass = LocalSave.GetInt(ChapterModel.StoryRecord + mRefChapter.ChapterId) < passIndex ? false : ischapterpass;
        // Static flag shared with ReleaseHandle, which resets the zoom once when it is set.
        WorldMapChapter.isChapterPass = false;

        // Elite chapters use the chapter pass alone; other types need the story pass.
        if (mRef.challengeType == ChapterLevelType.Elite)
        {
            if (ischapterpass)
            {
                WorldMapChapter.isChapterPass = true;
            }
        }
        else
        {
            if (isstorypass)
            {
                WorldMapChapter.isChapterPass = true;
            }
        }

        if (WorldMapChapter.isChapterPass)
        {
            // A passed chapter frames the whole chapter with its CameraZoom and CameraPos.
            // Otherwise the camera goes to the closest zoom, centred on the challenge at
            // challengeIndesPos.
            SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.destZoomZ = mRefChapter.CameraZoom;
            SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.destMovePos = new Vector3(mRefChapter.CameraPos.x, 0, mRefChapter.CameraPos.z);
        }
        else
        {
            SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.destZoomZ = mRefChapter.CameraMinZoom;
            RefChallenge mRefchallenge = RefChallenge.GetRefdata(refdatas[challengeIndesPos]);
            Vector3 challengePos = new Vector3(mRefchallenge.ChallengePos.x, 0, mRefchallenge.ChallengePos.z);
            SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.destMovePos = challengePos;
        }
    }

    bool inZoom = false;
    bool inChapter = false;
    public void ZoomIn(System.Action _endRecv,System.Action _endRecv2, WorldMapChapter _chapter)
    {
        // Ignored while a zoom is animating or a chapter is already entered.
        if (inZoom || inChapter)
        {
            return;
        }

        if (_chapter == null)
        {
            CatDebugger.LogError("当前章节为空");
            return;
        }

        SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.SetDestMovePos(_chapter.gameObject.transform.localPosition);


        SetChapterZoomZ(_chapter.mRefChapter, mChapterBiz.mChapterData.GetPassIndexBeforBattle(),Singleton<DungeonMgr>.Instance.ChallengeDifficulty);

        cameraMinZoom = _chapter.mRefChapter.CameraMinZoom;

        // inZoom blocks OperationHandle until one of the zoom callbacks clears it.
        inZoom = true;
        inChapter = true;
        // Clearing the touch anchors keeps a drag in progress from carrying over into the zoom.
        lastTouchPos = Vector3.zero;

        lastTouchOne = Vector2.zero;
        lastTouchTwo = Vector2.zero;

        _chapter.CreateAcotr(false);

        SingletonMonoBehaviour<UIRootTwoD>.Instance.ShowChapterBubble();
        // _endRecv2 fires within 10 units of the target. The finish lambda fires on arrival: it
        // reopens input, runs the chapter's post-animation step, then calls _endRecv.
        zoomFinishOpenWintCallBack = _endRecv2;
        zoomFinishCallBack = () =>
        {
            inZoom = false;
            _chapter.openWinAfterAni();

            if (_endRecv != null)
                _endRecv();
        };
    }

    public void SetZoomOutState()
    {
        // Snaps without easing: current and target are set equal, so UpdateMove and UpdateZoom
        // have nothing left to ease.
        worldZoomTransform.localPosition = Unity.SetZ(worldZoomTransform.localPosition, cameraMaxZoom);

        destZoomZ = curZoomZ = cameraMaxZoom;
        destMovePos = curMovePos = originalPos;

        inChapter = false;
        inZoom = false;

        isTouch = false;
        lastTouchPos = Vector3.zero;

        lastTouchOne = Vector2.zero;
        lastTouchTwo = Vector2.zero;

        MsgSender.SendMsg(SendType.OnLeaveAreaMap, mChapterBiz.mChapterData.GetCurChapterId().Value);
    }

    public void SetZoomInState(WorldMapChapter chapter, int pos,NormalOrElite type)
    {
        // Instant entry: current and target zoom are equal, and inZoom is left unchanged.
        curZoomZ = chapter.mRefChapter.CameraMinZoom;
        destZoomZ = chapter.mRefChapter.CameraMinZoom;
        cameraMinZoom = chapter.mRefChapter.CameraMinZoom;

        inChapter = true;

        mChapterBiz.mChapterData.SetCurChapterId(chapter.ChapterId);

        lastTouchPos = Vector3.zero;

        lastTouchOne = Vector2.zero;
        lastTouchTwo = Vector2.zero;

        // SetChapterZoomZ must run first, since the next lines copy the destMovePos it chose into
        // the current position.
        SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.SetChapterZoomZ(chapter.mRefChapter, pos,type);

        SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.curMovePos = SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.destMovePos;
        SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.transform.localPosition = SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.destMovePos;
    }

    public void LookLastChapter()
    {
        isClickInGuide = Singleton<GameGuideManager>.Instance.LookLastChapterCheckGuide();

        Singleton<UIWindowController>.Instance.CloseWindow("ResourceWin");

        WorldMapChapter mWorldMapChapter = null;
        mWorldMapChapter = mChapterBiz.GetCurWorldMapChapter();
        if (mWorldMapChapter != null)
        {
            // The current challenge's type picks the Normal or Elite track.
            RefChallenge mRef = RefChallenge.GetRefdata(mChapterBiz.mChapterData.GetCurChallengeId().Value);

            if (mWorldMapChapter.mRefChapter.ChapterType == IslandType.Normal)
            {
                mChapterBiz.mChapterData.SetChapterPassChanllenge(mRef.chapterId, (NormalOrElite)mRef.challengeType);
                if (mRef.challengeType == ChapterLevelType.Elite || mRef.challengeType == ChapterLevelType.Normal)
                {
                    // The shader message is sent and the difficulty switched only when it differs
                    // from the challenge's type.
                    if (Singleton<DungeonMgr>.Instance.ChallengeDifficulty != (NormalOrElite)mRef.challengeType)
                    {
                        WinMsg.SendMsg(WinMsgType.SetNorOrEliteShader, ((NormalOrElite)mRef.challengeType));
                        Singleton<DungeonMgr>.Instance.ChallengeDifficulty = (NormalOrElite)mRef.challengeType;
                    }
                }
                WorldMapChapter.mOutOfChallenge = true;
            }
            else if (mWorldMapChapter.mRefChapter.ChapterType == IslandType.GamePlay)
            {
                // For Boss Invade, the chapter and main windows are opened if not already open.
                if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.BossInvade)
                {
                    if (!Singleton<UIWindowController>.Instance.IsWindowOpened("ChapterMapWin"))
                        Singleton<UIWindowController>.Instance.OpenWindow("ChapterMapWin");

                    if (!Singleton<UIWindowController>.Instance.IsWindowOpened("MainWin"))
                        Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
                }
            }

            SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.SetZoomInState(mWorldMapChapter, mChapterBiz.mChapterData.GetPassIndexBeforBattle(),(NormalOrElite)mRef.challengeType);
            mWorldMapChapter.CreateAcotr(true);
            mWorldMapChapter.ShowActor();

        }
    }

    public void ZoomOut(System.Action _startRecv,System.Action _endtRecv,System.Action _endtRecv2)
    {
        // Only a running zoom blocks this, so it also runs when no chapter is entered.
        if (inZoom)
        {
            return;
        }

        // _startRecv runs at once, before the leave message and before the zoom starts.
        if (_startRecv != null)
            _startRecv();
        MsgSender.SendMsg(SendType.OnLeaveAreaMap, mChapterBiz.mChapterData.GetCurChapterId().Value);
        destZoomZ = cameraMaxZoom;

        inZoom = true;
        inChapter = false;

        lastTouchPos = Vector3.zero;

        lastTouchOne = Vector2.zero;
        lastTouchTwo = Vector2.zero;
        // Same callback pattern as ZoomIn: _endtRecv2 fires near arrival, and _endtRecv fires
        // after arrival once input is reopened.
        zoomFinishOpenWintCallBack = _endtRecv2;
        zoomFinishCallBack = () =>
        {
            inZoom = false;

            if (_endtRecv != null)
                _endtRecv();
        };
    }

    #region 征服完出现的那个
    void OnAreaChallengeNewPass(params object[] objs)
    {
        // The message's first argument must be a Vector3; the camera pans to it.
        Vector3 pos = (Vector3)objs[0];
        destMovePos = pos;
    }

    // The chapter's stages all stand: its pass states play from here.
    void OnEnterAreaMap(params object[] objs)
    {
        mChapterBiz.GetWorldMapChapter((int)objs[0]).BuildChapter();
    }
    #endregion

    public void SetCurVel(float time)
    {
        moveDampingShadow = moveDamping;
        // Zero or negative times keep the current damping, but the shadow is still saved, so
        // RestoreCurVal stays valid. Call RestoreCurVal only after SetCurVel, since the shadow
        // starts at 0.
        if (time < float.Epsilon)
            return;
        moveDamping = time;
    }
    public void RestoreCurVal()
    {
        moveDamping = moveDampingShadow;
    }

    /// <summary>
    /// Static, so it persists across instances; only the first LookAtCurChapter call recentres.
    /// </summary>
    static bool firstEnter = true;

    public void LookAtCurChapter()
    {
        if (firstEnter)
        {
            WorldMapChapter mWorldMapChapter = mChapterBiz.GetCurWorldMapChapter();
            if (mWorldMapChapter != null)
            {
                destMovePos = mWorldMapChapter.CenterPoint;
            }
            firstEnter = false;
        }
    }

    public void LookAtChapter(int chapterId, int pos,NormalOrElite type)
    {
        WorldMapChapter tmp = SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.mChapterBiz.GetWorldMapChapter(chapterId);
        if (tmp != null)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("ResourceWin");
            Singleton<UIWindowController>.Instance.OpenWindow("ChapterMapWin");
            Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
            SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.SetZoomInState(tmp, pos, type);
            // The chapter's actors are cleared and rebuilt before being shown.
            tmp.ClearActor();
            tmp.CreateAcotr(false);
            tmp.ShowActor();
        }
    }

    public void SetDestMovePos(Vector3 _pos)
    {
        destMovePos = _pos;
    }

    public WorldMapChapter OpenWorldMapChapter(int chapterId)
    {
        WorldMapChapter mWorldMapChapter = mChapterBiz.GetWorldMapChapter(chapterId);
        // Unity's bool conversion is false for both null and destroyed objects. The chapter found,
        // or null, is returned either way.
        if(mWorldMapChapter)
        {
            mWorldMapChapter.OpenWroldMapChapter(chapterId);
        }
        else
        {
            CatDebugger.LogError("没能找到WorldMapChapter");
        }
        return mWorldMapChapter;
    }
}
