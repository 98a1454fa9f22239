/// <summary>
/// 抢夺规避战争
/// </summary>
public class RobAvoidWarModel
{
    //唯一id
    private int id;
    //itemId
    private int itemId;
    //价格
    private int price;
    //持有数量
    private int num;
    //品质
    private int quality;
    //规避战争时长
    private int hour;
    //名字
    private string name;
    
    /// <summary>
    /// Fills every field once from two reference tables keyed by the same item id, plus the
    /// player's current item count; both lookups are used without checks, so the id must exist in
    /// RefUniformItem and in RefRobProtection. index becomes the id.
    /// </summary>
    public RobAvoidWarModel(int _itemID,int index)
    {
        itemId = _itemID;
        id = index;
        RefUniformItem _itemData = RefUniformItem.GetRefdata(_itemID);
        RefRobProtection _robDate = RefRobProtection.GetRefData(itemId);
        hour = _robDate.protectTime;
        price = _robDate.price;
        // The count is a snapshot taken here; it does not follow later inventory changes unless
        // GetNum is set.
        num = Singleton <ItemManager>.Instance.GetItemNum(_itemData.ItemID);
        quality = _itemData.Quality;
        // The name field holds the localized text from GameMessage, not the raw key.
        name = GameMessage.GetLang(_itemData.Name);
    }

    /// <summary>
    /// 唯一id
    /// </summary>
    public int GetId
    {
        get
        {
            return id;
        }
    }

    /// <summary>
    /// itemId
    /// </summary>
    public int GetItemId
    {
        get
        {
            return itemId;
        }
    }

    /// <summary>
    /// 价格
    /// </summary>
    public int GetPrice 
    {
        get
        {
            return price;
        }
    }

    /// <summary>
    /// 持有数量
    /// </summary>
    public int GetNum
    {
        get
        {
            return num;
        }
        // The only setter, so the held count is the one value callers can refresh after
        // construction.
        set
        {
            num = value;
        }
    }

    /// <summary>
    /// 品质
    /// </summary>
    public int GetQuality 
    {
        get
        {
            return quality;
        }
    }

    /// <summary>
    /// 规避时间（小时）
    /// </summary>
    public int GetHour 
    {
        get
        {
            return hour;
        }
    }

    /// <summary>
    /// 名字
    /// </summary>
    public string GetName
    {
        get
        {
            return name;
        }
    }
}
