/*
 * A scheduled callback run by GameTimer in one of three modes: once after a delay, repeatedly at a
 * fixed interval, or every frame until an end time. Each mode has its own Init overload, which
 * logs and returns without setting anything when given the wrong type. AddSelf registers the timer
 * in both GameTimer's sorted list and its per-frame list, and DelSelf removes it from both. Only
 * the callback for the chosen mode is set.
 */
using UnityEngine;
using System;

public class Timer {
    #region 属性
    /// <summary>
    /// Ids start at 1 and go up by one for each Timer constructed.
    /// </summary>
    protected static long IdBase;
    protected long timerId;
    public long Id { get { return timerId; } }

    public long Tag { get; set; }
    #endregion

    #region 操作

    float interval;
    public float Interval { get { return interval; } }
    float startTime;
    public float StartTime { get { return startTime; } }
    float endTime;
    public float EndTime { get { return endTime; } set { endTime = value; } }

    public float targetTime;
    public float TargetTime { get { return targetTime; } }

    int triggeredCount;
    public int TriggeredCount { get { return triggeredCount; } }
    public bool IsTriggered { get { return triggeredCount > 0 ? true : false; } }

    int targetCount;
    public int TargetCount { get { return targetCount; } }
    public bool IsTriggerEnd
    {
        get
        {
            switch (timerTriggerType)
            {
                case TimerTriggerType.Once:
                case TimerTriggerType.FixedInterval:
                    {
                        // A targetCount of zero or less never ends (for example -1 for endless
                        // repeats); a count of 3 ends after the third firing.
                        return targetCount > 0 && triggeredCount >= targetCount ? true : false;
                    }
                case TimerTriggerType.DeltaTime:
                    {
                        return Time.time > endTime;
                    }
                default: break;
            }
            // Any other type also ends by the end time, the same as DeltaTime.
            return Time.time > endTime;
        }
    }

    TimerTriggerType timerTriggerType;
    Action onTime;
    /// <summary>
    /// 仅在TimerTriggerType为DeltaTime时会被调用
    /// </summary>
    Action updateCall;

    public Timer() {
        timerId = GenerateTimerId();
    }

    public static long GenerateTimerId() {
        return IdBase += 1;
    }

    /// <summary>
    /// 专用于Update时的初始化方式
    /// </summary>
    public virtual void Init(TimerTriggerType _type, Action _call, float _duration) {
        if (_type != TimerTriggerType.DeltaTime) {
            CatDebugger.Log("这种初始化方式仅适用于TimerTriggerType为DeltaTime的情况！");
            return;
        }
        timerTriggerType = _type;
        updateCall = _call;
        startTime = Time.time;
        endTime = Time.time + _duration;
    }

    /// <summary>
    /// 专用于固定时间间隔回调的方式
    /// _count传-1时为一直循环次数
    /// </summary>
    public virtual void Init(TimerTriggerType _type, float _delayTime, Action _onTime, int _targetCount) {
        if (_type != TimerTriggerType.FixedInterval) {
            CatDebugger.Log("这种初始化方式仅适用于TimerTriggerType为FixedInterval的情况！");
            return;
        }
        timerTriggerType = _type;
        startTime = Time.time;
        interval = _delayTime;
        onTime = _onTime;
        targetTime = startTime + interval;
        targetCount = _targetCount;
        triggeredCount = 0;
    }

    /// <summary>
    /// 专用于一段时间后运行一次的方式
    /// </summary>
    public virtual void Init(TimerTriggerType _type, float _delayTime, Action _onTime) {
        if(_type != TimerTriggerType.Once) {
            CatDebugger.Log("这种初始化方式仅适用于TimerTriggerType为Once的情况！");
            return;
        }
        timerTriggerType = _type;
        startTime = Time.time;
        interval = _delayTime;
        onTime = _onTime;
        targetCount = 1;
        targetTime = startTime + interval;
    }

    public virtual void OnTime() {
        // Moves targetTime forward by interval from the old target, not from now, so a late firing
        // doesn't shift the schedule. For example, a start of 0 with an interval of 2 targets 2,
        // 4, 6.
        if ((targetCount <= 0 || triggeredCount < targetCount) && onTime != null) {
            ++triggeredCount;
            onTime();
            targetTime += interval;
        }
    }

    public virtual void UpdateCall(float _deltaTime) {
        if(updateCall == null) {
            return;
        }
        // After the end time, the per-frame callback runs one extra time. extraExecution then
        // stays at 1, so it runs no more after that.
        if (!IsTriggerEnd) {
            updateCall();
        }
        else {
            if(extraExecution <= 0) {
                updateCall();
                ++extraExecution;
            }
        }
    }

    int extraExecution;

    /// <summary>
    /// InnerAddTimer does not check for duplicates, so calling this twice puts the timer in the
    /// list twice.
    /// </summary>
    public void AddSelf() {
        GameTimer.AddTimer(this);
        GameTimer.Instance.UpdateCallBack.Add(UpdateCall);
    }

    public void DelSelf() {
        GameTimer.DelTimer(this);
        GameTimer.Instance.UpdateCallBack.Del(UpdateCall);
    }

    #endregion
}
