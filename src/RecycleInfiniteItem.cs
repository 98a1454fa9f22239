/*
 * Shows one row of the recycle list through the RecycleItemProxy cells under it. SetData fills as
 * many cells as the row has items and hides the rest. When the pool recycles this row to the other
 * end, it pulls the next or previous row's data from the owning RecycleScrollRect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RecycleInfiniteItem : InfiniteItem {

    private RecycleScrollRect recycleScrollRect;
    private RecycleItemProxy[] arrProxy=new RecycleItemProxy[4];
    protected override void Awake() {
        base.Awake();
        // Replaces the initial four-slot array with every proxy under this row, inactive ones
        // included.
        arrProxy=GetComponentsInChildren<RecycleItemProxy>(true);
        recycleScrollRect=(RecycleScrollRect)scrollRect;
    }

    protected override void Start() {
        base.Start();
    }

    public void SetData(List<ItemStack> list) {
        // With 6 items and 4 proxies, 4 cells are shown; with 2 items, cells 2 and 3 are hidden.
        int count=Mathf.Min(list.Count, arrProxy.Length);
        for(int i=0; i < count; i++) {
            arrProxy[i].gameObject.SetActiveEx(true);
            arrProxy[i].SetData(list[i],recycleScrollRect.Biz);
        }
        for(int i=count; i < arrProxy.Length; i++) {
            arrProxy[i].gameObject.SetActiveEx(false);
        }
    }

    public override void DoFirstToLast() {
        base.DoFirstToLast();
        SetData(recycleScrollRect.GetNextData().lineItemList);
    }
    
    public override void DoLastToFirst() {
        base.DoLastToFirst();
        SetData(recycleScrollRect.GetLastData().lineItemList);
    }

}
