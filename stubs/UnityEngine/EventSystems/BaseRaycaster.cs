// Stand-in for UnityEngine.EventSystems.BaseRaycaster and PhysicsRaycaster: nothing is drawn, so they only name the event camera.
namespace UnityEngine.EventSystems
{
    public abstract class BaseRaycaster : UIBehaviour
    {
        public abstract Camera eventCamera { get; }
    }

    public class PhysicsRaycaster : BaseRaycaster
    {
        public override Camera eventCamera { get { return GetComponent<Camera>(); } }
    }
}
