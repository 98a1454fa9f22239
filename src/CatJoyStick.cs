using UnityEngine;

/// <summary>
/// Reads the joystick on its object: StickDirection is the finger's drag from the stick's
/// centre, zero once the finger lifts.
/// </summary>
public class CatJoyStick : MonoBehaviour
{
    public Vector2 StickDirection { get; private set; }

    private CNAbstractController controller;

    void OnEnable()
    {
        controller = GetComponent<CNAbstractController>();
        if (controller != null)
        {
            controller.ControllerMovedEvent += OnMoved;
            controller.FingerLiftedEvent += OnLifted;
        }
    }

    void OnDisable()
    {
        if (controller != null)
        {
            controller.ControllerMovedEvent -= OnMoved;
            controller.FingerLiftedEvent -= OnLifted;
        }
        StickDirection = Vector2.zero;
    }

    private void OnMoved(Vector3 _drag, CNAbstractController _controller)
    {
        StickDirection = new Vector2(_drag.x, _drag.y);
    }

    private void OnLifted(CNAbstractController _controller)
    {
        StickDirection = Vector2.zero;
    }
}
