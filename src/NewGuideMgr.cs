/*
 * Runs one beginner-guide step at a time. StartGuideStep reads a GuideInfo and, according to its
 * ClickTargetType, highlights a UI control, a 3D UI control, a scene model, a building, a bubble
 * tip, a screen point or a story sequence. It does this by moving the target onto a guide canvas
 * or layer that a dedicated guide camera renders, attaching a GuideMaskCtrl to catch the click,
 * and playing a guide effect over the target. The fields keep what StopGuideStep needs to undo
 * that same click type: the original parent, sibling index and layer, the disabled layout
 * components, the effect and the controller. Init must run before a step, and StartGuideStep calls
 * it itself; IsDuringGuide makes a second start without a stop do nothing.
 */
using System.Collections;
using System.Collections.Generic;
using Model;
using UnityEngine;
using UnityEngine.UI;
using CatLib;
using FMODUnity;

/// <summary>
/// A singleton, so every field below is shared by whichever caller starts or stops the current
/// step. At most one step is active at a time.
/// </summary>
public class NewGuideMgr : Singleton<NewGuideMgr>
{
    /// <summary>
    /// Full-screen mask built once by Init from the "NewGuideMask" prefab and parked under the
    /// system canvas. Each start shows it, but Story and Screen steps hide it again, and each stop
    /// hides it.
    /// </summary>
    private GameObject goGuideMask;
    /// <summary>
    /// Guide effect returned by the most recent PlayGuideEffect call; StopGuideStep stops it
    /// through SFXPlay.StopSfx.
    /// </summary>
    private GameObject effect;
    /// <summary>
    /// Camera rig from the "TeamSkillEffectCamera" prefab. For model-type steps it is attached to
    /// the scene camera named by cameraPath so it sees the same view, then detached and deactivated
    /// on stop.
    /// </summary>
    private TeamSkillEffectCameraCtrl lookModelCtrl;
    /// <summary>
    /// Object found by CtrlPath for UI-like steps; it is moved onto a guide canvas during the step
    /// and put back on stop.
    /// </summary>
    private GameObject guideControl;
    /// <summary>
    /// Parent and sibling index of guideControl, recorded before it is moved, so StopGuideStep can
    /// return it to the same slot in its parent.
    /// </summary>
    private Transform newGuideCtrlParent;
    private int newGuideCtrlIndex;
    private int newGuideCtrlSortingOrder;
    /// <summary>
    /// Scene object highlighted by Model, ExplainModel, UgcTrap and Building steps; its whole
    /// hierarchy has its layer switched while the step runs.
    /// </summary>
    private GameObject newGuideModel;
    private GameObject bubbleGo;

    /// <summary>
    /// Layer of newGuideModel's root before the switch. On stop this single value is written to
    /// every child, because per-child layers are not recorded.
    /// </summary>
    private int modelOldLayer;

    /// <summary>
    /// Click catcher of the current step, attached to the control, the model, the mask or a button
    /// depending on the type. It is destroyed at the end of StopGuideStep, and DoAction forwards to
    /// it.
    /// </summary>
    private GuideMaskCtrl guideMaskCtrl;
    /// <summary>
    /// Layout components on the control's parent that are disabled while the control is away, so
    /// the parent does not re-lay out its remaining children. They are re-enabled and cleared on
    /// stop.
    /// </summary>
    private UnityEngine.UI.LayoutGroup layoutGroup;
    private UnityEngine.UI.ContentSizeFitter contentSizeFitter;
    /// <summary>
    /// Guards Init so the mask and rig are built only once; UnInt clears it.
    /// </summary>
    private bool isInited = false;
    /// <summary>
    /// True only between the start and stop of a Story step, so a StoryOver message that arrives
    /// outside a guide story does not advance the guide.
    /// </summary>
    private bool isInStory = false;
    /// <summary>
    /// Story ids parsed from a Story step's EffectName; the list is cleared before each parse.
    /// </summary>
    private List<int> storyList = new List<int>();
    /// <summary>
    /// Whether MainWin was open when a Story step began, so StopGuideStep reopens it only in that
    /// case.
    /// </summary>
    private bool isManWinOpen;
    /// <summary>
    /// Child "MaskImage" of the mask; its position is the fallback effect position for Screen
    /// steps.
    /// </summary>
    private GameObject MaskImage;
    /// <summary>
    /// Cached PhysicsRaycaster on the rig; read through LookModelCtrlRaycaster.
    /// </summary>
    private UnityEngine.EventSystems.PhysicsRaycaster threeDRaycaster;
    /// <summary>
    /// Set true by StartGuideStep and false by StopGuideStep; these are its only writers.
    /// </summary>
    public bool IsDuringGuide
    {
        get;
        private set;
    }

    /// <summary>
    /// 响应具体开关
    /// </summary>
    /// <param name="_IsOp"></param>
    public void RespondSwitch(bool _IsOp)
    {
        // true re-enables scene input and false blocks it, covering the same set of targets both
        // ways. Camera and environment managers that do not currently exist are skipped, so their
        // flags are left untouched.
        if(_IsOp)
        {
            if (SingletonMonoBehaviour<HomeCameraMgr>.IsValid())
            {
                SingletonMonoBehaviour<HomeCameraMgr>.Instance.IsAcceptOperation = true;
            }

            if(SingletonMonoBehaviour<WorldMapEnviroMgr>.IsValid())
            {
                SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.IsAcceptOperation = true;
            }
            
            if(SingletonMonoBehaviour<UGCCloseUpCameraMgr>.IsValid())
            {
                SingletonMonoBehaviour<UGCCloseUpCameraMgr>.Instance.IsAcceptInput = true;
            }

            if(SingletonMonoBehaviour<UGCMapEnviroMgr>.IsValid())
            {
                SingletonMonoBehaviour<UGCMapEnviroMgr>.Instance.IsAcceptInput = true;
            }
            
            // Raycasters and building input are global switches, so they are flipped even when
            // none of the managers above exists.
            RayCasterManager.OpenAllRaycaster();

            BuildingController.IsAllBuildingAcceptInput = true;
        }
        else
        {
            if (SingletonMonoBehaviour<HomeCameraMgr>.IsValid())
            {
                SingletonMonoBehaviour<HomeCameraMgr>.Instance.IsAcceptOperation = false;
            }

            if(SingletonMonoBehaviour<WorldMapEnviroMgr>.IsValid())
            {
                SingletonMonoBehaviour<WorldMapEnviroMgr>.Instance.IsAcceptOperation = false;
            }
            
            if(SingletonMonoBehaviour<UGCCloseUpCameraMgr>.IsValid())
            {
                SingletonMonoBehaviour<UGCCloseUpCameraMgr>.Instance.IsAcceptInput = false;
            }
            
            if(SingletonMonoBehaviour<UGCMapEnviroMgr>.IsValid())
            {
                SingletonMonoBehaviour<UGCMapEnviroMgr>.Instance.IsAcceptInput = false;
            }
            
            RayCasterManager.ShutUpAllRaycaster();

            BuildingController.IsAllBuildingAcceptInput = false;
        }     
    }


    /// <summary>
    /// Handles ThreeDUI steps. It works like a UI step, but the control is moved under the 3D UI
    /// root's GuideCanvas and drawn by UIThreedGuideCamera. The layout group of the parent is not
    /// touched here.
    /// </summary>
    private void Process3DUI(GuideInfo _info)
    {
        guideControl = GameObject.Find(_info.CtrlPath).gameObject;
        newGuideCtrlParent = guideControl.transform.parent;
        newGuideCtrlIndex = guideControl.transform.GetSiblingIndex();
        // AddMissingComponent reuses a controller already on the control; a Button on the control
        // itself takes priority over buttonPath.
        guideMaskCtrl = guideControl.AddMissingComponent<GuideMaskCtrl>();
        var button = guideControl.GetComponent<Button>();
        if (button != null)
        {
            guideMaskCtrl.SetButton(button);
        }
        else if (!string.IsNullOrEmpty(_info.buttonPath))
        {
            guideMaskCtrl.SetButton(_info.buttonPath);
        }
        guideControl.transform.SetParent(SingletonMonoBehaviour<UIRootThreeD>.Instance.GuideCanvas.transform);
        // The layer is changed on the whole subtree so every child of the control is drawn by the
        // guide camera.
        ChangeChildGameObjectLayer(guideControl, Layer.GameGuideLayer);
        CameraManager.UIThreedGuideCamera.enabled = true;
        // The control's position as seen by UGUI3DCamera is converted into UIThreedGuideCamera
        // space, so the effect lines up with the control in the guide camera's view.
        var screenPos = UI3DWidgetManager.WorldToWorld(guideControl.transform.position, CameraManager.UGUI3DCamera, CameraManager.UIThreedGuideCamera);
        effect = Singleton<SFXPlay>.Instance.PlayGuideEffect(guideControl.transform, screenPos, _info.EffectName);
        // OffSetx is a per-step nudge added to the effect's local position after placement.
        effect.transform.localPosition += _info.OffSetx;
    }

    /// <summary>
    /// Ends an ExplainModel step on its own: after 2 seconds it reports a click with a null
    /// argument to GameGuideManager. WaitForSeconds counts scaled time, so the wait does not elapse
    /// while Time.timeScale is 0.
    /// </summary>
    private IEnumerator ClosedGuide()
    {
        yield return new WaitForSeconds(2);
        Singleton<GameGuideManager>.Instance.OnClickEvent(null);
    }

    /// <summary>
    /// Trap id for a UgcTrap step, parsed from EffectName and reset to -1 when that step stops. It
    /// holds 0 until the first UgcTrap step runs.
    /// </summary>
    public int UgcTrapID { private set; get; }

    /// <summary>
    /// Started by Skill steps. It puts IgnoreRaycast on the control, waits 0.3 s of scaled time (so
    /// the wait finishes before the freeze), removes the component and then sets Time.timeScale to
    /// 0. If guideControl was null at the start, time is never frozen. StopGuideStep restores
    /// timeScale to 1.
    /// </summary>
    private IEnumerator TimeScaleZero()
    {
        IgnoreRaycast raycast = null;
        if (guideControl != null)
        {
            raycast = guideControl.AddComponentEx<IgnoreRaycast>();
        }
        yield return new WaitForSeconds(0.3f);
        if (raycast != null)
        {
            raycast.Destroy();
            Time.timeScale = 0f;
        }
    }

    /// <summary>
    /// Entry point for a step; _info.ClickTargetType selects the branch. Every branch except Story
    /// overwrites effect. The matching StopGuideStep must be given the same click type so that it
    /// undoes the right changes.
    /// </summary>
    public void StartGuideStep(GuideInfo _info, GameObject _go)
    {
        if (IsDuringGuide)
        {
            CatDebugger.Log($"尚有未结束的新手引导！");
            return;
        }
       
        // Init returns at once after its first run, so calling it on every step is cheap and
        // guarantees the mask exists before it is shown.
        Init();
        IsDuringGuide = true;
        goGuideMask.SetActive(true);
        // The sound path is played through FMOD; the bank loaded in Init is in place before this
        // call.
        if (_info.sound != string.Empty)
        {
            RuntimeManager.PlayOneShot(_info.sound);
        }
        GameObject modelCameraObj = null;
        Camera modelCamera = null;
        switch (_info.ClickTargetType)
        {
            // Skill works like UI, and also freezes game time through TimeScaleZero once the
            // control has been moved.
            case NewGuideClickType.Skill:
                guideControl = GameObject.Find(_info.CtrlPath);
                if (guideControl == null)
                {
                    CatDebugger.LogError("CtrlPath 配置有错误!");
                }
                if (guideControl.transform.parent != null)
                {
                    // Only the LayoutGroup is disabled here; ExplainUI also disables a
                    // ContentSizeFitter.
                    layoutGroup = guideControl.transform.parent.GetComponent<UnityEngine.UI.LayoutGroup>();
                    if (layoutGroup != null)
                    {
                        layoutGroup.enabled = false;
                    }
                }
                // Parent and index are recorded before SetParent, which would otherwise lose them.
                newGuideCtrlParent = guideControl.transform.parent;
                newGuideCtrlIndex = guideControl.transform.GetSiblingIndex();
                guideMaskCtrl = guideControl.AddMissingComponent<GuideMaskCtrl>();
                var button = guideControl.GetComponent<Button>();
                if (button != null)
                {
                    guideMaskCtrl.SetButton(button);
                }
                else if (!string.IsNullOrEmpty(_info.buttonPath))
                {
                    guideMaskCtrl.SetButton(_info.buttonPath);
                }
                guideControl.transform.SetParent(SingletonMonoBehaviour<UIRootTwoD>.Instance.newGuideCanvas.transform);
                ChangeChildGameObjectLayer(guideControl, Layer.GameGuideLayer);
                CameraManager.NewGuideUICamera.enabled = true;
                effect = Singleton<SFXPlay>.Instance.PlayGuideEffect(guideControl.transform, guideControl.transform.position, _info.EffectName);
                effect.transform.localPosition += _info.OffSetx;
                // UnscaledTimeEffect is added here and removed in StopGuideStep before
                // Time.timeScale is set back to 1, so it spans the frozen period.
                effect.AddComponentEx<UnscaledTimeEffect>();
                CoDelegator.Coroutine(TimeScaleZero());
                break;

            // For UgcTrap, EffectName carries the trap id rather than an effect name. For example,
            // "12" gives UgcTrapID 12, while a non-number only logs and leaves the previous id in
            // place. For this reason the effect played below uses the fixed name
            // "E_UI_NewbieGuide_1".
            case NewGuideClickType.UgcTrap:
                int userId;
                if (int.TryParse(_info.EffectName, out userId))
                {
                    UgcTrapID = userId;
                }
                else
                {
                    CatDebugger.LogError("UGCTrap配置错误!");
                }
                newGuideModel = GameObject.Find(_info.CtrlPath);
                modelCameraObj = GameObject.Find(_info.cameraPath);
                if (modelCameraObj == null)
                {
                    CatDebugger.LogError("观察模型的相机路径配置错误!");

                }
                modelCamera = modelCameraObj.GetComponent<Camera>();
                if (modelCamera == null)
                {
                    CatDebugger.LogError("观察3d物体的相机路径配置错误!");
                }
                else
                {
                    // The rig is rebuilt here if it is missing, for example after UnInt.
                    if (lookModelCtrl == null)
                    {
                        LoadLookModelCameraCtrl();
                    }
                    // The root layer is saved before the switch so that stop can write it back.
                    modelOldLayer = newGuideModel.layer;
                    ChangeChildGameObjectLayer(newGuideModel, Layer.TeamSkillEffectLayer);
                    // The rig is attached to the scene camera (stop detaches it with
                    // SetParent(null)) and copies its field of view, so both see the same framing.
                    // A depth one above the 2D UI camera draws the rig's view over the UI.
                    UGUITool.SetParentEx(modelCamera.transform, lookModelCtrl.transform);
                    lookModelCtrl.camera.fieldOfView = modelCamera.fieldOfView;
                    lookModelCtrl.camera.depth = SingletonMonoBehaviour<UIRootTwoD>.Instance.mCamera.depth + 1;
                    lookModelCtrl.gameObject.SetActive(true);
                    // The rig's PhysicsRaycaster is enabled so EventSystem clicks reach 3D
                    // colliders through the rig camera.
                    LookModelCtrlRaycaster.enabled = true;
                    // The model position as seen by the scene camera is mapped into
                    // NewGuideUICamera space, and the effect is placed there under the mask.
                    var screenPos = UI3DWidgetManager.WorldToWorld(newGuideModel.transform.position, modelCamera, CameraManager.NewGuideUICamera);
                    effect = Singleton<SFXPlay>.Instance.PlayGuideEffect(goGuideMask.transform, screenPos, "E_UI_NewbieGuide_1");
                    effect.transform.localPosition += _info.OffSetx;
                }
                // NewGuideCamera is enabled even when the camera lookup failed; stop disables it
                // again.
                CameraManager.NewGuideCamera.enabled = true;
                break;
            // ExplainModel sets up the model like Model, but adds no click catcher; ClosedGuide
            // ends the step after 2 seconds instead.
            case NewGuideClickType.ExplainModel:
                newGuideModel = GameObject.Find(_info.CtrlPath);
                modelCameraObj = GameObject.Find(_info.cameraPath);
                if (modelCameraObj == null)
                {
                    CatDebugger.LogError("观察模型的相机路径配置错误!");

                }
                modelCamera = modelCameraObj.GetComponent<Camera>();
                if (modelCamera == null)
                {
                    CatDebugger.LogError("观察3d物体的相机路径配置错误!");
                }
                else
                {
                    if (lookModelCtrl == null)
                    {
                        LoadLookModelCameraCtrl();
                    }
                    modelOldLayer = newGuideModel.layer;
                    ChangeChildGameObjectLayer(newGuideModel, Layer.TeamSkillEffectLayer);
                    UGUITool.SetParentEx(modelCamera.transform, lookModelCtrl.transform);
                    lookModelCtrl.camera.fieldOfView = modelCamera.fieldOfView;
                    lookModelCtrl.camera.depth = SingletonMonoBehaviour<UIRootTwoD>.Instance.mCamera.depth + 1;
                    lookModelCtrl.gameObject.SetActive(true);
                    LookModelCtrlRaycaster.enabled = true;
                    var screenPos = UI3DWidgetManager.WorldToWorld(newGuideModel.transform.position, modelCamera, CameraManager.NewGuideUICamera);
                    effect = Singleton<SFXPlay>.Instance.PlayGuideEffect(goGuideMask.transform, screenPos, _info.EffectName);
                    effect.transform.localPosition += _info.OffSetx;
                }
                CameraManager.NewGuideCamera.enabled = true;
                CoDelegator.Coroutine(ClosedGuide());
                break;
            // Story hides the mask and shows a story window instead. The step ends when
            // WinMsgType.StoryOver reaches StoryOverAction. This branch assigns no new
            // guideMaskCtrl or effect.
            case NewGuideClickType.Story:
                isInStory = true;
                goGuideMask.SetActive(false);
                storyList.Clear();
                // EffectName holds comma-separated story ids. For example, "101,x,102" gives
                // storyList [101, 102] and logs one format error for "x".
                var paths = _info.EffectName.Split(',');
                foreach (var path in paths)
                {
                    int id;
                    if (int.TryParse(path, out id))
                    {
                        storyList.Add(id);
                    }
                    else
                    {
                        CatDebugger.Log($"剧情格式错误");
                    }
                }

                //藏起 主界面有的没的
                var storyWin = Singleton<UIWindowController>.Instance.OpenWindowSync("StoryModeWin", new StoryWinBiz(storyList));
                // SetAsLastSibling puts the story window after its siblings, so it is drawn above
                // them.
                storyWin.transform.SetAsLastSibling();
                // MainWin is closed for the story, and whether it was open is remembered so the
                // stop only reopens it if it was.
                isManWinOpen = Singleton<UIWindowController>.Instance.IsWindowOpened("MainWin");
                if (isManWinOpen)
                {
                    Singleton<UIWindowController>.Instance.CloseWindow("MainWin",true);
                }
                

                RayCasterManager.SetUI2DModalRaycaster(true);
                break;
            // ExplainUI differs from UI in three ways: both layout components on the parent are
            // disabled, the control gets IgnoreRaycast, and the mask itself (not the control)
            // carries the GuideMaskCtrl. The mask is moved onto the guide canvas as its first
            // child, so it is drawn behind the control.
            case NewGuideClickType.ExplainUI:
                guideControl = GameObject.Find(_info.CtrlPath);
                if (guideControl == null)
                {
                    CatDebugger.LogError("CtrlPath 配置有错误!");
                }
                if (guideControl.transform.parent != null)
                {
                    contentSizeFitter = guideControl.transform.parent.GetComponent<UnityEngine.UI.ContentSizeFitter>();
                    if (contentSizeFitter != null)
                    {
                        contentSizeFitter.enabled = false;
                    }
                    layoutGroup = guideControl.transform.parent.GetComponent<UnityEngine.UI.LayoutGroup>();
                    if (layoutGroup != null)
                    {
                        layoutGroup.enabled = false;
                    }
                }
                newGuideCtrlParent = guideControl.transform.parent;
                newGuideCtrlIndex = guideControl.transform.GetSiblingIndex();
                guideControl.AddMissingComponent<IgnoreRaycast>();
                guideControl.transform.SetParent(SingletonMonoBehaviour<UIRootTwoD>.Instance.newGuideCanvas.transform);
                ChangeChildGameObjectLayer(guideControl, Layer.GameGuideLayer);
                guideMaskCtrl = goGuideMask.AddMissingComponent<GuideMaskCtrl>();
                goGuideMask.IgnoreRaycast();
                goGuideMask.transform.SetParent(SingletonMonoBehaviour<UIRootTwoD>.Instance.newGuideCanvas.transform);
                goGuideMask.transform.SetAsFirstSibling();
                ChangeChildGameObjectLayer(goGuideMask, Layer.GameGuideLayer);
                CameraManager.NewGuideUICamera.enabled = true;
                effect = Singleton<SFXPlay>.Instance.PlayGuideEffect(guideControl.transform, guideControl.transform.position, _info.EffectName);
                effect.transform.localPosition += _info.OffSetx;
                break;
            case NewGuideClickType.UI:
                // In the Trial guide step, a CtrlPath pointing into the trials list is rebuilt
                // with the currently usable trial id from ITrialModel, so the target becomes that
                // trial's entry. The new path is written back into _info, so the same GuideInfo
                // keeps the extended path afterwards.
                if (Singleton<GameGuideManager>.Instance.CurGuideStep == GuideType.Trial && _info.CtrlPath.Contains("Go_TrialsList/Go_Trails"))
                {
                    var model = Singleton<PersistentMgr>.Instance.GetInterface<ITrialModel>();
                    var trialID = model.GetCanUseTrialId();
                    _info.CtrlPath = StringUtil.StringBuild(_info.CtrlPath, trialID);
                }
                guideControl = GameObject.Find(_info.CtrlPath);
                if (guideControl == null)
                {
                    CatDebugger.LogError("CtrlPath 配置有错误!");
                }
                if (guideControl.transform.parent != null)
                {
                    layoutGroup = guideControl.transform.parent.GetComponent<UnityEngine.UI.LayoutGroup>();
                    if (layoutGroup != null)
                    {
                        layoutGroup.enabled = false;
                    }
                }
                newGuideCtrlParent = guideControl.transform.parent;
                newGuideCtrlIndex = guideControl.transform.GetSiblingIndex();
                guideMaskCtrl = guideControl.AddMissingComponent<GuideMaskCtrl>();
                var button1 = guideControl.GetComponent<Button>();
                // A Button on the control takes priority; otherwise buttonPath names the object
                // whose button the controller uses.
                if (button1 != null)
                {
                    guideMaskCtrl.SetButton(button1);
                }
                else if (!string.IsNullOrEmpty(_info.buttonPath))
                {
                    guideMaskCtrl.SetButton(_info.buttonPath);
                }
                guideControl.transform.SetParent(SingletonMonoBehaviour<UIRootTwoD>.Instance.newGuideCanvas.transform);
                ChangeChildGameObjectLayer(guideControl, Layer.GameGuideLayer);
                CameraManager.NewGuideUICamera.enabled = true;
                effect = Singleton<SFXPlay>.Instance.PlayGuideEffect(guideControl.transform, guideControl.transform.position, _info.EffectName);
                effect.transform.localPosition += _info.OffSetx;
                break;
            case NewGuideClickType.ThreeDUI:
                Process3DUI(_info);
                break;
            // Model sets up the rig like ExplainModel, but puts a GuideMaskCtrl on the model. The
            // model's UIEventListener, if it has one, takes priority over buttonPath.
            case NewGuideClickType.Model:
                newGuideModel = GameObject.Find(_info.CtrlPath);
                modelCameraObj = GameObject.Find(_info.cameraPath);
                if (modelCameraObj == null)
                {
                    CatDebugger.LogError("观察模型的相机路径配置错误!");

                }
                modelCamera = modelCameraObj.GetComponent<Camera>();
                if (modelCamera == null)
                {
                    CatDebugger.LogError("观察3d物体的相机路径配置错误!");
                    
                }
                else
                {
                    if (lookModelCtrl == null)
                    {
                        LoadLookModelCameraCtrl();
                    }
                    guideMaskCtrl = newGuideModel.AddMissingComponent<GuideMaskCtrl>();
                    UIEventListener listener = newGuideModel.GetComponent<UIEventListener>();
                    if (listener != null)
                    {
                        guideMaskCtrl.SetUIEventListener(listener);
                    }
                    else if (!string.IsNullOrEmpty(_info.buttonPath))
                    {
                        guideMaskCtrl.SetButton(_info.buttonPath);
                    }
                    modelOldLayer = newGuideModel.layer;
                    ChangeChildGameObjectLayer(newGuideModel, Layer.TeamSkillEffectLayer);
                    UGUITool.SetParentEx(modelCamera.transform, lookModelCtrl.transform);
                    lookModelCtrl.camera.fieldOfView = modelCamera.fieldOfView;
                    lookModelCtrl.camera.depth = SingletonMonoBehaviour<UIRootTwoD>.Instance.mCamera.depth + 1;
                    lookModelCtrl.gameObject.SetActive(true);
                    LookModelCtrlRaycaster.enabled = true;
                    var screenPos = UI3DWidgetManager.WorldToWorld(newGuideModel.transform.position, modelCamera, CameraManager.NewGuideUICamera);
                    effect = Singleton<SFXPlay>.Instance.PlayGuideEffect(goGuideMask.transform, screenPos, _info.EffectName);
                    effect.transform.localPosition += _info.OffSetx;
                }
                CameraManager.NewGuideCamera.enabled = true;
                break;
            // Building sets up the rig and layer like Model. The effect is placed at the
            // building's ViewPoint when it has one, and the click is routed to the building's own
            // ExcuteClick.
            case NewGuideClickType.Building:
                //建筑物的引导

                newGuideModel = GameObject.Find(_info.CtrlPath);
                modelCameraObj = GameObject.Find(_info.cameraPath);
                if (modelCameraObj == null)
                {
                    CatDebugger.LogError("观察建筑物的相机路径配置错误!");
                }
                modelCamera = modelCameraObj.GetComponent<Camera>();
                if (modelCamera == null)
                {
                    CatDebugger.LogError("配置用于观察建筑物的GameObject上没有相机组件!");
                }
                else
                {
                    if (lookModelCtrl == null)
                    {
                        LoadLookModelCameraCtrl();  
                    }
                    modelOldLayer = newGuideModel.layer;
                    ChangeChildGameObjectLayer(newGuideModel, Layer.TeamSkillEffectLayer);
                    UGUITool.SetParentEx(modelCamera.transform, lookModelCtrl.transform);
                    lookModelCtrl.camera.fieldOfView = modelCamera.fieldOfView;
                    lookModelCtrl.camera.depth = SingletonMonoBehaviour<UIRootTwoD>.Instance.mCamera.depth + 1;
                    lookModelCtrl.gameObject.SetActive(true);
                    LookModelCtrlRaycaster.enabled = true;
                    // The model's own position is the fallback when there is no BuildingController
                    // or ViewPoint; both cases log an error.
                    var viewPoint = newGuideModel.transform.position;

                    var controller = newGuideModel.GetComponent<BuildingController>();
                    if (controller == null)
                    {
                        CatDebugger.LogError("建筑物配置错误,找不到BuildingController控件");
                    }
                    else if (controller.ViewPoint == null)
                    {
                        CatDebugger.LogError("目标建筑没有viewPoint");
                    }
                    else
                    {
                        viewPoint = controller.ViewPoint.position;
                    }


                    var screenPos = UI3DWidgetManager.WorldToWorld(viewPoint, modelCamera, CameraManager.NewGuideUICamera);
                    effect = Singleton<SFXPlay>.Instance.PlayGuideEffect(goGuideMask.transform, screenPos, _info.EffectName);
                    effect.transform.localPosition += _info.OffSetx;
                    guideMaskCtrl = newGuideModel.AddMissingComponent<GuideMaskCtrl>();
                    if (controller != null)
                    {
                        guideMaskCtrl.SetClickCallBack(controller.ExcuteClick);
                    }
                    // CurrentBuilding tells GameGuideManager which building the step opens; the
                    // stop resets it to BuildingType.None.
                    Singleton<GameGuideManager>.Instance.CurrentBuilding = _info.BuildingOpen;
                }
                CameraManager.NewGuideCamera.enabled = true;
                break;
            // Bubble moves the tip above a building onto the guide canvas. Its particle systems
            // are switched to the guide sorting layer so they draw with the moved control, and
            // StopGuideStep sets them back to UILayerName.
            case NewGuideClickType.Bubble:
                //头顶上泡泡引导
                guideControl = GameObject.Find(_info.CtrlPath).gameObject;
                var tipCtrl = guideControl.GetComponent<BuildingSuspendedTipCtrl>();
                if (tipCtrl && tipCtrl.EffectGo != null)
                {
                    var listEfx = tipCtrl.EffectGo.GetComponent<ParticleSystemList>();
                    for (int i = 0; i < listEfx.particleSystemList.Count; i++)
                    {
                        ParticleSystem ps = listEfx.particleSystemList[i];
                        if (ps != null && ps.renderer != null)
                        {
                            ps.renderer.sortingLayerName = Layer.GameGuideLayerName;
                        }
                    }
                }

                newGuideCtrlParent = guideControl.transform.parent;
                newGuideCtrlIndex = guideControl.transform.GetSiblingIndex();

                guideControl.transform.SetParent(SingletonMonoBehaviour<UIRootTwoD>.Instance.newGuideCanvas.transform);
                ChangeChildGameObjectLayer(guideControl, Layer.GameGuideLayer);
                CameraManager.NewGuideUICamera.enabled = true;
                effect = Singleton<SFXPlay>.Instance.PlayGuideEffect(guideControl.transform, guideControl.transform.position, _info.EffectName);
                effect.transform.localPosition += _info.OffSetx;

                Singleton<GameGuideManager>.Instance.CurrentBuilding = _info.BuildingOpen;
                // ClickType is set only for Bubble, and the stop resets it to None.
                Singleton<GameGuideManager>.Instance.ClickType = NewGuideClickType.Bubble;
                // The controller is attached without a button, listener or callback.
                guideMaskCtrl = guideControl.AddMissingComponent<GuideMaskCtrl>();
                break;

            // Screen hides the mask. The click is caught on the object named by buttonPath, and
            // the effect is placed under UIThreedGuideCamera over the control named by CtrlPath.
            case NewGuideClickType.Screen:
                CameraManager.UIThreedGuideCamera.enabled = true;
                // The mask image position is the effect position used if no control is found
                // below.
                var pos = MaskImage.transform.position;
                goGuideMask.SetActive(false);
                var goButton = GameObject.Find(_info.buttonPath);
                if (goButton == null)
                {
                    CatDebugger.LogError("按钮控件找不到");
                }
                var uiButton = goButton.GetComponent<Button>();
                guideMaskCtrl = goButton.AddMissingComponent<GuideMaskCtrl>();
                guideMaskCtrl.SetButton(uiButton);

                var control = GameObject.Find(_info.CtrlPath);
                if (control == null)
                {
                    // If CtrlPath finds nothing, the "Canvas/Txt_Ensure" child of the
                    // "LuckDrawHeroProcessor(Clone)" object is used instead.
                    var luckDraw = GameObject.Find("LuckDrawHeroProcessor(Clone)");
                    control = luckDraw.transform.Find("Canvas/Txt_Ensure").gameObject;
                }
                if (control != null)
                {
                    // The control is seen by LuckDrawCamera, so its position is converted into the
                    // guide camera's space.
                    pos = UI3DWidgetManager.WorldToWorld(control.transform.position, CameraManager.LuckDrawCamera, CameraManager.UIThreedGuideCamera);
                }
                else
                {
                    CatDebugger.LogError($"找不到控件 {_info.CtrlPath}");
                }

                effect = Singleton<SFXPlay>.Instance.PlayGuideEffect(CameraManager.UIThreedGuideCamera.transform, pos, _info.EffectName);
                effect.transform.localPosition += _info.OffSetx;
                break;
        }
        if (effect != null)
        {
            // The particle systems are scaled by the inverse of the game's screen scale. For
            // example, ScreenScale 2 gives a factor of 0.5.
            Singleton<SFXPlay>.Instance.ScaleEffectOnlyParticleSystem(effect, 1 / SingletonMonoBehaviour<CatGame>.Instance.ScreenScale);
        }
    }
    /// <summary>
    /// Undoes StartGuideStep for the same click type, using the parent, index, layer and layout
    /// fields recorded at start. A call with no active step only logs. The mask is hidden for every
    /// type, and the step's GuideMaskCtrl is destroyed last.
    /// </summary>
    public void StopGuideStep(GuideInfo _info)
    {
        if (!IsDuringGuide)
        {
            CatDebugger.Log("没有正在进行的新手引导！");
            return;
        }
        IsDuringGuide = false;
        goGuideMask.SetActive(false);
        switch (_info.ClickTargetType)
        {
            case NewGuideClickType.Skill:
                // SetParent puts the control at the end of its old parent, and SetSiblingIndex
                // then moves it back to its recorded slot; this order is required.
                guideControl.transform.SetParent(newGuideCtrlParent);
                guideControl.transform.SetSiblingIndex(newGuideCtrlIndex);
                // The layer is reset to UILayer rather than to a recorded value.
                ChangeChildGameObjectLayer(guideControl, Layer.UILayer);
                if (layoutGroup != null)
                {
                    layoutGroup.enabled = true;
                    layoutGroup = null;
                }
                CameraManager.NewGuideUICamera.enabled = false;
                // UnscaledTimeEffect is removed, the black drop stopped and Time.timeScale set
                // back to 1, which reverses the freeze done by TimeScaleZero.
                var unscaledTimeEffect = effect.GetComponent<UnscaledTimeEffect>();
                if (unscaledTimeEffect != null)
                {
                    unscaledTimeEffect.Destroy();
                }
                Singleton<GameGuideManager>.Instance.StopBlackDrop();
                Time.timeScale = 1;
                Singleton<SFXPlay>.Instance.StopSfx(effect);
                break;
            case NewGuideClickType.UgcTrap:
                // -1 marks that no UgcTrap step is active.
                UgcTrapID = -1;
                lookModelCtrl.transform.SetParent(null);
                lookModelCtrl.gameObject.SetActive(false);
                ChangeChildGameObjectLayer(newGuideModel, modelOldLayer);
                CameraManager.NewGuideCamera.enabled = false;
                Singleton<SFXPlay>.Instance.StopSfx(effect);
                break;
            case NewGuideClickType.Story:
                isInStory = false;
                // The modal raycaster is switched off only while GameGuideManager reports it is
                // still guiding.
                if (Singleton<GameGuideManager>.Instance.InGuiding)
                {
                    RayCasterManager.SetUI2DModalRaycaster(false);
                }              
                if (isManWinOpen)
                {
                    Singleton<UIWindowController>.Instance.OpenWindow("MainWin");
                    isManWinOpen = false;
                }
                break;
            case NewGuideClickType.ExplainModel:
                lookModelCtrl.transform.SetParent(null);
                lookModelCtrl.gameObject.SetActive(false);
                ChangeChildGameObjectLayer(newGuideModel, modelOldLayer);
                CameraManager.NewGuideCamera.enabled = false;
                Singleton<SFXPlay>.Instance.StopSfx(effect);
                break;
            case NewGuideClickType.ExplainUI:
                // The mask goes back under the system canvas on the UI layer and loses the
                // GuideMaskCtrl and IgnoreRaycast added at start; the control is then restored
                // like a UI step.
                goGuideMask.transform.SetParent(SingletonMonoBehaviour<UIRootTwoD>.Instance.systemCanvas.transform);
                ChangeChildGameObjectLayer(goGuideMask, Layer.UILayer);
                goGuideMask.GetComponent<GuideMaskCtrl>().Destroy();
                guideControl.GetComponent<IgnoreRaycast>().Destroy();
                guideControl.transform.SetParent(newGuideCtrlParent);
                guideControl.transform.SetSiblingIndex(newGuideCtrlIndex);
                ChangeChildGameObjectLayer(guideControl, Layer.UILayer);
                if (contentSizeFitter != null)
                {
                    contentSizeFitter.enabled = true;
                    contentSizeFitter = null;
                }
                if (layoutGroup != null)
                {
                    layoutGroup.enabled = true;
                    layoutGroup = null;
                }
                CameraManager.NewGuideUICamera.enabled = false;
                Singleton<SFXPlay>.Instance.StopSfx(effect);
                break;
            case NewGuideClickType.UI:
                guideControl.transform.SetParent(newGuideCtrlParent);
                guideControl.transform.SetSiblingIndex(newGuideCtrlIndex);
                ChangeChildGameObjectLayer(guideControl, Layer.UILayer);
                if (layoutGroup != null)
                {
                    layoutGroup.enabled = true;
                    layoutGroup = null;
                }
                CameraManager.NewGuideUICamera.enabled = false;
                Singleton<SFXPlay>.Instance.StopSfx(effect);
                break;
            case NewGuideClickType.ThreeDUI:
                guideControl.transform.SetParent(newGuideCtrlParent);
                guideControl.transform.SetSiblingIndex(newGuideCtrlIndex);
                // ThreeDUI controls return to UI3DLayer, not UILayer.
                ChangeChildGameObjectLayer(guideControl, Layer.UI3DLayer);
                CameraManager.UIThreedGuideCamera.enabled = false;
                Singleton<SFXPlay>.Instance.StopSfx(effect);
                break;
            case NewGuideClickType.Model:
                lookModelCtrl.transform.SetParent(null);
                lookModelCtrl.gameObject.SetActive(false);
                ChangeChildGameObjectLayer(newGuideModel, modelOldLayer);
                CameraManager.NewGuideCamera.enabled = false;
                Singleton<SFXPlay>.Instance.StopSfx(effect);
                break;
            case NewGuideClickType.Building:
                lookModelCtrl.transform.SetParent(null);
                lookModelCtrl.gameObject.SetActive(false);
                ChangeChildGameObjectLayer(newGuideModel, modelOldLayer);
                CameraManager.NewGuideCamera.enabled = false;
                Singleton<SFXPlay>.Instance.StopSfx(effect);
                Singleton<GameGuideManager>.Instance.CurrentBuilding = BuildingType.None;
                break;
            case NewGuideClickType.Bubble:
                guideControl.transform.SetParent(newGuideCtrlParent);
                guideControl.transform.SetSiblingIndex(newGuideCtrlIndex);
                ChangeChildGameObjectLayer(guideControl, Layer.UILayer);

                // The tip's particle systems go back to the UI sorting layer, mirroring the start.
                var tipCtrl=guideControl.GetComponent<BuildingSuspendedTipCtrl>();
                if (tipCtrl && tipCtrl.EffectGo != null)
                {
                    var listEfx = tipCtrl.EffectGo.GetComponent<ParticleSystemList>();
                    for (int i = 0; i < listEfx.particleSystemList.Count; i++)
                    {
                        ParticleSystem ps = listEfx.particleSystemList[i];
                        if (ps != null && ps.renderer != null)
                        {
                            ps.renderer.sortingLayerName = Layer.UILayerName;
                        }
                    }
                }

                CameraManager.NewGuideUICamera.enabled = false;
                Singleton<SFXPlay>.Instance.StopSfx(effect);
                Singleton<GameGuideManager>.Instance.CurrentBuilding = BuildingType.None;
                Singleton<GameGuideManager>.Instance.ClickType = NewGuideClickType.None;
                break;
            case NewGuideClickType.Screen:
                CameraManager.UIThreedGuideCamera.enabled = false;
                Singleton<SFXPlay>.Instance.StopSfx(effect);
                break;
        }
        // Unity's overloaded null check also treats an already destroyed controller as null.
        if (guideMaskCtrl != null)
        {
            guideMaskCtrl.Destroy();
        }
    }


    /// <summary>
    /// Builds the shared guide objects once. It loads the "novice_vocal" FMOD bank, instantiates
    /// the mask under the system canvas and hides it, disables the guide UI camera, loads the rig
    /// and registers the StoryOver handler. isInited is set before the work, and a second call does
    /// nothing until UnInt clears it.
    /// </summary>
    public void Init()
	{
        if (isInited)
        {
            return;
        }
        RuntimeManager.LoadBank("novice_vocal");
        isInited = true;
        goGuideMask = Object.Instantiate(Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("NewGuideMask", false, true)) as GameObject;
        MaskImage = goGuideMask.transform.Find("MaskImage").gameObject;
        UGUITool.SwitchParent(SingletonMonoBehaviour<UIRootTwoD>.Instance.systemCanvas.transform, goGuideMask.transform);
        goGuideMask.SetActive(false);
        CameraManager.NewGuideUICamera.enabled = false;
        LoadLookModelCameraCtrl();
        WinMsg.RegisterMsg(WinMsgType.StoryOver, StoryOverAction);
	}

    /// <summary>
    /// Handler for WinMsgType.StoryOver. While a guide story is running it reports a null click to
    /// GameGuideManager, which advances the guide.
    /// </summary>
    private void StoryOverAction(params object[] _objs)
    {
        if (isInStory)
        {
            Singleton<GameGuideManager>.Instance.OnClickEvent(null);
        }
    }

    /// <summary>
    /// Destroys the mask and the rig, clears effect and resets isInited, so the next Init,
    /// including the one inside StartGuideStep, builds them again.
    /// </summary>
    public void UnInt()
    {
        Object.Destroy(goGuideMask);
        goGuideMask = null;
        Object.Destroy(goGuideMask);
        effect = null;
        Object.Destroy(lookModelCtrl);
        lookModelCtrl = null;
        isInited = false;
    }

    /// <summary>
    /// Returns the cached raycaster, and looks it up on the rig only when the cache is empty and a
    /// rig exists. LoadLookModelCameraCtrl fills the cache directly.
    /// </summary>
    private UnityEngine.EventSystems.PhysicsRaycaster LookModelCtrlRaycaster
    {
        get
        {
            if (threeDRaycaster == null && lookModelCtrl != null)
            {
                threeDRaycaster = lookModelCtrl.GetComponent<UnityEngine.EventSystems.PhysicsRaycaster>();
            }
            return threeDRaycaster;
        }
    }

    /// <summary>
    /// Instantiates the rig from its prefab, adds and caches a PhysicsRaycaster, and leaves the rig
    /// and its BlackDrop inactive until a model-type step activates the rig. Nothing happens if the
    /// rig already exists.
    /// </summary>
    private void LoadLookModelCameraCtrl()
    {
        if (lookModelCtrl == null)
        {
            var go = (GameObject)Object.Instantiate(Singleton<LocalAssetMgr>.Instance.Load_UIPrefab("TeamSkillEffectCamera", false, true));
            go.name = "ThreeDGuideCameraCtrl";
            threeDRaycaster = go.AddComponent<UnityEngine.EventSystems.PhysicsRaycaster>();
            lookModelCtrl = go.GetComponent<TeamSkillEffectCameraCtrl>();
            lookModelCtrl.gameObject.SetActive(false);
            lookModelCtrl.BlackDrop.gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// Sets the layer depth-first on the object and every descendant. For example, a root with two
    /// children that each have one child gets five assignments. A null object is a no-op, which
    /// also ends the recursion safely at missing targets.
    /// </summary>
    private void ChangeChildGameObjectLayer(GameObject _gameObject, int _layer)
    {
        if (_gameObject == null)
        {
            return;
        }
        _gameObject.layer = _layer;
        var childCount = _gameObject.transform.childCount;
        for (var i = 0; i < childCount; i++)
        {
            ChangeChildGameObjectLayer(_gameObject.transform.GetChild(i).gameObject, _layer);
        }
    }




    /// <summary>
    /// Forwards to guideMaskCtrl.AutoDoAction. It does nothing when no step has set a controller,
    /// or after StopGuideStep has destroyed it.
    /// </summary>
    public void DoAction()
    {
        if (guideMaskCtrl != null)
        {
            guideMaskCtrl.AutoDoAction();
        }
    }

}
