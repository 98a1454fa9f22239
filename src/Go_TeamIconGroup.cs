/*
 * Shows one row of up to five team icons in a recycled scroll list. Awake attaches a
 * TeamIconItemControl to each of the first five children. The scroll callbacks pull group data and
 * hide the row when its heroIconIdArray is null.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 队伍头像Item组
/// </summary>
public class Go_TeamIconGroup : TeamIconGroupInfiniteItem
{
    TeamIconItemControl[] Go_TeamIconItemArray = new TeamIconItemControl[5];
    protected override void Awake()
    {
        base.Awake();

        for (int i = 0; i < Go_TeamIconItemArray.Length; i++)
        {
            Go_TeamIconItemArray[i] = UGUITool.AddMissingComponent<TeamIconItemControl>(transform.GetChild(i).gameObject);
        }
    }

    TeamIconChangeWin parent;
    /// <summary>
    /// Each ID goes to the control at the same index, so the array must hold at most five IDs. The
    /// parent is kept for the scroll callbacks.
    /// </summary>
    public void Init(TeamIconGroupData _data, TeamIconChangeWin _parent)
    {
        parent = _parent;
        for (int i = 0; i < _data.heroIconIdArray.Length; i++)
        {
            Go_TeamIconItemArray[i].Init(_data.heroIconIdArray[i], _parent);
        }
    }

    public override void DoFirstToLast()
    {
        base.DoFirstToLast();

        TeamIconGroupData data = teamIconChangeScrollRect.GetNextItem();

        // A null icon array marks a slot with no group, so the row is hidden instead of
        // initialized.
        if (data.heroIconIdArray == null)
        {
            this.gameObject.SetActive(false);
        }
        else
        {
            this.gameObject.SetActive(true);
            Init(data, parent);
        }
    }

    public override void DoLastToFirst()
    {
        base.DoLastToFirst();

        TeamIconGroupData data = teamIconChangeScrollRect.GetLastItem();

        if (data.heroIconIdArray == null)
        {
            this.gameObject.SetActive(false);
        }
        else
        {
            this.gameObject.SetActive(true);
            Init(data, parent);
        }
    }
}
