/*
 * Applies one of several configured environment presets to the scene. It pushes colors and fog
 * values to global shader properties, sets a cube map on the listed materials, starts music, and
 * reparents weather effects under the follow camera. Presets are TimeShiftData entries looked up
 * by their ID field. TimeShift_UnPlaying applies a preset at once, while TimeShift_Playing can
 * play a screen effect and applies the preset 0.3 seconds later. Update drives the current
 * preset's random lightning flashes and camera roll as coroutines, and LateUpdate keeps the
 * thunder sound positioned.
 */
using FMODUnity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[System.Serializable]
public class TimeShiftData
{
    /// <summary>
    /// Lookup key for GetTimeShifData; AddTimeShiftData sets it to the list count at insert time.
    /// </summary>
    public int ID = 0;
    public Color LightColor = new Color(0.5f,0.5f,0.5f);
    public Color PointColor = new Color(0.5f, 0.5f, 0.5f);
    public Color AmbientColor = new Color(0.5f, 0.5f, 0.5f);
    public Color WaterColor = new Color(0.5f, 0.5f, 0.5f);
    public Color SpecularColor = new Color(0.5f, 0.5f, 0.5f);
    public Color RimColor = new Color(0.5f, 0.5f, 0.5f);
    /// <summary>
    /// The two SFX colors carry an explicit 0.5 alpha, while the three-argument colors above get
    /// alpha 1.
    /// </summary>
    public Color SfxColor1 = new Color(0.5f, 0.5f, 0.5f,0.5f);
    public Color SfxColor2 = new Color(0.5f, 0.5f, 0.5f,0.5f);

    public Color FogColor;
    /// <summary>
    /// Obsolete with error set to true turns any code reference into a compile error, while the
    /// serialized field itself stays declared.
    /// </summary>
    [System.Obsolete("The fog of distance has been updated by shader,although it has changed to not use this property but the data can not be lost", true)]
    public float FogMinimum = 0.0f;
    [System.Obsolete("The fog of distance has been updated by shader,although it has changed to not use this property but the data can not be lost", true)]
    public float FogMaximum = 0.0f;
    public float FogClamp = 0.5f;
    /// <summary>
    /// FogColor, FogClamp, FogDistMin and FogDistMax are the fog values ChangeColor uploads as
    /// global shader values.
    /// </summary>
    public float FogDistMin = 10.0f;
    public float FogDistMax = 100.0f;
    public float FogDensity = 0.002f;
    public float GrassHeight;
    public Cubemap CubeMap;
    [System.Obsolete("The sound class frequently call it on when TimeShift.This field has been changed to a string,but the data can not be lost", true)]
    public AudioClip AudioClip;
    public string ClipName;
    [System.Obsolete("The skybox has been dropped,although it has changed to not use this property but the data can not be lost", true)]
    public Material Skybox;
    public List<Transform> WeatherEffect = new List<Transform>();
    public Transform WeatherEffectGroundRain;
    /// <summary>
    /// One curve per lightning variant; a flash picks one at random and scales LightColor by its
    /// value over the curve's time span.
    /// </summary>
    public List<AnimationCurve> LightMultiplier = new List<AnimationCurve>();
    public bool isShowLight = false;
    /// <summary>
    /// MinTime and MaxTime bound the random wait in seconds between lightning flashes.
    /// </summary>
    public float MinTime = 0.0f;
    public float MaxTime = 0.0f;
    /// <summary>
    /// Paired by index with LightMultiplier: entry i is the FMOD event path played with flash i,
    /// and an empty entry plays no sound.
    /// </summary>
    public List<string> SoundEffect = new List<string>();
    public bool isMainCameraShake = false;
    /// <summary>
    /// Its values become the main camera's local z rotation in degrees; a curve with no keys
    /// disables shaking.
    /// </summary>
    public AnimationCurve MainCameraShakeCurve = new AnimationCurve();
}

/// <summary>
/// 一般用于场景中的对象变化等。如一些物体在变化过后会消失。
/// </summary>
public class TimeShiftManager : MonoBehaviour {

    private const string TIMESHIFT_EFFECTNAME = "E_SkillEnd_1";

    [System.Obsolete]
    public bool TimeShiftActive;
    [System.Obsolete]
    public float TimeShiftRadius;
    [System.Obsolete]
    public float TimeShiftVergeWidth;
    [System.Obsolete]
    public float TimeShiftWobble;
    [System.Obsolete]
    public float WorldBending;
    [System.Obsolete]
    public float TimeShiftDuration;

    /// <summary>
    /// 外部需赋值的数据
    /// </summary>
    [System.Obsolete("Used for compatibility,has been changed to timeShiftData,although it has changed to not use this property but the data can not be lost", true)]
    public TimeShiftData pastColor;
    [System.Obsolete("Used for compatibility,has been changed to timeShiftData,although it has changed to not use this property but the data can not be lost", true)]
    public TimeShiftData presentColor;
    [System.Obsolete("Used for compatibility,has been changed to timeShiftData,although it has changed to not use this property but the data can not be lost", true)]
    public TimeShiftData futureColor;

    public List<TimeShiftData> timeShiftData = new List<TimeShiftData>();
    /// <summary>
    /// ID of the preset last applied by DoTimeShift. It starts at 0, so Start applies the preset
    /// with ID 0, and TimeShift_Playing(0) is ignored until another preset has been applied.
    /// </summary>
    private int currentSpaceTimeID = 0;

    public Camera mainCamera;

    /// <summary>
    /// 拥有对应材质的场景物体
    /// </summary>
    public List<Material> ShiftMaterial;

    [System.Obsolete("Used for compatibility,has been changed exTimebasedCurveInfo(1.0)", true)]
    public exTimebasedCurveInfo shiftCurveInfo;

    /// <summary>
    /// 如果是ui，则不会受到全局空间转换的效果
    /// </summary>
    public bool IsUI;

    /// <summary>
    /// Countdown to the next camera shake; starting at 0 lets the first shake begin on the first
    /// eligible frame.
    /// </summary>
    private float Shake_time = 0.0f;

    /// <summary>
    /// 一旦配有错误，则Update 不在运行，不执行下面代码
    /// </summary>
    private bool isMisconfiguration = false;

    /// <summary>
    /// Seconds left before the next lightning flash; the first flash waits 3 seconds, and later
    /// waits are drawn between MinTime and MaxTime.
    /// </summary>
    private float Lingtning_time = 3.0f;

    /// <summary>
    /// The thunder event started last; LateUpdate moves its 3D position every frame.
    /// </summary>
    FMOD.Studio.EventInstance thunderSound;

    /// <summary>
    /// 用于优化
    /// </summary>
    private int _FogColor;
    private int _FogClamp;
    private int _FogDistMin;
    private int _FogDistMax;

    /// <summary>
    /// Shader property IDs cached by InitGblColor; ChangeColor and the lightning coroutine need
    /// them set first.
    /// </summary>
    private int _Gbl_Lgt_ID;
    private int _Gbl_Pnt_ID;
    private int _Gbl_Amb_ID;
    private int _Gbl_Spc_ID;
    private int _Gbl_Rim_ID;
    private int _Gbl_Wat_ID;
    private int _Gbl_Sfx1_ID;
    private int _Gbl_Sfx2_ID;
    private TimeShiftData currenttimeShiftData = null;

    protected void Awake()
    {
        // Without a valid CatGame, the FMOD banks are loaded here and the FMOD manager is told
        // that loading is done.
        if (!SingletonMonoBehaviour<CatGame>.IsValid())
        {
            RuntimeManager.LoadBank("music.bank");
            RuntimeManager.LoadBank("ui.bank");
            RuntimeManager.LoadBank("victoryanimat.bank");
            RuntimeManager.LoadBank("ambience.bank");
            RuntimeManager.LoadBank("footsteps.bank");
            FMODManager.GetInstances().setIsLoadBankOK(true);
        }

        // UI instances skip the hero and captain messages and the GameSound check, so only scene
        // instances re-attach weather on those events.
        if (!IsUI)
        {
            MsgSender.RegisterMsg(SendType.HeroComeOnTheStage, OnHeroComeOnTheStage);
            MsgSender.RegisterMsg(SendType.AppointCaptain, OnAppointCaptain);

            GameObject _gameSound = GameObject.Find("GameSound");
            if (_gameSound == null)
            {
                UnityEngine.Object.Instantiate(Resources.Load("Game/GameSound"));
            }
        }
        // Runs in Awake so the property IDs exist before Start applies the first preset.
        InitGblColor();
    }

    private void Start()
    {
        Init();
    }

    private void Update()
    {
        // The camera is taken lazily from the follow-camera controller, and lightning and shake
        // pause until one is found.
        if(mainCamera == null && OrbitFollowCameraCtrl.Instance != null)
        {
            mainCamera = OrbitFollowCameraCtrl.Instance.cam;
        }

        if (mainCamera == null)
        {
            return;
        }

        if (currenttimeShiftData != null)
        {
            if (currenttimeShiftData.isShowLight)
            {
                Lingtning_time -= Time.deltaTime;
                if (Lingtning_time < 0.0f)
                {
                    // The next wait is drawn before the flash starts, so flash and wait overlap.
                    // The coroutine is started by name so that TimeShift_Playing can stop it by
                    // name.
                    Lingtning_time = UnityEngine.Random.Range(currenttimeShiftData.MinTime, currenttimeShiftData.MaxTime);
                    StartCoroutine("PlayLithtningAndSoundEffect", currenttimeShiftData);
                }
            }

            if (currenttimeShiftData.isMainCameraShake)
            {
                Shake_time -= Time.deltaTime;
                // Once a preset with no shake keys is met, isMisconfiguration stays true, and no
                // later shake runs, even after switching presets.
                if (Shake_time < 0.0f && !isMisconfiguration)
                {
                    if (currenttimeShiftData.MainCameraShakeCurve.length >= 1)
                    {
                        // The wait equals the curve's time span, so shakes run back to back: keys
                        // at 0 and 1.5 start a new shake every 1.5 seconds.
                        Shake_time = (currenttimeShiftData.MainCameraShakeCurve.keys[currenttimeShiftData.MainCameraShakeCurve.length - 1].time - currenttimeShiftData.MainCameraShakeCurve.keys[0].time);
                        StartCoroutine("PlayMainCameraShake", currenttimeShiftData);
                    }
                    else
                    {
                        CatDebugger.LogError("TimeShiftManger  MainCameraShakeCurve 设置错误!!");
                        isMisconfiguration = true;
                    }
                }
            }
        }
    }

    private void OnDestroy()
    {
        // Unregisters the same handlers Awake registered, under the same IsUI condition.
        if (!IsUI)
        {
            MsgSender.UnregisterMsg(SendType.HeroComeOnTheStage, OnHeroComeOnTheStage);
            MsgSender.UnregisterMsg(SendType.AppointCaptain, OnAppointCaptain);
        }
    }

    /// <summary>
    /// 不播放时空转换。直接变换数据
    /// </summary>
    public void TimeShift_UnPlaying(int _id)
    {
        // An unknown id logs and returns with currenttimeShiftData now null, which stops lightning
        // and shake in Update; colors and weather stay as they were.
        currenttimeShiftData = GetTimeShifData(_id);
        if (currenttimeShiftData == null)
        {
            CatDebugger.LogError(string.Format("未找到TimeShiftData id:{0}", _id));
            return;
        }

        DoTimeShift(_id);
    }

    /// <summary>
    /// 时空转换（播放）
    /// </summary>
    /// <param name="_id"></param>
    public void TimeShift_Playing(int _id, bool _playEffect = true)
    {
        // The check uses currentSpaceTimeID, which changes only after the delayed apply, so two
        // quick calls with the same new id both schedule it.
        if (_id == currentSpaceTimeID)
        {
            return;
        }

        // Stops only the lightning coroutine; a flash in progress halts mid-curve, and the light
        // color holds until ChangeColor runs for the new preset.
        StopCoroutine("PlayLithtningAndSoundEffect");
        if (_playEffect)
        {
            PlayScreenEffect();
        }
        StartCoroutine(CO_SendTimeShiftMessageDelay(_id));
    }

    private void Init()
    {
        // Applies the preset matching the starting ID directly rather than through DoTimeShift; if
        // no preset matches, nothing is applied.
        TimeShiftData _data = GetTimeShifData(currentSpaceTimeID);
        if (_data != null)
        {
            currenttimeShiftData = _data;
            AlterWeatherEffect(currentSpaceTimeID);
            SetColorTextureMuisc(_data);
        }
    }

    private void OnHeroComeOnTheStage(params object[] _objs)
    {
        AlterWeatherEffect(currentSpaceTimeID);
    }

    private void OnAppointCaptain(params object[] _objs)
    {
        // Expects the first message argument to be an ActorInfo; weather is re-attached only when
        // that actor's object is active in the hierarchy.
        ActorInfo _actorInfo = (ActorInfo)_objs[0];
        if (_actorInfo.Actor.gameObject.activeInHierarchy)
        {
            AlterWeatherEffect(currentSpaceTimeID);
        }
    }

    private void PlayScreenEffect()
    {
        // Without the 2D UI root there is nothing to attach the effect to, so it is skipped.
        if (SingletonMonoBehaviour<UIRootTwoD>.Instance == null)
        {
            return;
        }

        Singleton<SFXPlay>.Instance.PlayUIEffect(SingletonMonoBehaviour<UIRootTwoD>.Instance.gameObject, TIMESHIFT_EFFECTNAME, 1.0f, false, WindowType.System, 0);
    }

    private IEnumerator CO_SendTimeShiftMessageDelay(int _id)
    {
        yield return new WaitForSeconds(0.3f);
        DoTimeShift(_id);
    }

    private void DoTimeShift(int _id)
    {
        currenttimeShiftData = GetTimeShifData(_id);
        if (currenttimeShiftData == null)
        {
            return;
        }

        SetColorTextureMuisc(currenttimeShiftData);
        AlterWeatherEffect(_id);

        // currentSpaceTimeID changes only after a preset was found and applied; an unknown id
        // returns early with currenttimeShiftData cleared.
        currentSpaceTimeID = _id; 
    }

    private void SetColorTextureMuisc(TimeShiftData _data)
    {
        if (_data == null)
        {
            return;
        }

        // Sets Unity's global shader LOD limit to 100 on every apply, so shader subshaders above
        // that LOD are not used.
        Shader.globalMaximumLOD = 100;

        ChangeColor(_data.ID);

        for (int i = 0; i < ShiftMaterial.Count; i++)
        {
            if (ShiftMaterial[i] != null)
            {
                // Every listed material receives the preset cube map as _CubeMap; null entries are
                // skipped.
                ShiftMaterial[i].SetTexture("_CubeMap", _data.CubeMap);
            }
        }

        // In LevelChallenge dungeons the preset's music is not started, while colors and cube map
        // have already been applied.
        if (Singleton<DungeonMgr>.Instance.EDungeonType == EDungeonType.LevelChallenge)
        {
            return;
        }

        if (SingletonMonoBehaviour<SoundManager>.Instance != null &&
            !string.IsNullOrEmpty(_data.ClipName))
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlayMusic(_data.ClipName, true);
        }
    }

    /// <summary>
    /// 转变天气特效
    /// </summary>
    private void AlterWeatherEffect(int _id)
    {
        if (OrbitFollowCameraCtrl.Instance == null)
        {
            return;
        }

        Transform _parent = null;

        _parent = OrbitFollowCameraCtrl.Instance.cam.transform;

        // Weather is moved only while the follow-camera controller is enabled; otherwise the
        // effects stay where they are.
        if (OrbitFollowCameraCtrl.Instance.enabled && _parent != null)
        {
            TimeShiftData _data = GetTimeShifData(_id);
            // Every preset's effects are detached and hidden first, so only the chosen preset's
            // effects end up active.
            StopAllWeatherEffect();
            PlayWeatherEffect(_parent, _data);
        }
    }

    private void PlayWeatherEffect(Transform _target, TimeShiftData _data)
    {
        for (int i = 0; i < _data.WeatherEffect.Count; i++)
        {
            _data.WeatherEffect[i].gameObject.SetActive(true);
            // Each effect is parented to the camera so that it travels with the view.
            UGUITool.SetParentEx(_target, _data.WeatherEffect[i]);
        }

        if (_data.WeatherEffectGroundRain != null)
        {
            _data.WeatherEffectGroundRain.gameObject.SetActive(true);
        }
    }

    private void StopAllWeatherEffect()
    {
        for (int i = 0; i < timeShiftData.Count; i++)
        {
            for (int j = 0; j < timeShiftData[i].WeatherEffect.Count; j++)
            {
                // Passing false as worldPositionStays keeps local values unchanged instead of
                // preserving the world position.
                timeShiftData[i].WeatherEffect[j].SetParent(null, false);
                timeShiftData[i].WeatherEffect[j].gameObject.SetActive(false);
            }
            if (timeShiftData[i].WeatherEffectGroundRain != null)
            {
                timeShiftData[i].WeatherEffectGroundRain.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 添加TimeShiftData 并赋值ID
    /// </summary>
    /// <param name="_data"></param>
    public void AddTimeShiftData(TimeShiftData _data = null)
    {
        // Calling with no argument adds a new default preset.
        if (_data == null) _data = new TimeShiftData();
        if (timeShiftData.Contains(_data))
        {
            return;
        }

        // The ID is the count at insert time: with three presets the next one gets ID 3. After a
        // removal, IDs can repeat, and GetTimeShifData returns the first preset with a matching
        // ID.
        _data.ID = timeShiftData.Count;
        timeShiftData.Add(_data);
    }

    public void RemoveTimeShiftData(TimeShiftData _data)
    {
        timeShiftData.Remove(_data);
    }

    private void ChangeColor(int _id)
    {
        TimeShiftData _data = GetTimeShifData(_id);

        // Specular is scaled by 10 and rim by 2 on all four channels; e.g. the default specular
        // (0.5, 0.5, 0.5, 1) uploads as (5, 5, 5, 10).
        Shader.SetGlobalColor(_Gbl_Lgt_ID, _data.LightColor);
        Shader.SetGlobalColor(_Gbl_Pnt_ID, _data.PointColor);
        Shader.SetGlobalColor( _Gbl_Amb_ID, _data.AmbientColor);
        Shader.SetGlobalColor(_Gbl_Spc_ID, _data.SpecularColor * 10);
        Shader.SetGlobalColor( _Gbl_Rim_ID, _data.RimColor * 2);
        Shader.SetGlobalColor( _Gbl_Wat_ID, _data.WaterColor);
        Shader.SetGlobalColor( _Gbl_Sfx1_ID, _data.SfxColor1);
        Shader.SetGlobalColor( _Gbl_Sfx2_ID, _data.SfxColor2);
        
        Shader.SetGlobalColor(_FogColor, _data.FogColor);
        Shader.SetGlobalFloat(_FogDistMax, _data.FogDistMax);
        Shader.SetGlobalFloat(_FogDistMin, _data.FogDistMin);
        Shader.SetGlobalFloat(_FogClamp, _data.FogClamp);
    }

    /// <summary>
    /// Linear search by ID that returns null when no preset matches.
    /// </summary>
    private TimeShiftData GetTimeShifData(int _id)
    {
        for (int i = 0; i < timeShiftData.Count; i++)
        {
            if (timeShiftData[i].ID == _id)
            {
                return timeShiftData[i];
            }
        }
        return null;
    }

    private IEnumerator PlayLithtningAndSoundEffect(TimeShiftData _data)
    {
        // A preset without curves gives no flash and no sound.
        if (_data.LightMultiplier.Count == 0)
        {
            yield break;
        }
        // The integer Random.Range excludes its upper bound, so index is always a valid
        // LightMultiplier slot.
        int index = UnityEngine.Random.Range(0, _data.LightMultiplier.Count);
        // SoundEffect is indexed with the LightMultiplier range; a strike with no matching entry
        // plays no sound.
        if (index < _data.SoundEffect.Count && _data.SoundEffect[index] != string.Empty)
        {
            thunderSound = RuntimeManager.CreateInstance(_data.SoundEffect[index]);
            thunderSound.start();
            // Releasing right after start lets FMOD free the instance when the event ends, while
            // the handle stays in thunderSound for LateUpdate.
            thunderSound.release();
        }
        // The duration is the last key time minus the first key time, while the curve is evaluated
        // from 0 up to that duration.
        float timeCount = _data.LightMultiplier[index].keys[_data.LightMultiplier[index].length - 1].time - _data.LightMultiplier[index].keys[0].time;
        float time = 0.0f;
        while (time <= timeCount)
        {
            time += Time.deltaTime;

            Shader.SetGlobalColor(_Gbl_Lgt_ID, _data.LightColor * _data.LightMultiplier[index].Evaluate(time));

            yield return null;
        }

        // Restores the unscaled light color once the flash ends.
        Shader.SetGlobalColor(_Gbl_Lgt_ID, _data.LightColor);
    }

    private IEnumerator PlayMainCameraShake(TimeShiftData _data)
    {
        GameObject _mainCamera = null;
        if (OrbitFollowCameraCtrl.Instance != null)
        {
            // Looks for a child named Main Camera under the follow target; if it is missing, the
            // loop still runs its full span but rotates nothing.
            _mainCamera = OrbitFollowCameraCtrl.Instance.smoothFollow.gameObject.transform.Find("Main Camera").gameObject;
        }
        float timeCount = _data.MainCameraShakeCurve.keys[_data.MainCameraShakeCurve.length - 1].time - _data.MainCameraShakeCurve.keys[0].time;
        float time = 0.0f;
        while (time <= timeCount)
        {
            time += Time.deltaTime;
            if (_mainCamera != null)
            {
                _mainCamera.transform.localEulerAngles = new Vector3(0, 0, _data.MainCameraShakeCurve.Evaluate(time));
            }

            yield return null;
        }

        if (_mainCamera != null)
        {
            // Clears the roll so the camera ends level.
            _mainCamera.transform.localEulerAngles = new Vector3(0, 0, 0);
        }
    }

    private void LateUpdate()
    {
        if(this.thunderSound ==  null)
        {
            return;
        }
        // Places the thunder at the main hero, or at the camera controller when there is no main
        // hero.
        var _mainhero = Singleton<PlayerMgr>.Instance.GetMainHero();
        if (_mainhero  == null)
        {
            this.thunderSound.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(OrbitFollowCameraCtrl.Instance.transform.position));
            return;
        }
        this.thunderSound.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(_mainhero.Position));
    }

    private bool isGblColorInit = false;
    public void InitGblColor()
    {
        // The method is public, so repeated calls return early and reuse the IDs already cached.
        if (isGblColorInit)
        {
            return;
        }
        _Gbl_Lgt_ID = Shader.PropertyToID("_Gbl_Lgt");
        _Gbl_Pnt_ID = Shader.PropertyToID("_Gbl_Pnt");
        _Gbl_Amb_ID = Shader.PropertyToID("_Gbl_Amb");
        _Gbl_Spc_ID = Shader.PropertyToID("_Gbl_Spc");
        _Gbl_Rim_ID = Shader.PropertyToID("_Gbl_Rim");
        _Gbl_Wat_ID = Shader.PropertyToID("_Gbl_Wat");
        _Gbl_Sfx1_ID = Shader.PropertyToID("_Gbl_Sfx1");
        _Gbl_Sfx2_ID = Shader.PropertyToID("_Gbl_Sfx2");

        _FogColor = Shader.PropertyToID("_FogColor");
        _FogDistMin = Shader.PropertyToID("_FogDistMin");
        _FogDistMax = Shader.PropertyToID("_FogDistMax");
        _FogClamp = Shader.PropertyToID("_FogClamp");
        isGblColorInit = true;
    }

}
