/*
 * Sends a pointer down and then an immediate pointer up to a LongClickOrClick, well under its
 * 0.5-second threshold, and expects one click, one end and no press start.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class UiEventTests
{
    [Fact]
    public void ShortPressOnLongClickOrClickRunsClickAndEndButNotPressStart()
    {
        GameObject go = new GameObject("Btn_Icon");
        LongClickOrClick control = go.AddComponent<LongClickOrClick>();
        int clicks = 0, starts = 0, ends = 0;
        // Each callback only counts its calls, so the asserts can tell click, start and end apart.
        control.SetPressEvent(0.5f, () => clicks++, () => starts++, () => ends++);

        PointerEventData data = new PointerEventData(null);
        Assert.True(ExecuteEvents.Execute(go, data, ExecuteEvents.pointerDownHandler));
        Assert.True(ExecuteEvents.Execute(go, data, ExecuteEvents.pointerUpHandler));

        Assert.Equal(1, clicks);
        Assert.Equal(1, ends);
        Assert.Equal(0, starts);
    }
}
