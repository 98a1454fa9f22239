// Stand-in for UnityEngine.Transform: position, rotation, scale and the parent / child tree.
namespace UnityEngine
{
    public class Transform : Component
    {
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;
    }
}
