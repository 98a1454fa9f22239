/*
 * Holds uniform item definitions keyed by ItemID. Other tables use it to resolve item type, price
 * and decomposition data. GetRefdata never returns null, because a missing id yields a logged,
 * blank instance.
 */
using System.Collections.Generic;

public class RefUniformItem : CatConfigDataBase<RefUniformItem>
{
    [PrimaryKey]
    public int ItemID;
    public ItemType ItemType;
    public string Name;
    public string Icon;
    public int Quality;
    public int FrameType;
    public bool ShowInBag;
    public int gainId;
    public int gainValue;
    public bool Putable;
    public int Price;
    public List<int> ProduceIdList;
    public string Description;
    public bool Useable;
    /// <summary>
    /// resolveItem and resolveNum look like parallel lists, pairing each item id with a count at
    /// the same index.
    /// </summary>
    public List<int> resolveItem;
    public List<int> resolveNum;


    /// <summary>
    /// Overriding Key makes the base table's keyed lookups, GetDataByKey included, index rows by
    /// ItemID.
    /// </summary>
    public override int Key
    {
        get
        {
            return ItemID;
        }
    }

    public static RefUniformItem GetRefdata(int _id)
    {
        RefUniformItem returnData = null;
        returnData = GetDataByKey(_id);
        if (returnData == null)
        {
            CatDebugger.LogError(string.Format("RefUniformItem doesn't exist key : {0}", _id));
            // The blank fallback has ItemType at the enum's default value, so type switches on it
            // usually match no specific case.
            returnData = new RefUniformItem();
        }
        return returnData;
    }
}
