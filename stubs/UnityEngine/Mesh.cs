// Stand-in for UnityEngine.Mesh, MeshFilter and CombineInstance: vertex data that can be merged, never drawn.
namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];

        // Merges the meshes into this one, their vertices moved by each instance's matrix.
        public void CombineMeshes(CombineInstance[] combine)
        {
            int vertexCount = 0, indexCount = 0;
            foreach (CombineInstance c in combine)
            {
                if (c.mesh == null)
                    continue;
                vertexCount += c.mesh.vertices.Length;
                indexCount += c.mesh.triangles.Length;
            }
            Vector3[] v = new Vector3[vertexCount];
            int[] t = new int[indexCount];
            int vi = 0, ti = 0;
            foreach (CombineInstance c in combine)
            {
                if (c.mesh == null)
                    continue;
                foreach (int index in c.mesh.triangles)
                    t[ti++] = index + vi;
                foreach (Vector3 p in c.mesh.vertices)
                    v[vi++] = c.transform.MultiplyPoint3x4(p);
            }
            vertices = v;
            triangles = t;
        }

        // The stand-in keeps no submeshes, so both ways merge the same.
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes)
        {
            CombineMeshes(combine);
        }
    }

    public sealed class MeshFilter : Component
    {
        Mesh m_mesh;
        bool m_ownsMesh;

        public Mesh sharedMesh { get { return m_mesh; } set { m_mesh = value; m_ownsMesh = false; } }

        // Reading the mesh gives this filter its own copy of the shared one, as Unity does.
        public Mesh mesh
        {
            get
            {
                if (m_mesh != null && !m_ownsMesh)
                {
                    m_mesh = new Mesh { name = m_mesh.name + " Instance", vertices = (Vector3[])m_mesh.vertices.Clone(), triangles = (int[])m_mesh.triangles.Clone() };
                    m_ownsMesh = true;
                }
                return m_mesh;
            }
            set { m_mesh = value; m_ownsMesh = true; }
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public Matrix4x4 transform { get; set; }
    }
}
