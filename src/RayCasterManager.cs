/*
 * Caches the scene and UI raycasters that feed Unity's EventSystem and switches them as a group,
 * so callers can block all pointer hits and later put them back. Each property fetches its
 * component on first read and keeps it in a static field. A destroyed component compares equal to
 * null under Unity's operator, so it is fetched again on the next read. ShutUpAllRaycaster records
 * the enabled flags and then disables everything, and RestoreRaycasterState writes the recorded
 * flags back. Physics raycasters are touched only while the current stage is a MainStage.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// UI 方案最终确定下来之后，会专门为了通用性开个唯一的类来管理射线检测相关的东西。
/// 这里充当一个缓存的作用。
/// </summary>
public static class RayCasterManager
{
    #region private
    private static PhysicsRaycaster mainCityPhysicRaycaster = null;
    private static PhysicsRaycaster worldMapPhysicRaycaster = null;
    private static PhysicsRaycaster ugcOverLookPhysicRaycaster = null;
    private static PhysicsRaycaster ugcEditPhysicRaycaster = null; // UGC 的编辑模式比较特殊。由于有 VR 视角，它是直接使用了一个独立相机。
    private static PhysicsRaycaster luckDrawPhysicRaycaster = null; // 抽将的相机也是独立的。
    private static PhysicsRaycaster heroExhibitionPhysicRaycaster = null; // 英雄展览相机也是直接使用了一个独立相机。
    private static GraphicRaycaster ui2DOperationRaycaster = null;
    private static GraphicRaycaster ui2DNormalRaycaster = null;
    private static GraphicRaycaster ui2DModalRaycaster = null;
    private static GraphicRaycaster ui3DNormalRaycaster = null;
    private static GraphicRaycaster ui3DModelRaycaster = null;
    private static GraphicRaycaster tipsRaycaster = null;

    /// <summary>
    /// Snapshot written by RecordRaycasterState and read by RestoreRaycasterState; each flag holds
    /// the enabled state of the raycaster with the matching name at the last record.
    /// </summary>
    private static bool MainCityPhysicRaycaster_enabled = false;
    private static bool WorldMapPhysicRaycaster_enabled = false;
    private static bool LuckDrawPhysicRaycaster_enabled = false;
    private static bool UGCOverLookPhysicRaycaster_enabled = false;
    private static bool HeroExhibitionPhysicRaycaster_enabled = false;

    private static bool UI2DOperationRaycaster_enabled = false;
    private static bool UI2DNormalRaycaster_enabled = false;
    private static bool UI2DModalRaycaster_enabled = false;
    private static bool UI3DNormalRaycaster_enabled = false;
    private static bool UI3DModalRaycaster_enabled = false;
    #endregion

    #region public
	public static PhysicsRaycaster MainCityPhysicRaycaster {
        get {
            if (mainCityPhysicRaycaster == null) { 
                // GetComponent returns null when the city camera has no PhysicsRaycaster; the
                // cache then stays empty and the lookup repeats on the next read.
                mainCityPhysicRaycaster = SingletonMonoBehaviour<CrossFadeExample>.Instance.cityCamera.GetComponent<PhysicsRaycaster>();
            }
            return mainCityPhysicRaycaster;
        }
    }
    public static PhysicsRaycaster WorldMapPhysicRaycaster {
        get {
            if (worldMapPhysicRaycaster == null) {
                worldMapPhysicRaycaster = SingletonMonoBehaviour<CrossFadeExample>.Instance.worldCamera.GetComponent<PhysicsRaycaster>();
            }
            return worldMapPhysicRaycaster;
        }
    }

    public static PhysicsRaycaster UGCOverLookPhysicRaycaster {
        get {
            // Unlike the other getters this one checks IsValid first, so it can return null while
            // the CrossFadeExample singleton is not valid; the group methods below test for null
            // before using it.
            if (ugcOverLookPhysicRaycaster == null && SingletonMonoBehaviour<CrossFadeExample>.IsValid()) {
                ugcOverLookPhysicRaycaster = SingletonMonoBehaviour<CrossFadeExample>.Instance.ugcCamera.GetComponent<PhysicsRaycaster>();
            }
            return ugcOverLookPhysicRaycaster;
        }
    }

    /// <summary>
    /// This raycaster and HeroExhibitionPhysicRaycaster are left out of the record, shut, restore
    /// and open methods below, so callers must switch them themselves.
    /// </summary>
    public static PhysicsRaycaster UGCEditPhysicRaycaster {
        get {
            if (ugcEditPhysicRaycaster == null) {
                ugcEditPhysicRaycaster = CameraManager.UGCBuildingCamera.GetComponent<PhysicsRaycaster>();
            }
            return ugcEditPhysicRaycaster;
        }
    }

    public static PhysicsRaycaster LuckDrawPhysicRaycaster {
        get {
            if (luckDrawPhysicRaycaster == null) {
                luckDrawPhysicRaycaster = CameraManager.LuckDrawCamera.GetComponent<PhysicsRaycaster>();
            }
            return luckDrawPhysicRaycaster;
        }
    }

    public static PhysicsRaycaster HeroExhibitionPhysicRaycaster {
        get {
            if (heroExhibitionPhysicRaycaster == null) {
                heroExhibitionPhysicRaycaster = CameraManager.HeroExhibitiomCamera.GetComponent<PhysicsRaycaster>();
            }
            return heroExhibitionPhysicRaycaster;
        }
    }

    public static GraphicRaycaster UI2DOperationRaycaster {
        get {
            if (ui2DOperationRaycaster == null) {
                // The UI raycasters come from fields on the UI root singletons rather than from
                // GetComponent, so the cache holds whatever reference that root exposes.
                ui2DOperationRaycaster = SingletonMonoBehaviour<UIRootTwoD>.Instance.operationRaycaster;
            }
            return ui2DOperationRaycaster;
        }
    }
    public static GraphicRaycaster UI2DNormalRaycaster {
        get {
            if (ui2DNormalRaycaster == null) {
                ui2DNormalRaycaster = SingletonMonoBehaviour<UIRootTwoD>.Instance.normalRaycaster;
            }
            return ui2DNormalRaycaster;
        }
    }
    public static GraphicRaycaster UI2DModalRaycaster {
        get {
            if (ui2DModalRaycaster == null) {
                ui2DModalRaycaster = SingletonMonoBehaviour<UIRootTwoD>.Instance.modalRaycaster;
            }
            return ui2DModalRaycaster;
        }
    }
    public static GraphicRaycaster UI3DNormalRaycaster {
        get {
            if (ui3DNormalRaycaster == null) {
                ui3DNormalRaycaster = SingletonMonoBehaviour<UIRootThreeD>.Instance.normalRaycaster;
            }
            return ui3DNormalRaycaster;
        }
    }
    public static GraphicRaycaster UI3DModalRaycaster {
        get {
            if (ui3DModelRaycaster == null) {
                ui3DModelRaycaster = SingletonMonoBehaviour<UIRootThreeD>.Instance.modalRaycaster;
            }
            return ui3DModelRaycaster;
        }
    }
    public static GraphicRaycaster TipsRaycaster {
        get {
            if (tipsRaycaster == null) {
                tipsRaycaster = SingletonMonoBehaviour<UIRootTwoD>.Instance.tipRaycaster;
            }
            return tipsRaycaster;
        }
    }

    /// <summary>
    /// Copies the current enabled flags into the snapshot fields. The three physics raycasters and
    /// the optional overview one are read only in a MainStage, so outside it their flags keep the
    /// values from the last record made in a MainStage. TipsRaycaster has no flag and is not
    /// recorded.
    /// </summary>
    public static void RecordRaycasterState() {

        {
            if (Singleton<StageMgr>.Instance.Stage is MainStage)
            {
                MainCityPhysicRaycaster_enabled = MainCityPhysicRaycaster.enabled;
                WorldMapPhysicRaycaster_enabled = WorldMapPhysicRaycaster.enabled;
                LuckDrawPhysicRaycaster_enabled = LuckDrawPhysicRaycaster.enabled;
                // The overview raycaster may be null (see its getter), and its flag is then left
                // unchanged.
                if (UGCOverLookPhysicRaycaster != null)
                {
                    UGCOverLookPhysicRaycaster_enabled = UGCOverLookPhysicRaycaster.enabled;
                }
            }

            UI2DOperationRaycaster_enabled = UI2DOperationRaycaster.enabled;
            UI2DNormalRaycaster_enabled = UI2DNormalRaycaster.enabled;
            UI2DModalRaycaster_enabled = UI2DModalRaycaster.enabled;
            UI3DNormalRaycaster_enabled = UI3DNormalRaycaster.enabled;
            UI3DModalRaycaster_enabled = UI3DModalRaycaster.enabled;
        }
    }
    /// <summary>
    /// Records first and then disables, so each call should be paired with one
    /// RestoreRaycasterState. With two calls in a row, the second record captures all-false flags,
    /// and the restore would then leave everything disabled.
    /// </summary>
    public static void ShutUpAllRaycaster()
    {
        RecordRaycasterState();
        
        // 先关闭所有物理射线
        {
            if (Singleton<StageMgr>.Instance.Stage is MainStage) {
                MainCityPhysicRaycaster.enabled = false;
                WorldMapPhysicRaycaster.enabled = false;
                LuckDrawPhysicRaycaster.enabled = false;
                if (UGCOverLookPhysicRaycaster != null) {
                    UGCOverLookPhysicRaycaster.enabled = false;
                }
            }
            
            UI2DOperationRaycaster.enabled = false;
            UI2DNormalRaycaster.enabled = false;
            UI2DModalRaycaster.enabled = false;
            UI3DNormalRaycaster.enabled = false;
            UI3DModalRaycaster.enabled = false;
            // TipsRaycaster is disabled here but has no snapshot, so RestoreRaycasterState does
            // not turn it back on; SetTipRaycaster or OpenAllRaycaster do.
            TipsRaycaster.enabled = false;
        }
    }

    /// <summary>
    /// Sets the live flag only. The snapshot is not updated, so a later RestoreRaycasterState
    /// overwrites this value with the recorded one.
    /// </summary>
    public static void SetUI2DModalRaycaster(bool _isOpen)
    {
        UI2DModalRaycaster.enabled = _isOpen;
    }

    /// <summary>
    /// Writes the snapshot back, then records again so the snapshot matches what is now live. If
    /// the stage is not a MainStage at restore time, the physics raycasters keep their current
    /// state, even if ShutUpAllRaycaster disabled them in a MainStage.
    /// </summary>
    public static void RestoreRaycasterState() {

        {
            // 恢复之前的射线状态
            if (Singleton<StageMgr>.Instance.Stage is MainStage)
            {
                MainCityPhysicRaycaster.enabled = MainCityPhysicRaycaster_enabled;
                WorldMapPhysicRaycaster.enabled = WorldMapPhysicRaycaster_enabled;
                LuckDrawPhysicRaycaster.enabled = LuckDrawPhysicRaycaster_enabled;

                if (UGCOverLookPhysicRaycaster != null)
                {
                    UGCOverLookPhysicRaycaster.enabled = UGCOverLookPhysicRaycaster_enabled;
                }
            }

            UI2DOperationRaycaster.enabled = UI2DOperationRaycaster_enabled;
            UI2DNormalRaycaster.enabled = UI2DNormalRaycaster_enabled;
            UI2DModalRaycaster.enabled = UI2DModalRaycaster_enabled;
            UI3DNormalRaycaster.enabled = UI3DNormalRaycaster_enabled;
            UI3DModalRaycaster.enabled = UI3DModalRaycaster_enabled;

            RecordRaycasterState();
        }
    }

    /// <summary>
    /// Turns every raycaster in the group on, including TipsRaycaster, without reading or writing
    /// the snapshot; a later RestoreRaycasterState can still switch some of them off again.
    /// </summary>
    public static void OpenAllRaycaster()
    {
        // 开启所有物理射线
        {
            if (Singleton<StageMgr>.Instance.Stage is MainStage) {
                MainCityPhysicRaycaster.enabled = true;
                WorldMapPhysicRaycaster.enabled = true;
                LuckDrawPhysicRaycaster.enabled = true;
                if (UGCOverLookPhysicRaycaster != null) {
                    UGCOverLookPhysicRaycaster.enabled = true;
                }
            }

            TipsRaycaster.enabled = true;

            UI2DOperationRaycaster.enabled = true;
            UI2DNormalRaycaster.enabled = true;
            UI2DModalRaycaster.enabled = true;
            UI3DNormalRaycaster.enabled = true;
            UI3DModalRaycaster.enabled = true;
        }
    }

    /// <summary>
    /// Like the other single setters, this bypasses the snapshot.
    /// </summary>
    public static void SetTipRaycaster(bool _isop)
    {
        TipsRaycaster.enabled = _isop;
    }

    public static void SetUI2DOperationRaycaster(bool _isop)
    {
        UI2DOperationRaycaster.enabled = _isop;
    }

    #endregion
}
