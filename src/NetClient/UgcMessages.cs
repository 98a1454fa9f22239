/*
 * Plain message bodies for the UGC castle mode: scene and opponent queries, attack requests and
 * results, defender formations, fight records, upgrade queries and the embattle queue. Each class
 * only holds public fields and lists that start empty. None has behaviour of its own, so the code
 * that sends or reads a message decides what each field means. The empty classes are messages
 * whose code alone is the request.
 */
using System.Collections.Generic;

namespace NetClient
{
    public class EmbattleInfo
    {
    }

    public class EmbattleQueueQuery
    {
        /// <summary>
        /// _self is sent as its own flag next to _player_id; nothing here derives one from the
        /// other.
        /// </summary>
        public uint _player_id;
        public bool _self;
    }

    public class EmbattleQueueSave
    {
        /// <summary>
        /// The list starts empty rather than null, so code can add to it or loop over it at once.
        /// </summary>
        public List<EmbattleInfo> _queue = new List<EmbattleInfo>();
    }

    public class UGCCard
    {
        public int _id;
        public uint _quility;
        public int _type;
    }

    public class UGCTBSet
    {
        public bool _cd_ing;
        public uint _cd_tm;
        public int _id;
        public int _slot;
    }

    public class UgcAttackOpponent
    {
        public string _attacker_form;
        public ushort _pos_id;
    }

    public class UgcAttackOpponentLose
    {
        public string _fight_record;
    }

    public class UgcAttackOpponentWin
    {
        public string _fight_record;
    }

    public class UgcBroadcastDefenderForm
    {
    }

    /// <summary>
    /// One entry of UgcQueryFightRecords2Ok._records; scores, ids and times are unsigned, while
    /// icon and level are signed ints.
    /// </summary>
    public class UgcFightRecord
    {
        public int _attacker_icon;
        public uint _attacker_id;
        public int _attacker_level;
        public string _attacker_name;
        public uint _attacker_score;
        public bool _defender_win;
        public string _fight_redeem_code;
        public uint _fight_time;
        public uint _final_score;
        public uint _lose_iron_cloud;
        public uint _sg_id;
    }

    public class UgcGainSourceNotify
    {
        public List<UGCCard> _source = new List<UGCCard>();
    }

    public class UgcQueryFightRecords2
    {
    }

    public class UgcQueryOpponentDetail
    {
        public ushort _pos_id;
    }

    public class UgcQueryScene
    {
    }

    public class UgcQueryUpgradeCardScore
    {
    }

    public class UgcQueryUpgradeCardScoreOk
    {
        public int _level;
    }

    /// <summary>
    /// Each of the three upgrade queries carries a single byte id, so an id must fit in 0 to 255.
    /// </summary>
    public class UgcQueryUpgradeMapSkill
    {
        public byte _id;
    }

    public class UgcQueryUpgradeMobCard
    {
        public byte _id;
    }

    public class UgcQueryUpgradeTrap
    {
        public byte _id;
    }

    public class UgcQueryUpgradeTrapScore
    {
    }

    public class UgcQueryUpgradeTrapScoreOk
    {
        public int _level;
    }

    public class UgcSetDefenderForm
    {
        public string _defender_form;
    }

    public class UgcSetGuideIslandWin
    {
        public byte _island_number;
    }

    public class UgcSceneOpponent
    {
        public ushort _pos_id;
        public string _name;
        public int _server_id;
        public int _icon;
        public uint _score;
        public uint _iron;
        public int _map_id;
        public int _map_level;
        public int _team_level;
    }

    public class UgcQuerySceneOk
    {
        /// <summary>
        /// One UgcSceneOpponent per opponent; a new instance starts with an empty list, not null.
        /// </summary>
        public List<UgcSceneOpponent> _opponents = new List<UgcSceneOpponent>();
    }

    public class UgcQueryOpponentDetailOk
    {
        /// <summary>
        /// Same ushort _pos_id type as in UgcSceneOpponent and UgcQueryOpponentDetail, with the
        /// form as a string.
        /// </summary>
        public ushort _pos_id;
        public string _defender_form;
    }

    public class UgcAttackOpponentOk
    {
        public int _seed_attacker_card;
        public int _seed_defender_card;
        public int _seed_attacker_crit;
        public int _seed_defender_crit;
    }

    public class UgcQueryFightRecords2Ok
    {
        /// <summary>
        /// Starts empty on a new instance, so reading code can loop over it without a null check.
        /// </summary>
        public List<UgcFightRecord> _records = new List<UgcFightRecord>();
    }
}
