/*
 * Base for components that keep one registered instance per type. The first to Awake registers
 * itself, and a later one logs a warning and destroys its own component. OnDestroy clears the slot
 * only for the registered instance.
 */
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance = null;

    protected virtual void Awake()
    {
        if (instance == null)
        {
            instance = this as T;
        }

        CheckInstance();
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    protected bool CheckInstance()
    {
        if (this == Instance)
        {
            return true;
        }

        CatDebugger.LogWarning(TimeUtil.GetNowTimeString() + typeof(T).Name + " Already Awaked !!! ");
        Destroy(this);
        return false;
    }

    public static bool IsValid()
    {
        return instance != null;        
    }

    public static T Instance
    {
        get
        {
            // Logs an error in play mode when read before any instance has registered; IsValid
            // checks without logging.
            if (instance == null && Application.isPlaying)
            {
                CatDebugger.LogError(typeof(T) + " is null");
            }

            return instance;
        }
    }
}
