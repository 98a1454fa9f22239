using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class UiEventTests
{
    [Fact]
    public void ShortPressOnLongClickOrClickRunsClickAndEndButNotPressStart()
    {
        GameObject go = new GameObject("Btn_Icon");
        LongClickOrClick control = go.AddComponent<LongClickOrClick>();
        int clicks = 0, starts = 0, ends = 0;
        control.SetPressEvent(0.5f, () => clicks++, () => starts++, () => ends++);

        PointerEventData data = new PointerEventData(null);
        Assert.True(ExecuteEvents.Execute(go, data, ExecuteEvents.pointerDownHandler));
        Assert.True(ExecuteEvents.Execute(go, data, ExecuteEvents.pointerUpHandler));

        Assert.Equal(1, clicks);
        Assert.Equal(1, ends);
        Assert.Equal(0, starts);
    }

    [Fact]
    public void DragOnScrollRectExMovesContentAndRunsItsCallbacks()
    {
        GameObject view = new GameObject("Go_ScrollRect");
        RectTransform viewRect = view.AddComponent<RectTransform>();
        viewRect.sizeDelta = new Vector2(100f, 100f);
        RectTransform content = new GameObject("Content").AddComponent<RectTransform>();
        content.SetParent(viewRect, false);
        content.sizeDelta = new Vector2(100f, 300f);
        ScrollRectEx scroll = view.AddComponent<ScrollRectEx>();
        scroll.content = content;
        scroll.horizontal = false;
        int begun = 0, dragged = 0, ended = 0;
        scroll.RegisterDragBeginCallBack(() => begun++);
        scroll.RegisterOnDragCallBack(() => dragged++);
        scroll.RegisterDragEndCallBack(() => ended++);
        Assert.Equal(0.5f, scroll.verticalNormalizedPosition, 3);

        PointerEventData data = new PointerEventData(null) { position = new Vector2(10f, 0f) };
        ExecuteEvents.Execute(view, data, ExecuteEvents.beginDragHandler);
        data.position = new Vector2(30f, 40f);
        ExecuteEvents.Execute(view, data, ExecuteEvents.dragHandler);
        ExecuteEvents.Execute(view, data, ExecuteEvents.endDragHandler);

        Assert.Equal(new Vector2(0f, 40f), content.anchoredPosition);
        Assert.Equal(0.3f, scroll.verticalNormalizedPosition, 3);
        Assert.Equal(new[] { 1, 1, 1 }, new[] { begun, dragged, ended });
    }
}
