// Stand-in for UnityEngine.PlayerPrefs (Unity engine): strings kept in PlayerPrefs.json under Application.persistentDataPath, written by Save()
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>
    /// Only strings are kept; Unity's int and float getters and setters, HasKey and DeleteKey are
    /// absent.
    /// </summary>
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.json";
        private static Dictionary<string, string> values;
        private static string loadedFrom;

        // 道筋が決まってから初めて使うときに読む
        private static Dictionary<string, string> Values
        {
            get
            {
                string path = Application.persistentDataPath;
                // A change of Application.persistentDataPath rereads from the new folder and drops
                // unsaved SetString values, unlike Unity, whose stored values do not follow that
                // path.
                if (values == null || path != loadedFrom)
                {
                    values = Read(path);
                    loadedFrom = path;
                }
                return values;
            }
        }

        public static string GetString(string key, string defaultValue)
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
        }

        public static void Save()
        {
            string path = Application.persistentDataPath;
            if (string.IsNullOrEmpty(path) || values == null)
            {
                return;
            }
            Directory.CreateDirectory(path);
            File.WriteAllText(Path.Combine(path, FileName), JsonConvert.SerializeObject(values, Formatting.Indented));
        }

        internal static void ClearCache()
        {
            values = null;
            loadedFrom = null;
        }

        private static Dictionary<string, string> Read(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(Path.Combine(path, FileName)))
            {
                return new Dictionary<string, string>();
            }
            return JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(Path.Combine(path, FileName)))
                ?? new Dictionary<string, string>();
        }
    }
}
