/*
 * Defines client-side guild records built from NetClient messages. Each constructor copies message
 * fields, narrows ids, power, contributions and timestamps to int, and turns timestamps into
 * DateTime through TimeUtil.GetDataTime. GuildMember adds permission checks based on its Job.
 * MutualHelpHero and MutualHelpChests also have constructors that describe a new request by the
 * local player, using helpID 0 and the current local time.
 */
using System;
using NetClient;
using UnityEngine;

#region struct define



// 工会成员
public struct GuildMember
{
    public int PlayerId;
    public string PlayerName;
    public int Icon;
    public int Level;
    public int Power;
    public int ContributionDay;
    public int ContributionWeek;
    public GuildJob Job;
    public int LastOnLineTime;
    public int HeroId;


    public GuildMember( GuildMemberInfo _memberInfo )
    {
        // Ids, power and contributions arrive in wider types and are cast to int here.
        PlayerId = (int)_memberInfo._player_id;
        PlayerName = _memberInfo._name;
        Icon = _memberInfo._icon;
        Level = _memberInfo._level;
        Power = (int)_memberInfo._power;
        ContributionDay = (int)_memberInfo._daily_contrib;
        ContributionWeek = (int)_memberInfo._weekly_contrib;
        Job = (GuildJob)_memberInfo._job;
        // Logout timestamp as sent; GuildBaseInfoBiz sorts members with a value of 0 ahead of
        // positive values.
        LastOnLineTime = (int)_memberInfo._logout_ts;
        HeroId = _memberInfo._leader_hero_id;
    }


    /// <summary>
    /// 是否可以修改名字图标等信息
    /// </summary>
    /// <returns></returns>
    public bool CanChangeBaseInfo()
    {
        // Name, icon, job titles, notice, declaration and join requirement can only be edited by
        // the president.
        return Job == GuildJob.President;
    }


    /// <summary>
    /// 是否可以修改职位名称
    /// </summary>
    /// <returns></returns>
    public bool CanRenameGuildJob()
    {
        return Job == GuildJob.President;
    }


    /// <summary>
    /// 是否可以编辑公告
    /// </summary>
    /// <returns></returns>
    public bool CanEditGuildNotice()
    {
        return Job == GuildJob.President;
    }


    /// <summary>
    /// 是否可以编辑宣言
    /// </summary>
    /// <returns></returns>
    public bool CanEditGuildDeclaration()
    {
        return Job == GuildJob.President;
    }


    /// <summary>
    /// 是否可以接受其他人的加入请求
    /// </summary>
    /// <returns></returns>
    public bool CanAccept()
    {
        // Accepting join requests is the only check here that the vice president also passes.
        return Job == GuildJob.President || Job == GuildJob.VicePresident;
    }


    /// <summary>
    /// 能否编辑申请条件
    /// </summary>
    /// <returns></returns>
    public bool CanEditRequirement()
    {
        return Job == GuildJob.President;
    }
}


// 帮会操作日志
public struct ClientGuildLog
{
    public string PlayerName;
    public int LogType;
    public DateTime LogTime;


    public ClientGuildLog( GuildLog _log )
    {
        PlayerName = _log._name;
        LogType = _log._log_type;
        // Converts the integer timestamp from the log message to DateTime via TimeUtil.
        LogTime = TimeUtil.GetDataTime( (int)_log._ts );
    }

    public ClientGuildLog( string _playname, int _logtype, int _logts )
    {
        PlayerName = _playname;
        LogType = _logtype;
        LogTime = TimeUtil.GetDataTime( _logts );
    }
}


// 加入请求
public struct JoinRequestInfo
{
    public int PlayerInstId;
    public string PlayerName;
    public int PlayerIcon;
    public int PlayerLevel;
    public int PlayPower;
    public DateTime RequestDateTime;


    public JoinRequestInfo( GuildJoinRequestInfo _requestInfo )
    {
        PlayerInstId = (int)_requestInfo._player_id;
        PlayerName = _requestInfo._name;
        PlayerIcon = _requestInfo._icon;
        PlayerLevel = _requestInfo._level;
        PlayPower = (int)_requestInfo._power;
        RequestDateTime = TimeUtil.GetDataTime( (int)_requestInfo._req_ts );
    }
}


// 帮会详细信息
public struct GuildSpecificInfo
{
    public int rank;
    public int id;
    public int level;
    public string name;
    public int icon;
    public string declaration;
    public int levelLimit;
    public int powerLimit;
    public int memberNum;
    public int maxmemberNum;
    public bool isCompleteApply;


    public GuildSpecificInfo( bool _isCompleteApply, GuildInfo _info )
    {
        rank = (int)_info._rank;
        isCompleteApply = _isCompleteApply;
        id = (int)_info._id;
        level = _info._level;
        name = _info._name;
        icon = _info._icon;
        declaration = _info._declaration;
        levelLimit = _info._level_require;
        powerLimit = (int)_info._power_require;
        memberNum = _info._num_members;
        maxmemberNum = _info._max_members;
    }


    /// <summary>
    /// The join-request message carries no rank, so the caller supplies it, and the id comes from
    /// _guild_id.
    /// </summary>
    public GuildSpecificInfo( int _rank, bool _isCompleteApply, GuildJoinRequest _info )
    {
        rank = _rank;
        isCompleteApply = _isCompleteApply;
        id = (int)_info._guild_id;
        level = _info._level;
        name = _info._name;
        icon = _info._icon;
        declaration = _info._declaration;
        levelLimit = _info._level_require;
        powerLimit = (int)_info._power_require;
        memberNum = _info._num_members;
        maxmemberNum = _info._max_members;
    }
}

//互助历史日志 （慎用CatData.ctt_guildMutualHelpLog）
public struct MutualHelpLog
{
    public string name;//玩家的名字
    public int quantity;//获得碎片的数量


    public MutualHelpLog( GuildObtainHeroShardInfo _info )
    {
        name = _info._name;
        quantity = _info._quantity;
    }
}


//互助英雄碎片 （慎用CatData.gd_guildMutualHelpHero）
public struct MutualHelpHero
{
    public int helpID;//互助的ID
    public int playID;//设置的玩家ID
    public string name;//玩家名字
    public int heroID;//英雄的ID
    public int completedonate;//已捐献次数
    public DateTime SetTime;//设置时间

    public MutualHelpHero( GuildHeroShardHelp _info )
    {
        helpID = (int)_info._help_id;
        playID = (int)_info._player_id;
        name = _info._name;
        heroID = _info._hero_id;
        completedonate = _info._donate_times;
        SetTime = TimeUtil.GetDataTime( (int)_info._help_ts );
    }

    /// <summary>
    /// A not-yet-submitted request by the local player: helpID 0, no donations yet, and the time
    /// set to local now.
    /// </summary>
    public MutualHelpHero( int _heroID )
    {
        heroID = _heroID;
        playID = Singleton<CharacterMgr>.Instance.PlayerId.Value;
        name = Singleton<CharacterMgr>.Instance.TeamName.Value;
        helpID = 0;
        completedonate = 0;
        SetTime = System.DateTime.Now;
    }
}


//互助宝箱 （慎用CatData.ctt_guildMutualHelpChests）
public struct MutualHelpChests
{
    public int helpID;//互助的ID
    public int playID;//设置的玩家ID
    public string name;//玩家名字
    public int boxID;//宝箱的ID
    public int boxSeconds;//宝箱剩余的时间
    public int helpTime;//宝箱已经帮助次数
    public int myHelpTime;//自己帮助次数
    public DateTime SetTime;//设置时间

    public MutualHelpChests( GuildUgcBoxHelp _info )
    {
        helpID = (int)_info._help_id;
        playID = (int)_info._player_id;
        name = _info._name;
        boxID = _info._box_id;
        boxSeconds = (int)_info._seconds_left;
        helpTime = _info._help_times;
        myHelpTime = _info._my_help_times;
        SetTime = TimeUtil.GetDataTime( (int)_info._help_ts );
    }

    /// <summary>
    /// A new chest request starts with the box's full configured cdTime as its remaining seconds
    /// and no helps counted.
    /// </summary>
    public MutualHelpChests( int _box )
    {
        helpID = 0;
        playID = Singleton<CharacterMgr>.Instance.PlayerId.Value;
        name = Singleton<CharacterMgr>.Instance.TeamName.Value;
        boxID = _box;
        RefcdBox boxData = RefcdBox.GetRefData(_box);
        boxSeconds = boxData.cdTime;
        helpTime = 0;
        myHelpTime = 0;
        SetTime = System.DateTime.Now;
    }
}
#endregion
