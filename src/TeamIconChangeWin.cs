/*
 * Window for picking the team head icon. When it opens, it packs the sorted hero ids into rows of
 * five and hands the rows to the scroll rect. Cells call back into SendSetPlayerRoleHeadIcon,
 * which forwards to the biz object created in AddSubscribe.
 */
using System.Collections.Generic;
using UnityEngine;

public class TeamIconChangeWin : UIBaseWindow , IEscapeClickHandler
{
    TeamIconChangeBiz biz;
    private TeamIconChangeScrollRect teamIconChangeScrollRect;

    private List<int> HeroList = new List<int>();

    protected override void OnInitGUI()
    {
        base.OnInitGUI();

        teamIconChangeScrollRect = UGUITool.GetChildControl<TeamIconChangeScrollRect>(gameObject, "Go_TeamIconChange/Go_ScrollRect");
    }

    protected override void OnPreOpen()
    {
        base.OnPreOpen();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();

        List<int> allHeroList = HeroModule.BizHero.SortOriginalHeroList();
        // Example: 12 heroes give CeilToInt(2.4) = 3 rows.
        int heroRowCount = Mathf.CeilToInt(allHeroList.Count / 5.0f);

        List<TeamIconGroupData> teamIconGroupList = new List<TeamIconGroupData>();
        for (int i = 0; i < heroRowCount; i++)
        {
            TeamIconGroupData teamIconData = new TeamIconGroupData();
            teamIconData.heroIconIdArray = new int[5];
            for (int j = 0; j < 5; j++)
            {
                // Slots past the end of the hero list keep the array's default 0. A cell given 0
                // hides itself, so the last row shows only the remaining heroes.
                if (i * 5 + j < allHeroList.Count)
                {
                    teamIconData.heroIconIdArray[j] = allHeroList[(i * 5) + j];
                }
            }
            teamIconGroupList.Add(teamIconData);
        }

        teamIconChangeScrollRect.RefreshContent(teamIconGroupList, this);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
    }

    protected override void AddSubscribe()
    {
        biz = new TeamIconChangeBiz();
    }

    /// <summary>
    /// Returns true only when the window was open and has been closed, which marks the escape as
    /// handled.
    /// </summary>
    public bool OnEscapeClick()
    {
        if(windowState == WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow("TeamIconChangeWin");
            return true;
        }
        return false;
    }

    public void SendSetPlayerRoleHeadIcon(int _iconId)
    {
        biz.SetPlayerRoleHeadIcon(_iconId);
    }
}
