// Stand-in for Unity's UnityEngine.PlayerPrefs, kept in "playerprefs.json" under Application.persistentDataPath (engine not available here).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private class Store
        {
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
        }

        private static Store store;
        private static string loadedFrom;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        private static Store Current
        {
            get
            {
                string path = FilePath;
                if (store == null || path != loadedFrom)
                {
                    loadedFrom = path;
                    store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : new Store();
                }
                return store;
            }
        }

        public static bool HasKey(string key) => Current.floats.ContainsKey(key) || Current.ints.ContainsKey(key);

        public static float GetFloat(string key, float defaultValue) => Current.floats.TryGetValue(key, out float v) ? v : defaultValue;

        public static int GetInt(string key, int defaultValue) => Current.ints.TryGetValue(key, out int v) ? v : defaultValue;

        public static void SetFloat(string key, float value)
        {
            Current.floats[key] = value;
            // Each SetFloat or SetInt call writes the whole file at once here, whereas Unity keeps
            // changes in memory until Save is called or the application quits.
            Save();
        }

        public static void SetInt(string key, int value)
        {
            Current.ints[key] = value;
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Current));
        }
    }
}
