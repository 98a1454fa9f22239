/*
 * An infinite-scroll row that caches, on Awake, its Go_PowerUpListItem, that item's starting local
 * position, and its owning scroll view as a PowerUpEquipScrollView.
 */
using UnityEngine;

public class PowerUpEquipInfiniteItem : InfiniteItem
{
    private Go_PowerUpListItem item;
    private Vector3 vec;

    protected PowerUpEquipScrollView powerUpEquipScrollView;


    protected override void Awake()
    {
        base.Awake();
        item = transform.GetComponent<Go_PowerUpListItem>();
        vec = item.transform.localPosition;
        powerUpEquipScrollView = (PowerUpEquipScrollView)scrollRect;
    }
}
