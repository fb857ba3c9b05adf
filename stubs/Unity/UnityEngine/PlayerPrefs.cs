// Stand-in for Unity's PlayerPrefs: saved settings, kept in PlayerPrefs.json in the working folder.
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly string file = Path.Combine(Directory.GetCurrentDirectory(), "PlayerPrefs.json");
        static readonly JObject prefs = File.Exists(file) ? JObject.Parse(File.ReadAllText(file)) : new JObject();

        static T Get<T>(string key, T defaultValue, JTokenType type) =>
            prefs[key] is JValue v && v.Type == type ? v.ToObject<T>() : defaultValue;
        /// <summary>
        /// Every change writes the file at once, while Unity keeps changes in memory until Save or
        /// quit.
        /// </summary>
        static void Set(string key, JValue value) { lock (prefs) { prefs[key] = value; Save(); } }

        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue, JTokenType.Integer);
        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue, JTokenType.Float);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue, JTokenType.String);
        public static void SetInt(string key, int value) => Set(key, new JValue(value));
        public static void SetFloat(string key, float value) => Set(key, new JValue(value));
        public static void SetString(string key, string value) => Set(key, new JValue(value));
        public static bool HasKey(string key) => prefs.ContainsKey(key);
        public static void DeleteKey(string key) { lock (prefs) { prefs.Remove(key); Save(); } }
        public static void DeleteAll() { lock (prefs) { prefs.RemoveAll(); Save(); } }
        public static void Save() { lock (prefs) File.WriteAllText(file, prefs.ToString()); }
    }
}
