/*
 * A persistent singleton that plays music through FMODBankManager and sets the music and
 * sound-effect bus volumes, saving those volumes with LocalSave. Awake enforces FMOD's library
 * load order and adds a StudioListener to this object. LateUpdate then moves the object with the
 * active camera, so the listener follows the view. Battle music is picked by appending 0 or 1 to
 * ChallePath and is played from a coroutine. InitialVolumn pushes the saved volumes back onto the
 * buses.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class SoundManager : SingletonMonoBehaviour<SoundManager>
{
    /// <summary>
    /// 音乐音量
    /// </summary>
    public float Music_Volumn
    {
        // Defaults to 1.0 when nothing has been saved under this key.
        get { return LocalSave.GetFloat("Music_Volumn", 1.0f); }

        set { LocalSave.SetFloat("Music_Volumn", value); }
    }
    public float SoundEffect_Volumn
    {
        get { return LocalSave.GetFloat("SoundEffect_Volumn",1.0f); }

        set { LocalSave.SetFloat("SoundEffect_Volumn", value); }
    }

    /// <summary>
    /// Applied by SetFaderLevel after each bank is played; GetFaderLevel overwrites it with the
    /// level reported by FMODBankManager.
    /// </summary>
    public float audioMusic_Volumn = 1.0f; //FMOD的播放音量

    public string ChallePath;

    /// <summary>
    /// Reused buffer for building the battle bank name.
    /// </summary>
    public StringBuilder FightPath= new StringBuilder();

    protected override void Awake()
    {
        base.Awake();
        DontDestroyOnLoad(this);

        FMODUnity.RuntimeUtils.EnforceLibraryOrder();
        gameObject.AddComponent(typeof(FMODUnity.StudioListener));
    }
    /// <summary>
    /// 根据_vale播放战斗音乐
    /// </summary>
    /// <param name="_vale">0是无战斗状态、1是有战斗状态</param>
    public void ChangeFightMusic(int _vale)
    {
        // Values above 1 are ignored; anything below 1, including negatives, becomes 0.
        if (_vale > 1)
            return;

        float param = _vale < 1 ? 0 : 1;

        // Stopping by name first leaves only the most recent request running, even if an earlier
        // one is still waiting out its delay.
        StopCoroutine("ChaneFight");
        StartCoroutine("ChaneFight", param);
    }
    IEnumerator ChaneFight(float _vale)
    {
        //第一次战斗时，等待一段时间才切换战斗音乐
        if (_vale != 1f && Singleton<GeneralDefine>.Instance.IsFirstFight)
        {
            yield return new WaitForSeconds(RefGeneral.GetFloatValue("ChangeFightTime",0F));
        }

        // With param 1 the bank name becomes ChallePath followed by "1", because 1f.ToString()
        // yields "1".
        FightPath.Remove(0, FightPath.Length);
        FightPath.Append(ChallePath);
        FightPath.Append(_vale.ToString());
        FMODBankManager.GetInstances().PlayBank(FightPath.ToString(), true, -1f);
        // Applies the cached audioMusic_Volumn to the newly played bank, as PlayMusic does.
        SetFaderLevel();

        //进入场景并且有战斗，不管是否有剧情，第一次战斗时不切换到战斗音乐
        Singleton<GeneralDefine>.Instance.IsFirstFight = true;
    }

    /// <summary>
    /// 播放音乐
    /// </summary>
    public void PlayMusic(string musicName, bool isStopAllMusic=true, float ParameterValue = -1)
    {
        FMODBankManager.GetInstances().PlayBank(musicName, isStopAllMusic, ParameterValue);
        SetFaderLevel();
    }
    public void SetFaderLevel() 
    {
        FMODBankManager.GetInstances().SetFaderLevel(audioMusic_Volumn);
    }
    public float GetFaderLevel()
    {
        audioMusic_Volumn= FMODBankManager.GetInstances().GetFaderLevel();
        return audioMusic_Volumn;
    }
    /// <summary>
    /// 停止所有音乐
    /// </summary>
    public void StopMusic()
    {
        FMODBankManager.GetInstances().StopBank(string.Empty, true);
    }

    /// <summary>
    /// 让音乐以相机为准
    /// </summary>
    void LateUpdate()
    {
        // Positioning is skipped while a stage is loading.
        if (Singleton<StageMgr>.Instance.IsLoading == true)
        {
            return;
        }

        // In the main city the listener copies the city camera's position and rotation, once the
        // city show has ended and that camera is active. In other stages it copies the orbit
        // camera's rotation but takes its position from the traced target.
        MainStage mainStage = Singleton<StageMgr>.Instance.Stage as MainStage;

        if (mainStage != null)
        { 
            if (CameraManager.MainCityCamera != null)
            {
                if (mainStage.IsMainCityShowEnd == true && CameraManager.MainCityCamera.gameObject.activeInHierarchy == true)
                {
                    transform.position = CameraManager.MainCityCamera.transform.position;
                    transform.rotation = CameraManager.MainCityCamera.transform.rotation;
                }
            }
        }
        else if (OrbitFollowCameraCtrl.Instance != null)
        {
            gameObject.transform.rotation = OrbitFollowCameraCtrl.Instance.gameObject.transform.rotation;
            if (OrbitFollowCameraCtrl.Instance.traceTarget != null)
            {
                gameObject.transform.position = OrbitFollowCameraCtrl.Instance.traceTarget.position;
            }
        }
    }

    private FMOD.Studio.Bus musicBus;

    #region 音量控制，参考unity这类
    /// <summary>
    /// 设置音乐音量并保存
    /// </summary>
    public void SetMusicVolumn(float _value)
    {
        Music_Volumn = _value;

        // The bus handle is looked up on every call and stored in the shared musicBus field, which
        // the sound-effect methods also overwrite.
        musicBus = FMODUnity.RuntimeManager.GetBus("bus:/music");

        if (musicBus != null)
        {
            musicBus.setFaderLevel(_value);
        }
    }

    /// <summary>
    /// 设置音效音量并保存
    /// </summary>
    public void SetSoundEffectVolumn(float _value)
    {
        SoundEffect_Volumn = _value;
        musicBus = FMODUnity.RuntimeManager.GetBus("bus:/sfx");

        if (musicBus != null)
        {
            musicBus.setFaderLevel(_value);
        }       
    }
    /// <summary>
    /// 获取音量
    /// </summary>
    public float GetMusicVolumn()
    {
        float value = 0;

        musicBus = FMODUnity.RuntimeManager.GetBus("bus:/music");

        if (musicBus != null)
        {
            musicBus.getFaderLevel(out value);
        }
       
        return value;
    }
    public float GetSoundEffectVolumn()
    {
        float value = 0;
        musicBus = FMODUnity.RuntimeManager.GetBus("bus:/sfx");
        if (musicBus != null)
        {
            musicBus.getFaderLevel(out value);
        }

        return value;
    }
    /// <summary>
    /// 重新从本地读取数据
    /// </summary>
    public void InitialVolumn()
    {
        // Reads the saved values (default 1.0) and applies them to both buses, which also saves
        // them back unchanged.
        SetMusicVolumn(Music_Volumn);
        SetSoundEffectVolumn(SoundEffect_Volumn);
    }
    #endregion
}
