/*
 * Wraps the item's uniform record and reports how many of the item the player owns. Both
 * constructors leave UniformRefdata non-null. GetItemNum reads gold and crystal from CurrencyMgr
 * and reads energy and vigour items from the general item dictionary. GetAddResNumPer returns the
 * record's gainValue.
 */
using UnityEngine;

public class Item
{
   public RefUniformItem UniformRefdata;
    public Item(int _id)
    {
        UniformRefdata = RefUniformItem.GetRefdata(_id);
        // When no record is found for the ID, a blank record is used instead, so callers never see
        // null but get default fields.
        if (UniformRefdata == null)
        {
            UniformRefdata = new RefUniformItem();
        }
    }
    public Item()
    {
        UniformRefdata = new RefUniformItem();
    }
    /// <summary>
    /// 获取道具拥有的数量
    /// </summary>
    /// <returns></returns>
    public int GetItemNum()
    {
        int _itemNum = 0;
        RefUniformItem refUniformItem = UniformRefdata;
        if (refUniformItem.ItemType == ItemType.Gold)
        {
            _itemNum = Singleton<CurrencyMgr>.Instance.GoldCount.Value;
        }
        else if (refUniformItem.ItemType == ItemType.Crystal)
        {
            _itemNum = Singleton<CurrencyMgr>.Instance.CrystalCount.Value;
        }
        else if (refUniformItem.ItemType == ItemType.EnergyDan)
        {
           ItemStack itemStack;
            // The item is looked up by ItemID in OtherItemDict; a missing entry counts as 0 owned.
            if (Singleton<ItemManager>.Instance.OtherItemDict.TryGetValue(refUniformItem.ItemID, out itemStack))
            {
                _itemNum = itemStack.Count.Value;
            }
            else
            {
                _itemNum = 0;
            }
        }
        else if (refUniformItem.ItemType == ItemType.VigourDan)
        {
            ItemStack itemStack;
            if (Singleton<ItemManager>.Instance.OtherItemDict.TryGetValue(refUniformItem.ItemID, out itemStack))
            {
                _itemNum = itemStack.Count.Value;
            }
            else
            {
                _itemNum = 0;
            }
        }
        else
        {
            // Any other item type logs an error and reports 0 owned.
            CatDebugger.LogError("暂不支持的购买类型");
        }
        return _itemNum;
    }
    /// <summary>
    /// 每个服用的数量
    /// </summary>
    /// <returns></returns>
    public int GetAddResNumPer()
    {
        return UniformRefdata.gainValue;
    }
}
