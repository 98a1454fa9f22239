/*
 * Base for stages. Awake registers with StageMgr and OnDestroy unregisters. StageLoad is the load
 * coroutine: it marks the stage running, adds the additive level loader, runs DoPreLoad, removes a
 * leftover orbit camera, waits for DoLogicLoad and then calls OnStart. Pause and Resume set a flag
 * before calling their hooks, and actor instance ids come from a per-stage counter.
 */
using System;
using UnityEngine;
using System.Collections;
using UniRx;
using System.Collections.Generic;

/// <summary>
/// 对应非战斗场景
/// </summary>
public class Stage : MonoBehaviour
{
    // Properties
    public delegate void OnProgress(int progress);

    public bool paused { get { return paused_; } }
    /// <summary>
    /// 停止后将不再需要释放资源
    /// </summary>
    public bool running { get { return running_; } }

    /// <summary>
    /// Created in Awake before OnInit, so subclasses can use it from OnInit onward; it starts
    /// false.
    /// </summary>
    public ReactiveProperty<bool> InShowTime { get; private set; }

    // protected
    private bool paused_ = false;
    private bool running_ = false;

    protected System.Action OnStart;
    protected System.Action OnPaused;
    protected System.Action OnResume;

    protected AsyncLoadLevelAdditiveProcessor levelAdditiveProcessor;

    #region 各场景共有的功能和逻辑
    /// <summary>
    /// Pre-increment: the first id handed out is 100001, then 100002, and the counter belongs to
    /// this stage instance.
    /// </summary>
    int actorInstId = 100000;   // 用于解决同一个actor在战斗中的实例ID
    public int GenerateActorInstId()
    {
        return ++actorInstId;
    }
    #endregion

    #region  actor unit
    public IEnumerator StageLoad(OnProgress onProgress)
    {
        // 进入场景，实例化
        running_ = true;

        // StageLoad must run before PushLevelAdditive, which uses this processor.
        levelAdditiveProcessor = UGUITool.AddMissingComponent<AsyncLoadLevelAdditiveProcessor>(this);

        DoPreLoad(onProgress);

        onProgress(70);

        // 去掉这个摄像机的目的是清除在统一场景下
        // 再次进入所产生的隐藏问题，如目测美术设计的天花板固定Y值，切换后仍旧是第一次的值
        GameObject _orb_go = GameObject.Find("OrbitCameraCtrl");
        if (_orb_go != null)
        {
            // DestroyImmediate removes the object now rather than at frame end, so loading code
            // later in this frame cannot find the old one.
            DestroyImmediate(_orb_go);
        }

        yield return StartCoroutine(DoLogicLoad(onProgress));

        // 开始计时
        if (OnStart != null)
        {
            OnStart();
        }
    }
    #endregion

    #region Unity Life circle
    #region Awake Start Update OnDestroy
    /// <summary>
    /// Both the registration and the SceneLoadEnd subscription are undone in OnDestroy, so
    /// overrides of OnDestroy must call the base.
    /// </summary>
    void Awake()
    {
        running_ = false;

        // 属性
        InShowTime = new ReactiveProperty<bool>(false);

        Singleton<StageMgr>.Instance.RegistInst(this);
        Singleton<StageMgr>.Instance.SceneLoadEnd += OnSceneLoadEnd;

        // 初始化
        OnInit();
    }

    protected virtual void Start()
    {
    }

    protected virtual void Update()
    {
    }

    protected virtual void OnInit()
    {
    }

    protected virtual void OnDestroy()
    {
        Singleton<StageMgr>.Instance.UnRegistInst();
        Singleton<StageMgr>.Instance.SceneLoadEnd -= OnSceneLoadEnd;
    }
    #endregion

    #region Logic
    #region DoLoad
    protected virtual void DoPreLoad(OnProgress onProgress) { }

    protected virtual IEnumerator DoLogicLoad(OnProgress onProgress)
    {
        yield return null;
    }
    #endregion

    #region SceneLoadEnd
    void OnSceneLoadEnd()
    {
        DoOnSceneLoadEnd();
    }

    protected virtual void DoOnSceneLoadEnd() { }

    public void PushLevelAdditive(LevelAdditiveData _data)
    {
        levelAdditiveProcessor.PushLevelAdditive(_data);
    }
    #endregion
    #endregion

    #region Pause and Resume
    /// <summary>
    /// 必须是不包含DoChangeStage的函数里面，或显示调用了DoChangeStage 里面
    /// </summary>
    public void Reset()
    {
        // Together with StopAllCoroutines this halts a StageLoad still in progress. Unity also
        // calls a method named Reset in the editor when the component is added or reset.
        paused_ = false;
        running_ = false;

        StopAllCoroutines();
    }

    public void Pause()
    {
        // The flag is set before the hooks, so OnPrePause and OnPaused already see paused as true;
        // Resume follows the same order.
        paused_ = true;

        OnPrePause();

        if(OnPaused != null)
        {
            OnPaused();
        }
    }

    protected virtual void OnPrePause()
    {
    }

    public void Resume()
    {
        paused_ = false;

        OnPreResume();

        if (OnResume != null)
        {
            OnResume();
        }
    }

    protected virtual void OnPreResume()
    {
    }
    #endregion
    #endregion
}
