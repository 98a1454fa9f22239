/*
 * One row of a recycling backpack list, holding a fixed set of slots filled from a group of item
 * stacks. When the scroll view wraps this row from one end to the other, it asks
 * BackpackScrollRect for the next or previous group and refills itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class BackpackInfiniteItem : InfiniteItem
{
    BackpackItemSlot[] itemSlotSet;

    bool alreadyGetControl = false;
    BackpackScrollRect backPackScollRect;

    /// <summary>
    /// A null group blanks every slot. Otherwise slots past the group's count are blanked, so a
    /// last row holding 2 of 4 stacks shows 2 items and 2 empty slots.
    /// </summary>
    public void Init(BackpackScrollRect.ItemStackGroup _itemStackGroup)
    {
        if (!alreadyGetControl)
        {
            BindController();
        }

        if (_itemStackGroup == null)
        {
            for (int i = 0; i < itemSlotSet.Length; i++)
            {
                itemSlotSet[i].gameObject.SetActive(true);
                itemSlotSet[i].SetItem(null);
            }
            return;
        }
        List<ItemStack> tmpGroup = _itemStackGroup.itemStackList;
        for (int i = 0; i < itemSlotSet.Length; i++)
        {
            itemSlotSet[i].gameObject.SetActive(true);
            if (i < tmpGroup.Count)
            {
                itemSlotSet[i].SetItem(tmpGroup[i]);
            }
            else
                itemSlotSet[i].SetItem(null);
        }
    }

    public override void DoFirstToLast()
    {
        Init(backPackScollRect.GetNext());
    }

    public override void DoLastToFirst()
    {
        Init(backPackScollRect.GetLast());
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    void BindController()
    {
        itemSlotSet = GetComponentsInChildren<BackpackItemSlot>(true);

        alreadyGetControl = true;
        backPackScollRect = (BackpackScrollRect)scrollRect;
    }

}
