/*
 * Moves a cloud sideways each frame at a set speed and snaps it back to its start edge when the
 * next step would take it outside the left to right band.
 */
using UnityEngine;

public class CloudAnimation : MonoBehaviour
{
    public cloudDirection direction;
    public float velocity;
    public float left;
    public float right;

    private Transform tr;

    private float originX = 0;

    void Start()
    {
        tr = GetComponent<Transform>();
        // The start edge is left or right according to direction; any other value leaves it at 0.
        if (direction == cloudDirection.FromLeft)
        {
            originX = left;
        }
        else if (direction == cloudDirection.FromRight)
        {
            originX = right;
        }
    }

    void Update()
    {
        var deltaX = velocity * Time.deltaTime;
        // The enum's integer value scales steps above 0.001; smaller or negative steps are used as
        // they are.
        if (deltaX > 0.001f)
        {
            deltaX *= (int)direction;
        }

        var nextX = tr.localPosition.x + deltaX;
        // Leaving the band snaps the cloud to originX instead of applying the step.
        if (nextX < left || nextX > right)
        {
            tr.localPosition = new Vector3(originX, tr.localPosition.y, tr.localPosition.z);
        }
        else
        {
            tr.localPosition = new Vector3(nextX, tr.localPosition.y, tr.localPosition.z);
        }
    }
}
