// Stand-in for the CN Controls joystick (CNAbstractController, CNJoystick): a finger put down on the left half of the screen takes the stick, its drag from where it came down (at most DragRadius pixels) is reported each frame, and its lifting lets the stick go.
using System;
using UnityEngine;

public abstract class CNAbstractController : MonoBehaviour
{
    public event Action<CNAbstractController> FingerTouchedEvent;
    public event Action<Vector3, CNAbstractController> ControllerMovedEvent;
    public event Action<CNAbstractController> FingerLiftedEvent;

    // The finger on the stick (-1: none) and where it came down.
    private int m_finger = -1;
    private Vector2 m_origin;

    public float DragRadius;

    public void Enable()
    {
        enabled = true;
    }

    public void Disable()
    {
        enabled = false;
    }

    // A disabled stick drops its finger without a word, as a new touch is needed to take it again.
    private void OnDisable()
    {
        m_finger = -1;
    }

    private void Update()
    {
        foreach (Touch touch in Input.touches)
        {
            if (m_finger < 0 && touch.phase == TouchPhase.Began && touch.position.x < Screen.width / 2)
            {
                m_finger = touch.fingerId;
                m_origin = touch.position;
                FingerTouchedEvent?.Invoke(this);
            }
            else if (touch.fingerId != m_finger)
            {
                continue;
            }
            if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                m_finger = -1;
                FingerLiftedEvent?.Invoke(this);
                return;
            }
            ControllerMovedEvent?.Invoke(Vector3.ClampMagnitude(touch.position - m_origin, DragRadius), this);
            return;
        }
    }
}

public class CNJoystick : CNAbstractController
{
    public static CNJoystick Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }
}
