/*
 * Holds request, reply and notify data as plain public fields, the shape MsgBody encodes and
 * fills. Most notify types carry a single uint _value. The list fields start as empty lists, and
 * the class-typed fields start null.
 */
using System.Collections.Generic;

namespace NetClient
{
    public class ActivityFirstRechargeOkNotify
    {
    }

    public class ActivityQuery
    {
        public string _jdata;
    }

    public class ActivityQueryResult
    {
        public string _jdata;
    }

    public class AlterIcon
    {
        /// <summary>
        /// A byte field, so decoding a value over 255 into it throws OverflowException in MsgBody.
        /// </summary>
        public byte _icon;
    }

    public class AlterName
    {
        public string _name;
    }

    public class AskPreAward
    {
    }

    public class BuyExpBook
    {
        /// <summary>
        /// Both counts are ushort, so each runs from 0 to 65535.
        /// </summary>
        public ushort _count;
        public ushort _item_id;
    }

    public class EnterBattleFieldNotify
    {
        public uint _fight_id;
        public string _fight_server_addr;
        /// <summary>
        /// A ushort, 0 to 65535.
        /// </summary>
        public ushort _fight_server_port;
        public byte _player_id;
        public string _token;
    }

    public class GetFightResult
    {
    }

    public class GmScrollerMessageNotify
    {
        public string _message_content;
    }

    public class MaxPowerChangedNotify
    {
    }

    public class PowerQueryRankList
    {
    }

    public class PowerQueryRankListOk
    {
        public uint _my_power;
        public int _my_rank;
        /// <summary>
        /// Starts empty, so a reply decoded without rank entries still yields an empty list rather
        /// than null.
        /// </summary>
        public List<PowerRankInfo> _rank_infos = new List<PowerRankInfo>();
    }

    public class PowerRankInfo
    {
        public int _icon;
        public int _level;
        public string _name;
        public uint _power;
        public int _rank;
    }

    public class RequireGuideRewards
    {
        public byte _guide_id;
    }

    public class SellItem
    {
        public ushort _item_id;
        public ushort _quantity;
        public byte _type;
    }

    public class SetDungeonTeam
    {
        public DungeonTeam _dungeon_team;
    }

    public class SetGuideData
    {
        /// <summary>
        /// A list of bytes, each 0 to 255, which decoding fills from a JSON array in order.
        /// </summary>
        public List<byte> _guide = new List<byte>();
    }

    public class UpdateBossCoinNotify
    {
        /// <summary>
        /// This is a uint, 0 to 4294967295, so a negative JSON value throws OverflowException on
        /// decode. The same holds for the other single-value notify types.
        /// </summary>
        public uint _value;
    }

    public class UpdateCloudIronNotify
    {
        public uint _value;
    }

    public class UpdateCrystalNotify
    {
        public uint _value;
    }

    public class UpdateDiamondNotify
    {
        public uint _value;
    }

    public class UpdateDuelistCoinNotify
    {
        public uint _value;
    }

    public class UpdateEnergyNotify
    {
        public uint _value;
    }

    public class UpdateGoldNotify
    {
        public uint _value;
    }

    public class UpdateMagicSparNotify
    {
        public uint _value;
    }

    public class UpdateOtherCurrency
    {
        public int _other_currency_id;
        public uint _quantity;
    }

    public class UpdateOtherItemNotify
    {
        public List<OtherItem2> _item_set = new List<OtherItem2>();
    }

    public class UpdateReputationNotify
    {
        public uint _value;
    }

    public class UpdateTeamLevelNotify
    {
        public uint _exp;
        /// <summary>
        /// _level is an int while _exp is a uint, so only the level can hold a negative value.
        /// </summary>
        public int _level;
    }

    public class UpdateTeamLevelUpRewardNotify
    {
        public int _level;
        /// <summary>
        /// _reaward stays null until it is assigned or filled by decoding.
        /// </summary>
        public GainItemBatch _reaward;
    }

    public class UpdateTowerCoinNotify
    {
        public uint _value;
    }

    public class UpdateVigourNotify
    {
        public uint _value;
    }

    public class UpdateVipInfoNotify
    {
        public uint _vip_exp;
        public int _vip_level;
    }

    public class UseItem
    {
        public ushort _item_id;
        public ushort _quantity;
    }
}
