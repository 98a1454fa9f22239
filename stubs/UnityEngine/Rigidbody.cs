// Stand-in for UnityEngine.Rigidbody: physics body settings kept; no simulation runs.
namespace UnityEngine
{
    public sealed class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
    }
}
