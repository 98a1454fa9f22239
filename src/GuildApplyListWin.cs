/*
 * A window that lists guilds to apply to, with a name search and two filter buttons that all feed
 * one scroll view. Listeners are added in OnAfterOpen and removed in OnPreClose, which also
 * reopens GuildNotJoinWin, so closing this window returns to that one. Each button sends a query
 * through the biz object, and the matching callback refreshes the scroll view only when the query
 * succeeded. IsSearch tells the shared list-query callback whether a search or the filter button
 * started it, because only the filter button changes which filter button is visible.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuildApplyListWin : UIBaseWindow, IEscapeClickHandler
{
    private Button btnClose;

    private GameObject goSearch;
    private InputField ipfAccount;
    private Button btnSearch;
    private Button btnFilterAll;
    private Button btnFilterApplied;

    private GameObject goRankList;
    private GuildApplyScrollView guildApplyScrollView;

    private GuildApplyListBiz Biz;
    /// <summary>
    /// This is set to true by a search and to false by either filter button, and it is read only in
    /// QueryGuildApplyListCallBack.
    /// </summary>
    private bool IsSearch = false;

    protected override void OnInitGUI()
    {
        base.OnInitGUI();
        btnClose = UGUITool.GetChildControl<Button>(gameObject, "Btn_Close");

        goSearch = transform.Find("Go_Search").gameObject;
        ipfAccount = UGUITool.GetChildControl<InputField>(goSearch, "Ipf_Account");
        btnSearch = UGUITool.GetChildControl<Button>(goSearch, "Btn_Search");
        btnFilterAll = UGUITool.GetChildControl<Button>(goSearch, "Btn_FilterAll");
        btnFilterApplied = UGUITool.GetChildControl<Button>(goSearch, "Btn_FilterApplied");

        goRankList = transform.Find("Go_RankList").gameObject;
        guildApplyScrollView = goRankList.GetComponent<GuildApplyScrollView>();
    }

    protected override void OnAfterOpen()
    {
        base.OnAfterOpen();
        btnClose.onClick.AddListener(BtnCloseOnClick);
        btnSearch.onClick.AddListener(BtnSearchOnClick);
        btnFilterAll.onClick.AddListener(BtnFilterAllOnClick);
        btnFilterApplied.onClick.AddListener(BtnFilterAppliedOnClick);
    }

    protected override void OnPreClose()
    {
        base.OnPreClose();
        btnClose.onClick.RemoveAllListeners();
        btnSearch.onClick.RemoveAllListeners();
        btnFilterAll.onClick.RemoveAllListeners();
        btnFilterApplied.onClick.RemoveAllListeners();
        Singleton<UIWindowController>.Instance.OpenWindow("GuildNotJoinWin");
    }

    protected override void AddSubscribe()
    {
        base.AddSubscribe();
        // The scroll view is bound to the same biz object whose queries later refresh it, so the
        // list always shows the biz's latest result.
        Biz = windowBiz as GuildApplyListBiz;

        guildApplyScrollView.InitInfo(Biz);
        guildApplyScrollView.RefreshList();
    }

    private void InitInfo()
    {
        BtnChange(true);
    }

    private void BtnChange(bool _isAll)
    {
        // Only one filter button is visible at a time. After the full list loads, the "applied"
        // button shows; after the applied list loads, the "all" button shows.
        btnFilterAll.gameObject.SetActive(_isAll);
        btnFilterApplied.gameObject.SetActive(!_isAll);
    }

    private void BtnCloseOnClick()
    {
        Singleton<UIWindowController>.Instance.CloseWindow("GuildApplyListWin");
    }

    private void BtnSearchOnClick()
    {
        IsSearch = true;
        string inputQuery = ipfAccount.text;
        // An empty search box falls back to the full list query. IsSearch stays true, so the
        // filter buttons keep their current state.
        if (string.IsNullOrEmpty(inputQuery))
        {
            Biz.QueryGuildApplyList(0, QueryGuildApplyListCallBack);
        }
        else
        {
            Biz.QueryGuildByName(inputQuery, QueryGuildByNameCallBack);
        }
    }

    private void QueryGuildByNameCallBack(bool _isOk)
    {
        if (_isOk)
        {
            guildApplyScrollView.RefreshList();
        }
    }

    private void BtnFilterAllOnClick()
    {
        IsSearch = false;
        Biz.QueryGuildApplyList(0, QueryGuildApplyListCallBack);
    }

    private void QueryGuildApplyListCallBack(bool _isOk)
    {
        if (_isOk)
        {
            // A search that fell back to the full list refreshes the rows but leaves the filter
            // buttons as they were.
            if (!IsSearch)
            {
                BtnChange(false);
            }
            guildApplyScrollView.RefreshList();
        }
    }

    private void BtnFilterAppliedOnClick()
    {
        IsSearch = false;
        Biz.QueryGuildAlreadyApplyList(QueryGuildAlreadyApplyCallBack);
    }

    private void QueryGuildAlreadyApplyCallBack(bool _isOk)
    {
        if (_isOk)
        {
            BtnChange(true);
            guildApplyScrollView.RefreshList();
        }
    }

    #region ESC返回
    public bool OnEscapeClick()
    {
        // The window closes by its type name only while it is fully open. Returning false lets the
        // escape key go to another handler.
        if (this.windowState == UIBaseWindow.WindowState.Opened)
        {
            Singleton<UIWindowController>.Instance.CloseWindow(this.GetType().Name);
            return true;
        }
        return false;
    }
    #endregion
}
