// Stand-in for UnityEngine.Vector2: a 2D vector with Unity's semantics.
namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }
}
