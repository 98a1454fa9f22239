/*
 * Static lookup for the scene's cameras. Most properties find their camera on first access, by
 * hierarchy path or from a UI root or CrossFadeExample singleton, and cache it in a static field.
 * Unity's null check treats a destroyed camera as null, so the next access looks it up again. The
 * Shut and Open methods toggle UI layers in the culling masks of the 2D and 3D UI cameras.
 */
using UnityEngine;

public class CameraManager  {
	
	private static UnityEngine.Camera luckDrawCamera;
	
	public static UnityEngine.Camera MainCamera {
		get {
			// Not cached: it returns the orbit follow camera while that exists and is enabled, and
			// Camera.main otherwise, so the result changes as that camera is toggled.
			if (OrbitFollowCameraCtrl.Instance != null && OrbitFollowCameraCtrl.Instance.cam.enabled) {
				return OrbitFollowCameraCtrl.Instance.cam;
			}

			return UnityEngine.Camera.main;
		}
	}
	/// <summary>
	/// Read from the UIRootTwoD instance on every access, without caching.
	/// </summary>
	public static UnityEngine.Camera UGUICamera {
		get {
			return SingletonMonoBehaviour<UIRootTwoD>.Instance.mCamera;
		}
	}

	public static UnityEngine.Camera UGUI3DCamera {
		get {
			return SingletonMonoBehaviour<UIRootThreeD>.Instance.mCamera;
		}
	}

	public static UnityEngine.Camera LuckDrawCamera {
		get {
			if (luckDrawCamera == null) {
                // GameObject.Find returns null when the path is absent, and GetComponent then
                // throws. The name carries "(Clone)", the suffix Unity gives instantiated objects.
                luckDrawCamera = GameObject.Find("LuckDrawHeroProcessor(Clone)/LuckDrawCamera").GetComponent<Camera>();
            }
			return luckDrawCamera;
		}
	}
	
	private static UnityEngine.Camera __mainCityCamera;

	public static UnityEngine.Camera MainCityCamera {
		get {
			// The city and world cameras both come from the same CrossFadeExample instance, and
			// each is cached separately.
			if (__mainCityCamera == null) {
				__mainCityCamera = SingletonMonoBehaviour<CrossFadeExample>.Instance.cityCamera;
			}
			return __mainCityCamera;
		}
	}
	
	private static UnityEngine.Camera __hero_exhibition_camera;
	
	public static UnityEngine.Camera HeroExhibitiomCamera {
		get {
			if(__hero_exhibition_camera == null){
				// Find locates the HeroExhibition root by name, then transform.Find looks among
				// its children for HeroCamera.
				__hero_exhibition_camera = GameObject.Find("HeroExhibition").transform.Find("HeroCamera").GetComponent<Camera>();
			}
			return __hero_exhibition_camera;
		}
	}
	
	private static UnityEngine.Camera __mainWorldCamera;

	public static UnityEngine.Camera MainWorldCamera {
		get {
			if (__mainWorldCamera == null) {
				__mainWorldCamera = SingletonMonoBehaviour<CrossFadeExample>.Instance.worldCamera;
			}
			return __mainWorldCamera;
		}
	}
	
	private static UnityEngine.Camera __TeamEdit_camera;
	
	public static UnityEngine.Camera TeamEditCamera {
		get {
			if(__TeamEdit_camera == null){
				__TeamEdit_camera = GameObject.Find("TeamEditExhibition").transform.Find("3DUICamera").GetComponent<Camera>();
			}
			return __TeamEdit_camera;
		}
	}

    #region 关卡2.0
    //UGC编辑模式所用摄像机
    private static Camera ugcCamera;

    public static Camera UGCCamera
    {
        get
        {
            if(ugcCamera == null)
            {
                // Slash-separated segments walk down the hierarchy under the named root.
                ugcCamera = GameObject.Find("UGC_Camera").transform.Find("UGC_CameraPivot/Main Camera").GetComponent<Camera>();
            }
            return ugcCamera;
        }
    }

    //UGC近景模式所用摄像机
    private static Camera ugcCloseUpCamera;

    public static Camera UGCCloseUpCamera
    {
        get
        {
            if(ugcCloseUpCamera == null)
            {
                ugcCloseUpCamera = GameObject.Find("UGC_CloseUp_Camera").transform.Find("CameraPivot/CameraZoom/UGCEditBgCamera").GetComponent<Camera>();
            }
            return ugcCloseUpCamera;
        }
    }

    //UGC建造界面所用摄像机
    private static Camera ugcBuildingCamera;

    public static Camera UGCBuildingCamera
    {
        get
        {
            if(ugcBuildingCamera == null)
            {
                // The building camera sits below the close-up camera in the same hierarchy, so
                // both need UGC_CloseUp_Camera to be present.
                ugcBuildingCamera = GameObject.Find("UGC_CloseUp_Camera").transform.Find("CameraPivot/CameraZoom/UGCEditBgCamera/UGCEditBuildingCamera").GetComponent<Camera>();
            }
            return ugcBuildingCamera;
        }
    }
    #endregion

    private static UnityEngine.Camera TwoDGuideCamera;

    public static UnityEngine.Camera NewGuideCamera
    {
        get
        {
            if (TwoDGuideCamera == null)
            {
                // Cached from the 2D UI root's guideCamera field, whereas NewGuideUICamera looks
                // up a child named NewGuideCamera instead.
                TwoDGuideCamera = SingletonMonoBehaviour<UIRootTwoD>.Instance.guideCamera;
            }
            return TwoDGuideCamera;
        }
    }
    private static UnityEngine.Camera UIThreeDGuideCamera;
    public static UnityEngine.Camera UIThreedGuideCamera
    {
        get
        {
            if (UIThreeDGuideCamera == null)
            {
                UIThreeDGuideCamera = SingletonMonoBehaviour<UIRootThreeD>.Instance.guideCamera;
            }
            return UIThreeDGuideCamera;
        }
    }
    private static UnityEngine.Camera newGuideUICamera;
    public static UnityEngine.Camera NewGuideUICamera {
        get {
            if (newGuideUICamera == null)
            {
                newGuideUICamera = SingletonMonoBehaviour<UIRootTwoD>.Instance.transform.Find("NewGuideCamera").GetComponent<Camera>();
            }
            return newGuideUICamera;
        }
    }

    /// <summary>
    /// 关闭Camera组 UI遮罩显示
    /// </summary>
    public static void ShutUICamera()
    {
        if (UGUICamera != null)
        {
            // Clearing with &= ~mask removes only the UI and joystick layers and leaves all others
            // rendered; for example, a mask of 0b1011 with a layer mask of 0b0010 becomes 0b1001.
            UGUICamera.cullingMask &= ~Layer.UILayerMask;
            UGUICamera.cullingMask &= ~Layer.JoyStickLayerMask;
        }
        if (UGUI3DCamera != null)
        {
            UGUI3DCamera.cullingMask &= ~Layer.UI3DLayerMask;
        }
    }

    /// <summary>
    /// 打开Camera组 UI遮罩显示
    /// </summary>
    public static void OpenUICamera()
    {
        
		if (UGUICamera != null) {
			// Setting with |= gives the same mask however many times it runs, so calling Open
			// twice, or without a prior Shut, changes nothing further.
			UGUICamera.cullingMask |= Layer.UILayerMask;
            UGUICamera.cullingMask |= Layer.JoyStickLayerMask;
		}
		if (UGUI3DCamera != null) {
			UGUI3DCamera.cullingMask |= Layer.UI3DLayerMask;
		}
   
    }

    /// <summary>
    /// Same as ShutUICamera, but touches only the 2D UI camera.
    /// </summary>
    public static void Shut2DUICamera()
    {
        if (UGUICamera != null)
        {
            UGUICamera.cullingMask &= ~Layer.UILayerMask;
            UGUICamera.cullingMask &= ~Layer.JoyStickLayerMask;
        }
    }

    /// <summary>
    /// 打开Camera组 UI遮罩显示
    /// </summary>
    public static void Open2DUICamera()
    {
        if (UGUICamera != null)
        {
            UGUICamera.cullingMask |= Layer.UILayerMask;
            UGUICamera.cullingMask |= Layer.JoyStickLayerMask;
        }
    }

    /// <summary>
    /// Removes only the UI3D layer from the 3D UI camera.
    /// </summary>
    public static void Shut3DUICamera()
    {
        if (UGUI3DCamera != null)
        {
            UGUI3DCamera.cullingMask &= ~Layer.UI3DLayerMask;
        }
    }

    public static void Open3DUICamera()
    {
        if (UGUI3DCamera != null)
        {
            UGUI3DCamera.cullingMask |= Layer.UI3DLayerMask;
        }
    }
}
