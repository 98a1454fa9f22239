// Stand-in for UnityEngine.Space: whether a Transform move or turn is in local or world axes.
namespace UnityEngine
{
    public enum Space
    {
        World = 0,
        Self = 1
    }
}
