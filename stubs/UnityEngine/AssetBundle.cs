// Stand-in for UnityEngine.AssetBundle: a zip archive whose entries are asset descriptions and text files, named as the code asks for them.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        readonly List<KeyValuePair<string, byte[]>> m_entries = new List<KeyValuePair<string, byte[]>>();
        readonly Dictionary<string, Object> m_loaded = new Dictionary<string, Object>();

        AssetBundle()
        {
        }

        public static AssetBundle CreateFromFile(string path)
        {
            return File.Exists(path) ? FromBytes(File.ReadAllBytes(path), Path.GetFileNameWithoutExtension(path)) : null;
        }

        internal static AssetBundle FromBytes(byte[] data, string name)
        {
            AssetBundle bundle = new AssetBundle { name = name };
            try
            {
                using (ZipArchive zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
                {
                    foreach (ZipArchiveEntry entry in zip.Entries)
                    {
                        if (entry.FullName.EndsWith("/"))
                            continue;
                        MemoryStream content = new MemoryStream();
                        using (Stream stream = entry.Open())
                            stream.CopyTo(content);
                        bundle.m_entries.Add(new KeyValuePair<string, byte[]>(entry.FullName, content.ToArray()));
                    }
                }
            }
            catch (InvalidDataException)
            {
                return null;
            }
            return bundle;
        }

        /// <summary>
        /// Unlike Unity's main asset, which is chosen when the bundle is built, this stub loads the
        /// first entry of the zip archive.
        /// </summary>
        public Object mainAsset
        {
            get { return m_entries.Count > 0 ? Load(m_entries[0].Key, typeof(Object)) : null; }
        }

        public Object Load(string name, Type type)
        {
            string key = name + "|" + type.FullName;
            if (m_loaded.TryGetValue(key, out Object loaded) && loaded)
                return loaded;
            KeyValuePair<string, byte[]> entry = Find(name);
            string entryName = entry.Key ?? name;
            Object asset = AssetLoader.Build(Path.GetFileNameWithoutExtension(entryName), Path.GetExtension(entryName), entry.Value, type);
            if ((object)asset != null)
                m_loaded[key] = asset;
            return asset;
        }

        /// <summary>
        /// Unlike Unity, where the request finishes over later frames, this stub loads the asset
        /// before returning and hands back a request that is already done.
        /// </summary>
        public AssetBundleRequest LoadAsync(string name, Type type)
        {
            return new AssetBundleRequest { m_asset = Load(name, type), m_isDone = true };
        }

        public Object[] LoadAll()
        {
            List<Object> assets = new List<Object>();
            foreach (KeyValuePair<string, byte[]> entry in m_entries)
            {
                Object asset = Load(entry.Key, typeof(Object));
                if ((object)asset != null)
                    assets.Add(asset);
            }
            return assets.ToArray();
        }

        KeyValuePair<string, byte[]> Find(string name)
        {
            foreach (KeyValuePair<string, byte[]> entry in m_entries)
            {
                if (entry.Key == name)
                    return entry;
            }
            foreach (KeyValuePair<string, byte[]> entry in m_entries)
            {
                string withoutExtension = Path.ChangeExtension(entry.Key, null);
                if (string.Equals(withoutExtension, name, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(Path.GetFileNameWithoutExtension(entry.Key), name, StringComparison.OrdinalIgnoreCase))
                    return entry;
            }
            return default(KeyValuePair<string, byte[]>);
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                foreach (Object asset in m_loaded.Values)
                    PlayerLoop.DestroyNow(asset);
            }
            m_loaded.Clear();
            m_entries.Clear();
            m_destroyed = true;
        }
    }
}
