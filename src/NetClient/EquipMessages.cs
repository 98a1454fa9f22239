/*
 * Declares equipment message shapes for upgrades, stars, glyphs, hallows, refining, smelting and
 * wearing. Most requests name an item by uint _inst_id and a slot by byte. Replies that return
 * items use GainItemBatch, left null until assigned, while reward and id lists start empty.
 */
using System.Collections.Generic;

namespace NetClient
{
    public class EquipAddStar
    {
        public uint _inst_id;
        /// <summary>
        /// Stone ids go as a ushort list beside the uint instance id.
        /// </summary>
        public List<ushort> _star_stone = new List<ushort>();
    }

    public class EquipAddStarOk
    {
        public int _star;
        public int _star_phase;
        public bool _success;
    }

    public class EquipCompose
    {
        public ushort _item_id;
        /// <summary>
        /// _total is a bool flag beside the ushort _item_id.
        /// </summary>
        public bool _total;
    }

    public class EquipComposeOk
    {
        public GainItemBatch _items;
    }

    public class EquipDecompose
    {
        /// <summary>
        /// Same shape as EquipSmelt._equips: a list of uint instance ids.
        /// </summary>
        public List<uint> _equips = new List<uint>();
    }

    public class EquipDecomposeOk
    {
        public List<OtherItem2> _rewards = new List<OtherItem2>();
    }

    public class EquipGlyphsDelete
    {
        public ushort _glyphs_id;
        public uint _inst_id;
        public byte _slot;
    }

    /// <summary>
    /// Two byte slots, off and on; EquipGlyphsReplace has the identical layout.
    /// </summary>
    public class EquipGlyphsInlay
    {
        public uint _inst_id;
        public byte _off_slot;
        public byte _on_slot;
    }

    public class EquipGlyphsQuickRandom
    {
        public uint _inst_id;
        /// <summary>
        /// byte, so at most 255 per request.
        /// </summary>
        public byte _times;
    }

    public class EquipGlyphsRandom
    {
        public uint _inst_id;
    }

    public class EquipGlyphsRandomOk
    {
        /// <summary>
        /// Separate int counters for _dia_tms, _free_tms and _stone_tms, plus the _slot_glyphs_id
        /// result.
        /// </summary>
        public int _dia_tms;
        public int _free_tms;
        public int _shard_quantity;
        public int _slot_glyphs_id;
        public int _stone_tms;
    }

    public class EquipGlyphsReplace
    {
        public uint _inst_id;
        public byte _off_slot;
        public byte _on_slot;
    }

    public class EquipGlyphsShardAdd
    {
        public int _quantity;
    }

    public class EquipGlyphsSlotUnlock
    {
        public uint _inst_id;
        public byte _slot;
    }

    public class EquipGlyphsTakeout
    {
        public uint _inst_id;
        public byte _slot;
    }

    public class EquipGlyphsTemporary
    {
        public ushort _glyphs_id;
        public uint _inst_id;
        public byte _slot;
    }

    public class EquipGlyphsUp
    {
        public ushort _glyphs_id;
        public uint _inst_id;
        public byte _slot;
    }

    public class EquipGlyphsUpOk
    {
        public int _level;
    }

    public class EquipHallowsBreak
    {
        /// <summary>
        /// Instances listed for the cost as uint ids, separate from the target _inst_id.
        /// </summary>
        public List<uint> _cost_inst_ids = new List<uint>();
        public uint _inst_id;
    }

    public class EquipHallowsBreakOk
    {
    }

    public class EquipHallowsUp
    {
        public List<uint> _cost_inst_ids = new List<uint>();
        /// <summary>
        /// A second uint list beside _cost_inst_ids; both start empty.
        /// </summary>
        public List<uint> _cost_stone_ids = new List<uint>();
        public uint _inst_id;
    }

    public class EquipHallowsUpOk
    {
        public uint _exp;
        public int _level;
    }

    public class EquipRefine
    {
        public ushort _inst_id;
    }

    public class EquipRefineOk
    {
        /// <summary>
        /// Each entry is a byte, so 0–255.
        /// </summary>
        public List<byte> _rate_list = new List<byte>();
        public int _refine_exp;
        public int _refine_level;
        public uint _stone_cost;
    }

    public class EquipRefineOnekey
    {
        public ushort _inst_id;
    }

    public class EquipSmelt
    {
        public List<uint> _equips = new List<uint>();
    }

    public class EquipSmeltOk
    {
        /// <summary>
        /// Null until assigned.
        /// </summary>
        public GainItemBatch _result;
    }

    public class EquipUnfix
    {
        public ushort _hero_id;
        public byte _slot;
    }

    public class EquipUpgrade
    {
        public uint _inst_id;
        public byte _times;
    }

    public class EquipUpgradeOk
    {
        public int _new_level;
    }

    public class EquipWearFree
    {
        public ushort _hero_id;
        public uint _inst_id;
    }

    public class EquipWearOccupied
    {
        /// <summary>
        /// Two hero ids and one byte slot; EquipWearFree instead pairs one hero with an instance
        /// id.
        /// </summary>
        public ushort _new_hero_id;
        public ushort _old_hero_id;
        public byte _slot;
    }
}
