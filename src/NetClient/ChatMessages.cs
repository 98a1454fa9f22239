/*
 * Declares chat message shapes as plain field holders. ChatWorldInfo carries one set of s-prefixed
 * icon, id, level and name fields, and ChatPrivateInfo adds a matching r-prefixed set; both stamp
 * entries with a uint _ts.
 */
using System.Collections.Generic;

namespace NetClient
{
    public class ChatContact
    {
        public int _icon;
        /// <summary>
        /// uint, like the _ts stamps in the info classes.
        /// </summary>
        public uint _last_logout_tm;
        public string _name;
        public uint _player_id;
    }

    public class ChatPrivateInfo
    {
        public string _content;
        public int _ricon;
        public uint _rid;
        public int _rlevel;
        public string _rname;
        public int _sicon;
        public uint _sid;
        public int _slevel;
        public string _sname;
        public uint _ts;
    }

    public class ChatPrivateNotify
    {
        /// <summary>
        /// Not initialized, so it stays null until set; ChatWorldNotify._data behaves the same.
        /// </summary>
        public ChatPrivateInfo _data;
    }

    public class ChatReadPrivate
    {
    }

    public class ChatReadPrivateOk
    {
        public List<ChatPrivateInfo> _data = new List<ChatPrivateInfo>();
    }

    public class ChatReadWorld
    {
    }

    public class ChatReadWorldOk
    {
        public List<ChatWorldInfo> _data = new List<ChatWorldInfo>();
    }

    public class ChatRecentContacts
    {
    }

    public class ChatRecentContactsOk
    {
        public List<ChatContact> _contact = new List<ChatContact>();
    }

    public class ChatSendPrivate
    {
        public string _content;
        /// <summary>
        /// Addresses the target by uint id, the same type as _rid in ChatPrivateInfo.
        /// </summary>
        public uint _rid;
    }

    public class ChatSendWorld
    {
        public string _content;
    }

    public class ChatWorldInfo
    {
        public string _content;
        public int _sicon;
        public uint _sid;
        public int _slevel;
        public string _sname;
        public uint _ts;
    }

    public class ChatWorldNotify
    {
        public ChatWorldInfo _data;
    }
}
