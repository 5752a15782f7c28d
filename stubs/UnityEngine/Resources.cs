// Stand-in for UnityEngine.Resources (Unity engine): loads src/Assets/Resources/<path>.* (text, ScriptableObject JSON, prefab files, art placeholders)
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    // TextAsset: <path>.txt / .json / .bytes ... の中身 (毎回読み直すので、マップエディタの保存がすぐ読める)。
    // ScriptableObject: <path>.json を CreateInstance した上に JsonUtility.FromJsonOverwrite (一度だけ読み、同じものを返す)。
    // GameObject とコンポーネント: <path>.prefab.json (書式は PrefabLoader.cs) を一度だけ読んだシーンの外のプレハブ。
    // Sprite、AudioClip などの資源: Unity と同じく、ファイルがなければ null。あれば (中身は見ない) その名前の白紙の代わりもの。
    public static class Resources
    {
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        private static readonly string[] TextExtensions = { ".txt", ".json", ".bytes", ".csv", ".xml", ".html", ".htm", ".yaml" };

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        internal static Object Load(string path, Type systemTypeInstance)
        {
            string full = Path.Combine(Application.dataPath, "Resources", path);
            string directory = Path.GetDirectoryName(full);
            string baseName = Path.GetFileName(full);
            if (!Directory.Exists(directory) || baseName.Length == 0)
            {
                return null;
            }
            Type type = systemTypeInstance;

            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject prefab = LoadPrefab(path, full + ".prefab.json");
                if (prefab is null)
                {
                    return null;
                }
                return type == typeof(GameObject) ? prefab : prefab.GetComponent(type);
            }
            if (type == typeof(TextAsset))
            {
                foreach (string ext in TextExtensions)
                {
                    if (File.Exists(full + ext))
                    {
                        // A new TextAsset is built on every call, so two loads of the same path
                        // give two different objects, whereas Unity hands back the same loaded
                        // asset each time.
                        TextAsset asset = new TextAsset(File.ReadAllText(full + ext));
                        asset.name = baseName;
                        return asset;
                    }
                }
                return null;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                string key = type.FullName + ":" + path;
                Object cached;
                if (cache.TryGetValue(key, out cached))
                {
                    return cached;
                }
                if (type.IsAbstract || !File.Exists(full + ".json"))
                {
                    return null;
                }
                ScriptableObject so = ScriptableObject.CreateInstance(type);
                JsonUtility.FromJsonOverwrite(File.ReadAllText(full + ".json"), so);
                so.name = baseName;
                cache[key] = so;
                return so;
            }
            if (Art.IsArt(type))
            {
                return Directory.GetFiles(directory, baseName + ".*").Length > 0 ? Art.Get(type, baseName) : null;
            }
            return null;
        }

        private static GameObject LoadPrefab(string path, string file)
        {
            string key = "prefab:" + path;
            Object cached;
            if (cache.TryGetValue(key, out cached) && !Object.IsNull(cached))
            {
                return (GameObject)cached;
            }
            if (!File.Exists(file))
            {
                return null;
            }
            GameObject prefab = PrefabLoader.Load(File.ReadAllText(file), Path.GetFileName(path));
            cache[key] = prefab;
            return prefab;
        }

        internal static void ClearCache()
        {
            cache.Clear();
            Art.Clear();
        }
    }
}
