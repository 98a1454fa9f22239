/*
 * Controls game time for a boss intro. SetGamePasuse sets Time.timeScale to zero, and Update
 * restores the saved scale once _time real seconds have passed, measured with realtimeSinceStartup
 * because scaled time is frozen.
 */
using UnityEngine;

public class BossshowCam : MonoBehaviour
{
    float pauseTime = 0f;
    bool ispause = false;
    float Curtime = 0f;
    float OldTimescale = 1f;
    public void SetBossTimeScale(float _timescale)
    {
        Time.timeScale = _timescale;
    }
    public void SetGamePasuse(float _time)
    {
        // The scale is saved only when not already paused, so a second pause call keeps the
        // original scale rather than zero.
        if (!ispause)
        {
            OldTimescale = Time.timeScale;
        }
        Time.timeScale = 0f;
        pauseTime = _time;
        Curtime = Time.realtimeSinceStartup;
        ispause = true;
    }
    public void SetBossName(float _isopen)
    {
        if (_isopen == 1)
        {
            Singleton<UIWindowController>.Instance.OpenWindow("BossShowWin", null);
        }
    }
    void Update()
    {
        if (ispause)
        {
            if (Time.realtimeSinceStartup - Curtime > pauseTime)
            {
                ispause = false;
                Time.timeScale = OldTimescale;
            }
        }
    }
}
