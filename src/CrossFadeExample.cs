/*
 * Switches the active camera between main city, world map and UGC. Each fade method starts the
 * CO_Fade coroutine. That coroutine turns on the target camera and keeps both cameras enabled for
 * fadeTime seconds. It then leaves only the target enabled and deactivates the source camera's
 * object. SwitchCameraGo and the Set...CameraState methods jump straight to a camera without
 * waiting. Only the fades into UGC take a start callback.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 主城、世界地图、UGC三个相机之间的淡入淡出切换；切换期间 InProgress 为真，
/// 开始回调在淡入时调用，结束回调在目标相机接管后调用。
/// </summary>
public class CrossFadeExample : SingletonMonoBehaviour<CrossFadeExample>
{
    public Camera cityCamera;
    public Camera worldCamera;
    public Camera ugcCamera;

    public float fadeTime = 1.0f;

    bool inProgress;

    public bool InProgress
    {
        get { return inProgress; }
    }

    /// <summary>
    /// 只激活当前区域所用的相机物体
    /// </summary>
    public void SwitchCameraGo(MainStageAreaType _area)
    {
        // This only toggles GameObjects; the Camera components' enabled flags are left as they
        // are.
        Camera cur = GetAreaCamera(_area);
        SetCameraGoActive(cityCamera, cur == cityCamera);
        SetCameraGoActive(worldCamera, cur == worldCamera);
        SetCameraGoActive(ugcCamera, cur == ugcCamera);
    }

    public void SetInWorldCameraState()
    {
        SetCameraState(worldCamera);
    }

    public void SetInUGCMapCameraState()
    {
        SetCameraState(ugcCamera);
    }

    public void SetWorldCamPovitRot(float _rotX)
    {
        // Rotates the world camera's parent pivot on x, keeping its y and z angles.
        Transform pivot = worldCamera.transform.parent;
        Vector3 euler = pivot.localEulerAngles;
        pivot.localEulerAngles = new Vector3(_rotX, euler.y, euler.z);
    }

    public void DoMainCityToWorldFade(Action _endCallBack)
    {
        StartCoroutine(CO_Fade(cityCamera, worldCamera, null, _endCallBack));
    }

    public void DoMainCityToUGCFade(Action _startCallBack, Action _endCallBack)
    {
        StartCoroutine(CO_Fade(cityCamera, ugcCamera, _startCallBack, _endCallBack));
    }

    public void DoWorldToMainCityFade(Action _endCallBack)
    {
        StartCoroutine(CO_Fade(worldCamera, cityCamera, null, _endCallBack));
    }

    public void DoWorldToUGCFade(Action _startCallBack, Action _endCallBack)
    {
        StartCoroutine(CO_Fade(worldCamera, ugcCamera, _startCallBack, _endCallBack));
    }

    public void DoUGCToMainCityFade(Action _endCallBack)
    {
        StartCoroutine(CO_Fade(ugcCamera, cityCamera, null, _endCallBack));
    }

    public void DoUGCToWorldFade(Action _endCallBack)
    {
        StartCoroutine(CO_Fade(ugcCamera, worldCamera, null, _endCallBack));
    }

    IEnumerator CO_Fade(Camera _from, Camera _to, Action _startCallBack, Action _endCallBack)
    {
        inProgress = true;
        // 淡入期间两个相机同时渲染
        SetCameraGoActive(_to, true);
        _to.enabled = true;
        if (_startCallBack != null)
        {
            _startCallBack();
        }

        // Counts frames until the summed deltaTime reaches fadeTime, so fadeTime 1 at 30 fps waits
        // about 30 frames. With fadeTime 0 or less the coroutine continues in the same frame.
        for (float time = 0f; time < fadeTime; time += Time.deltaTime)
        {
            yield return null;
        }

        // The target is made the only enabled camera before inProgress clears and the end callback
        // runs.
        SetCameraState(_to);
        SetCameraGoActive(_from, false);
        inProgress = false;
        if (_endCallBack != null)
        {
            _endCallBack();
        }
    }

    /// <summary>
    /// The chapter map shares the world camera, and every other area besides world, chapter and UGC
    /// overview uses the city camera.
    /// </summary>
    Camera GetAreaCamera(MainStageAreaType _area)
    {
        switch (_area)
        {
            case MainStageAreaType.WorldMap:
            case MainStageAreaType.ChapterMap:
                return worldCamera;
            case MainStageAreaType.UGCOverLook:
                return ugcCamera;
            default:
                return cityCamera;
        }
    }

    /// <summary>
    /// 只有目标相机可用，其余相机关闭（主城相机关闭时气泡不再跟随）
    /// </summary>
    void SetCameraState(Camera _cur)
    {
        // The null checks let the switch work with any camera left unassigned.
        if (cityCamera != null)
            cityCamera.enabled = cityCamera == _cur;
        if (worldCamera != null)
            worldCamera.enabled = worldCamera == _cur;
        if (ugcCamera != null)
            ugcCamera.enabled = ugcCamera == _cur;
    }

    static void SetCameraGoActive(Camera _camera, bool _active)
    {
        if (_camera != null)
        {
            _camera.gameObject.SetActive(_active);
        }
    }
}
