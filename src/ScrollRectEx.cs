/*
 * ScrollRect that passes drag begin, drag and drag end to optional callbacks after the base scroll
 * handling runs. Each event holds one callback: registering replaces the previous one, and
 * unregistering clears it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;


public class ScrollRectEx : ScrollRect
{
    private Action dragBeginCallBack;
    private Action dragEndCallBack;
    private Action onDragCallBack;

    public void RegisterDragBeginCallBack(Action _callBack)
    {
        dragBeginCallBack = _callBack;
    }
    public void UnRegisterDragBeginCallBack()
    {
        dragBeginCallBack = null;
    }

    public void RegisterOnDragCallBack(Action _callBack)
    {
        onDragCallBack = _callBack;
    }
    public void UnRegisterOnDragCallBack()
    {
        onDragCallBack = null;
    }

    public void RegisterDragEndCallBack(Action _callBack)
    {
        dragEndCallBack = _callBack; 
    }

    public void UnRegisterDragEndCallBack()
    {
        dragEndCallBack = null;
    }

    /// <summary>
    /// The base handler runs first, so the callback runs after the scroll view has processed the
    /// event.
    /// </summary>
    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);
        if(null != dragBeginCallBack)
        {
            dragBeginCallBack();
        }
    }

    public override void OnDrag(PointerEventData eventData)
    {
        base.OnDrag(eventData);
        if(null != onDragCallBack)
        {
            onDragCallBack();
        }
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);
        if(null != dragEndCallBack)
        {
            dragEndCallBack();
        }
    }
}
