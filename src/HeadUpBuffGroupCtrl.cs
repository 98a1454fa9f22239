/*
 * Shows an actor's active buffs as a row of icons above its head, driven by the buff manager's add
 * and delete events. Init subscribes to those events, and Reycle unsubscribes and returns every
 * icon and then the group itself to HeadUpBuffCtrlMgr. The list of icon controllers is kept
 * oldest-first. After each change, SortBuffIcon mirrors that list order into sibling order for the
 * GridLayoutGroup, and ConfineBuffIconQuanity hides the oldest icons beyond the configured limit.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class HeadUpBuffGroupCtrl : FollowGameObject
{
    private GridLayoutGroup grid;

    private Actor actor;
    /// <summary>
    /// Starts at 4 but is replaced in OnAwake by the "MaxHeadUpBuffIcon" config value.
    /// </summary>
    private int Max_BuffIcon_Count = 4;

    /// <summary>
    /// Icon controllers in display order: index 0 is the oldest, and the last entry is the most
    /// recently added or refreshed buff.
    /// </summary>
    private List<HeadUpBuffCtrl> buffCtrlList = new List<HeadUpBuffCtrl>();

    protected override void OnAwake()
    {
        base.OnAwake();

        Max_BuffIcon_Count = RefGeneral.GetIntValue("MaxHeadUpBuffIcon");
        grid = GetComponent<GridLayoutGroup>();
    }

    /// <summary>
    /// Must run before any buff event can reach this group, since the handlers and Reycle
    /// dereference actor. The inherited followObj and offset fields are set here to the actor's
    /// mount point and the given offset.
    /// </summary>
    public void Init(Actor _actor, Vector3 _offset)
    {
        actor = _actor;
        offset = _offset;
        followObj = actor.MountPoint;
        actor.ActorData.BuffMgr.AddBuffEvent += OnAddBuff;
        actor.ActorData.BuffMgr.DelBuffEvent += OnDelBuff;
    }

    /// <summary>
    /// Unsubscribes first, so no add or delete event can modify buffCtrlList while it is being
    /// emptied. The list is cleared after each icon is handed back, and then the group returns
    /// itself to the manager's pool.
    /// </summary>
    public void Reycle()
    {
        actor.ActorData.BuffMgr.AddBuffEvent -= OnAddBuff;
        actor.ActorData.BuffMgr.DelBuffEvent -= OnDelBuff;
        for (int i = buffCtrlList.Count - 1; i >= 0; i--)
        {
            HeadUpBuffCtrlMgr.ReycleHeadUpBuffCtrl(buffCtrlList[i]);
        }
        buffCtrlList.Clear();
        HeadUpBuffCtrlMgr.ReycleHeadUpBuffGroupCtrl(this);
    }

    /// <summary>
    /// Handles a duplicate buff id by moving its existing icon to the end of the list and
    /// re-initialising it, so a refreshed buff counts as newest and no second icon is created.
    /// </summary>
    private void OnAddBuff(BuffEffect _buff, bool _showTip)
    {
        for (int i = 0; i < buffCtrlList.Count; i++)
        {
            if (_buff.Refdata.Id == buffCtrlList[i].BuffId)
            {
                HeadUpBuffCtrl _ctrl = buffCtrlList[i];
                buffCtrlList.Remove(_ctrl);
                buffCtrlList.Add(_ctrl);
                _ctrl.Init(_buff.Refdata.Id);
                SortBuffIcon();
                ConfineBuffIconQuanity(Max_BuffIcon_Count);
                return;
            }
        }
        // For a new buff id, a pooled icon is fetched and parented under the grid. Its local z,
        // scale and rotation are reset so a reused icon does not carry transforms from its
        // previous parent.
        HeadUpBuffCtrl ctrl = HeadUpBuffCtrlMgr.RequireHeadBuffCtrl(_buff.Refdata.Id);
        buffCtrlList.Add(ctrl);
        ctrl.transform.SetParent(grid.transform);
        ctrl.transform.localPosition = new Vector3(ctrl.transform.localPosition.x, ctrl.transform.localPosition.y, 0);
        ctrl.transform.localScale = Vector3.one;
        ctrl.transform.localRotation = Quaternion.identity;
        SortBuffIcon();
        ConfineBuffIconQuanity(Max_BuffIcon_Count);
    }

    /// <summary>
    /// Scans from the end and stops at the first match, so only one icon is removed per delete
    /// event. Sorting and the count limit are re-applied even when no icon matched.
    /// </summary>
    private void OnDelBuff(BuffEffect _buff, bool _showTip)
    {
        for (int i = buffCtrlList.Count - 1; i >= 0; i--)
        {
            if (_buff.Refdata.Id == buffCtrlList[i].BuffId)
            {
                buffCtrlList[i].Reycle();
                buffCtrlList.Remove(buffCtrlList[i]);
                break;
            }
        }
        SortBuffIcon();
        ConfineBuffIconQuanity(Max_BuffIcon_Count);
    }

    //超过数量显示时，不受计数影响
    private void ConfineBuffIconQuanity(int _count)
    {
        // Number of oldest icons to hide. For example, 6 icons with a limit of 4 gives 2, so
        // indices 0 and 1 are hidden and 2 to 5 are shown. With 3 icons the value is -1, which is
        // clamped to 0, so every icon is shown.
        int _tyx = buffCtrlList.Count - _count;
        _tyx = Mathf.Clamp(_tyx, 0, buffCtrlList.Count);
        for (int i = 0; i < buffCtrlList.Count; i++)
        {
            if (i >= _tyx)
            {
                buffCtrlList[i].gameObject.SetActive(true);
            }
            else
            {
                buffCtrlList[i].gameObject.SetActive(false);
            }
        }
    }

    //排序:最新的排到后面
    private void SortBuffIcon()
    {
        // Sets each icon's sibling index to its list position, so the grid lays the icons out
        // oldest to newest. Entries that are null, or whose transform is null, are skipped.
        for (int i = 0; i < buffCtrlList.Count; i++)
        {
            if (buffCtrlList[i] != null && buffCtrlList[i].transform != null)
            {
                buffCtrlList[i].transform.SetSiblingIndex(i);
            }
        }
    }
}
