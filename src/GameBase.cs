using UnityEngine;

/// <summary>
/// The object that outlives every scene and carries the game's shared runners: the coroutine
/// runner (CoDelegator) and the timer (GameTimer), which adds itself here on first use.
/// </summary>
public class GameBase : SingletonMonoBehaviour<GameBase>
{
    protected override void Awake()
    {
        base.Awake();
        DontDestroyOnLoad(gameObject);
        CatDebugger.Log(TimeUtil.GetNowTimeString() + " GameBase Awake");
    }
}
