// Plain stand-in for the engine that lets the scripts run, written for this project.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Saved preferences, kept in memory.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public static string GetString(string key) => Get(key, "");
        public static void SetString(string key, string value) => _values[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static void SetInt(string key, int value) => _values[key] = value;
        public static void DeleteAll() => _values.Clear();

        static T Get<T>(string key, T defaultValue) => _values.TryGetValue(key, out object v) && v is T t ? t : defaultValue;
    }
}
