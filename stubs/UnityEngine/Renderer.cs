// Stand-in for UnityEngine.Renderer and its kinds: which materials an object would be drawn with; nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] m_materials = new Material[0];
        bool m_ownsMaterials;

        public bool enabled { get; set; } = true;
        public bool receiveShadows { get; set; } = true;
        public bool castShadows { get; set; } = true;
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }

        public Material sharedMaterial
        {
            get { return m_materials.Length > 0 ? m_materials[0] : null; }
            set { sharedMaterials = new Material[] { value }; }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_materials.Clone(); }
            set { m_materials = value != null ? (Material[])value.Clone() : new Material[0]; m_ownsMaterials = false; }
        }

        // The first read gives this renderer its own copies of the shared materials, named "... (Instance)".
        public Material[] materials
        {
            get
            {
                if (!m_ownsMaterials)
                {
                    for (int i = 0; i < m_materials.Length; i++)
                    {
                        if (m_materials[i] != null)
                            m_materials[i] = new Material(m_materials[i]) { name = m_materials[i].name + " (Instance)" };
                    }
                    m_ownsMaterials = true;
                }
                return (Material[])m_materials.Clone();
            }
            set { m_materials = value != null ? (Material[])value.Clone() : new Material[0]; m_ownsMaterials = true; }
        }

        public Material material
        {
            get
            {
                Material[] all = materials;
                return all.Length > 0 ? all[0] : null;
            }
            set { materials = new Material[] { value }; }
        }

        // The world box of the mesh drawn, or an empty box at the object's position when there is none.
        public Bounds bounds
        {
            get
            {
                Mesh mesh = RenderedMesh();
                if (mesh == null || mesh.vertices.Length == 0)
                    return new Bounds(transform.position, Vector3.zero);
                Matrix4x4 m = transform.localToWorldMatrix;
                Bounds b = new Bounds(m.MultiplyPoint3x4(mesh.vertices[0]), Vector3.zero);
                foreach (Vector3 v in mesh.vertices)
                    b.Encapsulate(m.MultiplyPoint3x4(v));
                return b;
            }
        }

        /// <summary>
        /// SpriteRenderer and LineRenderer do not override this, so their bounds are an empty box
        /// at the object unless it also has a MeshFilter; Unity sizes them from the sprite or the
        /// line points.
        /// </summary>
        internal virtual Mesh RenderedMesh()
        {
            MeshFilter filter = GetComponent<MeshFilter>();
            return filter != null ? filter.sharedMesh : null;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public enum SkinQuality
    {
        Auto = 0,
        Bone1 = 1,
        Bone2 = 2,
        Bone4 = 4
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public SkinQuality quality { get; set; }

        internal override Mesh RenderedMesh() { return sharedMesh; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] m_positions = new Vector3[2];

        // The line grows to hold a point set past its end.
        public void SetPosition(int index, Vector3 position)
        {
            // Unity does not grow the line this way; there an index at or past positionCount is
            // reported as out of bounds.
            if (index >= m_positions.Length)
                System.Array.Resize(ref m_positions, index + 1);
            m_positions[index] = position;
        }
    }
}
