// Stand-in for UnityEngine.Shader: shaders by name, property ids and the global values, kept but never drawn with.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, int> s_ids = new Dictionary<string, int>();
        static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();
        static readonly Dictionary<int, object> s_globals = new Dictionary<int, object>();
        static readonly HashSet<string> s_keywords = new HashSet<string>();

        public static int globalMaximumLOD { get; set; } = int.MaxValue;

        public static Shader Find(string name)
        {
            Shader shader;
            // An unknown name makes and keeps a new shader here, where Unity returns null.
            if (!s_shaders.TryGetValue(name, out shader))
            {
                shader = new Shader { name = name };
                s_shaders[name] = shader;
            }
            return shader;
        }

        // The same name always gives the same id.
        public static int PropertyToID(string name)
        {
            int id;
            if (!s_ids.TryGetValue(name, out id))
            {
                id = s_ids.Count + 1;
                s_ids[name] = id;
            }
            return id;
        }

        public static void SetGlobalFloat(string name, float value) { s_globals[PropertyToID(name)] = value; }
        public static void SetGlobalFloat(int nameID, float value) { s_globals[nameID] = value; }
        public static void SetGlobalColor(string name, Color value) { s_globals[PropertyToID(name)] = value; }
        public static void SetGlobalColor(int nameID, Color value) { s_globals[nameID] = value; }
        public static void SetGlobalVector(string name, Vector4 value) { s_globals[PropertyToID(name)] = value; }
        public static void SetGlobalVector(int nameID, Vector4 value) { s_globals[nameID] = value; }

        public static void EnableKeyword(string keyword) { s_keywords.Add(keyword); }
        public static void DisableKeyword(string keyword) { s_keywords.Remove(keyword); }

        /// <summary>
        /// Does nothing here; Unity prepares every shader for drawing.
        /// </summary>
        public static void WarmupAllShaders() { }
    }
}
