/*
 * Times a visual effect and cleans up after it. Once it has been enabled for stopTime seconds, it
 * hides the objects in waitForActiveList and stops this GameObject's sound through SFXPlay. On its
 * first enable it captures the local positions of needResetTransformList. Each time it is disabled
 * it raises EffectCompleteEvent, restores those captured positions and executes the OnFinished
 * delegates, in that order. HitEmenyShow shows the waiting objects, and StopEffect hides them
 * again.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectCtrl : MonoBehaviour
{
    public bool followAnimation = false;
    public bool syncRootHeight = false;
    public delegate void EffectCompleteHandler(EffectCtrl _obj);
    public event EffectCompleteHandler EffectCompleteEvent;
    public List<EventDelegate> OnFinished = new List<EventDelegate>();
    /// <summary>
    /// Seconds after enabling before StopEffect is called; a negative value turns the timer off, so
    /// the effect runs until something else disables it.
    /// </summary>
    public float stopTime = 10f;
    public bool syncPosition = true;
    public List<GameObject> waitForActiveList = new List<GameObject>(); //等待特效某物体显示
    public List<Transform> needResetTransformList = new List<Transform>();

    /// <summary>
    /// Seconds elapsed since the last OnEnable.
    /// </summary>
    private float curTime = 0f;
    /// <summary>
    /// Filled only while empty, so every later enable reuses the snapshot taken on the first
    /// enable.
    /// </summary>
    private List<Vector3> recordPosition = new List<Vector3>();

    private float __last_render_time = 0;

    void OnEnable()
    {
        curTime = 0f;
        if (needResetTransformList!=null && needResetTransformList.Count>0 && recordPosition.Count == 0)
        {
            for(int i =0;i<needResetTransformList.Count;i++)
            {
                if (needResetTransformList[i] != null)
                {
                    recordPosition.Add( needResetTransformList[i].localPosition );
                }
            }
        }
    }

    void Update()
    {
        if (stopTime >= 0)
        {
            curTime += Time.deltaTime;
            // curTime is not reset here, so once past stopTime StopEffect runs again on every
            // frame until the object is disabled.
            if (curTime >= stopTime)
            {
                StopEffect();
            }
        }
    }

    public void HitEmenyShow()
    {
        if (waitForActiveList == null)
        {
            return;
        }
        if (waitForActiveList.Count < 1)
        {
            return;
        }
        for (int i = 0; i < waitForActiveList.Count; i++)
        {
            if (waitForActiveList[i] != null)
            {
                waitForActiveList[i].SetActive(true);
            }
        }
    }

    public void StopEffect()
    {
          for (int i = 0; i < waitForActiveList.Count; i++)
          {
              if (waitForActiveList[i] != null)
              {
                  waitForActiveList[i].SetActive(false);
              }
          }
        Singleton<SFXPlay>.Instance.StopSfx(gameObject);
    }

    void OnDisable()
    {
        // Subscribers are notified before the transforms are restored and before OnFinished runs.
        if (EffectCompleteEvent != null)
        {
            EffectCompleteEvent(this);
        }
        if (needResetTransformList!=null &&  needResetTransformList.Count > 0 &&  recordPosition.Count != 0)
        {
            // Bounded by both counts so the loop never reads past the end of the shorter list.
            for (int i = 0; i < needResetTransformList.Count && i < recordPosition.Count; i++)
            {
                if (needResetTransformList[i] != null)
                {
                    needResetTransformList[i].localPosition = recordPosition[i];
                }
            }
        }

        EventDelegate.Execute(OnFinished);
    }
}
