// Part of the engine stand-in (not a Unity API): blank placeholders for art (sprites, audio clips), one per name
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Art
    {
        private static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();

        // GameObject、コンポーネント、ScriptableObject、TextAsset 以外の資源
        internal static bool IsArt(Type t)
        {
            return typeof(Object).IsAssignableFrom(t) && t != typeof(Object) && t != typeof(GameObject)
                && !typeof(Component).IsAssignableFrom(t) && !typeof(ScriptableObject).IsAssignableFrom(t) && t != typeof(TextAsset);
        }

        internal static Object Get(Type t, string name)
        {
            string key = t.FullName + ":" + name;
            Object o;
            if (!placeholders.TryGetValue(key, out o))
            {
                o = (Object)Activator.CreateInstance(t, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { name }, null);
                placeholders[key] = o;
            }
            return o;
        }

        internal static void Clear()
        {
            placeholders.Clear();
        }
    }
}
