// Stand-in for UnityEngine.Resources: loads the assets under Assets/Resources/ and, by asset path, under Assets/ (see AssetLoader).
using System;

namespace UnityEngine
{
    public sealed class Resources
    {
        public static Object Load(string path)
        {
            return AssetLoader.LoadResource(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            return AssetLoader.LoadResource(path, systemTypeInstance);
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)AssetLoader.LoadResource(path, typeof(T));
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            // Unity finishes the request over later frames, but here the asset is loaded before
            // this returns and the request is already done.
            return new ResourceRequest { m_asset = AssetLoader.LoadResource(path, typeof(T)), m_isDone = true };
        }

        public static Object LoadAssetAtPath(string assetPath, Type type)
        {
            return AssetLoader.LoadAtPath(assetPath, type);
        }

        public static T LoadAssetAtPath<T>(string assetPath) where T : Object
        {
            return (T)AssetLoader.LoadAtPath(assetPath, typeof(T));
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Nothing is unloaded here, and the operation comes back already done.
            return new AsyncOperation { m_isDone = true };
        }
    }
}
