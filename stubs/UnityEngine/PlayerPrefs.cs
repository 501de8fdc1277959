// Stand-in for Unity's PlayerPrefs (UnityEngine): key/value options kept in playerprefs.json in UnityPlayer.DataFolder, written on every change.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Keeps the values in a JSON file under UnityPlayer.DataFolder and reads it again when that
    /// path changes or after Reload.
    /// </summary>
    public static class PlayerPrefs
    {
        static JObject s_data;
        static string s_loadedFrom;

        static string FilePath { get { return Path.Combine(UnityPlayer.DataFolder, "playerprefs.json"); } }

        static JObject Data
        {
            get
            {
                string path = FilePath;
                if (s_data == null || s_loadedFrom != path)
                {
                    s_loadedFrom = path;
                    s_data = File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject();
                }
                return s_data;
            }
        }

        // Forget what was read, so the next call reads the file again.
        internal static void Reload() { s_data = null; }

        static void Set(string key, JToken value)
        {
            Data[key] = value;
            // Writes the file on every change, where Unity holds values in memory until Save or
            // quit.
            Save();
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            JToken t = Data[key];
            return t != null && t.Type == JTokenType.Integer ? (int)t : defaultValue;
        }

        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue)
        {
            JToken t = Data[key];
            return t != null && t.Type == JTokenType.String ? (string)t : defaultValue;
        }

        static void Save()
        {
            Directory.CreateDirectory(UnityPlayer.DataFolder);
            File.WriteAllText(FilePath, Data.ToString(Formatting.Indented));
        }
    }
}
