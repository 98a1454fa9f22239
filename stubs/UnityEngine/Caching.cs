// Stand-in for UnityEngine.Caching: the engine's bundle cache, which here is always ready.
namespace UnityEngine
{
    public static class Caching
    {
        public static bool ready
        {
            get { return true; }
        }
    }
}
