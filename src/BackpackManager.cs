/*
 * Builds the item lists the backpack screen shows and sorts them, and tells listeners when the
 * selection or the category changes. GetItemListByCategory records the category and picks the
 * ItemManager dictionaries to read. It flattens them with ItemStackDictToList and splits the
 * general item dictionary by hero-shard type. It then drops items not flagged ShowInBag and sorts
 * the rest, using EquipItemSort for the Equip category and CommonItemSort for every other
 * category. EquipFiltration is a separate path for the quick-enhance screen: it takes low-slot
 * equipment from the equipment backpack and orders it with EquipSort. CurCategory is the state
 * shared between GetItemListByCategory and RefreshCurCategory.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 背包系统流程处理.
/// </summary>
public class BackpackManager : Singleton<BackpackManager>
{
    /// <summary>
    /// Chooses which ItemManager dictionaries GetItemListByCategory reads. None, and any value
    /// without a case, makes that method return null instead of a list.
    /// </summary>
    public enum Category
    {
        None = 0,
        All = 1,    //结合全部物品进行显示
        Equip = 2,  //结合装备库与装备碎片的物品进行显示
        Rune = 3,   //结合符文库的物品进行显示
        Heroes = 4, //结合道具库的英雄碎片进行显示
        Other = 5,  //结合道具库，除英雄碎片外的物品进行显示
    }

    /// <summary>
    /// Backing field for SelectedItemStack. It is written only through the property, so every real
    /// change raises ItemSelectedEvent.
    /// </summary>
    private ItemStack selectedItemStack;

    public event ItemStackHandler ItemSelectedEvent;
    public event CategoryHandler CategoryRefreshEvent;
    public Category CurCategory { get; private set; }

    public ItemStack SelectedItemStack
    {
        get { return selectedItemStack; }
        set
        {
            // The event fires only when the new value differs from the old one, so assigning the
            // same stack again is silent. Assigning null after a selection fires the event with
            // null.
            if (selectedItemStack != value)
            {
                selectedItemStack = value;
                if (ItemSelectedEvent != null)
                {
                    ItemSelectedEvent(selectedItemStack);
                }
            }
        }
    }

    /// <summary>
    /// Re-raises the category most recently passed to GetItemListByCategory. Before any such call
    /// CurCategory is still the enum default, None.
    /// </summary>
    public void RefreshCurCategory()
    {
        if (CategoryRefreshEvent != null)
        {
            CategoryRefreshEvent(CurCategory);
        }
    }

    /// <summary>
    /// 根据分类方式，过滤背包道具显示
    /// </summary>
    /// <param name="_curCategory"></param>
    /// <returns></returns>
    public List<ItemStack> GetItemListByCategory(Category _curCategory)
    {
        // The category is stored before the switch, even for None, so a later RefreshCurCategory
        // reports whatever was last requested, including an invalid value.
        CurCategory = _curCategory;
        List<ItemStack> tmpList = new List<ItemStack>();
        switch (CurCategory)
        {
            // All adds equipment, equipment shards, runes and every general item, hero shards
            // included. The order of adding does not matter because the list is re-sorted below.
            case Category.All:
                tmpList.AddRange(ItemStackDictToList(Singleton<ItemManager>.Instance.EquipBackpackDict));
                tmpList.AddRange(ItemStackDictToList(Singleton<ItemManager>.Instance.EquipShardDict));
                tmpList.AddRange(ItemStackDictToList(Singleton<ItemManager>.Instance.RuneDict));
                tmpList.AddRange(ItemStackDictToList(Singleton<ItemManager>.Instance.OtherItemDict));
                break;
            case Category.Equip:
                tmpList.AddRange(ItemStackDictToList(Singleton<ItemManager>.Instance.EquipBackpackDict));
                tmpList.AddRange(ItemStackDictToList(Singleton<ItemManager>.Instance.EquipShardDict));
                break;
            case Category.Rune:
                tmpList.AddRange(ItemStackDictToList(Singleton<ItemManager>.Instance.RuneDict));
                break;
            case Category.Other:
                // Other and Heroes both read OtherItemDict and split it on the CardShard type, so
                // together they cover exactly the items that All takes from that dictionary.
                tmpList.AddRange(FilterUnHeroShard(ItemStackDictToList(Singleton<ItemManager>.Instance.OtherItemDict)));
                break;
            case Category.Heroes:
                tmpList.AddRange(FilterHeroShard(ItemStackDictToList(Singleton<ItemManager>.Instance.OtherItemDict)));
                break;
            default:
                // A null result tells the caller the category was not one that lists items; the
                // filter and sort below are skipped.
                tmpList = null;
                break;
        }
        // Hidden items are removed before sorting so they take no part in comparisons. Only Equip
        // uses the equipment comparator; All still uses the common one even though it also
        // contains equipment.
        if (tmpList != null)
        {
            //过滤掉不需要显示的物品
            FilterShowItem(tmpList);
            //数据排序
            if (CurCategory == Category.Equip)
            {
                EquipItemSort(tmpList);
            }
            else
            {
                CommonItemSort(tmpList);
            }
        }
        return tmpList;
    }

    /// <summary>
    /// 通用物品排序
    /// </summary>
    /// <param name="_itemList"></param>
    private List<ItemStack> CommonItemSort(List<ItemStack> _itemList)
    {
        if (_itemList != null)
        {
            // Declared outside the comparison and overwritten on every call, so each comparison
            // looks up fresh priority rows for its own pair.
            RefGoodPriority aEquip = null;
            RefGoodPriority bEquip = null;
            // Items are ordered by the Order of the item type's priority row, lowest first. Ties
            // go to usable items first, then to Putable items first, and finally to the higher
            // ItemID first.
            _itemList.Sort((ItemStack a, ItemStack b) =>
            {
                //1物品类型
                aEquip = RefGoodPriority.GetRefData((int)(a.Item.UniformRefdata.ItemType));
                // An item whose type has no priority row is logged and placed ahead of the other
                // item. If both items lack a row, whichever is passed as a wins.
                if (aEquip == null)
                {
                    CatDebugger.Log(string.Format("物品类型 {0} 的排序Id 没有配置,请找<color=yellow> Sam </color> 配置! ", a.Item.UniformRefdata.ItemType));
                    return -1;
                }
                bEquip = RefGoodPriority.GetRefData((int)(b.Item.UniformRefdata.ItemType));
                if (bEquip == null)
                {
                    CatDebugger.Log(string.Format("物品类型 {0} 的排序Id 没有配置,请找<color=yellow> Sam </color> 配置! ", b.Item.UniformRefdata.ItemType));
                    return 1;
                }
                // For example, a type with Order 1 sorts ahead of a type with Order 3, whatever
                // the flags or IDs of the two items.
                if (aEquip.Order < bEquip.Order)
                {
                    return -1;
                }
                else if (aEquip.Order > bEquip.Order)
                {
                    return 1;
                }
                //2.可使用物品置顶
                if (a.Item.UniformRefdata.Useable&&!b.Item.UniformRefdata.Useable)
                {
                    return -1;
                }
                else if (!a.Item.UniformRefdata.Useable && b.Item.UniformRefdata.Useable)
                {
                    return 1;
                }
                //3.可合成物品置顶
                if (a.Item.UniformRefdata.Putable && !b.Item.UniformRefdata.Putable)
                {
                    return -1;
                }
                else if (!a.Item.UniformRefdata.Putable && b.Item.UniformRefdata.Putable)
                {
                    return 1;
                }
                //4.道具id作为最低排序
                if (a.Item.UniformRefdata.ItemID > b.Item.UniformRefdata.ItemID)
                {
                    // ItemIDs sort in descending order, so an item with ID 1002 comes before one
                    // with ID 1001. Equal IDs compare as 0.
                    return -1;
                }
                else if (a.Item.UniformRefdata.ItemID < b.Item.UniformRefdata.ItemID)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            });
        }
        return _itemList;
    }

    /// <summary>
    /// 装备碎片物品排序
    /// </summary>
    /// <param name="_itemList"></param>
    private List<ItemStack> EquipItemSort(List<ItemStack> _itemList)
    {
        // These flags and casts live outside the lambda and are reassigned on every comparison, so
        // no value carries over from one pair to the next.
        bool aCanCompound = false;
        bool bCanCompound = false;
        HeroEquip equipA = null;
        HeroEquip equipB = null;
        if (_itemList != null)
        {
            // The order is: shards that can be combined right now, then equipment, then the
            // remaining shards. Equipment is ranked by type descending, enchant level descending,
            // refine level descending, star level ascending and ItemID descending. The remaining
            // shards are ranked by ItemID descending.
            _itemList.Sort((ItemStack a, ItemStack b) =>
            {
                #region 1.可组合物品置顶
                if (a.Item.UniformRefdata.ItemType == ItemType.EquipShard)
                {
                    // A shard can be combined when the stack count reaches the ShardCount of its
                    // shard row. For example, 12 held against a ShardCount of 10 is true, while 9
                    // held is false.
                    aCanCompound = a.Count.Value >= RefEquipShard.GetRefdata(a.Item.UniformRefdata.ItemID).ShardCount;
                }
                else
                {
                    aCanCompound = false;
                }
                if (b.Item.UniformRefdata.ItemType == ItemType.EquipShard)
                {
                    bCanCompound = b.Count.Value >= RefEquipShard.GetRefdata(b.Item.UniformRefdata.ItemID).ShardCount;
                }
                else
                {
                    bCanCompound = false;
                }
                // When a can be combined and b cannot, a comes first; when b can and a cannot, b
                // comes first. If both can, or neither can, the comparison falls through to the
                // rules below.
                if (aCanCompound && !bCanCompound)
                {
                    return -1;
                }
                else if (!aCanCompound)
                {
                    if (bCanCompound)
                    {
                        return 1;
                    }
                }
                #endregion
                #region 2.装备最高排序
                // Any non-shard, which in the Equip list means a HeroEquip from the equipment
                // backpack, sorts ahead of any shard.
                if (a.Item.UniformRefdata.ItemType != ItemType.EquipShard && b.Item.UniformRefdata.ItemType == ItemType.EquipShard)
                {
                    return -1;
                }
                else if (a.Item.UniformRefdata.ItemType == ItemType.EquipShard && b.Item.UniformRefdata.ItemType != ItemType.EquipShard)
                {
                    return 1;
                }
                #endregion
                //两个物品类型都是装备
                if (a.Item.UniformRefdata.ItemType != ItemType.EquipShard && b.Item.UniformRefdata.ItemType != ItemType.EquipShard)
                {
                    // Both items are non-shards here, so both come from EquipBackpackDict, which
                    // GetItemListByCategory fills with HeroEquip values.
                    equipA = a as HeroEquip;
                    equipB = b as HeroEquip;
                    #region 3.装备部位排序
                    // A higher ItemType value sorts first, which groups equipment by type.
                    if (equipA.Item.UniformRefdata.ItemType > equipB.Item.UniformRefdata.ItemType)
                    {
                        return -1;
                    }
                    else if (equipA.Item.UniformRefdata.ItemType < equipB.Item.UniformRefdata.ItemType)
                    {
                        return 1;
                    }
                    #endregion
                    #region 4.装备强化等级高置顶
                    // Higher enchant level first; for example, +5 sorts before +3 when the types
                    // match.
                    if (equipA.EnchantLvl.Value > equipB.EnchantLvl.Value)
                    {
                        return -1;
                    }
                    else if (equipA.EnchantLvl.Value < equipB.EnchantLvl.Value)
                    {
                        return 1;
                    }
                    #endregion
                    #region 5.装备精炼等级高置顶
                    // Higher refine level first, checked only when the enchant levels are equal.
                    if (equipA.RefineLv.Value > equipB.RefineLv.Value)
                    {
                        return -1;
                    }
                    else if (equipA.RefineLv.Value < equipB.RefineLv.Value)
                    {
                        return 1;
                    }
                    #endregion
                    #region 6.装备星级分层排序
                    // Star level is the one equipment rule that runs in ascending order: a 2-star
                    // item sorts before a 4-star item.
                    if (equipA.StarLv.Value < equipB.StarLv.Value)
                    {
                        return -1;
                    }
                    else if (equipA.StarLv.Value > equipB.StarLv.Value)
                    {
                        return 1;
                    }
                    #endregion
                    #region 8.道具id作为最低排序
                    // Last tie-break: the higher ItemID comes first, and equal IDs compare as 0.
                    if (a.Item.UniformRefdata.ItemID > b.Item.UniformRefdata.ItemID)
                    {
                        return -1;
                    }
                    else if (a.Item.UniformRefdata.ItemID < b.Item.UniformRefdata.ItemID)
                    {
                        return 1;
                    }
                    else
                    {
                        return 0;
                    }
                    #endregion
                }
                else if (a.Item.UniformRefdata.ItemType == ItemType.EquipShard && b.Item.UniformRefdata.ItemType == ItemType.EquipShard)
                {
                    #region 7.碎片分类
                    if (a.Item.UniformRefdata.ItemType > b.Item.UniformRefdata.ItemType)
                    {
                        return -1;
                    }
                    else if (a.Item.UniformRefdata.ItemType < b.Item.UniformRefdata.ItemType)
                    {
                        return 1;
                    }
                    #endregion
                    #region 8.碎片道具id排序
                    // Shards that reach this point are ordered by ItemID, highest first.
                    if (a.Item.UniformRefdata.ItemID > b.Item.UniformRefdata.ItemID)
                    {
                        return -1;
                    }
                    else if (a.Item.UniformRefdata.ItemID < b.Item.UniformRefdata.ItemID)
                    {
                        return 1;
                    }
                    else
                    {
                        return 0;
                    }
                    #endregion
                }
                return 0;
            });
        }
        return _itemList;
    }

    /// <summary>
    /// 将列表格式转换为 ItemStack 格式
    /// </summary>
    /// <param name="_itemDict"></param>
    /// <returns></returns>
    private List<ItemStack> ItemStackDictToList(Dictionary<int, ItemStack> _itemDict)
    {
        List<ItemStack> itemList = new List<ItemStack>();
        // Null values are skipped. The output follows the dictionary's enumeration order, which is
        // why callers sort afterwards.
        foreach (var item in _itemDict.Values)
        {
            if (item == null)
            {
                continue;
            }
            itemList.Add(item);
        }
        return itemList;
    }
    /// <summary>
    /// 将列表格式转换为 ItemStack 格式
    /// </summary>
    /// <param name="_heroEquipDict"></param>
    /// <returns></returns>
    public List<ItemStack> ItemStackDictToList(Dictionary<int, HeroEquip> _heroEquipDict)
    {
        // Overload for the equipment dictionary: each HeroEquip is added as an ItemStack, so the
        // list can be merged with the other sources.
        List<ItemStack> itemList = new List<ItemStack>();
        foreach (var item in _heroEquipDict.Values)
        {
            if (item == null)
            {
                continue;
            }
            itemList.Add(item);
        }
        return itemList;
    }

    /// <summary>
    /// 道具列表中仅仅过滤出英雄碎片
    /// </summary>
    /// <param name="_itemStackList"></param>
    /// <returns></returns>
    private List<ItemStack> FilterHeroShard(List<ItemStack> _itemStackList)
    {
        List<ItemStack> itemList = new List<ItemStack>();
        for (int i = 0; i < _itemStackList.Count; i++)
        {
            // Keeps only hero shards, meaning the CardShard type. The input list is left
            // unchanged.
            if (_itemStackList[i].Item.UniformRefdata.ItemType == ItemType.CardShard)
            {
                itemList.Add(_itemStackList[i]);
            }
        }
        return itemList;
    }
    /// <summary>
    /// 道具列表中过滤出除英雄碎片以外的道具
    /// </summary>
    /// <param name="_itemStackList"></param>
    /// <returns></returns>
    private List<ItemStack> FilterUnHeroShard(List<ItemStack> _itemStackList)
    {
        List<ItemStack> itemList = new List<ItemStack>();
        for (int i = 0; i < _itemStackList.Count; i++)
        {
            // The complement of FilterHeroShard: every item except CardShard items, in input
            // order.
            if (_itemStackList[i].Item.UniformRefdata.ItemType != ItemType.CardShard)
            {
                itemList.Add(_itemStackList[i]);
            }
        }
        return itemList;
    }

    /// <summary>
    /// 过滤掉不在背包中显示的物品
    /// </summary>
    /// <param name="_item"></param>
    private void FilterShowItem(List<ItemStack> _item)
    {
        // A null list is ignored. GetItemListByCategory checks for null before calling this
        // anyway.
        if (_item == null)
        {
            return;
        }
       // Walking from the end means a removal does not shift the indexes still to be visited, so
       // no element is skipped.
       for(int i = _item.Count-1;i >= 0; i--)
        {
            if (!_item[i].Item.UniformRefdata.ShowInBag)
            {
                _item.Remove(_item[i]);
            }
        }
    }

    /// <summary>
    /// A key buffer reused across calls to avoid a new allocation each time. It is cleared and
    /// refilled on every call to EquipFiltration.
    /// </summary>
    List<int> EquipBackpackDictKeys = new List<int>();
    /// <summary>
    /// 为快速强化界面拿的数据服务
    /// </summary>
    /// <returns></returns>
    public List<ItemStack> EquipFiltration()
    {
        List<ItemStack> tmpList = new List<ItemStack>();
        HeroEquip _itemstack = null;
        EquipBackpackDictKeys.Clear();
        EquipBackpackDictKeys.AddRange(Singleton<ItemManager>.Instance.EquipBackpackDict.Keys);
        // Iterates a copy of the keys and looks each one up in the dictionary, so null entries can
        // be skipped before the checks below.
        for (int i = 0; i < EquipBackpackDictKeys.Count; i++)
        {
            _itemstack = Singleton<ItemManager>.Instance.EquipBackpackDict[EquipBackpackDictKeys[i]];
            if (_itemstack != null)
            {
                //过滤紫色装备
                if (_itemstack.refEquipData.Slot <= 3 && _itemstack.Item.UniformRefdata.Quality != 5)
                {
                    // Only equipment with Slot of 3 or less and a Quality other than 5 is added.
                    tmpList.Add(_itemstack);
                }
            }
        }
        //进行排序
        tmpList.Sort(EquipSort);
        // The result is sorted ascending by EquipSort, the reverse of the descending tie-breaks in
        // EquipItemSort.
        return tmpList;
    }
    /// <summary>
    /// Comparator for EquipFiltration. It orders by quality ascending, then enchant level
    /// ascending, then ItemID ascending. For example, quality 2 sorts before quality 3 regardless
    /// of enchant level.
    /// </summary>
    public int EquipSort(ItemStack a, ItemStack b)
    {
        //1.品质
        if (a.Item.UniformRefdata.Quality < b.Item.UniformRefdata.Quality)
        {
            return -1;
        }
        else if (a.Item.UniformRefdata.Quality > b.Item.UniformRefdata.Quality)
        {
            return 1;
        }
        //2.装备等级
        if ((a as HeroEquip).EnchantLvl.Value < (b as HeroEquip).EnchantLvl.Value)
        {
            // The casts hold because EquipFiltration only sorts values taken from
            // EquipBackpackDict, which holds HeroEquip values.
            return -1;
        }
        else if ((a as HeroEquip).EnchantLvl.Value > (b as HeroEquip).EnchantLvl.Value)
        {
            return 1;
        }
        //3.道具id作为最低排序
        if (a.Item.UniformRefdata.ItemID < b.Item.UniformRefdata.ItemID)
        {
            return -1;
        }
        else if (a.Item.UniformRefdata.ItemID > b.Item.UniformRefdata.ItemID)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// 列表切换处理
    /// </summary>
    public delegate void ItemStackHandler(ItemStack _itemStack);
    /// <summary>
    /// 当前出于的物品仓库（全部仓库，货币、符文、道具、装备等分类仓库）发生变化时触发该事件
    /// </summary>
    /// <param name="_category"></param>
    public delegate void CategoryHandler(Category _category);
}
