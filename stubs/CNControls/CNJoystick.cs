// Stand-in for the CN Controls joystick (CNAbstractController, CNJoystick): with no touch screen it never moves and fires no events.
using System;
using UnityEngine;

public abstract class CNAbstractController : MonoBehaviour
{
    public event Action<CNAbstractController> FingerTouchedEvent;
    public event Action<Vector3, CNAbstractController> ControllerMovedEvent;
    public event Action<CNAbstractController> FingerLiftedEvent;

    public void Enable()
    {
        enabled = true;
    }

    public void Disable()
    {
        enabled = false;
    }
}

public class CNJoystick : CNAbstractController
{
    public static CNJoystick Instance { get; private set; }

    public float DragRadius;

    private void Awake()
    {
        Instance = this;
    }
}
