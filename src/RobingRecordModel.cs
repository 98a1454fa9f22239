/*
 * Holds a robbery record list together with the code telling why robbing stopped. Each entry
 * carries its round, gold reward, fragment, success flag, reward batch and energy cost, and the
 * setters fill the fields one by one.
 */
using System.Collections.Generic;
using NetClient;
public class RobingRecordModel
{
    private int stopCode;
    public List<RobingRecordItemModel> list = new List<RobingRecordItemModel>();

    public int GetStopCode
    {
        get
        {
            return stopCode;
        }
        set
        {
            stopCode = value;
        }
    }

    /// <summary>
    /// No range check: an index outside the list throws from List.
    /// </summary>
    public RobingRecordItemModel GetItemModel(int index)
    {
        return list[index];
    }

    public void AddItemModel(RobingRecordItemModel model)
    {
        list.Add(model);
    }

    public class RobingRecordItemModel
    {
        private string robName;
        private int robReward;
        private int fragmentId;
        /// <summary>
        /// Read-only from outside; only SetOtherItem writes it.
        /// </summary>
        private int costEnery;

        private int index;
        private bool robSuccess;
        private GainItemBatch reward;
        public string GetRobName
        {
            get
            {
                return robName;
            }
            set
            {
                robName = value;
            }
        }

        public int GetRobReward
        {
            get
            {
                return robReward;
            }
            set
            {
                robReward = value;
            }
        }

        public int GetFragmentId
        {
            get
            {
                return fragmentId;
            }
            set
            {
                fragmentId = value;
            }
        }

        public int GetCostEnery
        {
            get
            {
                return costEnery;
            }
        }

        public int GetIndex
        {
            get
            {
                return index;
            }
            set
            {
                index = value;
            }
        }

        public bool GetRobSuccess
        {
            get
            {
                return robSuccess;
            }
            set
            {
                robSuccess = value;
            }
        }

        public GainItemBatch GetGainItemBatch
        {
            get
            {
                return reward;
            }
            set
            {
                reward = value;
            }
        }

        /// <summary>
        /// Only an Energy item sets the cost, stored as the negated quantity: a quantity of -5
        /// gives a cost of 5. Other item types are ignored.
        /// </summary>
        public void SetOtherItem(OtherItem otherItem)
        {
            var refItem = RefUniformItem.GetRefdata(otherItem._item_id);
            var type = refItem.ItemType;

            switch (type)
            {
                case ItemType.Energy:
                    costEnery = (0 - otherItem._quantity);
                    break;
            }
        }
    }
}
