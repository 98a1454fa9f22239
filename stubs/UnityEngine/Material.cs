// Stand-in for UnityEngine.Material: a shader and the property values set on it, drawn by nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<int, object> m_values = new Dictionary<int, object>();

        public Material() { }

        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            renderQueue = source.renderQueue;
            foreach (KeyValuePair<int, object> pair in source.m_values)
                m_values[pair.Key] = pair.Value;
        }

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        T Get<T>(int nameID)
        {
            object value;
            return m_values.TryGetValue(nameID, out value) && value is T ? (T)value : default(T);
        }

        public void SetFloat(string name, float value) { m_values[Shader.PropertyToID(name)] = value; }
        public void SetFloat(int nameID, float value) { m_values[nameID] = value; }
        public float GetFloat(string name) { return Get<float>(Shader.PropertyToID(name)); }
        public float GetFloat(int nameID) { return Get<float>(nameID); }
        public void SetColor(string name, Color value) { m_values[Shader.PropertyToID(name)] = value; }
        public void SetColor(int nameID, Color value) { m_values[nameID] = value; }
        public Color GetColor(string name) { return Get<Color>(Shader.PropertyToID(name)); }
        public Color GetColor(int nameID) { return Get<Color>(nameID); }
        public void SetVector(string name, Vector4 value) { m_values[Shader.PropertyToID(name)] = value; }
        public void SetVector(int nameID, Vector4 value) { m_values[nameID] = value; }
        public void SetTexture(string name, Texture value) { m_values[Shader.PropertyToID(name)] = value; }
        public Texture GetTexture(string name) { return Get<Texture>(Shader.PropertyToID(name)); }
    }
}
