/*
 * Keeps the recycle panel's selected item stacks in a static list shared by all instances and
 * code. Adding or removing a stack broadcasts a RecycleSelectChange message carrying the stack and
 * a selected flag, which item cells use to update their marks. Matching uses == on stacks, and the
 * type helpers compare the stack's reference item type.
 */
using System.Collections.Generic;

public class RecycleBiz : CatBizBase
{
    /// <summary>
    /// Static, so it is shared everywhere; constructing a new RecycleBiz empties it.
    /// </summary>
    public static List<ItemStack> selectList = new List<ItemStack>();
    public static ItemStack saleItemStack = null;
    public static ItemStack compoundItemStack = null;
    static bool flag = false;
    private IRecycleModel recycleModel;

    public RecycleBiz()
    {

        recycleModel = PersistentMgr.Instance.GetInterface<IRecycleModel>();
        selectList.Clear();		
    }

    public static void AddSelect(ItemStack _item)
    {
        // No duplicate check is made here; callers decide whether the item is already selected.
        selectList.Add(_item);
        WinMsg.SendMsg(WinMsgType.RecycleSelectChange, new object[] { _item, true });
    }

    public static void RemoveSelect(ItemStack _item)
    {
        for (int i = 0; i < selectList.Count; i++)
        {
            ItemStack _stack = selectList[i];
            if (_stack == _item)
            {
                selectList.Remove(_stack);
                break;
            }
        }
        // The false message is sent even if the item was not in the list.
        WinMsg.SendMsg(WinMsgType.RecycleSelectChange, new object[] { _item, false });
    }

    public static bool HasSelect(ItemStack _item)
    {
        for (int i = 0; i < selectList.Count; i++)
        {
            ItemStack _stack = selectList[i];
            if (_stack == _item)
            {
                return true;
            }
        }
        return false;
    }

    public static bool HasTypeSelect(ItemType type)
    {
        for (int i = 0; i < selectList.Count; i++)
        {
            ItemStack _stack = selectList[i];
            if (_stack.Item.UniformRefdata.ItemType == type)
            {
                return true;
            }
        }
        return false;
    }

    public static void RemoveTypeSelect(ItemType type)
    {
        for (int i = 0; i < selectList.Count; i++)
        {
            ItemStack _stack = selectList[i];
            if (_stack.Item.UniformRefdata.ItemType == type)
            {
                selectList.Remove(_stack);
                // Each stack removed here is announced on its own with a false flag.
                WinMsg.SendMsg(WinMsgType.RecycleSelectChange, new object[] { _stack, false });
                
            }
        }
    }
}
