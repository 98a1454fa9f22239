// Stand-in for UnityEngine.UI.GraphicRaycaster: the raycaster of a canvas; with nothing drawn it has no camera of its own.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GraphicRaycaster : BaseRaycaster
    {
        public override Camera eventCamera { get { return null; } }
    }
}
