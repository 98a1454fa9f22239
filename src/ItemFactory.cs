/*
 * Creates the Item subclass that matches the type in the record. It returns null when the ID has
 * no record and a plain Item for any type without a special class.
 */
using UnityEngine;

public static class ItemFactory
{
    public static Item CreateItem(int itemId)
    {
        Item item=null;
        RefUniformItem refItem = RefUniformItem.GetRefdata(itemId);
        if (refItem == null)
        {
            return item;
        }
        switch (refItem.ItemType)
        {
            case ItemType.EnergyDan:
                item = new EnergyDanItem(itemId);
                break;
            case ItemType.VigourDan:
                item = new VigorDanItem(itemId);
                break;
            default:
                item = new Item(itemId);
                break;
        }
        return item;
    }
}
