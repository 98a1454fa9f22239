/*
 * Shows a clickable bubble that floats over a building's mount point in the main city. Init stores
 * the building, reparents the bubble under the main-city bubble container and plays an effect on
 * the icon chosen by bubble type. LateUpdate keeps the bubble over the mount point, raised by a
 * configured pixel offset, and OnDestroy stops effects on both the icon and the bubble. goIcon is
 * found in OnAwake, which must run before Init because the effects are played on it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BuildingSuspendedTipCtrl : FollowGameObject, IPointerClickHandler
{
    private GameObject goIcon;
    private GameObject effectGo;
    private BuildingBubble bubbleType;
    private int buildingId;
    private float pixelOffset;
    private BuildingController buildingController;

    public GameObject EffectGo
    {
        get { return effectGo; }
    }

    public void Init(BuildingBubble _type, int _buildingId, BuildingController _buildingCtrl, Vector3 _offset)
    {
        bubbleType = _type;
        buildingId = _buildingId;
        buildingController = _buildingCtrl;
        followObj = buildingController.MountPoint;

        offset = _offset;
        pixelOffset = RefGeneral.GetFloatValue("BuildingTipSuspendedOffset", 0.0f);

        transform.SetParent(SingletonMonoBehaviour<UIRootTwoD>.Instance.mainCityBubbleContainer.transform);
        transform.localScale = Vector3.one;

        effectGo = null;
        switch (_type)
        {
            case BuildingBubble.UnLock:
                effectGo = Singleton<SFXPlay>.Instance.Play(goIcon, "E_UI_Building_Unlock", 1.0f, true, false);
                break;

            case BuildingBubble.LuckDraw:
                effectGo = Singleton<SFXPlay>.Instance.Play(goIcon, "Icon_Hero", 1.0f, true, false);
                break;
            // StationReward and any other unlisted type use the building's BubbleEffect, and play
            // nothing if it is empty.
            case BuildingBubble.StationReward:
            default:
                var refInfo = RefBuildingInfo.GetRefData(_buildingId);
                if (!string.IsNullOrEmpty(refInfo.BubbleEffect))
                {
                    effectGo = Singleton<SFXPlay>.Instance.Play(goIcon, refInfo.BubbleEffect, 1.0f, true, false);
                }
                break;
        }
        if (effectGo != null)
        {
            // Particle effects are scaled by the inverse of the screen scale, so a ScreenScale of
            // 2 gives 0.5.
            Singleton<SFXPlay>.Instance.ScaleEffectOnlyParticleSystem(effectGo, (1.0f / SingletonMonoBehaviour<CatGame>.Instance.ScreenScale));
        }
    }
    //Button点击时调用
    public void OnPointerClick(PointerEventData eventData)
    {
        // A click goes through only when the guide's current building is this one or all buildings
        // accept input.
        if(Singleton<GameGuideManager>.Instance.CurrentBuilding != buildingController.buildingType && ! BuildingController.IsAllBuildingAcceptInput)
        {
            return;
        }
        buildingController.ExcuteClick();
    }

    protected override void OnAwake()
    {
        base.OnAwake();
        goIcon = transform.Find("Img_Icon").gameObject;
        
    }

    protected override void LateUpdate()
    {
        // The bubble stops following while the main city camera is disabled.
        if (followObj != null && CameraManager.MainCityCamera.enabled)
        {
            transform.position = UI3DWidgetManager.WorldToUgui(followObj.position + offset, CameraManager.MainCityCamera);
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + pixelOffset, 0);            
        }
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        Singleton<SFXPlay>.Instance.Stop(goIcon);
        Singleton<SFXPlay>.Instance.Stop(this.gameObject);
    }
}
