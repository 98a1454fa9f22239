/*
 * Backs the guild detail view by reading the GuildModel registered with PersistentMgr. It forwards
 * apply and cancel requests for the guild the model currently holds as CurGuildSpecificInfo.
 */
using System;

/// <summary>
/// 玩家选择工会详情的业务类
/// </summary>
public class GuildInfoBiz : CatBizBase {
    private GuildModel model;
    public GuildInfoBiz(GuildListGroup _curGuildGroup)
    {
        model = Singleton<PersistentMgr>.Instance.GetInterface<GuildModel>();
        CurGuildGroup = _curGuildGroup;
    }

    public GuildListGroup CurGuildGroup;

    /// <summary>
    /// 返回对应的工会详情信息
    /// </summary>
    public GuildSpecificInfo SpecificInfo {
        // Read live on every access, so ApplyJoinGuild and CancelJoinGuild send the id of whatever
        // guild the model last stored, not one tied to CurGuildGroup.
        get { return model.CurGuildSpecificInfo; }
    }

    #region 公共方法

    /// <summary>
    /// 返回当前工会图标
    /// </summary>
    /// <param name="_icon"></param>
    /// <returns></returns>
    public string GetCurGuildIcon(int _icon)
    {
        return GuildBaseData.GetIconById(_icon);
    }
    #endregion

    #region 玩家申请工会

    public void ApplyJoinGuild(Action<bool> _callBack) {
        
        this.model.GuildRequestJoin(this.SpecificInfo.id, _callBack);

    }
    #endregion


    #region 玩家取消申请工会

    public void CancelJoinGuild(Action<bool> _callBack) {
        model.GuildCancelJoinRequest(SpecificInfo.id, _callBack);
    }

    #endregion
}
