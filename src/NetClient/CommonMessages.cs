/*
 * Declares the value types the other message files share, such as GainItemBatch, OtherItem2,
 * EquipInfo and HeroInfo. GainItemBatch bundles three lists, for equipment, heroes and items, each
 * starting empty, so a batch holding nothing is three empty lists rather than nulls.
 */
using System.Collections.Generic;

namespace NetClient
{
    public class EquipInfo
    {
        public uint _break_lv;
        public uint _exp;
        public List<GlyphsInfo> _glyphs_info = new List<GlyphsInfo>();
        public uint _inst_id;
        public uint _item_id;
        public uint _level;
        public List<EquipRandAttr> _rand_attr = new List<EquipRandAttr>();
        public uint _refine_exp;
        public uint _refine_lv;
        public uint _star;
        public uint _star_phase;
    }

    /// <summary>
    /// A slimmer EquipInfo: _item_id is int here but uint in EquipInfo, and only the random
    /// attributes travel along.
    /// </summary>
    public class EquipInfo1
    {
        public uint _inst_id;
        public int _item_id;
        public List<EquipRandAttr> _rand_attr = new List<EquipRandAttr>();
    }

    public class EquipRandAttr
    {
        public int _id;
        public int _value;
    }

    public class GainItemBatch
    {
        public List<EquipInfo1> _equip_set = new List<EquipInfo1>();
        public List<HeroInfo1> _hero_set = new List<HeroInfo1>();
        public List<OtherItem2> _item_set = new List<OtherItem2>();
    }

    public class GlyphsInfo
    {
        public int _glyphs_id;
        public int _glyphs_level;
        public int _slot;
        public bool _unlock;
    }

    public class Goods
    {
        public uint _buy_times;
        public int _cond_type;
        public uint _cond_val;
        public int _currency_type;
        public uint _id;
        public int _item_id;
        public int _limit;
        public List<uint> _price_list = new List<uint>();
        public uint _quantity;
        public uint _total_times;
    }

    public class HeroEquipInfo
    {
        /// <summary>
        /// Not initialized, so a HeroEquipInfo built without it holds null.
        /// </summary>
        public EquipInfo _equip;
        public int _slot_idx;
    }

    public class HeroInfo
    {
        public int _breach_lv;
        public List<HeroEquipInfo> _equips = new List<HeroEquipInfo>();
        public uint _exp;
        public int _hero_id;
        public int _level;
        public uint _rank;
        /// <summary>
        /// _runes, _skills_level and the two train fields are strings, not lists, so readers have
        /// to parse their contents.
        /// </summary>
        public string _runes;
        public string _skills_level;
        public int _star;  // star level * 10 + phase
        public string _train_save_attr;
        public string _train_temp_attr;
        public uint _weapon_level;
    }

    public class HeroInfo1
    {
        public uint _exp;
        public ushort _hero_id;
        /// <summary>
        /// byte level, so HeroInfo1 fits levels up to 255, while HeroInfo uses int.
        /// </summary>
        public byte _level;
        public byte _star;  // star level * 10 + phase
    }

    public class MsgRemainTime
    {
        public byte _etype;  // PlayerTimerType
        public int _id;
        public uint _remain_tm;
    }

    public class OtherItem
    {
        public ushort _item_id;
        /// <summary>
        /// A ushort quantity caps OtherItem at 65535; OtherItem2 below uses uint for larger counts.
        /// </summary>
        public ushort _quantity;
    }

    public class OtherItem2
    {
        public ushort _item_id;
        public uint _quantity;
    }

    public class Rack
    {
        public List<Goods> _goods = new List<Goods>();
        public uint _idx;
    }
}
