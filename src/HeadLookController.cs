using UnityEngine;

/// <summary>
/// Turns a model's head toward what it looks at; bones are posed by the engine, so the battle
/// only switches it off on its actors.
/// </summary>
public class HeadLookController : MonoBehaviour
{
    public Transform target;
}
