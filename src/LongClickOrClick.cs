/*
 * Tells a click from a long press on a UI element. Holding longer than the response delay fires
 * the press-start callback once from Update. Releasing before that fires the click callback
 * instead. Every release fires the press-end callback and resets the timer.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class LongClickOrClick : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    private float responseDelay;
    private bool isPress = false;
    private bool pressStarted = false;
    private bool clicked = false;
    private float pressTimer = 0f;

    private UnityEngine.Events.UnityAction pressStartEvent;
    private UnityEngine.Events.UnityAction pressEndEvent;
    private UnityEngine.Events.UnityAction clickEndEvent;

    public void SetPressEvent(float _responseDelay, UnityEngine.Events.UnityAction _click, UnityEngine.Events.UnityAction _pressStart, UnityEngine.Events.UnityAction _pressEnd)
    {
        this.responseDelay = _responseDelay;
        this.pressStartEvent = _pressStart;
        this.pressEndEvent = _pressEnd;
        this.clickEndEvent = _click;
    }

    void Update()
    {
        if (isPress)
        {
            pressTimer += Time.deltaTime;
            // With a delay of 0.5, a hold that reaches 0.6 s fires press-start here, and the
            // release then fires only press-end.
            if (pressTimer > responseDelay && !pressStarted && !clicked)
            {
                if (pressStartEvent != null)
                {
                    this.pressStartEvent();
                }
                pressStarted = true;
            }
        }
    }

    #region IPointerDownHandler

    public void OnPointerDown(PointerEventData eventData)
    {
        isPress = true;
        clicked = false;
    }

    #endregion

    #region IPointerUpHandler

    public void OnPointerUp(PointerEventData eventData)
    {
        // pressStarted still holds this hold's state at this point, so the check must come before
        // the reset below. Otherwise every release would look like a click. Example: a release
        // after 0.3 s with a delay of 0.5 fires the click callback and then press-end.
        if (!pressStarted)
        {
            if (clickEndEvent != null)
            {
                clickEndEvent();
                clicked = true;
            }
        }

        isPress = false;
        pressStarted = false;
        pressTimer = 0f;
        if (pressEndEvent != null)
        {
            pressEndEvent();
        }
    }
    #endregion
}
