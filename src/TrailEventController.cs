using UnityEngine;

/// <summary>
/// The weapon trail of a hero: the trail object, a child the attack clips switch on, shows while
/// the hero attacks.
/// </summary>
public class TrailEventController : MonoBehaviour
{
    public GameObject trail;

    public bool IsTrailActive()
    {
        return enabled && trail != null && trail.activeSelf;
    }

    public void Stop()
    {
        if (trail != null)
        {
            trail.SetActive(false);
        }
    }
}
