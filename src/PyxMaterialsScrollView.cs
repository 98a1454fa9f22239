/*
 * Feeds an infinite scroll rect from a material list by splitting it into three ordered parts:
 * items scrolled past (pre), items bound to the visible slots (current) and items still to come
 * (rear). RefreshItem resets the split and binds the slots. GetNextItem and GetLastItem each move
 * one item across the boundaries and return it so a slot can be rebound. Every move updates the
 * upable and downable flags. Pre, current and rear joined in order always equal the list given to
 * RefreshItem.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PyxMaterialsScrollView : InfiniteScrollRect
{
    /// <summary>
    /// The list from the last RefreshItem; when it is null or empty, both scroll flags are switched
    /// off and the content is hidden.
    /// </summary>
    List<SoulCraftStrengthMaterial> materialList = null;

    List<SoulCraftStrengthMaterial> preMaterialList = new List<SoulCraftStrengthMaterial>();
    List<SoulCraftStrengthMaterial> currentMaterialList = new List<SoulCraftStrengthMaterial>();
    List<SoulCraftStrengthMaterial> rearMaterialList = new List<SoulCraftStrengthMaterial>();

    public void RefreshItem(List<SoulCraftStrengthMaterial> _materialList)
    {
        materialList = _materialList;
        if (materialList == null || materialList.Count < 1)
        {
            upable = false;
            downable = false;
            content.gameObject.SetActive(false);
            return;
        }
        InitMaterialInfo();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    private void InitMaterialInfo()
    {
        content.gameObject.SetActive(true);
        InitPosition();

        preMaterialList.Clear();
        currentMaterialList.Clear();
        rearMaterialList.Clear();

        // Example: 5 slots and 8 materials give current = items 0–4 and rear = items 5–7, so
        // upable is true and downable is false. With 3 materials, current holds items 0–2, rear
        // stays empty, and slots 3 and 4 are hidden.
        int shownCount = Mathf.Min(infiniteItemList.Count, materialList.Count);
        currentMaterialList.AddRange(materialList.GetRange(0, shownCount));

        if (materialList.Count > infiniteItemList.Count)
        {
            rearMaterialList.AddRange(materialList.GetRange(infiniteItemList.Count, materialList.Count - infiniteItemList.Count));
        }

        upable = rearMaterialList.Count > 0;
        downable = preMaterialList.Count > 0;

        Go_SoulCraftMaterialsSlot slot = null;
        for (int i = 0; i < infiniteItemList.Count; ++i)
        {
            slot = infiniteItemList[i] as Go_SoulCraftMaterialsSlot;
            if (i < materialList.Count)
            {
                slot.gameObject.SetActive(true);
                slot.Init(materialList[i]);
            }
            else
            {
                slot.gameObject.SetActive(false);
            }
        }

        // Needs at least one slot and uses the first slot's height for all rows. Example: height
        // 100, 8 items and a 450 viewport give a scroll range of 350; 3 items give -150, which is
        // clamped to 0.
        float height = infiniteItemList[0].mRect.sizeDelta.y;
        contentMinY = content.localPosition.y;
        contentMaxY = contentMinY + Mathf.Clamp(height * materialList.Count - mRectTransform.rect.height, 0, float.MaxValue);
    }    

    public SoulCraftStrengthMaterial GetNextItem()
    {
        SoulCraftStrengthMaterial slotData = null;
        if (rearMaterialList.Count > 0)
        {
            // Moves rear's head to current's tail and current's head to pre's tail, so current
            // keeps its size. With an empty rear, it returns null and changes nothing.
            slotData = rearMaterialList[0];
            rearMaterialList.RemoveAt(0);
            currentMaterialList.Add(slotData);
            preMaterialList.Add(currentMaterialList[0]);
            currentMaterialList.RemoveAt(0);
        }

        upable = rearMaterialList.Count > 0;
        downable = preMaterialList.Count > 0;
        return slotData;
    }

    public SoulCraftStrengthMaterial GetLastItem()
    {
        SoulCraftStrengthMaterial slotData = null;
        if (preMaterialList.Count > 0)
        {
            // This mirrors GetNextItem: pre's tail goes to current's front, and current's tail
            // goes to rear's front.
            slotData = preMaterialList[preMaterialList.Count - 1];
            preMaterialList.RemoveAt(preMaterialList.Count - 1);
            currentMaterialList.Insert(0, slotData);
            rearMaterialList.Insert(0, currentMaterialList[currentMaterialList.Count - 1]);
            currentMaterialList.RemoveAt(currentMaterialList.Count - 1);
        }

        upable = rearMaterialList.Count > 0;
        downable = preMaterialList.Count > 0;
        return slotData;
    }

}
