using System.Collections;
using UnityEngine;

/// <summary>
/// Runs coroutines for code that is not a MonoBehaviour (singletons, stages between scenes). It
/// lives on the GameBase object, which is kept across scene loads.
/// </summary>
public class CoDelegator : SingletonMonoBehaviour<CoDelegator>
{
    protected override void Awake()
    {
        base.Awake();
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Starts the routine on the shared runner; the result can be yielded to wait for its end.
    /// Before GameBase exists a runner object is made on first use.
    /// </summary>
    public static Coroutine Coroutine(IEnumerator _routine)
    {
        if (!IsValid())
        {
            new GameObject("CoDelegator").AddComponent<CoDelegator>();
        }
        return Instance.StartCoroutine(_routine);
    }
}
