using UnityEngine;

/// <summary>
/// The battle camera's radial blur image effect; drawing is the engine's, so it holds only its
/// strength and switch.
/// </summary>
public class CC_RadialBlur : MonoBehaviour
{
    public float amount = 0f;
}
