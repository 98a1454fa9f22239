/*
 * Declares the boss message shapes as plain field holders for teams, invites, readiness, summoning
 * and results. Teammates in the notify classes are identified only by an int _index, while
 * requests address players by uint _player_id. List fields start empty; BossTeammate and
 * GainItemBatch references stay null until set.
 */
using System.Collections.Generic;

namespace NetClient
{
    public class BossAcceptJoin
    {
        public uint _player_id;
        /// <summary>
        /// The same kind of string field appears as BossInviteJoinNotify._token.
        /// </summary>
        public string _token;
    }

    public class BossAcceptJoinOk
    {
        public int _boss_id;
        public int _boss_level;
        public int _index;
        public int _seconds_left;
        /// <summary>
        /// BossTeammate entries, each with its own hero list, level, power and _ready flag.
        /// </summary>
        public List<BossTeammate> _teammates = new List<BossTeammate>();
    }

    public class BossAddTeammateNotify
    {
        public int _index;
        /// <summary>
        /// Left null until assigned; BossChangeFormNotify has the same _index plus _teammate shape.
        /// </summary>
        public BossTeammate _teammate;
    }

    public class BossBeginFight
    {
    }

    public class BossBuyRewardTimes
    {
    }

    public class BossCancelReady
    {
    }

    public class BossCancelReadyNotify
    {
        public int _index;
    }

    public class BossChangeFormNotify
    {
        public int _index;
        public BossTeammate _teammate;
    }

    public class BossCreateTeam
    {
    }

    public class BossDestroyAdvancingBoss
    {
    }

    public class BossDestroyTeam
    {
    }

    public class BossDowngrade
    {
        /// <summary>
        /// ushort here and in BossSummon, while the result and notify classes use int for _boss_id.
        /// </summary>
        public ushort _boss_id;
    }

    public class BossFightResult
    {
        public int _boss_id;
        public int _boss_level;
        public int _boss_reward_times;
        public int _fight_duration;
        public bool _his_max;
        public uint _my_boss_hurt;
        public int _new_boss_level;
        public List<FightPlayerStat> _player_stats = new List<FightPlayerStat>();
        /// <summary>
        /// Not initialized, unlike the _player_stats list, so it reads null if never filled.
        /// </summary>
        public GainItemBatch _rewards;
        public bool _today_max;
        public bool _win;
    }

    public class BossGainNotify
    {
        public int _boss_id;
    }

    public class BossGlobalInviteJoin
    {
    }

    public class BossHero
    {
        public int _hero_id;
        public int _level;
        public int _rank;
        public int _star;
    }

    public class BossInviteJoin
    {
        public uint _player_id;
    }

    public class BossInviteJoinNotify
    {
        public int _boss_id;
        public int _boss_level;
        public int _inviter_icon;
        public int _inviter_level;
        public string _inviter_name;
        public uint _inviter_player_id;
        public string _token;
    }

    public class BossInvitee2
    {
        public int _icon;
        public int _level;
        public string _name;
        public uint _player_id;
        public uint _power;
        public int _relation;
    }

    public class BossKickTeammate
    {
        public uint _player_id;
    }

    public class BossKickTeammateNotify
    {
        public int _index;
    }

    public class BossLeaveTeam
    {
    }

    public class BossLeaveTeamNotify
    {
        public int _index;
    }

    public class BossLuckyHero
    {
        /// <summary>
        /// The only float in this file, kept per hero beside _hero_id.
        /// </summary>
        public float _atk_fix;
        public int _hero_id;
    }

    public class BossProgress
    {
        public bool _available;
        public int _boss_id;
        public int _boss_level;
    }

    public class BossQueryBossProgress
    {
    }

    public class BossQueryBossProgressOk
    {
        public int _buy_times;
        public int _downgrade_times;
        public List<BossLuckyHero> _lucky_heroes = new List<BossLuckyHero>();
        public List<BossProgress> _progress_set = new List<BossProgress>();
        public int _rank_award_flag;
        public int _reward_times;
    }

    public class BossQueryInviteeList2
    {
    }

    public class BossQueryInviteeList2Ok
    {
        public List<BossInvitee2> _invitees = new List<BossInvitee2>();
    }

    public class BossQueryRankList
    {
    }

    public class BossQueryRankListOk
    {
        public uint _my_hurt;
        public int _my_rank;
        /// <summary>
        /// Rows of BossRankInfo, each with its own _rank and _hurt; the caller's own values come in
        /// _my_rank and _my_hurt.
        /// </summary>
        public List<BossRankInfo> _rank_infos = new List<BossRankInfo>();
    }

    public class BossRankInfo
    {
        public uint _hurt;
        public int _icon;
        public int _level;
        public string _name;
        public int _rank;
    }

    public class BossRefuseJoin
    {
        public uint _player_id;
        /// <summary>
        /// byte, so 0–255; BossRefuseJoinNotify passes a byte _reason along with a name.
        /// </summary>
        public byte _reason;
    }

    public class BossRefuseJoinNotify
    {
        public string _name;
        public byte _reason;
    }

    public class BossSetForm
    {
        public byte _combo_idx;
        /// <summary>
        /// Hero ids go as ushort, so only ids up to 65535 fit, though BossHero holds _hero_id as
        /// int.
        /// </summary>
        public List<ushort> _hero_id_set = new List<ushort>();
    }

    public class BossSetFormOk
    {
        public uint _power;
    }

    public class BossSetReady
    {
    }

    public class BossSetReadyNotify
    {
        public int _index;
    }

    public class BossSummon
    {
        public ushort _boss_id;
    }

    public class BossTeammate
    {
        public byte _assist_times_left;
        public string _guild_name;
        public List<BossHero> _heros = new List<BossHero>();
        public int _level;
        public string _name;
        public uint _player_id;
        public uint _power;
        public bool _ready;
        /// <summary>
        /// byte here, int in BossInvitee2.
        /// </summary>
        public byte _relation;
    }

    public class BossTriggerNotify
    {
        public int _boss_id;
        public int _level;
        /// <summary>
        /// int, so a negative value is representable, unlike the uint fields used for ids and
        /// power.
        /// </summary>
        public int _seconds_left;
    }
}
