/*
 * Counts down a whole-second value shown on a Text, and fires one end callback when the count
 * drops below zero. The callback is either a Lua function or a C# Action, whichever Init set last.
 * Elapsed time is measured from DateTime.Now differences added up over frames, so it does not
 * depend on Unity's frame time or time scale. Ticking starts only after Init; EndCountDown stops
 * it without firing the callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using LuaInterface;

public class LuaTextCountDownComponent : MonoBehaviour
{
    /// <summary>
    /// May be set in the inspector, but the first Init replaces it with the Text on this same
    /// GameObject.
    /// </summary>
    [SerializeField]
    private Text txt_time;

    private bool isStart = false;
    private float time = 0.0f;
    /// <summary>
    /// Fractional seconds built up since the last decrement; the remainder above one second is
    /// carried over to the next tick.
    /// </summary>
    private float deltaTime;
    private LuaFunction luaEndEvent;
    private Action endCallBack;

    private DateTime oldDateTime;

    private bool alreadyBindController = false;

    private void Awake()
    {
        oldDateTime = System.DateTime.Now;
    }
    private void Update()
    {
        if (isStart)
        {
            // The timestamp is refreshed every frame, so each frame adds only the time since the
            // frame before it.
            deltaTime += (float)TimeUtil.GetDeltaTimeInSeconds(DateTime.Now, oldDateTime);
            oldDateTime = System.DateTime.Now;
            // At most one second is taken off per frame. After a 2.5 s stall, for example, the
            // count drops by 1 and 1.5 s carries over, so the next frame drops it again.
            if (deltaTime > 1.0f)
            {
                deltaTime = deltaTime - 1.0f;
                time--;
                if(txt_time != null)
                {
                    txt_time.text = TimeUtil.ConvertSecondsToStringByActivity((int)time);
                }
                // The end fires when the count reaches -1, one second after 0 was shown. Init(3)
                // shows 3, 2, 1, 0 and fires after about 4 seconds, and the -1 text is replaced by
                // 0 straight away.
                if (time < 0)
                {
                    if(luaEndEvent != null)
                    {
                        // Each callback is cleared after it is called, so it fires at most once
                        // per Init.
                        luaEndEvent.Call();
                        luaEndEvent = null;
                    }
                    if(endCallBack != null)
                    {
                        endCallBack();
                        endCallBack = null;
                    }
                   
                    txt_time.text = TimeUtil.ConvertSecondsToStringByActivity(0);
                    isStart = false;
                }
            }
        }
    }
    /// <summary>
    /// Restarts the count from _time. This overload clears the C# callback, and the Action overload
    /// clears the Lua one, so only one end callback is ever pending.
    /// </summary>
    public void Init(float _time, LuaFunction _luaEndEvent)
    {
        if(!alreadyBindController)
        {
            BindController();
            alreadyBindController = true;
        }

        time = _time;
        oldDateTime = System.DateTime.Now;
        isStart = true;
        luaEndEvent = _luaEndEvent;
        endCallBack = null;
		txt_time.text = TimeUtil.ConvertSecondsToStringByActivity((int)time);
    }

    public void Init(float _time, Action _endCallBack)
    {
        if (!alreadyBindController)
        {
            BindController();
            alreadyBindController = true;
        }

        time = _time;
        oldDateTime = System.DateTime.Now;
        isStart = true;
        endCallBack = _endCallBack;
        luaEndEvent = null;
        txt_time.text = TimeUtil.ConvertSecondsToStringByActivity((int)time);
    }

    /// <summary>
    /// Leaves any callback in place without calling it; the next Init replaces it.
    /// </summary>
    public void EndCountDown()
    {
        isStart = false;
    }

    private void BindController()
    {
        txt_time = this.gameObject.GetComponent<Text>();
    }
}
