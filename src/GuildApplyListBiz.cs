/*
 * Sits between the guild-join screen and GuildModel, pointing CurguildList at whichever model list
 * the latest successful query produced: recommended, searched or already-applied guilds. Each
 * query stores the caller's callback in its own field and asks the model, passing a private
 * handler. On success that handler repoints CurguildList and then calls back with true. Only the
 * next-page path also reports failure with false and refreshes LastGuildSpecificInfo.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 推荐工会的业务类
/// </summary>
public class GuildApplyListBiz : CatBizBase {
    /// <summary>
    /// Assigned a model list reference rather than a copy, so changes the model makes to that list
    /// show through here.
    /// </summary>
    public List<GuildSpecificInfo> CurguildList;

    private GuildModel mode;

    private Action<bool> queryGuildAlreadyApplyListCallBack;
    public GuildApplyListBiz(GuildModel _mode)
    {
        this.mode = _mode;
        this.CurguildList = this.mode.ApplyInfoList;
        // The guard avoids indexing an empty list; with no entries, LastGuildSpecificInfo stays at
        // its default.
        if (CurguildList.Count != 0)
        {
            this.LastGuildSpecificInfo = this.CurguildList[this.CurguildList.Count - 1];
        }
    }

    /// <summary>
    /// 返回当前工会图标
    /// </summary>
    /// <param name="_icon"></param>
    /// <returns></returns>
    public string GetCurGuildIcon(int _icon) {
        return GuildBaseData.GetIconById(_icon);
    }

    /// <summary>
    /// 返回获取新推荐的数量
    /// </summary>
    /// <returns></returns>
    public int GetNewRecommendNum() {
        return this.mode.NewRecommendNum;
    }

    #region 请求推荐工会

    private void QueryGuildApplyListCallBack(bool _isOk) {
        // On failure this caller's callback is not invoked.
        if (_isOk)
        {
            this.CurguildList = this.mode.ApplyInfoList;
            if (this.queryGuildApplyListCallBack != null) {
                queryGuildApplyListCallBack(true);
            }
        }
    }

    private Action<bool> queryGuildApplyListCallBack;
    /// <summary>
    /// 请求工会申请列表
    /// </summary>
    public void QueryGuildApplyList(int _pageIndex,Action<bool> _callBack)
    {
        this.queryGuildApplyListCallBack = _callBack;
        mode.GuildQueryRecommendList(_pageIndex, QueryGuildApplyListCallBack);
    }
    #endregion

    #region 请求下一页
    private Action<bool> queryNextGuildApplyListCallBack;

    public void QueryNextGuildApplyList(Action<bool> _callBack) {
        // Requests the page one past the model's PageIndex. GuildApplyScrollView.NextRefreshList
        // then takes the last GetNewRecommendNum entries of the list as the new rows.
        int nextPageIndex = this.mode.PageIndex + 1;
        this.queryNextGuildApplyListCallBack = _callBack;
        mode.GuildQueryRecommendList(nextPageIndex, QueryNextGuildApplyListCallBack);
    }

    private void QueryNextGuildApplyListCallBack(bool _isOk)
    {
        if (_isOk)
        {
            this.CurguildList = this.mode.ApplyInfoList;
            if (CurguildList.Count != 0)
            {
                this.LastGuildSpecificInfo = this.CurguildList[this.CurguildList.Count - 1];
            }
            if (queryNextGuildApplyListCallBack != null)
            {
                queryNextGuildApplyListCallBack(true);
            }
        }
        else
        {
            if (queryNextGuildApplyListCallBack != null)
            {
                queryNextGuildApplyListCallBack(false);
            }
        } 
    }

    #endregion

    #region 通过名称查询工会
    Action<bool> queryGuildByNameCallBack;

    private void QueryGuildByNameCallBack(bool _isOk) {
        if (_isOk)
        {
            // Search results replace the list shown; LastGuildSpecificInfo is left as it was.
            this.CurguildList = this.mode.SearchInfoList;
            if (queryGuildByNameCallBack != null)
            {
                queryGuildByNameCallBack(true);
            }
        }
    }
    public void QueryGuildByName(string _nameOrId, Action<bool> _callBack)
    {
        this.queryGuildByNameCallBack = _callBack;
        this.mode.QueryGuildSearchByNameOrId(_nameOrId, this.QueryGuildByNameCallBack);
    }

    public GuildSpecificInfo LastGuildSpecificInfo;

    #endregion


    #region 请求工会简略信息

    public void QueryGuildSpecificInfo(GuildSpecificInfo _info,Action<bool> _callBack) {
        // Passes the caller's callback straight to the model; CurguildList is not touched.
        this.mode.QuerySpecificInfo(_info, _callBack);
    }

    #endregion


    #region 请求已经申请的工会
    private void QueryGuildAlreadyApplyCallBack(bool _isOk)
    {
        if (_isOk)
        {
            // On success the already-applied list replaces what is shown. A failure does not call
            // back.
            this.CurguildList = this.mode.AlreadyApplyInfoList;
            if (this.queryGuildAlreadyApplyListCallBack != null)
            {
                queryGuildAlreadyApplyListCallBack(true);
            }
        }
    }
    public void QueryGuildAlreadyApplyList(Action<bool> _callBack)
    {
        queryGuildAlreadyApplyListCallBack = _callBack;
        mode.GuildQueryMyJoinRequestList(QueryGuildAlreadyApplyCallBack);
    }
    #endregion
}
