// Stand-in for the Unity engine's PlayerPrefs (not the real engine): a JSON file of key → value, read on first use, written by Save.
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

        /// <summary>
        /// Not in Unity: forgets the loaded values, so the next access reads FilePath again.
        /// </summary>
        internal static void Drop()
        {
            values = null;
        }

        static T Get<T>(string key, T defaultValue)
        {
            return Values.TryGetValue(key, out object v) && v is T t ? t : defaultValue;
        }

        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetFloat(string key, float value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }
        public static void DeleteAll() { Values.Clear(); }

        /// <summary>
        /// Only Save writes the file in this stub; Unity also writes preferences on application
        /// quit.
        /// </summary>
        public static void Save()
        {
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented));
        }
    }
}
