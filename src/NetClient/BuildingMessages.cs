/*
 * Declares building message shapes; every request names its building by a ushort _bldg_id, which
 * limits ids to 65535.
 */
namespace NetClient
{
    public class BldgActivate
    {
        public ushort _bldg_id;
    }

    public class BldgCollect
    {
        public ushort _bldg_id;
    }

    public class BldgCollectQuicken
    {
        public ushort _bldg_id;
    }

    public class BldgGarrison
    {
        public ushort _bldg_id;
        /// <summary>
        /// Heroes are sent as one string, not a list, with _mode as a byte beside it.
        /// </summary>
        public string _hero_ids;
        public byte _mode;
    }

    public class BldgGarrisonOk
    {
        public int _interior_level;
        public uint _interior_point;
        public uint _remain_time;
    }

    public class BldgGarrisonReward
    {
        public ushort _bldg_id;
    }

    public class BldgGarrisonRewardOk
    {
        public GainItemBatch _random_reward;
        /// <summary>
        /// Both batches stay null until assigned.
        /// </summary>
        public GainItemBatch _reward;
    }

    public class BldgGarrisonWithdraw
    {
        public ushort _bldg_id;
        public ushort _hero_id;
        /// <summary>
        /// byte, so slots run 0–255.
        /// </summary>
        public byte _slot_idx;
    }

    public class BldgUpgrade
    {
        public ushort _bldg_id;
    }

    public class BldgUpgradeOk
    {
    }

    public class BldgUpgradeQuicken
    {
        public ushort _bldg_id;
    }

    public class BldgUpgradeQuickenOk
    {
        public uint _level;
    }
}
