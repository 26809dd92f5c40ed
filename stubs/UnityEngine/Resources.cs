// Stands in for Unity's engine type UnityEngine.Resources: loads Assets/Resources/<path>.<ext>
// under EngineHost.DataPath, cached per path: an asset data file (.asset), an image (Texture2D of
// its size), a text file (TextAsset), a sound (silent AudioClip) or a font file (Font).
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly string[] s_extensions = { ".asset", ".png", ".txt", ".xml", ".wav", ".ttf" };
        private static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            Object obj;
            if (s_cache.TryGetValue(path, out obj) && obj != null)
            {
                return obj;
            }
            string basePath = Path.Combine(EngineHost.DataPath, "Resources", path);
            foreach (string ext in s_extensions)
            {
                if (File.Exists(basePath + ext))
                {
                    obj = LoadFile(basePath + ext, ext);
                    obj.name = Path.GetFileName(path);
                    s_cache[path] = obj;
                    return obj;
                }
            }
            return null;
        }

        /// <summary>
        /// Only drops the asset from this cache, so the next Load reads the file again; Unity
        /// instead unloads the asset's data from memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (KeyValuePair<string, Object> entry in new List<KeyValuePair<string, Object>>(s_cache))
            {
                if (ReferenceEquals(entry.Value, assetToUnload))
                {
                    s_cache.Remove(entry.Key);
                }
            }
        }

        /// <summary>
        /// Frees nothing here and returns a fresh AsyncOperation, whereas Unity unloads assets that
        /// are no longer referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation();
        }

        internal static void Clear()
        {
            s_cache.Clear();
        }

        private static Object LoadFile(string file, string ext)
        {
            switch (ext)
            {
                case ".asset":
                    return AssetFile.Load(file);
                case ".png":
                    Texture2D texture = new Texture2D(0, 0);
                    texture.LoadImage(File.ReadAllBytes(file));
                    return texture;
                case ".wav":
                    return new AudioClip();
                case ".ttf":
                    return new Font();
                default:
                    return new TextAsset(File.ReadAllBytes(file));
            }
        }
    }
}
