/*
 * Attaches one BuildingBase to its scene object and drives that building's on-screen state. Init
 * must run before the other members, because the bubble dictionary, upgrade list and anchor points
 * are only set there; it also hooks upgrade, mail and station-state messages, which OnDestroy
 * unhooks. The name tag's click goes to ExcuteClick, which opens the unlock window for a level-0
 * building and the function list otherwise. Bubbles are kept per type, and only the lowest-valued
 * type is shown at a time.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UniRx;

/// <summary>
/// 建筑控制器
/// </summary>
public class BuildingController:MonoBehaviour
{
    /// <summary>
    /// Anchors for the camera, effects and name tag; when unset, Init looks for a child with the
    /// same name and falls back to this object's own transform.
    /// </summary>
    public Transform ViewPoint;
    public Transform MountPoint;
    public Transform BottomPoint;
    private BuildingNameCtrl nameCtrl;
    private BuildingBase building;
    /// <summary>
    /// Holds at most one bubble per type; RefreshBubbleState decides which single one is visible.
    /// </summary>
    private Dictionary<BuildingBubble, BuildingSuspendedTipCtrl> bubbleDict;
    private List<UpgradeController> upgradeCtrlList;
    /// <summary>
    /// Kept so that a repeat Init or OnDestroy can dispose of the previous red point subscription.
    /// </summary>
    private System.IDisposable redpointSubscribe;
    /// <summary>
    /// Camera path points, built from the reference info on the first View and reused after that.
    /// </summary>
    private List<Vector3> posList;
    private List<Vector3> rotList;

    // 一次只让点一个建筑
    private static bool isAllBuildingAcceptInput = true;
    public static bool IsAllBuildingAcceptInput
    {
        get
        {
            return isAllBuildingAcceptInput;
        }
        // Turning input back on is ignored while a guide is running, so buildings stay locked
        // until the guide ends; turning it off always takes effect.
        set
        {
            if ( true == value && Singleton<GameGuideManager>.Instance.InGuiding )
            	return;

            isAllBuildingAcceptInput = value;
        }
    }
    /// <summary>
    /// Set to one second after a handled click; IsInteractable rejects clicks until Time.time
    /// passes it.
    /// </summary>
    public float allowClickTime { get; set; }
    public BuildingType buildingType { get { return (BuildingType)this.building.buildingData.buildingId; } }
    protected BuildingData buildingData { get { return this.building.buildingData; } }
    protected RefBuildingInfo buildingInfo { get { return this.building.buildingInfo; } }

    protected bool IsInteractable
    {
        get
        {
            // && binds tighter than ||, so the guide's current building is always interactable and
            // any other only when global input is on and the cooldown has passed. For example, a
            // tap at 10.0 s sets allowClickTime to 11.0, so a tap at 10.5 s is rejected.
            return Singleton<GameGuideManager>.Instance.CurrentBuilding == buildingType || IsAllBuildingAcceptInput && Time.time > allowClickTime;
        }
    }

    public virtual void Init(BuildingBase _building)
    {
        this.building = _building;
        // Collections from an earlier Init are kept, so calling Init again does not drop existing
        // bubbles or upgrade controllers.
        this.bubbleDict = this.bubbleDict ?? (this.bubbleDict = new Dictionary<BuildingBubble, BuildingSuspendedTipCtrl>());
        this.upgradeCtrlList = this.upgradeCtrlList ?? (this.upgradeCtrlList = new List<UpgradeController>());
        this.ViewPoint = this.ViewPoint ?? this.transform.Find("ViewPoint") ?? this.transform;
        this.MountPoint = this.MountPoint ?? this.transform.Find("MountPoint") ?? this.transform;
        this.BottomPoint = this.BottomPoint ?? this.transform.Find("BottomPoint") ?? this.transform;

        // A building loaded in the middle of an upgrade goes straight into the upgrade display.
        if (this.buildingData.upGradeRemainTime.Value > 0)
        {
            this.StartUpgradeBehavior();
        }
        // The name tag and red point exist only while function-open entry 39 is open.
        if (RefFunctionOpen.GetRefData(39).IsOpen)
        {
            // Reuses the tag from an earlier Init instead of requiring a new one.
            this.nameCtrl = this.nameCtrl ?? BuildingNameCtrlMgr.RequireBuildingNameCtrl();
            string nameCtrlStr = GameMessage.GetLang(this.buildingInfo.Name);
            this.nameCtrl.Init(nameCtrlStr, this.BottomPoint, Vector3.zero, this.buildingInfo.NameBubbleAlphaFadeRate);
            this.nameCtrl.SetClickCallBack(ExcuteClick);
            this.nameCtrl.gameObject.name = this.buildingInfo.Name;
            // 建筑物红点状态的订阅
            if (null != this.redpointSubscribe)
            	this.redpointSubscribe.Dispose();
            // A ReactiveProperty pushes its current value on subscribe, so the red point is right
            // at once and then follows later changes.
            this.redpointSubscribe = this.building.redpointState.Subscribe(x => { this.nameCtrl.SetRedPointActive(x); });
        }
         
        if (this.buildingType == BuildingType.Mail)
        {
            // Pending new mail shows the mail bubble at once; 14 is the value OnShowMail compares
            // with this building's id.
            if (Singleton<CharacterMgr>.Instance.newMail > 0)
            {
                this.OnShowMail(14);
            }
            MsgSender.RegisterMsg(SendType.BuildingMailGet, OnShowMail);
            MsgSender.RegisterMsg(SendType.BuildingMailColsed, ClosedMail);
        }

        MsgSender.RegisterMsg(SendType.BuildingStartUpgrade, OnUpgradeStart);
        MsgSender.RegisterMsg(SendType.BuildingUpgradeComplete, OnUpgradeCompleted);
        // Brings the station reward bubble in line with the current state before subscribing to
        // later changes.
        if (this.buildingData.stationState == BuildingStationState.Award)
            CreatBubble(BuildingBubble.StationReward);
        else
            DestroyBubble(BuildingBubble.StationReward);
        this.buildingData.BuildingStationStateChangeEvent += OnCanGetStationAward;
    }
	
    /// <summary>
    /// 让相机看向建筑
    /// </summary>
    /// <param name="_callBack">相机移动完毕后的回调函数</param>
    public virtual void View(System.Action _callBack)
    {
         // Blocks input on all buildings until StopView's reset callback turns it back on.
         IsAllBuildingAcceptInput = false;
        if (null == this.posList)
        {
            this.posList = new List<Vector3>();
            // Points use the shortest of the three axis lists, so extra entries in a longer list
            // are ignored; for example, 3 X, 3 Y and 2 Z values give 2 points.
            var minPosCount = Mathf.Min(this.buildingInfo.ViewPosX.Count, this.buildingInfo.ViewPosY.Count);
            minPosCount = Mathf.Min(minPosCount, this.buildingInfo.ViewPosZ.Count);
            for (int i = 0; i < minPosCount; i++)
            {
                this.posList.Add( new Vector3(this.buildingInfo.ViewPosX[i], this.buildingInfo.ViewPosY[i], this.buildingInfo.ViewPosZ[i]) );
            }
        }
        if (null == this.rotList)
        {
            this.rotList = new List<Vector3>();
            var minRotCount = Mathf.Min(this.buildingInfo.ViewRotX.Count, this.buildingInfo.ViewRotY.Count);
            minRotCount = Mathf.Min(minRotCount, this.buildingInfo.ViewRotZ.Count);
            for (int i = 0; i < minRotCount; i++)
            {
                this.rotList.Add( new Vector3(this.buildingInfo.ViewRotX[i], this.buildingInfo.ViewRotY[i], this.buildingInfo.ViewRotZ[i]) );
            }
        }
        SingletonMonoBehaviour<HomeCameraMgr>.Instance.CameraObserveBuilding(this.posList, this.rotList, _callBack);
    }

    public virtual void StopView(System.Action _callBack)
    {
        // The caller's callback runs first, and input reopens only once the camera has finished
        // its reset.
        SingletonMonoBehaviour<HomeCameraMgr>.Instance.CameraObserveBuildingReset(() => 
        {
            if (_callBack != null)
            {
                _callBack();
            }
            IsAllBuildingAcceptInput = true;
        });
    }

    public void ExcuteClick()
    {
        // Guide step UGCguide107 bypasses the interactability check.
        if (!this.IsInteractable && GuideType.UGCguide107 != Singleton<GameGuideManager>.Instance.CurGuideStep)
        {
            return;
        }
        if (!this.buildingInfo.IsOpen)
        {
            GameMessage.TipsMessage(GameMessage.GetLang("CoomingSoon"));
            return;
        }
        // The one-second cooldown starts only after the click passes both checks, so rejected taps
        // do not extend it.
        this.allowClickTime = Time.time + 1f;
        // A level below 1 means locked, the same rule as BuildingBase.isUnLocked.
        if (buildingData.level.Value < 1)
        {
            //弹出解锁框
            Singleton<UIWindowController>.Instance.OpenWindow("BuildingUnlockWin", new BuildingUnlockBiz(this.buildingData));
            FMODBankManager.GetInstances().PlayOneShot("event:/ui/vfx/E_Build_Tap", this.transform.position);
        }
        else
        {
            this.building.OpenFunctionList();
        }
    }

    //建筑物等级开启动画
    public void ShowUnLock()
    {
        this.CreatBubble(BuildingBubble.UnLock);
        Singleton<SFXPlay>.Instance.Stop(this.MountPoint.gameObject,"E_BuildingUnlocked");
        Singleton<SFXPlay>.Instance.Play(this.MountPoint.gameObject,"E_BuildingUnlocked");
    }

    //启用中，等级开启动画关闭 
    public void StopUnLockEffect()
    {
        this.DestroyBubble(BuildingBubble.UnLock);
        Singleton<SFXPlay>.Instance.Stop(this.MountPoint.gameObject, "E_BuildingUnlocked");
    }

    //播放解锁成功特效
    public void PlayUnLockSuccessEffect()
    {
        Singleton<SFXPlay>.Instance.Play(this.BottomPoint.gameObject, "E_Buildingupgrades_1", this.buildingInfo.EffectScale);
    }

    /// <summary>
    /// The pooled name tag is a separate object, so it is shown and hidden together with this
    /// building.
    /// </summary>
    protected virtual void OnEnable()
    {
        if (this.nameCtrl != null)
            this.nameCtrl.gameObject.SetActive(true);
    }

    protected virtual void OnDisable()
    {
        if (this.nameCtrl != null)
            this.nameCtrl.gameObject.SetActive(false);
    }

    protected virtual void OnDestroy()
    {
        if (this.nameCtrl != null)
            BuildingNameCtrlMgr.Reycle(this.nameCtrl);
        if (null != this.redpointSubscribe)
            this.redpointSubscribe.Dispose();
        // Unhooks everything Init registered; the mail handlers were registered only for the mail
        // building.
        MsgSender.UnregisterMsg(SendType.BuildingStartUpgrade, OnUpgradeStart);
        MsgSender.UnregisterMsg(SendType.BuildingUpgradeComplete, OnUpgradeCompleted);
        if (this.buildingType == BuildingType.Mail)
        {
            MsgSender.UnregisterMsg(SendType.BuildingMailGet, OnShowMail);
            MsgSender.UnregisterMsg(SendType.BuildingMailColsed, ClosedMail);
        }
        this.buildingData.BuildingStationStateChangeEvent -= this.OnCanGetStationAward;
    }

    private void OnUpgradeStart(params object[] _objs)
    {
        // Upgrade messages reach every building, and only the one whose id matches the first
        // argument reacts.
        if ((int)_objs[0] == this.buildingData.buildingId)
        {
            this.StartUpgradeBehavior();
        }
    }

    private void OnUpgradeCompleted(params object[] _objs)
    {
        if ((int)_objs[0] == this.buildingData.buildingId)
        {
            this.StopUpgradeBehavior();
        }
    }

    private void OnShowMail(params object[] _objs)
    {
        if ((int)_objs[0] == this.buildingData.buildingId)
        {
            this.CreatBubble(BuildingBubble.Mail);
        }
    }

    private void ClosedMail(params object[] _objs)
    {
        // Unlike OnShowMail, this checks no id, so any mail-closed message clears the bubble on
        // the mail building.
        if (this.buildingType == BuildingType.Mail)
            this.DestroyBubble(BuildingBubble.Mail);
    }

    /// <summary>
    /// Hides every renderer object that does not also carry an UpgradeController, except this
    /// object itself, then starts each upgrade controller and records it for StopUpgradeBehavior.
    /// </summary>
    private void StartUpgradeBehavior()
    {
        // 暂处理为在建筑升级过程中不加载建筑模型，只加载Controller上挂载的升级UI模型。
        var renderers = this.GetComponentsInChildren<Renderer>(true);
        var upgradeCtrls = this.GetComponentsInChildren<UpgradeController>(true);
        for (int i = 0; i < renderers.Length; i++)
        {
            var isFind = false;
            for (int j = 0; j < upgradeCtrls.Length; j++)
            {
                // The assignment inside the condition records whether this renderer shares its
                // GameObject with any upgrade controller.
                if (isFind= renderers[i].gameObject == upgradeCtrls[j].gameObject)
	            {
	                break;
	            }
            }
            if (false == isFind)
            {
                renderers[i].gameObject.SetActive(renderers[i].gameObject == this.gameObject);
            }
        }
        for (int i = 0; i < upgradeCtrls.Length; i++)
        {
            upgradeCtrls[i].StartUpgrade(this.buildingData);
            // The Contains check keeps the list free of duplicates across repeated upgrades.
            if (!this.upgradeCtrlList.Contains(upgradeCtrls[i]))
                this.upgradeCtrlList.Add(upgradeCtrls[i]);
        }
    }

    /// <summary>
    /// Stops every recorded upgrade controller, reactivates all direct children and every renderer
    /// object without an UpgradeController, then plays the upgrade effect.
    /// </summary>
    private void StopUpgradeBehavior()
    {
        for (int i = 0; i < this.upgradeCtrlList.Count; i++)
        {
            this.upgradeCtrlList[i].StopUpgrade();
        }
        for (int i = 0; i < this.transform.childCount; i++)
        {
            this.transform.GetChild(i).gameObject.SetActive(true);
        }
        // Inactive objects are included, because the ones hidden during the upgrade are inactive.
        var renderers = this.GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < renderers.Length; i++)
        {
            if (renderers[i].GetComponent<UpgradeController>() == null)
                renderers[i].gameObject.SetActive(true);
        }
        Singleton<SFXPlay>.Instance.Play(this.BottomPoint.gameObject, "E_Buildingupgrades_1");
    }

    protected void CreatBubble(BuildingBubble _type)
    {
        BuildingSuspendedTipCtrl ctrl = null;
        // A bubble is requested only once per type; later calls just reactivate it and let
        // RefreshBubbleState decide what shows.
        if (!this.bubbleDict.TryGetValue(_type, out ctrl))
        {
            ctrl = BuildingSuspendedTipMgr.RequireBuildingSuspendedTip(this, this.buildingData.buildingId, _type);
            this.bubbleDict[_type] = ctrl;
        }
        ctrl.gameObject.SetActive(true);
        this.RefreshBubbleState();
    }

    protected void DestroyBubble(BuildingBubble _type)
    {
        BuildingSuspendedTipCtrl ctrl = null;
        if (this.bubbleDict.TryGetValue(_type, out ctrl))
        {
            // The entry is removed before the object is destroyed, so a later CreatBubble requests
            // a fresh bubble.
            this.bubbleDict.Remove(_type);
            if (ctrl != null)
            {
                GameObject.Destroy(ctrl.gameObject);
                this.RefreshBubbleState();
            }
        }
    }

    private void RefreshBubbleState()
    {
        BuildingSuspendedTipCtrl lastBubble = null;
        // Starts from Flag so that any smaller type wins: the loop hides every bubble and tracks
        // the smallest key, and only that one is shown again. With no bubbles, nothing is shown.
        BuildingBubble lastBubbleType = BuildingBubble.Flag;
        foreach (BuildingBubble key in this.bubbleDict.Keys)
        {
            if (key < lastBubbleType)
            {
                lastBubbleType = key;
            }
            this.bubbleDict[key].gameObject.SetActive(false);
        }
        if (this.bubbleDict.TryGetValue(lastBubbleType, out lastBubble))
        {
            lastBubble.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Handles BuildingStationStateChangeEvent, so the reward bubble follows every station state
    /// change.
    /// </summary>
    private void OnCanGetStationAward()
    {
        if(this.building.buildingData.stationState == BuildingStationState.Award)
            this.CreatBubble(BuildingBubble.StationReward);
        else
            this.DestroyBubble(BuildingBubble.StationReward);
    }
}
