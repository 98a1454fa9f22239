/*
 * A component that drives two timing paths: a list of Timer objects kept sorted by target time and
 * polled about every onTimerInterval seconds, and a per-frame callback list that is given
 * Time.deltaTime. It also broadcasts second, minute, hour and day messages from a clock seeded
 * with UTC time in Start and ticked once per second. Timers enter and leave through the static
 * AddTimer and DelTimer, which go through Instance. Instance adds the component to the GameBase
 * object on first use when that object is valid, and returns null otherwise.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameTimer : MonoBehaviour {
    static GameTimer _instance;
    public static GameTimer Instance {
        get {
            // Awake also sets _instance, so this path runs only when nothing has created the
            // component yet.
            if(null == _instance && SingletonMonoBehaviour<GameBase>.IsValid()) {
                _instance = _instance = UGUITool.AddMissingComponent<GameTimer>(SingletonMonoBehaviour<GameBase>.Instance.gameObject);
            }
            return _instance;
        }
    }

    protected List<Timer> timerList = new List<Timer>();
    public ActionCallBack<float> UpdateCallBack = new ActionCallBack<float>();

    public float recordTime;
    public float onTimerInterval = 0.1f;
    List<Timer> delTimerList = new List<Timer>();
    List<Timer> tmpTimerList = new List<Timer>();

    public int timerBaseSecond;
    public int timerBaseMinute;
    public int timerBaseHour;

    public void InitUpdateTimer(DateTime dt)
    {
        timerBaseSecond = dt.Second;
        timerBaseMinute = dt.Minute;
        timerBaseHour = dt.Hour;
    }

    protected void UpdateTimerInSecond()
    {
        OnTimeMsg.SendMsg(OnTimeMsgType.Second, OnTimeMsgType.Second);
        // Counts forward by carrying into the next field: 23:59:59 plus one tick sends the Second,
        // Minute, Hour and Day messages and wraps to 00:00:00.
        if (++timerBaseSecond == 60)
        {
            timerBaseSecond = 0;

            OnTimeMsg.SendMsg(OnTimeMsgType.Minute, OnTimeMsgType.Minute);
            if (++timerBaseMinute == 60)
            {
                timerBaseMinute = 0;
				OnTimeMsg.SendMsg(OnTimeMsgType.Hour, OnTimeMsgType.Hour);
				if(++timerBaseHour == 24)
                {
                    timerBaseHour = 0;
                    OnTimeMsg.SendMsg(OnTimeMsgType.Day, OnTimeMsgType.Day);
                }
            }
        }
    }

    void Awake() {
        _instance = this;
    }

    void Start() {
        InitUpdateTimer(DateTime.UtcNow);
        InvokeRepeating("UpdateTimerInSecond", 0, 1);
    }

    /// <summary>
    /// Inserts before the first timer with a strictly later target, so the list stays ascending and
    /// timers with equal targets keep their insertion order.
    /// </summary>
    protected void InnerAddTimer(Timer _timer) {
        var cnt = timerList.Count;
        if (cnt > 0) {
            Timer tmpTimer;
            for(int i = 0; i < cnt; ++i) {
                tmpTimer = timerList[i];
                if(_timer.TargetTime < tmpTimer.TargetTime) {
                    timerList.Insert(i, _timer);
                    return;
                }
            }
        }
        timerList.Add(_timer);
    }

    protected void InnerDelTimer(Timer _timer) {
        timerList.Remove(_timer);
    }

    protected void InnerDelTimer(int _index) {
        if (_index < 0 || _index >= timerList.Count) {
            return;
        }
        timerList.RemoveAt(_index);
    }

    void Update() {
        var curTime = Time.time;
        if(UpdateCallBack.Count > 0) {
            UpdateCallBack.Call(Time.deltaTime);
        }

        // Timers are checked only after more than onTimerInterval (0.1 s by default) has passed,
        // so firing times are rounded up to that step.
        if((curTime - recordTime) > onTimerInterval) {
            OnTime();
            recordTime = curTime;
        }
    }

    protected void OnTime() {
        var cnt = timerList.Count;
        if(cnt > 0) {
            tmpTimerList.Clear();
            // Works on a snapshot so callbacks that add or remove timers don't change the list
            // being walked.
            for(int i = 0; i < timerList.Count; ++i) {
                tmpTimerList.Add(timerList[i]);
            }
            delTimerList.Clear();
            Timer tmpTimer;
            for(int i = 0; i < cnt; ++i) {
                tmpTimer = tmpTimerList[i];
                if (Time.time >= tmpTimer.TargetTime) {
                    tmpTimer.OnTime();
                    delTimerList.Add(tmpTimer);
                    continue;
                }
                // The list is sorted, so the first timer not yet due ends the scan.
                break;
            }

            //防止在回调里可能会DelTimer的情况
            cnt = delTimerList.Count;
            // Each fired timer is removed and, unless finished, added again so InnerAddTimer
            // places it by its advanced target time.
            for (int i = cnt - 1; i >= 0; --i) {
                tmpTimer = delTimerList[i];
                tmpTimer.DelSelf();
                if (!tmpTimer.IsTriggerEnd) {
                    tmpTimer.AddSelf();
                }
            }
        }
    }

    #region 静态公开接口
    public static void AddTimer(Timer _timer) {
        Instance.InnerAddTimer(_timer);
    }

    public static void DelTimer(Timer _timer) {
        Instance.InnerDelTimer(_timer);
    }
    #endregion
}
