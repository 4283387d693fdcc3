// Stand-in for the Unity engine's PlayerPrefs (not the real engine): a JSON file of key → value, read on first use, written by Save.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        public static string FilePath = "playerprefs.json";

        static Dictionary<string, object> values;
        static readonly object sync = new object();

        // Values are int, float or string, as Unity keeps them.
        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                    {
                        foreach (KeyValuePair<string, JToken> pair in JObject.Parse(File.ReadAllText(FilePath)))
                        {
                            JToken v = pair.Value;
                            values[pair.Key] = v.Type == JTokenType.Integer ? (object)(int)(long)v
                                : v.Type == JTokenType.Float ? (object)(float)v : (string)v;
                        }
                    }
                }
                return values;
            }
        }

        internal static void Drop()
        {
            lock (sync)
            {
                values = null;
            }
        }

        static T Get<T>(string key, T defaultValue)
        {
            lock (sync)
            {
                return Values.TryGetValue(key, out object v) && v is T t ? t : defaultValue;
            }
        }

        static void Set(string key, object value)
        {
            lock (sync)
            {
                Values[key] = value;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }

        public static bool HasKey(string key)
        {
            lock (sync)
            {
                return Values.ContainsKey(key);
            }
        }

        public static void DeleteKey(string key)
        {
            lock (sync)
            {
                Values.Remove(key);
            }
        }

        public static void DeleteAll()
        {
            lock (sync)
            {
                Values.Clear();
            }
        }

        public static void Save()
        {
            lock (sync)
            {
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented));
            }
        }
    }
}
