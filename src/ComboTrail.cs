using UnityEngine;

/// <summary>
/// Leaves afterimages of the actor during combos and team skills.
/// </summary>
public class ComboTrail : MonoBehaviour
{
    /// <summary>
    /// Leaves a ghost of the actor at its current pose that lasts _lifeCycle seconds.
    /// </summary>
    public void GenerateGhost(float _lifeCycle)
    {
        GameObject ghost = new GameObject(name + "_Ghost");
        ghost.transform.position = transform.position;
        ghost.transform.rotation = transform.rotation;
        ghost.transform.localScale = transform.localScale;
        Destroy(ghost, _lifeCycle);
    }
}
