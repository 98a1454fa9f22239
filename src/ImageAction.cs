/*
 * Turns pointer down and up on a UI element into a delayed press. When the pointer is held longer
 * than the response delay, Update fires the start callback once. Each release fires the end
 * callback and resets the timer. SetPressEvent supplies the delay and both callbacks, and
 * RemovePressEvent clears the callbacks.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ImageAction : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    private float responseDelay;
    private bool isPress = false;
    private bool pressStarted = false;
    private float pressTimer = 0f;

    private UnityEngine.Events.UnityAction pressStartEvent;
    private UnityEngine.Events.UnityAction pressEndEvent;

    public void SetPressEvent(float _responseDelay, UnityEngine.Events.UnityAction _pressStart, UnityEngine.Events.UnityAction _pressEnd)
    {
        this.responseDelay = _responseDelay;
        this.pressStartEvent = _pressStart;
        this.pressEndEvent = _pressEnd;
    }

    public void RemovePressEvent()
    {
        this.pressStartEvent = null;
        this.pressEndEvent = null;
    }

    void Update()
    {
        if (isPress)
        {
            pressTimer += Time.deltaTime;
            // Because the test is strict, a delay of 0 fires on the first Update after pointer
            // down. pressStarted stops the callback from repeating on later frames of the same
            // hold.
            if (pressTimer > responseDelay && !pressStarted)
            {
                if (pressStartEvent != null)
                {
                    this.pressStartEvent();
                }
                pressStarted = true;
            }
        }
    }

    #region IPointerDownHandler implementation
    public void OnPointerDown(PointerEventData eventData)
    {
        isPress = true;
    }

    #endregion

    #region IPointerUpHandler implementation

    public void OnPointerUp(PointerEventData eventData)
    {
        isPress = false;
        pressStarted = false;
        pressTimer = 0f;
        // The end callback runs on every release, even when the hold was too short for the start
        // callback to fire.
        if (pressEndEvent != null)
        {
            pressEndEvent();
        }
    }

    #endregion
}
