/*
 * Declares the fight-server message shapes, all plain field holders. Heroes in a fight are
 * addressed by ushort _hero_inst_id, positions travel as float _x and _z pairs with a float _rot
 * and never a y, and client-sent moves and hits are stamped with a uint _timestamp. Hit requests
 * carry target lists, and the matching Ok and Notify classes return FSHitResult or
 * FSShadowHitResult lists, most with an int _anger. Every List field starts empty, while single
 * nested objects such as FSPlayerInfo stay null until set.
 */
using System.Collections.Generic;

namespace NetClient
{
    public class FSAddBuffsNotify
    {
        /// <summary>
        /// FSBuff carries only an int _id, so the list amounts to buff ids for one hero.
        /// </summary>
        public List<FSBuff> _buffs = new List<FSBuff>();
        public ushort _hero_inst_id;
    }

    public class FSAddHerosNotify
    {
        public List<FSHero> _heros = new List<FSHero>();
        /// <summary>
        /// Stop states arrive in the same message as the new heroes, using the FSStopState shape
        /// also found in FSSetReady2Ok.
        /// </summary>
        public List<FSStopState> _stop_states = new List<FSStopState>();
    }

    public class FSBeginRotateNotify
    {
        public float _anger_speed;
        public ushort _hero_inst_id;
        /// <summary>
        /// _rot_y names its axis, unlike the plain _rot used elsewhere.
        /// </summary>
        public float _rot_y;
    }

    public class FSBindClient2
    {
        public uint _fight_id;
        /// <summary>
        /// byte, so in-fight player ids run 0–255, unlike the uint _player_id of the other message
        /// files.
        /// </summary>
        public byte _player_id;
        public string _token;
    }

    public class FSBindClient2Ok
    {
        public bool _enable_reconnect;
        public bool _loading_sync;
        public ushort _map_id;
        /// <summary>
        /// As a uint it never goes negative; e.g. 2500 means the fight starts in 2.5 seconds.
        /// </summary>
        public uint _ms_left;  // milliseconds until the fight starts
        /// <summary>
        /// Per player only ushort hero ids; the duelist variant carries FSDuelistHeroInfo with
        /// level, power and star instead.
        /// </summary>
        public List<FSPlayerInfoForLoading> _player_hero_infos = new List<FSPlayerInfoForLoading>();
    }

    public class FSBuff
    {
        public int _id;
    }

    public class FSBulletGroundTrapAlreadyExists
    {
        public float _rot;
        public float _x;
        public float _z;
    }

    public class FSBulletHit
    {
        /// <summary>
        /// Same float list shape as FSSkillHit._client_data, whose comment gives its layout.
        /// </summary>
        public List<float> _client_data = new List<float>();
        public byte _emit_id;
        /// <summary>
        /// Bullets are tied to a uint _skill_inst_id plus a byte _emit_id rather than to a hero
        /// instance id.
        /// </summary>
        public uint _skill_inst_id;
        public List<FSBulletHitTarget> _targets = new List<FSBulletHitTarget>();
        public uint _timestamp;
        public float _x;
        public float _z;
    }

    /// <summary>
    /// Adds the hero instance id and _client_data to the FSBulletHitOk fields.
    /// </summary>
    public class FSBulletHitNotify
    {
        public int _anger;
        public List<float> _client_data = new List<float>();
        public ushort _hero_inst_id;
        public List<FSHitResult> _hit_results = new List<FSHitResult>();
    }

    public class FSBulletHitOk
    {
        public int _anger;
        public List<FSHitResult> _hit_results = new List<FSHitResult>();
    }

    public class FSBulletHitTarget
    {
        public ushort _hero_inst_id;
        /// <summary>
        /// Unlike FSSkillHitTarget, each bullet target also carries an int _hit_idx.
        /// </summary>
        public int _hit_idx;
        public float _x;
        public float _z;
    }

    public class FSBulletSummon
    {
        public byte _emit_id;
        public float _rot;
        public uint _skill_inst_id;
        /// <summary>
        /// byte, so 0–255, as are the _emit_id values.
        /// </summary>
        public byte _summon_id;
        public uint _timestamp;
        public float _x;
        public float _z;
    }

    public class FSBulletSummonNotify
    {
    }

    public class FSBulletSummonOk
    {
        /// <summary>
        /// Returns both a removal id list and an FSSummonHero list; FSCastSkillOk has the same
        /// pair.
        /// </summary>
        public List<ushort> _remove_hero_inst_ids = new List<ushort>();
        public List<FSSummonHero> _summon_heros = new List<FSSummonHero>();
    }

    public class FSCastSkill
    {
        public ushort _hero_inst_id;
        public float _rot;
        public uint _skill_id;
        /// <summary>
        /// A ushort id cannot be absent, so it is always sent; _with_target_hero travels beside it.
        /// </summary>
        public ushort _target_hero_inst_id;
        public uint _timestamp;
        public bool _with_target_hero;
        public float _x;
        public float _z;
    }

    /// <summary>
    /// Holds the request's position, rotation and target fields together with the reply's instance
    /// id and summon lists, plus _raceable.
    /// </summary>
    public class FSCastSkillNotify
    {
        public ushort _hero_inst_id;
        public bool _raceable;
        public List<ushort> _remove_hero_inst_ids = new List<ushort>();
        public float _rot;
        public uint _skill_id;
        public uint _skill_inst_id;
        public List<FSSummonHero> _summon_heros = new List<FSSummonHero>();
        public ushort _target_hero_inst_id;
        public float _target_hero_x;
        public float _target_hero_z;
        public uint _timestamp;
        public bool _with_target_hero;
        public float _x;
        public float _z;
    }

    public class FSCastSkillOk
    {
        public List<ushort> _remove_hero_inst_ids = new List<ushort>();
        public uint _skill_inst_id;
        public List<FSSummonHero> _summon_heros = new List<FSSummonHero>();
        public float _target_hero_x;
        public float _target_hero_z;
    }

    /// <summary>
    /// Targets a point through _target_pos_x and _target_pos_z instead of a target hero id.
    /// </summary>
    public class FSCastSkillToPosNotify
    {
        public ushort _hero_inst_id;
        public bool _raceable;
        public List<ushort> _remove_hero_inst_ids = new List<ushort>();
        public float _rot;
        public uint _skill_id;
        public uint _skill_inst_id;
        public List<FSSummonHero> _summon_heros = new List<FSSummonHero>();
        public float _target_pos_x;
        public float _target_pos_z;
        public uint _timestamp;
        public float _x;
        public float _z;
    }

    /// <summary>
    /// Adds _x and _z to the otherwise identical FSTrapHit layout.
    /// </summary>
    public class FSCasterTrapHit
    {
        public List<float> _client_data = new List<float>();
        public byte _hit_id;
        public byte _hit_idx;
        public float _rot;
        public uint _skill_inst_id;
        public List<FSTrapHitTarget> _targets = new List<FSTrapHitTarget>();
        public uint _timestamp;
        public float _x;
        public float _z;
    }

    public class FSChangeMoveSpeedNotify
    {
        public ushort _hero_inst_id;
        public float _speed;
    }

    public class FSChangeSpecialStateNotify
    {
        public ushort _hero_inst_id;
        public int _special_state;
    }

    public class FSCreateBulletGroundTrap
    {
        public byte _emit_id;
        public float _rot;
        public uint _skill_inst_id;
        public uint _timestamp;
        public float _x;
        public float _z;
    }

    public class FSDotHurtNotify
    {
        /// <summary>
        /// bool _dead here, while FSHitResult uses an int _dead_flag.
        /// </summary>
        public bool _dead;
        public ushort _hero_inst_id;
        public int _hurt;
    }

    /// <summary>
    /// Position and rotation for one hero, the same layout as FSStopState.
    /// </summary>
    public class FSDragBackNotify
    {
        public ushort _hero_inst_id;
        public float _rot;
        public float _x;
        public float _z;
    }

    /// <summary>
    /// Mirrors FSBindClient2Ok field for field except the element type of _player_hero_infos.
    /// </summary>
    public class FSDuelistBindClient2Ok
    {
        public bool _enable_reconnect;
        public bool _loading_sync;
        public ushort _map_id;
        public uint _ms_left;
        public List<FSDuelistPlayerInfoForLoading> _player_hero_infos = new List<FSDuelistPlayerInfoForLoading>();
    }

    public class FSDuelistHeroInfo
    {
        public ushort _hero_id;
        public int _level;
        public uint _power;
        public int _star;
    }

    public class FSDuelistPlayerInfo
    {
        public byte _player_id;
        public int _score;
    }

    public class FSDuelistPlayerInfoForLoading
    {
        public int _camp;
        public List<FSDuelistHeroInfo> _hero_infos = new List<FSDuelistHeroInfo>();
        public byte _level;
        /// <summary>
        /// byte progress per player; FSSetLoadingProgress sends a byte _progress.
        /// </summary>
        public byte _loading_progress;
        public string _name;
        public byte _player_id;
    }

    public class FSDuelistPlayerInfoNotify
    {
        /// <summary>
        /// Entries pair a byte _player_id with an int _score.
        /// </summary>
        public List<FSDuelistPlayerInfo> _player_infos = new List<FSDuelistPlayerInfo>();
    }

    public class FSFightFinished
    {
        /// <summary>
        /// int _map_id here, ushort in the bind replies.
        /// </summary>
        public int _map_id;
        public bool _win;
    }

    public class FSFinishFightNotify
    {
        public bool _win;
    }

    public class FSGetServerTime
    {
    }

    public class FSGetServerTimeOk
    {
        /// <summary>
        /// uint, the same type as the _timestamp fields clients send.
        /// </summary>
        public uint _server_time;
    }

    public class FSHero
    {
        public int _camp;
        public ushort _hero_id;
        public ushort _hero_inst_id;
        /// <summary>
        /// _hp and _hp_max are uint, while _super_armor and its max are ushort, capped at 65535.
        /// </summary>
        public uint _hp;
        public uint _hp_max;
        /// <summary>
        /// Only FSHero has this flag; FSSummonHero carries none.
        /// </summary>
        public bool _is_leader;
        public ushort _super_armor;
        public ushort _super_armor_max;
    }

    /// <summary>
    /// Mixes int outcome values, uint id lists for buffs, dots and shields on both the target and
    /// the caster, and float hit coordinates; all lists start empty.
    /// </summary>
    public class FSHitResult
    {
        public int _add_anger;
        public int _add_control_duration;
        public int _add_control_type;
        public uint _body_state_left;
        public int _body_state_type;
        public List<uint> _buff_ids = new List<uint>();
        public List<uint> _caster_buff_ids = new List<uint>();
        public List<uint> _caster_dot_ids = new List<uint>();
        public List<uint> _caster_shields_ids = new List<uint>();
        public int _dead_flag;
        public List<uint> _dot_ids = new List<uint>();
        public int _hit_stop_id;
        public float _hit_x;
        public float _hit_z;
        public int _hurt;
        public int _hurt_flag;
        public int _leech;
        public int _reflect;
        public int _shield_mag_hurt;
        public int _shield_phy_hurt;
        /// <summary>
        /// The one bool in FSHitResult, next to the int _super_armor value.
        /// </summary>
        public bool _shield_super_armor;
        public List<uint> _shields_ids = new List<uint>();
        public int _super_armor;
        public ushort _target_hero_inst_id;
    }

    public class FSHpRecruitNotify
    {
        public List<FSHpRecruitRecord> _records = new List<FSHpRecruitRecord>();
    }

    public class FSHpRecruitRecord
    {
        public ushort _hero_inst_id;
        /// <summary>
        /// uint, so a record cannot carry a negative amount.
        /// </summary>
        public uint _hp_add;
    }

    public class FSLoadingProgressNotify
    {
    }

    public class FSMove
    {
        /// <summary>
        /// Both _dir and _rot travel as separate floats.
        /// </summary>
        public float _dir;
        /// <summary>
        /// byte, so it spans 0–255; FSStop carries the same field.
        /// </summary>
        public byte _drag_back_sn;
        public ushort _hero_inst_id;
        public float _rot;
        public float _speed;
        public uint _timestamp;
        public float _x;
        public float _z;
    }

    public class FSMoveAlongNotify
    {
        public ushort _hero_inst_id;
        /// <summary>
        /// Path as a list of FSPos points, with a float _stop_r beside the speed.
        /// </summary>
        public List<FSPos> _poss = new List<FSPos>();
        public float _speed;
        public float _stop_r;
    }

    public class FSMoveAlongState
    {
        public ushort _hero_inst_id;
        public List<FSPos> _poss = new List<FSPos>();
        /// <summary>
        /// Same path fields as FSMoveAlongNotify, without _stop_r.
        /// </summary>
        public float _speed;
    }

    public class FSMoveNotify
    {
        public float _dir;
        public ushort _hero_inst_id;
        public float _rot;
        public float _speed;
        public float _x;
        public float _z;
    }

    public class FSMoveState
    {
        public float _dir;
        public ushort _hero_inst_id;
        public float _rot;
        public float _speed;
        public float _x;
        public float _z;
    }

    public class FSPlayerInfo
    {
        public List<FSHero> _heros = new List<FSHero>();
        public string _name;
        public byte _player_id;
    }

    public class FSPlayerInfoForLoading
    {
        public int _camp;
        /// <summary>
        /// Only ushort hero ids per player, no levels or stats.
        /// </summary>
        public List<ushort> _hero_ids = new List<ushort>();
        public byte _level;
        public byte _loading_progress;
        public string _name;
        public byte _player_id;
    }

    public class FSPos
    {
        public float _x;
        public float _z;
    }

    public class FSRemoveHerosNotify
    {
        /// <summary>
        /// Only instance ids, so a removal needs no other hero data.
        /// </summary>
        public List<ushort> _hero_inst_ids = new List<ushort>();
    }

    public class FSSetLoadingProgress
    {
        /// <summary>
        /// byte, so 0–255.
        /// </summary>
        public byte _progress;
    }

    /// <summary>
    /// Hero instance id and timestamp only; FSSetStopIntention has the same layout.
    /// </summary>
    public class FSSetMoveIntention
    {
        public ushort _hero_inst_id;
        public uint _timestamp;
    }

    public class FSSetReady
    {
    }

    public class FSSetReady2Ok
    {
        public List<FSMoveAlongState> _move_along_states = new List<FSMoveAlongState>();
        public List<FSMoveState> _move_states = new List<FSMoveState>();
        /// <summary>
        /// E.g. 3000 means 3 seconds; as a uint it cannot be negative.
        /// </summary>
        public uint _ms_left;  // milliseconds until the fight starts
        /// <summary>
        /// Not initialized, so it is null until set, unlike the list fields around it.
        /// </summary>
        public FSPlayerInfo _my_infos;
        public List<FSHero> _npc_heros = new List<FSHero>();
        public List<FSPlayerInfo> _other_player_infos = new List<FSPlayerInfo>();
        public List<FSStopState> _stop_states = new List<FSStopState>();
        /// <summary>
        /// E.g. 180000 would be a three-minute fight.
        /// </summary>
        public uint _time_left;  // fight length in milliseconds
    }

    public class FSSetStopIntention
    {
        public ushort _hero_inst_id;
        public uint _timestamp;
    }

    /// <summary>
    /// A reduced FSHitResult: body state, death, hit stop, position, hurt and super armor, with no
    /// anger, buff, dot or shield fields.
    /// </summary>
    public class FSShadowHitResult
    {
        public uint _body_state_left;
        public int _body_state_type;
        public int _dead_flag;
        public int _hit_stop_id;
        public float _hit_x;
        public float _hit_z;
        public int _hurt;
        public int _super_armor;
        public ushort _target_hero_inst_id;
    }

    public class FSShadowSkillHit
    {
        public ushort _hero_inst_id;
        public byte _hit_id;
        public float _rot;
        /// <summary>
        /// byte shadow index, with the byte _hit_id beside it.
        /// </summary>
        public byte _shadow_idx;
        public List<FSSkillHitTarget> _targets = new List<FSSkillHitTarget>();
        public uint _timestamp;
        public float _x;
        public float _z;
    }

    public class FSShadowSkillHitNotify
    {
        public ushort _hero_inst_id;
        public int _hit_id;
        public List<FSShadowHitResult> _hit_results = new List<FSShadowHitResult>();
        public uint _skill_id;
    }

    public class FSShadowSkillHitOk
    {
        public List<FSShadowHitResult> _hit_results = new List<FSShadowHitResult>();
    }

    public class FSSkillFin
    {
        public ushort _hero_inst_id;
        public float _rot;
        public uint _skill_inst_id;
        public uint _timestamp;
        public float _x;
        public float _z;
    }

    public class FSSkillHit
    {
        /// <summary>
        /// Floats hold integers exactly only up to 16,777,216, so larger skill or hit ids would not
        /// survive the trip through this list.
        /// </summary>
        public List<float> _client_data = new List<float>();  // skill id, then hit id
        public ushort _hero_inst_id;
        public byte _hit_id;
        public float _rot;
        public List<FSSkillHitTarget> _targets = new List<FSSkillHitTarget>();
        public uint _timestamp;
        public float _x;
        public float _z;
    }

    public class FSSkillHitNotify
    {
        public int _anger;
        public List<float> _client_data = new List<float>();
        public ushort _hero_inst_id;
        public List<FSHitResult> _hit_results = new List<FSHitResult>();
    }

    public class FSSkillHitOk
    {
        public int _anger;
        public List<FSHitResult> _hit_results = new List<FSHitResult>();
    }

    public class FSSkillHitStop
    {
        public ushort _hero_inst_id;
        /// <summary>
        /// byte here, while FSHitResult reports _hit_stop_id as int.
        /// </summary>
        public byte _hit_stop_id;
        public float _rot;
        public uint _timestamp;
        public float _x;
        public float _z;
    }

    /// <summary>
    /// Carries only a position, no hero id or timestamp.
    /// </summary>
    public class FSSkillHitStopNg
    {
        public float _x;
        public float _z;
    }

    /// <summary>
    /// Same layout as FSTrapHitTarget.
    /// </summary>
    public class FSSkillHitTarget
    {
        public ushort _hero_inst_id;
        public float _x;
        public float _z;
    }

    public class FSSkillMove
    {
        public float _dir;
        public ushort _hero_inst_id;
        public float _rot;
        /// <summary>
        /// Tied to the uint _skill_inst_id as well as to the hero instance.
        /// </summary>
        public uint _skill_inst_id;
        public uint _timestamp;
        public float _x;
        public float _z;
    }

    /// <summary>
    /// Same fields as FSMoveAlongNotify.
    /// </summary>
    public class FSSkillMoveAlongNotify
    {
        public ushort _hero_inst_id;
        public List<FSPos> _poss = new List<FSPos>();
        public float _speed;
        public float _stop_r;
    }

    public class FSSkillMoveNotify
    {
        public float _dir;
        public ushort _hero_inst_id;
        public float _rot;
        public float _speed;
        public float _timestamp;
        public float _x;
        public float _z;
    }

    public class FSSkillRotateStop
    {
        public ushort _hero_inst_id;
        public float _rot;
        public uint _skill_inst_id;
        public uint _timestamp;
    }

    public class FSSkillRotateStopNotify
    {
        public ushort _hero_inst_id;
    }

    /// <summary>
    /// Target rotation as a float; FSSkillRotateToNotify carries only _hero_inst_id and _to_rot.
    /// </summary>
    public class FSSkillRotateTo
    {
        public ushort _hero_inst_id;
        public uint _skill_inst_id;
        public uint _timestamp;
        public float _to_rot;
    }

    public class FSSkillRotateToNotify
    {
        public ushort _hero_inst_id;
        public float _to_rot;
    }

    public class FSStop
    {
        public byte _drag_back_sn;
        public ushort _hero_inst_id;
        public uint _timestamp;
        public float _x;
        public float _z;
    }

    public class FSStopNotify
    {
        public ushort _hero_inst_id;
        public float _x;
        public float _z;
    }

    /// <summary>
    /// Position and rotation without speed, unlike FSMoveState.
    /// </summary>
    public class FSStopState
    {
        public ushort _hero_inst_id;
        public float _rot;
        public float _x;
        public float _z;
    }

    /// <summary>
    /// Extends the FSHero fields with position, rotation and a uint _life_time, but drops
    /// _is_leader.
    /// </summary>
    public class FSSummonHero
    {
        public int _camp;
        public ushort _hero_id;
        public ushort _hero_inst_id;
        public uint _hp;
        public uint _hp_max;
        public uint _life_time;
        public float _rot;
        public ushort _super_armor;
        public ushort _super_armor_max;
        public float _x;
        public float _z;
    }

    public class FSSummonHeroLifetimeFinNotify
    {
    }

    /// <summary>
    /// Only a hero instance id and timestamp; the notify drops the timestamp.
    /// </summary>
    public class FSSwitchLeader
    {
        public ushort _hero_inst_id;
        public uint _timestamp;
    }

    public class FSSwitchLeaderNotify
    {
        public ushort _hero_inst_id;
    }

    public class FSTrapHit
    {
        public List<float> _client_data = new List<float>();
        public byte _hit_id;
        public byte _hit_idx;
        public float _rot;
        public uint _skill_inst_id;
        /// <summary>
        /// FSTrapHitTarget list; unlike bullet targets there is no per-target hit index.
        /// </summary>
        public List<FSTrapHitTarget> _targets = new List<FSTrapHitTarget>();
        public uint _timestamp;
    }

    /// <summary>
    /// Same fields as FSSkillHitNotify and FSBulletHitNotify.
    /// </summary>
    public class FSTrapHitNotify
    {
        public int _anger;
        public List<float> _client_data = new List<float>();
        public ushort _hero_inst_id;
        public List<FSHitResult> _hit_results = new List<FSHitResult>();
    }

    public class FSTrapHitOk
    {
        public int _anger;
        public List<FSHitResult> _hit_results = new List<FSHitResult>();
    }

    public class FSTrapHitTarget
    {
        public ushort _hero_inst_id;
        public float _x;
        public float _z;
    }

    public class FSUpdateAngerNotify
    {
        /// <summary>
        /// int, like the _anger fields of the hit replies.
        /// </summary>
        public int _final_anger;
        public ushort _hero_inst_id;
    }
}
