// Stand-in for Unity's UnityEngine.Resources: JSON assets under Resources/ of the output, plus prefabs the host registers (engine not available here).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        // Filled by Engine.RegisterPrefab: Resources path -> prefab.
        internal static readonly Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>();

        // Loaded JSON assets by Resources path without extension ("Palettes/00_Green"): one instance per file.
        private static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        private static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var result = new List<T>();
            string dir = Path.Combine(Root, path);
            if (Directory.Exists(dir))
            {
                string[] files = Directory.GetFiles(dir, "*.json");
                Array.Sort(files, StringComparer.Ordinal);
                foreach (string file in files)
                {
                    string key = path.TrimEnd('/') + "/" + Path.GetFileNameWithoutExtension(file);
                    if (Load(typeof(T), key) is T asset)
                    {
                        result.Add(asset);
                    }
                }
            }
            return result.ToArray();
        }

        // Forget loaded assets (a fresh session); prefab registrations stay.
        internal static void Reset()
        {
            assets.Clear();
        }

        // The value of an Object-typed JSON field that names a Resources path.
        internal static Object Resolve(Type type, string path)
        {
            if (Prefabs.TryGetValue(path, out GameObject prefab))
            {
                if (type.IsInstanceOfType(prefab))
                {
                    return prefab;
                }
                return typeof(Component).IsAssignableFrom(type) ? prefab.GetComponent(type) : null;
            }
            return Load(type, path);
        }

        private static Object Load(Type type, string key)
        {
            if (assets.TryGetValue(key, out Object cached))
            {
                return type.IsInstanceOfType(cached) ? cached : null;
            }
            string file = Path.Combine(Root, key + ".json");
            if (!typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract || !File.Exists(file))
            {
                return null;
            }
            var asset = (Object)Activator.CreateInstance(type);
            asset.name = Path.GetFileName(key);
            assets[key] = asset;
            JsonUtility.FromJsonOverwrite(File.ReadAllText(file), asset);
            return asset;
        }
    }
}
