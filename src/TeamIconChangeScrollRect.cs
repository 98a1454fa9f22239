/*
 * Splits the rows of icon groups into three queues for a list with a fixed number of slots. The
 * first rows, up to the slot count, are bound to the slots. The rest wait in a rear queue.
 * GetNextItem and GetLastItem shift one row at a time between the queues and keep upable and
 * downable in step with them. RefreshContent must run before either shift method.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TeamIconChangeScrollRect : InfiniteScrollRect
{
    /// <summary>
    /// Rows scrolled past the top, in display order; the last entry is the next one to come back.
    /// </summary>
    List<TeamIconGroupData> preteamIconGroupList = new List<TeamIconGroupData>();
    /// <summary>
    /// Rows currently bound to the slot components.
    /// </summary>
    List<TeamIconGroupData> currentteamIconGroupList = new List<TeamIconGroupData>();
    /// <summary>
    /// Rows not yet shown; the first entry is the next one to scroll in.
    /// </summary>
    List<TeamIconGroupData> rearteamIconGroupList = new List<TeamIconGroupData>();

    private List<TeamIconGroupData> teamIconGroupList;
    private Go_TeamIconGroup[] itemSlotArray;
    private TeamIconChangeWin parent;

    public void RefreshContent(List<TeamIconGroupData> _teamIconGroupList, TeamIconChangeWin _parent)
    {

        // The list is stored before the empty check, but an empty or null list leaves the queues
        // and slots from the previous refresh untouched.
        teamIconGroupList = _teamIconGroupList;
        if (teamIconGroupList == null || teamIconGroupList.Count < 1)
        {
            return;
        }

        parent = _parent;

        content.gameObject.SetActive(true);
        itemSlotArray = content.GetComponentsInChildren<Go_TeamIconGroup>(true);

        preteamIconGroupList.Clear();
        currentteamIconGroupList.Clear();

        // Example: 12 rows and 5 slots put rows 0–4 in current and rows 5–11 in rear, so upable is
        // true and downable is false.
        int _length = Mathf.Min(itemSlotArray.Length, teamIconGroupList.Count);
        currentteamIconGroupList.AddRange(teamIconGroupList.GetRange(0, _length));
        rearteamIconGroupList.Clear();
        if (teamIconGroupList.Count > itemSlotArray.Length)
        {
            rearteamIconGroupList.AddRange(teamIconGroupList.GetRange(itemSlotArray.Length, teamIconGroupList.Count - itemSlotArray.Length));
        }

        upable = rearteamIconGroupList.Count > 0;
        downable = preteamIconGroupList.Count > 0;

        InitteamIconGroupInfo();
    }

    private void InitteamIconGroupInfo()
    {
        // 把预设显示出来，从而可以获取到长宽高信息
        content.gameObject.SetActive(true);

        for (int i = 0; i < itemSlotArray.Length; i++)
        {
            if (i < teamIconGroupList.Count)
            {
                itemSlotArray[i].gameObject.SetActive(true);
                itemSlotArray[i].Init(teamIconGroupList[i], parent);
                InitPosition();
            }
            else
            {
                itemSlotArray[i].gameObject.SetActive(false);
            }
        }

        // Needs at least one slot component, and every row is taken to have the height of the
        // first slot.
        float _itemHeight = itemSlotArray[0].GetComponent<RectTransform>().sizeDelta.y;
        contentMinY = content.localPosition.y;
        // The scroll range is the total row height minus the viewport height, floored at 0.
        // Example: rows 100 high, 12 rows, viewport 450 gives contentMaxY = contentMinY + 750.
        contentMaxY = contentMinY + Mathf.Clamp(_itemHeight * teamIconGroupList.Count - mRectTransform.rect.height, 0, float.MaxValue);
    }

    public TeamIconGroupData GetNextItem()
    {
        // When rear is empty, no queue changes and a new empty TeamIconGroupData is returned.
        TeamIconGroupData temp = new TeamIconGroupData();
        if (rearteamIconGroupList.Count > 0)
        {
            // 可移除的数量
            temp = rearteamIconGroupList[0];
            rearteamIconGroupList.RemoveAt(0);
            currentteamIconGroupList.Add(temp);
            // Current keeps its size: one row enters at the tail and its head moves to the end of
            // pre.
            preteamIconGroupList.Add(currentteamIconGroupList[0]);
            currentteamIconGroupList.RemoveAt(0);
        }

        upable = rearteamIconGroupList.Count > 0;
        downable = preteamIconGroupList.Count > 0;
        return temp;
    }

    public TeamIconGroupData GetLastItem()
    {
        // This mirrors GetNextItem: it takes the tail of pre into the head of current and pushes
        // the tail of current onto the front of rear. It returns an empty group when pre is empty.
        TeamIconGroupData temp = new TeamIconGroupData();
        if (preteamIconGroupList.Count > 0)
        {
            temp = preteamIconGroupList[preteamIconGroupList.Count - 1];
            preteamIconGroupList.RemoveAt(preteamIconGroupList.Count - 1);
            currentteamIconGroupList.Insert(0, temp);

            rearteamIconGroupList.Insert(0, currentteamIconGroupList[currentteamIconGroupList.Count - 1]);
            currentteamIconGroupList.RemoveAt(currentteamIconGroupList.Count - 1);
        }

        upable = rearteamIconGroupList.Count > 0;
        downable = preteamIconGroupList.Count > 0;
        return temp;
    }
}
