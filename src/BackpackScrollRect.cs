/*
 * Backpack list built on InfiniteScrollRect: stacks are cut into rows of four, and a fixed pool of
 * row items is recycled while scrolling. Rows sit in three lists: preList before the pooled
 * window, currentList inside it and rearList after it. GetNext and GetLast shift one row between
 * these lists as a pooled row wraps around. RefreshContent selects the first stack and starts a
 * coroutine that fills the pool and sets the scroll limits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BackpackScrollRect : InfiniteScrollRect
{

    /// <summary>
    /// One row's stacks; the list stays null until the first Add.
    /// </summary>
    public class ItemStackGroup
    {
        public List<ItemStack> itemStackList;

        public void Add(ItemStack _itemStack)
        {
            if (itemStackList == null)
                itemStackList = new List<ItemStack>();
            itemStackList.Add(_itemStack);
        }
    }

    const int OneLineNum = 4;
    /// <summary>
    /// Pooled rows up to this count stay visible as empty rows when there are too few rows of data.
    /// </summary>
    const int VisableRow = 5;
    public RectTransform SelectedTip;

    List<ItemStackGroup> itemList;

    List<ItemStackGroup> preList = new List<ItemStackGroup>();
    List<ItemStackGroup> currentList = new List<ItemStackGroup>();
    List<ItemStackGroup> rearList = new List<ItemStackGroup>();

    public void RefreshContent(List<ItemStack> _itemStackList)
    {
        if(null == _itemStackList || _itemStackList.Count == 0)
        {
            content.gameObject.SetActive(false);
            return;
        }
        itemList = AllocItemStack(_itemStackList, OneLineNum);
        Singleton<BackpackManager>.Instance.SelectedItemStack = _itemStackList[0];

        StartCoroutine(Co_InitInfo());
    }

    public ItemStackGroup GetNext()
    {
        ItemStackGroup group = new ItemStackGroup();
        // Moving forward, the first rear row joins the end of the window and the window's first
        // row moves to preList, so currentList keeps its length. With no rear rows, an empty group
        // is returned and the lists stay unchanged.
        if (rearList.Count > 0)
        {
            group = rearList[0];
            rearList.RemoveAt(0);
            currentList.Add(group);
            preList.Add(currentList[0]);
            currentList.RemoveAt(0);

        }
        // Both flags are recomputed from the list sizes after every shift.
        upable = (rearList.Count > 0);
        downable = (preList.Count > 0);

        return group;
    }

    public ItemStackGroup GetLast()
    {
        ItemStackGroup group = new ItemStackGroup();
        if (preList.Count > 0)
        {
            group = preList[preList.Count - 1];
            preList.RemoveAt(preList.Count - 1);
            currentList.Insert(0, group);
            // Mirror of GetNext: the window's last row goes back to the front of rearList.
            rearList.Insert(0, currentList[currentList.Count - 1]);

            currentList.RemoveAt(currentList.Count - 1);
        }
        upable = (rearList.Count > 0);
        downable = (preList.Count > 0);

        return group;
    }

    public void HideContent()
    {
        content.gameObject.SetActive(false);
        for (int i = 0; i < content.childCount; i++)
        {
            content.GetChild(i).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Clearing the three lists resets the scroll state, so a refresh starts from the top. Example:
    /// 22 stacks make 6 rows; with 5 pooled rows, 5 go to currentList and 1 to rearList.
    /// </summary>
    IEnumerator Co_InitInfo()
    {
        content.gameObject.SetActive(true);
        InitPosition();
        preList.Clear();
        currentList.Clear();
        rearList.Clear();
        int min = Mathf.Min(infiniteItemList.Count, itemList.Count);
        currentList.AddRange(itemList.GetRange(0, min));
        if (itemList.Count > infiniteItemList.Count)
        {
            rearList.AddRange(itemList.GetRange(infiniteItemList.Count, itemList.Count - infiniteItemList.Count));
        }

        upable = (rearList.Count > 0);
        downable = (preList.Count > 0);
        for (int i = 0; i < infiniteItemList.Count; i++)
        {

            BackpackInfiniteItem tIteminfo = infiniteItemList[i] as BackpackInfiniteItem;
            if (i < currentList.Count)
            {
                tIteminfo.gameObject.SetActive(true);
                tIteminfo.Init(currentList[i]);
                // Yielding after each shown row spreads row setup across frames.
                yield return null;
            }
            else if (i < VisableRow)
            {
                tIteminfo.gameObject.SetActive(true);
                tIteminfo.Init(null);
                yield return null;
            }
            else
                tIteminfo.gameObject.SetActive(false);
        }

        Rect itemRect = infiniteItemList[0].mRect.rect;
        float sizeY = itemRect.height;
        contentMinY = content.localPosition.y;
        // Scroll range is all rows times row height minus viewport height, clamped at 0. For
        // example, 6 rows of 100 in a 450 viewport allow 150 of travel.
        contentMaxY = contentMinY + Mathf.Clamp(sizeY * itemList.Count - mRectTransform.rect.height,0,float.MaxValue) ;
    }

    List<ItemStackGroup> AllocItemStack(List<ItemStack> _itemList, int _quota)
    {
        if (null == _itemList || _itemList.Count == 0)
            return null;
        int len = _itemList.Count;
        List<ItemStackGroup> result = new List<ItemStackGroup>();
        for (int i = 0; i < len; i++)
        {
            // A new group starts at each index divisible by _quota; with 4, indexes 0, 4 and 8
            // open rows.
            int remainder = i % _quota;
            if (0 == remainder)
            {
                ItemStackGroup tItemGroup = new ItemStackGroup();
                result.Add(tItemGroup);
            }
            result[result.Count - 1].Add(_itemList[i]);
        }
        return result;

    }
}
