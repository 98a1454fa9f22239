/*
 * Lazily creates one shared T with new T() on first Instance access, then returns that object.
 */
using UnityEngine;

public class Singleton<T> where T : class, new()
{
    private static T _instance = null;
    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new T();
            }
            return _instance;
        }
    }
}
