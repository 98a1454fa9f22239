// Stand-in for UnityEngine.ScriptableObject: a data asset class, loaded from a plain text description (see AssetLoader).
namespace UnityEngine
{
    public class ScriptableObject : Object
    {
    }
}
