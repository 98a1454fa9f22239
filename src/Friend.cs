/*
 * A value type for one friend's data, built from either of two NetClient info types. Both
 * constructors copy the id, icon, level, name and last logout time, casting the id and time to
 * int, and set UnCollectedEnergy to 0.
 */
using NetClient;

public struct Friend
{
    //好友的PlayerId
    public int PlayerId;
    //好友的等级
    public int Level;
    //好友的名字
    public string Name;
    //好友的头像
    public int Icon;
    //好友最后的登录时间
    public int LastOnlineTime;
    //好友还没有采集的能量
    public int UnCollectedEnergy;
    //是否可以赠送能量给好友
    public bool SendFlag;
    //是否可以向好友索取能量
    public bool ReceiveFlag;

    /// <summary>
    /// 创建好友对象，用源服务器的数据
    /// </summary>
    /// <param name="_info">从源服务器获取的好友信息</param>
    public Friend(NetClient.FriendInfo _info)
    {
        PlayerId = (int)_info._id;
        Icon = _info._icon;
        LastOnlineTime = (int)_info._last_logout_tm;
        Level = _info._level;
        Name = _info._name;
        
        //新加的功能的字段初始化
        UnCollectedEnergy = 0;//默认0
        // The plain FriendInfo carries no send or receive flags, so both start false here; the
        // FriendInfoWithFlag constructor copies them instead.
        SendFlag = false;//默认不可赠送
        ReceiveFlag = false;//默认不可索取
    }

    /// <summary>
    /// 创建好友对象，用新服务器的数据
    /// </summary>
    /// <param name="_info">从新服务器获取好友信息</param>
    public Friend(NetClient.FriendInfoWithFlag _info)
    {
        PlayerId = (int)_info._id;
        Icon = _info._icon;
        LastOnlineTime = (int)_info._last_logout_tm;
        Level = _info._level;
        Name = _info._name;
        
        //新加的功能的字段初始化
        UnCollectedEnergy = 0;//默认0
        SendFlag = _info._send_flag;
        ReceiveFlag = _info._receive_flag;
    }
}
