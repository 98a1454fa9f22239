/*
 * Plain data holders for friend-list messages. Each class has only public fields and no methods,
 * so any checking or conversion happens in the code that fills or reads them. List fields start as
 * empty lists, so a new message can be iterated without a null check unless the field is later set
 * to null. Single-record fields such as FriendSearchNameOk._friend start null until assigned.
 */
using System.Collections.Generic;

namespace NetClient
{
    public class FriendAddForbid
    {
        public uint _id;
    }

    public class FriendApplyAdd
    {
        public uint _rid;
    }

    public class FriendDelete
    {
        public uint _id;
    }

    public class FriendDeleteForbid
    {
        public uint _id;
    }

    public class FriendGetAllReqOk
    {
        public List<FriendInfo> _req = new List<FriendInfo>();
    }

    public class FriendGetForbidListOk
    {
        public List<FriendInfo> _forbid = new List<FriendInfo>();
    }

    public class FriendInfo
    {
        public int _icon;
        public uint _id;
        public uint _last_logout_tm;
        public int _level;
        public string _name;
    }

    /// <summary>
    /// Repeats every FriendInfo field and adds two flags instead of inheriting, so turning one into
    /// the other means copying the five shared fields one by one.
    /// </summary>
    public class FriendInfoWithFlag
    {
        public int _icon;
        public uint _id;
        public uint _last_logout_tm;
        public int _level;
        public string _name;
        public bool _receive_flag;
        public bool _send_flag;
    }

    public class FriendManagerAddOnekey
    {
        public bool _result;
    }

    public class FriendMangerAdd
    {
        public bool _result;
        public uint _sid;
    }

    public class FriendOpReturn
    {
        public int _ng_id;
    }

    public class FriendQueryListOk
    {
        public List<FriendInfoWithFlag> _friend = new List<FriendInfoWithFlag>();
    }

    public class FriendQueryRecdListOk
    {
        public List<FriendInfo> _friend = new List<FriendInfo>();
    }

    public class FriendReceiveEnergy
    {
        public uint _sender_id;
    }

    public class FriendReceiveEnergyOnekeyOk
    {
        public uint _energy;
    }

    public class FriendSearchName
    {
        public string _name;
    }

    public class FriendSearchNameOk
    {
        public FriendInfo _friend;
    }

    public class FriendSendEnergy
    {
        public uint _receive_id;
    }
}
