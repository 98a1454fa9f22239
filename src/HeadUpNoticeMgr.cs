/*
 * Queues head-up text notices per actor so that notices on the same actor appear at least interVal
 * seconds apart. RequireHeadUpNotice gives each request a scheduled time and appends it to the
 * actor's queue. UpdateCallBack, registered with GameTimer in Init, shows at most one due notice
 * per actor per tick and drops queues that are empty or belong to dead actors. ShowAnTip takes a
 * notice from the buff or debuff pool, and the notice calls Recyle when its animation ends. Init
 * must run before notices are requested, and UnInit stops the updates.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeadUpNoticeMgr:Singleton<HeadUpNoticeMgr>
{
    /// <summary>
    /// One queued notice waiting for its scheduled time.
    /// </summary>
    class TipCtrl
    {
        //显示时间
        public float ShowTime;
        //文本内容
        public string Content = string.Empty;
        //Buff有两个提示:防御，破防的提示。区别进入缓动是朝上还是朝下
        public bool isBuff = true;

        public TipCtrl(float _time, string _content, bool _isBuff)
        {
            ShowTime = _time;
            Content = _content;
            isBuff = _isBuff;
        }
    }

    /// <summary>
    /// Height added above the actor's mount point, read from config in Init.
    /// </summary>
    private float offsetY;
    private GameObject headUpNoticeBuff_Prefab;
    private GameObject headUpNoticeDeBuff_Prefab;
    /// <summary>
    /// Minimum gap in seconds between notices on one actor. The default of 1 is replaced by config
    /// in Init.
    /// </summary>
    private float interVal = 1f;
    private WidgetPool<HeadUpNotice> headUpNoTiceBuff_Pool = new WidgetPool<HeadUpNotice>(5);
    private WidgetPool<HeadUpNotice> headUpNoTiceDeBuff_Pool = new WidgetPool<HeadUpNotice>(5);

    //缓存的提示
    private Dictionary<Actor, List<TipCtrl>> tipsDict = new Dictionary<Actor, List<TipCtrl>>();
    //缓存的计数器，如果间隔时间还没到，就把延迟的时间缓存
    private Dictionary<Actor, float> lastShowTimeDict = new Dictionary<Actor, float>();

    /// <summary>
    /// Scratch collections reused on each tick rather than allocated anew.
    /// </summary>
    private List<TipCtrl> tempList = new List<TipCtrl>();
    private List<Actor> removeList = new List<Actor>();

    public void Init()
    {
        offsetY = RefGeneral.GetFloatValue("HeadUpNoticeOffset");
        interVal = RefGeneral.GetFloatValue("HeadUpNoticeInterval");
        tipsDict = new Dictionary<Actor, List<TipCtrl>>();
        lastShowTimeDict = new Dictionary<Actor, float>();
        GameTimer.Instance.UpdateCallBack.Add(UpdateCallBack);
        headUpNoticeBuff_Prefab = LocalAssetMgr.Instance.Load_UIPrefab("BuffHeadUpNotice", false, true);
        headUpNoticeDeBuff_Prefab = LocalAssetMgr.Instance.Load_UIPrefab("DeBuffHeadUpNotice", false, true);
    }

    public void UnInit()
    {
        GameTimer.Instance.UpdateCallBack.Del(UpdateCallBack);
    }

    public void RequireHeadUpNotice(Actor _actor, string _content, bool _isBuff = false)
    {
        // Notices are dropped entirely in UGC dungeons.
        if (DungeonMgr.Instance.EDungeonType == EDungeonType.UGCMode)
        {
            return;
        }
        float showTime;
        float lastDelTime = 0f;
        // A missing actor leaves lastDelTime at 0, so its first notice is scheduled for now.
        lastShowTimeDict.TryGetValue(_actor, out lastDelTime);
        // Schedules at the later of now and the previous scheduled time plus interVal. With
        // interVal 1 and a previous time of 10, a request at 10.3 gets 11 and the next request
        // gets 12. A request at 11.5 after a previous time of 10 gets 11.5.
        if (lastDelTime + interVal < Time.time)
        {
            showTime = Time.time;
        }
        else
        {
            showTime = lastDelTime + interVal;
        }
        lastShowTimeDict[_actor] = showTime;

        List<TipCtrl> ctrlList = null;
        if (tipsDict.TryGetValue(_actor, out ctrlList))
        {
            ctrlList.Add(new TipCtrl(showTime, _content, _isBuff));
        }else
        {
            List<TipCtrl> newCtrllist = new List<TipCtrl>();
            newCtrllist.Add(new TipCtrl(showTime, _content, _isBuff));
            tipsDict[_actor] = newCtrllist;
        }
    }

    /// <summary>
    /// Returns a notice to the pool matching its kind. The flag must match the one used when the
    /// notice was obtained.
    /// </summary>
    public void Recyle(HeadUpNotice _notice, bool _isBuff)
    {
        if (_isBuff)
        {
            headUpNoTiceBuff_Pool.Recycle(_notice, false);
        }
        else
        {
            headUpNoTiceDeBuff_Pool.Recycle(_notice, false);
        }
    }

    private void UpdateCallBack(float _deltaTime)
    {
        TipCtrl ctrl = null;
        tempList = null;
        removeList.Clear();
        // Removals are collected in removeList and applied after the loop, because removing from a
        // Dictionary while enumerating its keys throws.
        foreach(Actor _actor in tipsDict.Keys)
        {
            if(_actor == null)
            {
                continue;
            }
            //怪死了
            if (_actor.ActorData.IsDead())
            {
                removeList.Add(_actor);
                continue;
            }
            tempList = tipsDict[_actor];
            if (tempList.Count < 1)
            {
                continue;
            }
            // Only the head of each queue is checked. Scheduled times in a queue are
            // non-decreasing, so the head is the earliest, and at most one notice per actor is
            // shown per tick.
            ctrl = tempList[0];
            if (ctrl.ShowTime < Time.time)
            {
                ShowAnTip(_actor, ctrl.Content, ctrl.isBuff);
                tempList.Remove(ctrl);
                if (tempList.Count == 0)
                {
                    // An emptied queue is removed. The actor's last scheduled time stays in
                    // lastShowTimeDict, so spacing still applies to later requests.
                    removeList.Add(_actor);
                }
            }
        }

        for(int i=0;i<removeList.Count;i++)
        {
            tipsDict.Remove(removeList[i]);
        }
    }

    private void ShowAnTip(Actor _actor, string _content, bool _isBuff)
    {
        HeadUpNotice notice = null;
        // Retries loading the prefab if it is missing, and logs and returns without showing
        // anything if it is still null.
        if (_isBuff)
        {
            if (headUpNoticeBuff_Prefab == null)
            {
                headUpNoticeBuff_Prefab = LocalAssetMgr.Instance.Load_UIPrefab("BuffHeadUpNotice", false, true);
            }
            if (headUpNoticeBuff_Prefab == null)
            {
                CatDebugger.Log(string.Format("It does not exist <color=yellow>BuffHeadUpNotice</color> !"));
                return;
            }
            notice = UI3DWidgetManager.Require<HeadUpNotice>(headUpNoTiceBuff_Pool, headUpNoticeBuff_Prefab);
        }
        else
        {
            if (headUpNoticeDeBuff_Prefab == null)
            {
                headUpNoticeDeBuff_Prefab = LocalAssetMgr.Instance.Load_UIPrefab("DeBuffHeadUpNotice", false, true);
            }
            if (headUpNoticeDeBuff_Prefab == null)
            {
                CatDebugger.Log(string.Format("It does not exist <color=yellow>DeBuffHeadUpNotice</color> !"));
                return;
            }
            notice = UI3DWidgetManager.Require<HeadUpNotice>(headUpNoTiceDeBuff_Pool, headUpNoticeDeBuff_Prefab);
        }
        // Shows the notice offsetY above the actor's mount point.
        Vector3 pos = _actor.MountPoint.transform.position + new Vector3(0, offsetY, 0);
        notice.StartUp(_actor, _content, _isBuff, pos);
    }
}
