// Stand-in of the Unity engine: PlayerPrefs kept in a JSON file so they survive between runs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// String, int and float preferences, loaded lazily from FilePath and written on every change.
    /// </summary>
    public static class PlayerPrefs
    {
        private static string s_filePath = Path.Combine(AppContext.BaseDirectory, "playerprefs.json");
        private static Store s_store;

        /// <summary>The file layout: one map per value kind.</summary>
        private sealed class Store
        {
            public Dictionary<string, string> strings = new Dictionary<string, string>();
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
        }

        private static readonly JsonSerializerOptions s_json = new JsonSerializerOptions
        {
            IncludeFields = true,
            WriteIndented = true,
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals
        };

        /// <summary>Setting it makes the next access reload from the new file.</summary>
        public static string FilePath
        {
            get => s_filePath;
            set
            {
                s_filePath = value;
                s_store = null;
            }
        }

        private static Store Data
        {
            get
            {
                if (s_store == null)
                {
                    s_store = new Store();
                    if (File.Exists(s_filePath))
                    {
                        try
                        {
                            s_store = JsonSerializer.Deserialize<Store>(File.ReadAllText(s_filePath), s_json) ?? new Store();
                        }
                        catch (Exception e)
                        {
                            Debug.LogWarning("PlayerPrefs: cannot read " + s_filePath + ": " + e.Message);
                        }
                    }
                }
                return s_store;
            }
        }

        public static string GetString(string key) => GetString(key, "");

        public static string GetString(string key, string defaultValue) => Data.strings.TryGetValue(key, out string value) ? value : defaultValue;

        public static void SetString(string key, string value) => Set(Data.strings, key, value);

        public static int GetInt(string key) => GetInt(key, 0);

        public static int GetInt(string key, int defaultValue) => Data.ints.TryGetValue(key, out int value) ? value : defaultValue;

        public static void SetInt(string key, int value) => Set(Data.ints, key, value);

        public static float GetFloat(string key) => GetFloat(key, 0f);

        public static float GetFloat(string key, float defaultValue) => Data.floats.TryGetValue(key, out float value) ? value : defaultValue;

        public static void SetFloat(string key, float value) => Set(Data.floats, key, value);

        public static bool HasKey(string key) => Data.strings.ContainsKey(key) || Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            DeleteKeyCore(key);
            Save();
        }

        public static void DeleteAll()
        {
            s_store = new Store();
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(s_filePath)));
            File.WriteAllText(s_filePath, JsonSerializer.Serialize(Data, s_json));
        }

        private static void Set<T>(Dictionary<string, T> values, string key, T value)
        {
            DeleteKeyCore(key);
            values[key] = value;
            // Every change is written to the file at once; Unity keeps PlayerPrefs changes in
            // memory until Save is called or the application quits.
            Save();
        }

        private static void DeleteKeyCore(string key)
        {
            Data.strings.Remove(key);
            Data.ints.Remove(key);
            Data.floats.Remove(key);
        }
    }
}
