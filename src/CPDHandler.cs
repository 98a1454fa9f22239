/*
 * Relays Unity EventSystem pointer callbacks (click, down, up, begin drag, drag, end drag) to six
 * public callback lists, so other scripts can subscribe to pointer input on this GameObject
 * without implementing the interfaces themselves. Each interface method forwards the
 * PointerEventData it received to its matching list. The component only receives these events
 * while its GameObject is hit by a raycaster; for UI that typically means a Graphic with
 * raycastTarget enabled.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CPDHandler : MonoBehaviour , IPointerClickHandler , IEventSystemHandler, IPointerDownHandler, IPointerUpHandler, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    /// <summary>点击</summary>
    public ActionCallBack<PointerEventData> PointClickHandler = new ActionCallBack<PointerEventData>();

    /// <summary>按下</summary>
    public ActionCallBack<PointerEventData> PointDownHandler = new ActionCallBack<PointerEventData>();

    /// <summary>抬起</summary>
    public ActionCallBack<PointerEventData> PointUpHandler = new ActionCallBack<PointerEventData>();

    /// <summary>拖动</summary>
    public ActionCallBack<PointerEventData> PointDragHandler = new ActionCallBack<PointerEventData>();

    /// <summary>拖动开始</summary>
    public ActionCallBack<PointerEventData> PointBeginDragHandler = new ActionCallBack<PointerEventData>();

    /// <summary>拖动结束</summary>
    public ActionCallBack<PointerEventData> PointEndDragHandler = new ActionCallBack<PointerEventData>();

    public void OnPointerClick(PointerEventData eventData)
    {
        // The Count check skips Call when nobody has subscribed. Every handler below follows the
        // same pattern, so an empty list simply drops its event.
        if (this.PointClickHandler.Count > 0)
        {
            this.PointClickHandler.Call(eventData);
        }
    }

    public void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
    {
        if (this.PointDownHandler.Count > 0)
        {
            this.PointDownHandler.Call(eventData);
        }
    }

    public void OnPointerUp(UnityEngine.EventSystems.PointerEventData eventData)
    {
        if (this.PointUpHandler.Count > 0)
        {
            this.PointUpHandler.Call(eventData);
        }
    }

    public void OnDrag(UnityEngine.EventSystems.PointerEventData eventData)
    {
        if (this.PointDragHandler.Count > 0)
        {
            this.PointDragHandler.Call(eventData);
        }
    }

    public void OnBeginDrag(UnityEngine.EventSystems.PointerEventData eventData)
    {
        if (this.PointBeginDragHandler.Count > 0)
        {
            this.PointBeginDragHandler.Call(eventData);
        }
    }

    public void OnEndDrag(UnityEngine.EventSystems.PointerEventData eventData)
    {
        if (this.PointEndDragHandler.Count > 0)
        {
            this.PointEndDragHandler.Call(eventData);
        }
    }

}
