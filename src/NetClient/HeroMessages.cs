/*
 * Data holders for hero messages, each a class of public fields with no behaviour. Request classes
 * mostly carry a ushort _hero_id, while replies carry results such as int levels, so a reply value
 * has a wider type than the request field it answers. Reward lists start empty, and GainItemBatch
 * fields start null.
 */
using System.Collections.Generic;

namespace NetClient
{
    /// <summary>
    /// _times is a byte, so one request can ask for at most 255 draws.
    /// </summary>
    public class DrawHero
    {
        public byte _etype;
        public bool _free;
        public byte _times;
    }

    public class DrawHeroOk
    {
        public GainItemBatch _final_rewards;
        public List<OtherItem2> _original_rewards = new List<OtherItem2>();
    }

    public class HeroAddRank
    {
        public ushort _hero_id;
    }

    public class HeroAddRune
    {
        public ushort _hero_id;
        public ushort _item_id;
        public byte _slot;
    }

    public class HeroAddRuneOnekey
    {
        public ushort _hero_id;
    }

    public class HeroAddRuneOnekeyOk
    {
        public int _rank;
        public string _runes;
    }

    public class HeroAddStar
    {
        public ushort _hero_id;
    }

    public class HeroBreach
    {
        public ushort _hero_id;
    }

    public class HeroBreachOk
    {
        public int _breach_level;
    }

    public class HeroCompose
    {
        public ushort _item_id;
    }

    public class HeroDecompose
    {
        public ushort _count;
        public ushort _item_id;
    }

    public class HeroDecomposeOk
    {
        public List<OtherItem2> _rewards = new List<OtherItem2>();
    }

    public class HeroRuneCompose
    {
        public ushort _item_id;
    }

    public class HeroSkillLevelUp
    {
        public ushort _hero_id;
        /// <summary>
        /// The skill index is a byte, 0 to 255. It is named skill_idx without a leading underscore,
        /// so code using it must use that exact name.
        /// </summary>
        public byte skill_idx;
    }

    public class HeroSkillLevelUpOk
    {
        public string _skills_level;
    }

    public class HeroTrainRefresh
    {
        public ushort _hero_id;
        public byte _mode;
        public byte _times;
    }

    public class HeroTrainRefreshOk
    {
        public string _temp_attr;
    }

    public class HeroTrainSave
    {
        public ushort _hero_id;
    }

    /// <summary>
    /// _quantity is a ushort while HeroUpgradeOk._cost_quantity is an int, so the reply can report
    /// any count the request could ask for.
    /// </summary>
    public class HeroUpgrade
    {
        public ushort _hero_id;
        public ushort _item_id;
        public ushort _quantity;
    }

    public class HeroUpgradeOk
    {
        public int _cost_quantity;
        public uint _exp;
        public int _level;
    }

    public class HeroWeaponUp
    {
        public ushort _hero_id;
        public ushort _level;
    }

    public class HeroWeaponUpOk
    {
        public int _new_level;
    }
}
