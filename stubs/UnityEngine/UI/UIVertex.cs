// Stand-in for UnityEngine.UIVertex: one vertex of a UI mesh.
namespace UnityEngine
{
    public struct UIVertex
    {
        public Vector3 position;
        public Vector3 normal;
        public Color32 color;

        public static UIVertex simpleVert = new UIVertex { position = Vector3.zero, normal = Vector3.back, color = new Color32(255, 255, 255, 255) };
    }
}
