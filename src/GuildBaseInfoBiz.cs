/*
 * Holds a guild's basic data types and the business layer a guild screen uses to read guild info,
 * list and sort members, and send member actions. GuildBaseInfoBiz reads guild values through
 * IGuildData on every access and turns GuildModel change notifications into its own parameterless
 * events. For each request, a Request method checks the caller's cached job and stores the
 * caller's callback in a field. It then hands a private wrapper to IGuildMember or FriendModel.
 * When that wrapper runs, it raises the refresh events and then the stored callback. The
 * constructor's GuildModel subscriptions are removed in OnDispose.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

#region struct define

// 工会入会条件
public struct JoinRequirement
{
    /// <summary>
    /// Minimum level and power a guild asks of applicants; new JoinRequirement(), as used below,
    /// leaves both at 0.
    /// </summary>
    public int level;
    public int power;


    public JoinRequirement( int _level, int _power )
    {
        level = _level;
        power = _power;
    }
}


//工会基本信息
public struct GuildBaseData
{
    public string Name;
    public int Id;
    public int Icon;
    public int Level;
    public int Exp;
    public GuildJobName GuildJobNames;
    public string Declaration;
    public JoinRequirement Requirement;
    public string Notice;


    /// <summary>
    /// A newly created guild starts at level 1 with 0 exp, empty texts and a zero requirement;
    /// because GuildJobName receives empty strings, all four job titles fall back to their
    /// localized defaults.
    /// </summary>
    public GuildBaseData( string _name, int _id, int _icon )
    {
        Name = _name;
        Id = _id;
        Icon = _icon;
        Level = 1;
        Exp = 0;
        GuildJobNames = new GuildJobName( string.Empty, string.Empty, string.Empty, string.Empty );
        Declaration = string.Empty;
        Requirement = new JoinRequirement();
        Notice = string.Empty;
    }


    /// <summary>
    /// Sets every field to the constructor's defaults and clears Name, Id and Icon. As a struct
    /// method, it changes only the variable it is called on, not a copy already handed out.
    /// </summary>
    public void Reset()
    {
        Name = string.Empty;
        Id = 0;
        Icon = 0;
        Level = 1;
        Exp = 0;
        GuildJobNames = new GuildJobName( string.Empty, string.Empty, string.Empty, string.Empty );
        Declaration = string.Empty;
        Requirement = new JoinRequirement();
        Notice = string.Empty;
    }


    /// <summary>
    /// Turns a numeric icon id into an icon name, e.g. id 7 gives "GuildIcon_7";
    /// GuildBaseInfoBiz.getGuildIconById forwards here.
    /// </summary>
    public static string GetIconById( int _id )
    {
        return "GuildIcon_" + _id.ToString();
    }
}

//工会职位自定义名称
public struct GuildJobName
{
    public string PresidentName;
    public string VicePresidentName;
    public string EliteName;
    public string NormalName;


    /// <summary>
    /// Each argument equal to string.Empty is replaced by the localized default title for that
    /// rank; custom names pass through unchanged, and a null argument is not equal to string.Empty
    /// so it is kept as null.
    /// </summary>
    public GuildJobName( string _name01, string _name02, string _name03, string _name04 )
    {
        PresidentName = _name01 != string.Empty ? _name01 : GameMessage.GetLang( "GuildJobLeader" );
        VicePresidentName = _name02 != string.Empty ? _name02 : GameMessage.GetLang( "GuildJobViceLeader" );
        EliteName = _name03 != string.Empty ? _name03 : GameMessage.GetLang( "GuildJobElite" );
        NormalName = _name04 != string.Empty ? _name04 : GameMessage.GetLang( "GuildJobNormal" );
    }
}
#endregion


/// <summary>
/// 工会基本信息业务逻辑处理
/// </summary>
public class GuildBaseInfoBiz : CatBizBase
{
    // 各项事件委托
    public delegate void GuildBaseInfoHandler();
    /// <summary>
    /// MemberInfoRefreshEvent is raised with operationPlayerId, the member last chosen through
    /// TryOperatePlayer, not with the id a request was sent for.
    /// </summary>
    public delegate void GuildMemberInfoHandler( int _playerId );
    public event GuildBaseInfoHandler GuildNameChangedEvent;
    public event GuildBaseInfoHandler GuildIconChangedEvent;
    public event GuildBaseInfoHandler GuildNoticeChangedEvent;
    public event GuildBaseInfoHandler GuildJobNameChangeEvent;
    public event GuildBaseInfoHandler SetOperatePlayerEvent;
    public event GuildBaseInfoHandler DemisePresidentEvent;
    public event GuildMemberInfoHandler MemberInfoRefreshEvent;



    // 回掉函数
    private Action<bool> addFriendCallBack;
    /// <summary>
    /// Each field holds the caller's callback for the latest request of its kind; a newer request
    /// overwrites it, so a wrapper always forwards to whichever callback was stored last.
    /// </summary>
    private Action<bool> kickMemberCallBack;
    private Action<bool> appointJobCallBack;
    private Action<bool> demisePresidentCallBack;
    private Action<bool> renameJobCallBack;
    private Action<bool> exitGuildCallBack;

    //数据
    private GuildModel guildModel;
    private FriendModel friendModel;

    //数据接口
    private IGuildData guildData;
    private IGuildMember guildMember;

    //自己的帮会信息
    private GuildMember myGuildMemberInfo;



    #region 属性

    public string guildName
    {
        // Each property calls GetGuildBaseData() again on every read, so values follow the data
        // source rather than a copy kept here.
        get { return guildData.GetGuildBaseData().Name; }
    }


    public string guildIcon
    {
        get { return getGuildIconById( guildData.GetGuildBaseData().Icon ); }
    }


    public int guildId
    {
        get { return guildData.GetGuildBaseData().Id; }
    }


    public int guildLevel
    {
        get { return guildData.GetGuildBaseData().Level; }
    }


    public int guildExp
    {
        get { return guildData.GetGuildBaseData().Exp; }
    }


    public GuildJobName guildJobName
    {
        get { return guildData.GetGuildBaseData().GuildJobNames; }
    }


    public string guildAnno
    {
        get { return guildData.GetGuildBaseData().Declaration; }
    }


    public string guildNotice
    {
        get { return guildData.GetGuildBaseData().Notice; }
    }


    /// <summary>
    /// Set only through TryOperatePlayer or directly by callers; the kick, appoint and demise
    /// wrappers read it when raising MemberInfoRefreshEvent.
    /// </summary>
    public int operationPlayerId { get; set; }
    #endregion


    #region 初始化
    public GuildBaseInfoBiz()
    {
        // All four services are looked up once from PersistentMgr and kept for the object's
        // lifetime.
        friendModel = Singleton<PersistentMgr>.Instance.GetInterface<FriendModel>();
        guildModel = Singleton<PersistentMgr>.Instance.GetInterface<GuildModel>();
        guildData = Singleton<PersistentMgr>.Instance.GetInterface<IGuildData>();
        guildMember = Singleton<PersistentMgr>.Instance.GetInterface<IGuildMember>();

        int myPlayerId = Singleton<CharacterMgr>.Instance.PlayerId.Value;
        // Snapshot of the local player's own membership; the permission checks read it, and it is
        // refreshed only after a successful demise.
        myGuildMemberInfo = guildData.GetGuildMemberData( myPlayerId );

        // These four subscriptions must stay paired with the removals in OnDispose, or the model
        // keeps this object alive and keeps calling it.
        guildModel.GuildNameChanged += OnGuildNameChange;
        guildModel.GuildIconChanged += OnGuildIconChange;
        guildModel.GuildNoticeChanged += OnGuildAnnoChange;
        guildModel.GuildJobRenameEvent += OnGuildJobNameChange;    // 职位名称修改事件
    }

    #endregion


    #region 回掉

    /// <summary>
    /// 添加好友回掉
    /// </summary>
    /// <param name="_ok"></param>
    private void AddFriendCallBack( bool _ok )
    {
        // 好友申请数据限制,已在好友模块做了处理
        if( _ok )
        {
        }
    }


    /// <summary>
    /// 开除成员回掉
    /// </summary>
    /// <param name="_ok"></param>
    private void KickMemberCallBack( bool _ok )
    {
        // The refresh event is raised whether or not the kick succeeded, and before the caller's
        // callback, so listeners update before the caller reacts.
        if( _ok )
        {
        }

        // 帮会成员列表变化事件
        if( MemberInfoRefreshEvent != null )
            MemberInfoRefreshEvent( operationPlayerId );

        if( kickMemberCallBack != null )
        {
            kickMemberCallBack( _ok );
        }

    }


    /// <summary>
    /// 任命职位回掉
    /// </summary>
    /// <param name="_ok"></param>
    private void AppointJobCallBack( bool _ok )
    {
        if( _ok )
        {
        }

        // 帮会成员列表变化事件
        if( MemberInfoRefreshEvent != null )
            MemberInfoRefreshEvent( operationPlayerId );

        if( appointJobCallBack != null )
        {
            appointJobCallBack( _ok );
        }
    }


    /// <summary>
    /// 禅让回掉
    /// </summary>
    /// <param name="_ok"></param>
    private void DemisePresidentCallBack( bool _ok )
    {
        // A successful demise changes the local player's own job, so the snapshot is reloaded to
        // keep later IsManager and permission checks current.
        if( _ok )
        {
            //禅让成功之后 刷新自己的数据
            int myPlayerId = Singleton<CharacterMgr>.Instance.PlayerId.Value;
            myGuildMemberInfo = guildData.GetGuildMemberData( myPlayerId );
        }

        // 修改职位事件
        if( DemisePresidentEvent != null )
            DemisePresidentEvent();

        // 帮会成员列表变化事件
        if( MemberInfoRefreshEvent != null )
            MemberInfoRefreshEvent( operationPlayerId );

        if( demisePresidentCallBack != null )
        {
            demisePresidentCallBack( _ok );
        }
    }


    /// <summary>
    /// 退出帮会回掉
    /// </summary>
    /// <param name="_ok"></param>
    private void ExitGuildCallBack( bool _ok )
    {
        // Forwards the result only; no guild event is raised here.
        if( _ok )
        {

        }

        if( exitGuildCallBack != null )
        {
            exitGuildCallBack( _ok );
        }
    }


    /// <summary>
    /// Drops the model's sender and args and re-raises as a parameterless event for this class's
    /// listeners.
    /// </summary>
    private void OnGuildNameChange( object _obj, EventArgs e )
    {
        if( GuildNameChangedEvent != null )
          GuildNameChangedEvent();
    }


    private void OnGuildIconChange( object _obj, EventArgs e )
    {
        if( GuildIconChangedEvent != null )
            GuildIconChangedEvent();
    }


    private void OnGuildAnnoChange( object _obj, EventArgs e )
    {
        if( GuildNoticeChangedEvent != null )
            GuildNoticeChangedEvent();
    }


    private void OnGuildJobNameChange()
    {
        if( GuildJobNameChangeEvent != null )
            GuildJobNameChangeEvent();
    }


    /// <summary>
    /// 界面销毁的时候
    /// </summary>
    protected override void OnDispose()
    {
        // 移除事件
        guildModel.GuildNameChanged -= OnGuildNameChange;
        // Removes exactly the handlers added in the constructor before base cleanup runs.
        guildModel.GuildIconChanged -= OnGuildIconChange;
        guildModel.GuildNoticeChanged -= OnGuildAnnoChange;
        guildModel.GuildJobRenameEvent -= OnGuildJobNameChange;    // 职位名称修改事件

        base.OnDispose();
    }

    #endregion



    #region 功能接口

    /// <summary>
    /// 是否有管理权限
    /// </summary>
    /// <returns></returns>
    public bool IsManager()
    {
        // True for any job whose enum value is below Elite, judged from the cached snapshot, not
        // fresh data.
        return myGuildMemberInfo.Job < GuildJob.Elite;
    }


    /// <summary>
    /// 判断帮会成员是否是自己
    /// </summary>
    /// <param name="_playerId"></param>
    /// <returns></returns>
    public bool IsSelf( int _playerId )
    {
        return _playerId == Singleton<CharacterMgr>.Instance.PlayerId.Value;
    }


    /// <summary>
    /// 试图设置操作玩家的数据
    /// </summary>
    /// <param name="_playerId"></param>
    /// <returns></returns>
    public bool TryOperatePlayer( int _playerId )
    {
        // Selecting yourself is refused: it returns false, raises no event and leaves
        // operationPlayerId unchanged.
        if( IsSelf( _playerId ) )
        {
            return false;
        }

        operationPlayerId = _playerId;
        if( SetOperatePlayerEvent != null )
            SetOperatePlayerEvent();
        return true;
    }


    /// <summary>
    /// 获取职位自定义名称
    /// </summary>
    /// <param name="_job"></param>
    /// <returns></returns>
    public string GetGuildJobName( GuildJob _job )
    {
        string jobName = string.Empty;
        // A job outside these four cases returns string.Empty.
        switch( _job )
        {
            case GuildJob.President:
            {
                GuildBaseData _data = guildData.GetGuildBaseData();
                jobName = _data.GuildJobNames.PresidentName;
            }
                break;
            case GuildJob.VicePresident:
            {
                GuildBaseData _data = guildData.GetGuildBaseData();
                jobName = _data.GuildJobNames.VicePresidentName;
            }
                break;
            case GuildJob.Elite:
            {
                GuildBaseData _data = guildData.GetGuildBaseData();
                jobName = _data.GuildJobNames.EliteName;
            }
                break;
            case GuildJob.Normal:
            {
                GuildBaseData _data = guildData.GetGuildBaseData();
                jobName = _data.GuildJobNames.NormalName;
            }
                break;
        }

        return jobName;
    }


    /// <summary>
    /// 获取帮会人数信息
    /// </summary>
    /// <returns></returns>
    public int GetGuildMemberCount()
    {
        return guildData.GetGuildMemberCount();
    }


    /// <summary>
    /// 获取帮会成员列表
    /// </summary>
    /// <returns></returns>
    public List<GuildMember> GetGuildMemberList()
    {
        // Looks up each member id one by one, then sorts the list in place before returning it; an
        // empty id list gives an empty list.
        List<int> allMember = guildData.GetAllGuildMember();
        List<GuildMember> memberList = new List<GuildMember>();
        for( int i = 0; i < allMember.Count; i++ )
        {
            memberList.Add( GetGuildMember( allMember[i] ) );
        }

        SortGuildMember( memberList );
        return memberList;
    }


    /// <summary>
    /// 获取帮会成员信息
    /// </summary>
    /// <param name="_playerId"></param>
    /// <returns></returns>
    public GuildMember GetGuildMember( int _playerId )
    {
        return guildData.GetGuildMemberData( _playerId );
    }


    /// <summary>
    /// 获取帮会人员操作项列表
    /// </summary>
    /// <param name="_me"></param>
    /// <param name="_target"></param>
    /// <returns></returns>
    public static List<GuildMemberOperation> GetMemberOperationFunctionList( GuildJob _me, GuildJob _target, bool _isFriend )
    {
        // Builds the actions one member may offer on another, comparing GuildJob values where a
        // lower value ranks higher.
        List<GuildMemberOperation> operationList = new List<GuildMemberOperation>();

        // 添加好友
        if( !_isFriend )
            operationList.Add( GuildMemberOperation.AddFriend );
        // 踢出帮会
        bool canKick = _me <= GuildJob.VicePresident && _me < _target;
        if( canKick )
            operationList.Add( GuildMemberOperation.KickOut );

        // 禅让会长
        bool canDemise = _me == GuildJob.President && _target != GuildJob.President;
        if( canDemise )
            operationList.Add( GuildMemberOperation.Demise );

        // 任命副会长
        bool canAppintVP = _me <= GuildJob.VicePresident && _target > _me && _target != GuildJob.VicePresident;
        if( canAppintVP )
        {
            operationList.Add( GuildMemberOperation.AppointVicePresident );
        }

        // 任命精英
        bool canAppintElite = _me <= GuildJob.VicePresident && _target > _me && _target != GuildJob.Elite;
        if( canAppintElite )
        {
            operationList.Add( GuildMemberOperation.AppointElite );
        }

        // 任命普通
        bool canAppintNormal = _me <= GuildJob.VicePresident && _target > _me && _target != GuildJob.Normal;
        if( canAppintNormal )
        {
            operationList.Add( GuildMemberOperation.AppointNormal );
        }
        return operationList;
    }
    

    /// <summary>
    /// 请求添加好友
    /// </summary>
    /// <param name="_playerId"></param>
    /// <param name="_callBack"></param>
    public void RequestAddFriend( int _playerId, Action<bool> _callBack )
    {
        // Ids of 0 or below return at once, without calling the service or the callback.
        if( _playerId <= 0 )
            return;

        addFriendCallBack = _callBack;
        friendModel.AddFriend( _playerId, AddFriendCallBack );
    }


    /// <summary>
    /// 请求开除会员
    /// </summary>
    /// <param name="_callBack"></param>
    public void RequestKickMember( int _playerId, Action<bool> _callBack )
    {
        if( _playerId <= 0 )
            return;

        // 权限判定
        if( myGuildMemberInfo.Job != GuildJob.President && myGuildMemberInfo.Job != GuildJob.VicePresident )
            return;

        kickMemberCallBack = _callBack;
        guildMember.RequestKickMember( _playerId, KickMemberCallBack );
    }


    /// <summary>
    /// 请求任命职位
    /// </summary>
    /// <param name="_playerId"></param>
    /// <param name="_job"></param>
    /// <param name="_callBack"></param>
    public void RequestAppointJob( int _playerId, GuildJob _job, Action<bool> _callBack )
    {
        if( _playerId <= 0 )
            return;

        // Only the president may appoint; others return silently.
        if( myGuildMemberInfo.Job != GuildJob.President )
            return;

        // Only VicePresident and Elite have a configured cap. For any other job the limit stays
        // int.MaxValue and the count stays 0, so the check below passes.
        int jobLimit = int.MaxValue;
        int curJobCount = 0;
        switch( _job )
        {
            case GuildJob.VicePresident:
                jobLimit = RefGeneral.GetIntValue( "GuildViceLeaderMax", 0 );
                curJobCount = guildData.GetGuildMemberCountByJob( _job );
                break;
            case GuildJob.Elite:
                jobLimit = RefGeneral.GetIntValue( "GuildEliteMax", 0 );
                curJobCount = guildData.GetGuildMemberCountByJob( _job );
                break;
        }

        // With a cap of 2 and 2 members already in that job, the tip is shown and no request is
        // sent; with 1 member, the request goes ahead.
        if( curJobCount >= jobLimit )
        {
            GameMessage.TipsMessage( GameMessage.GetLang( "GuildSetJobFailure", GetGuildJobName( _job ), jobLimit ), 200f, 1f );
            return;
        }

        appointJobCallBack = _callBack;
        guildMember.RequestAppointJob( _playerId, (int)_job, AppointJobCallBack );
    }


    /// <summary>
    /// 请求禅让会长
    /// </summary>
    /// <param name="_callBack"></param>
    public void RequestDemisePresident( int _targetPlayerId, Action<bool> _callBack )
    {
        if( _targetPlayerId <= 0 )
            return;

        // 权限判定
        if( myGuildMemberInfo.Job != GuildJob.President )
            return;

        demisePresidentCallBack = _callBack;
        guildMember.RequestDemisePresident( _targetPlayerId, DemisePresidentCallBack );
    }


    /// <summary>
    /// 请求退出工会
    /// </summary>
    /// <param name="_callBack"></param>
    /// <param name="_playerId"></param>
    public void RequestExitGuild( int _playerId, Action<bool> _callBack )
    {
        if( !IsSelf( _playerId ) )
            return;

        string msg = string.Empty;
        // Non-presidents get the normal leave text. A president gets GuildQuitLeader if other
        // members remain, and GuildQuitOnlyLeader if the president is the only member.
        if( myGuildMemberInfo.Job != GuildJob.President )
        {
            msg = GameMessage.GetLang( "GuildQuitNormal" );
        }
        else
        {
            int memberCount = GetGuildMemberCount();
            if( memberCount > 1 )
            {
                msg = GameMessage.GetLang( "GuildQuitLeader" );
            }
            else
            {
                msg = GameMessage.GetLang( "GuildQuitOnlyLeader" );
            }
        }

        // The request is sent, and the callback stored, only from the second action. The first
        // action does nothing, so the callback is never called on that path.
        GameMessage.ConfirmCancelBox( msg, GameMessage.GetLang( "Cancel" ), GameMessage.GetLang( "Confirm" ), () => { }, () =>
        {
            exitGuildCallBack = _callBack;
            guildMember.RequestExitGuild( ExitGuildCallBack );
        } );
    }

    #endregion


    #region 数据修改

    /// <summary>
    /// 成员排序；in-帮会成员列表
    /// 默认排序规则：自己放第一，在线玩家在前，按职位排序，按照贡献度排序，最后按照玩家ID排序
    /// </summary>
    /// <param name="_memberList"></param>
    private void SortGuildMember( List<GuildMember> _memberList )
    {
        // Sort order: yourself first, then a LastOnLineTime of 0 before any positive value, then
        // lower Job value first, then higher daily contribution first, then higher PlayerId first.
        _memberList.Sort( ( a, b ) =>
        {
            bool aIsSelf = IsSelf( a.PlayerId );
            bool bIsSelf = IsSelf( b.PlayerId );
            if( aIsSelf && !bIsSelf )
                return -1;
            if( !aIsSelf && bIsSelf )
                return 1;

            if( a.LastOnLineTime == 0 && b.LastOnLineTime > 0 )
                return -1;

            if( a.LastOnLineTime > 0 && b.LastOnLineTime == 0 )
                return 1;

            if( a.Job < b.Job )
                return -1;

            if( a.Job > b.Job )
                return 1;

            if( a.ContributionDay > b.ContributionDay )
                return -1;

            if( a.ContributionDay < b.ContributionDay )
                return 1;

            // The last tie-breaker is the player id in descending order, e.g. 900 before 120. Two
            // different members therefore always compare as unequal, and the order is stable
            // across refreshes.
            if( a.PlayerId > b.PlayerId )
                return -1;

            if( a.PlayerId < b.PlayerId )
                return 1;

            return 0;
        } );
    }




    #endregion


    #region function

    /// <summary>
    /// 帮会图标Id->图标名字
    /// </summary>
    /// <param name="_id"></param>
    /// <returns></returns>
    private string getGuildIconById( int _id )
    {
        return GuildBaseData.GetIconById( _id );
    }

    #endregion
}
