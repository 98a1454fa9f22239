/*
 * Holds the Shard and Rob request and reply data as public fields for MsgBody to encode and fill.
 * Requests carry ids, indexes and counts. Replies carry opponent lists, records, per-attempt
 * results and GainItemBatch rewards.
 */
using System.Collections.Generic;

namespace NetClient
{
    public class RobRepeatResult
    {
        public uint _gold_reward;
        public GainItemBatch _reward;
        public bool _rob_success;
    }

    public class RobbedRecord
    {
        public int _icon;
        public int _level;
        public string _name;
        public bool _rob_success;
        public ushort _shard_id;
        /// <summary>
        /// A uint, 0 to 4294967295.
        /// </summary>
        public uint _ts;
    }

    public class ShardCompose
    {
        public ushort _item_id;
    }

    public class ShardComposeOk
    {
        /// <summary>
        /// _cost starts as an empty list while _gain starts null.
        /// </summary>
        public List<OtherItem> _cost = new List<OtherItem>();
        public GainItemBatch _gain;
    }

    public class ShardFreeWar
    {
        /// <summary>
        /// Byte fields, each 0 to 255, unlike the ushort _item_id of ShardCompose.
        /// </summary>
        public byte _item_id;
        public byte _quantity;
    }

    public class ShardFreeWarOk
    {
        /// <summary>
        /// A float, so fractional seconds survive decoding.
        /// </summary>
        public float _remain_seconds;
    }

    public class ShardOpponent
    {
        public int _icon;
        public uint _id;
        public int _level;
        public string _name;
        public uint _power;
        /// <summary>
        /// Decodes from JSON true or false. A number here goes through Convert.ChangeType, so 0
        /// gives false and any other number gives true.
        /// </summary>
        public bool _robot;
    }

    public class ShardOpponentList
    {
        public ushort _hallows_id;
        public ushort _shard_id;
        /// <summary>
        /// _shard_idx is a byte, 0 to 255, beside the ushort ids.
        /// </summary>
        public byte _shard_idx;
    }

    public class ShardOpponentListOk
    {
        public List<ShardOpponent> _opponents = new List<ShardOpponent>();
    }

    public class ShardOwnerList
    {
    }

    public class ShardOwnerListOk
    {
        public List<OtherItem> _shard = new List<OtherItem>();
    }

    public class ShardQueryRobbedRecord
    {
    }

    public class ShardQueryRobbedRecordOk
    {
        public List<RobbedRecord> _record = new List<RobbedRecord>();
    }

    public class ShardRobOnekey
    {
        public ushort _hallows_id;
        public bool _use_vigour_dan;
    }

    public class ShardRobQuick
    {
        public ushort _hallows_id;
        public uint _id;
        public ushort _shard_id;
        public byte _shard_idx;
    }

    public class ShardRobQuickOk
    {
        public bool _fight_win;
        public uint _gold_reward;
        public GainItemBatch _reward;
        public bool _rob_success;
    }

    public class ShardRobRepeat
    {
        public ushort _hallows_id;
        public uint _id;
        public ushort _shard_id;
        public byte _shard_idx;
        public int _times;
    }

    public class ShardRobRepeatOk
    {
        /// <summary>
        /// Holds one RobRepeatResult per entry of the reply's JSON array, in the same order, with
        /// _stop_code alongside.
        /// </summary>
        public List<RobRepeatResult> _result = new List<RobRepeatResult>();
        public int _stop_code;
    }

    public class ShardRobbedNotify
    {
        public ushort _shard_id;
        public ushort _value;
    }
}
