/*
 * Base row for RobingScrollView; the cast in Awake throws unless the inherited scrollRect is a
 * RobingScrollView.
 */
using UnityEngine;
using UnityEngine.UI;
using NetClient;

public class RobingInfiniteItem : InfiniteItem
{
    private RobingInfiniteItem item;
    private Vector3 vec;
    protected RobingScrollView scrollView;

    protected override void Awake()
    {
        base.Awake();
        item = transform.GetComponent<RobingInfiniteItem>();
        vec = item.transform.localPosition;
        scrollView = (RobingScrollView)scrollRect;
    }
}
