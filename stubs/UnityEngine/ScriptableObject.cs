// Stand-in for UnityEngine.ScriptableObject: a data asset class, loaded from a plain text description (see AssetLoader).
namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            return new T();
        }
    }
}
