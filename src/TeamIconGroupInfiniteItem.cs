/*
 * Caches, on Awake, the group component on this item, its starting local position and the
 * inherited scroll rect cast to TeamIconChangeScrollRect.
 */
using UnityEngine;

public class TeamIconGroupInfiniteItem : InfiniteItem
{
    private Go_TeamIconGroup go_TeamIconGroup;
    private Vector3 vec;

    protected TeamIconChangeScrollRect teamIconChangeScrollRect;

    protected override void Awake()
    {
        base.Awake();
        go_TeamIconGroup = transform.GetComponent<Go_TeamIconGroup>();
        vec = go_TeamIconGroup.transform.localPosition;
        // The explicit cast throws if scrollRect is some other scroll rect type.
        teamIconChangeScrollRect = (TeamIconChangeScrollRect)scrollRect;
    }
}
