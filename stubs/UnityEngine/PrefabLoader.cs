// Part of the engine stand-in (not a Unity API): reads a prefab file (src/Assets/Resources/<path>.prefab.json) into a prefab outside the scene
//
// A prefab file is one JSON object per GameObject, nested by "children":
//
//   {
//     "name": "GameEffectPool",                     optional; the root defaults to the file name
//     "active": true,                               optional; default true
//     "localPosition": { "x": 0, "y": 0, "z": 0 },  optional
//     "localScale": { "x": 1, "y": 1, "z": 1 },     optional
//     "components": [                               optional; the Transform is always there
//       { "type": "PathologicalGames.SpawnPool",    full or short type name
//         "enabled": true,                          optional; for Behaviours
//         "fields": { "prefabs": [ "Break", "Fix" ] } }
//     ],
//     "children": [ { "name": "Break", "components": [ { "type": "Animator" } ] },
//                   { "name": "Fix" } ]
//   }
//
// "fields" sets serialized fields (or, for the stand-in's own components, a public settable property) with
// JsonUtility's rules. A GameObject or component value is a path from the prefab's root: "" is the root,
// "Break" a child, "Break/Spark" a grandchild (the component is the one of the field's type on that object).
// A Sprite or AudioClip value is a name (a blank placeholder of that name); a ScriptableObject or TextAsset
// value is a Resources path. Fields left null are blank-wired when the file is read, as for a scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    internal static class PrefabLoader
    {
        // 読んでいる途中のプレハブの根 (道筋の参照を解く)
        private static GameObject current;

        private sealed class PendingFields
        {
            internal Component component;
            internal JObject fields;
        }

        internal static GameObject Load(string json, string defaultName)
        {
            JObject data = JObject.Parse(json);
            List<PendingFields> pending = new List<PendingFields>();
            List<KeyValuePair<GameObject, bool>> activity = new List<KeyValuePair<GameObject, bool>>();
            GameObject root = Build(data, null, defaultName, pending, activity);

            GameObject outer = current;
            current = root;
            try
            {
                foreach (PendingFields p in pending)
                {
                    foreach (KeyValuePair<string, JToken> field in p.fields)
                    {
                        SetField(p.component, field.Key, field.Value);
                    }
                }
            }
            finally
            {
                current = outer;
            }
            foreach (KeyValuePair<GameObject, bool> a in activity)
            {
                a.Key.activeSelfValue = a.Value;
            }
            Wiring.WireTree(root);
            return root;
        }

        private static GameObject Build(JObject data, GameObject parent, string defaultName, List<PendingFields> pending, List<KeyValuePair<GameObject, bool>> activity)
        {
            string name = (string)data["name"] ?? defaultName;
            GameObject go;
            if (parent is null)
            {
                go = new GameObject(name, true);
            }
            else
            {
                go = new GameObject(name);
                go.transform.SetParent(parent.transform, false);
            }
            JToken token;
            if (data.TryGetValue("active", out token))
            {
                activity.Add(new KeyValuePair<GameObject, bool>(go, (bool)token));
            }
            if (data.TryGetValue("localPosition", out token))
            {
                go.transform.localPosition = token.ToObject<Vector3>(JsonUtility.Serializer);
            }
            if (data.TryGetValue("localScale", out token))
            {
                go.transform.localScale = token.ToObject<Vector3>(JsonUtility.Serializer);
            }
            if (data.TryGetValue("components", out token))
            {
                foreach (JObject componentData in token)
                {
                    string typeName = (string)componentData["type"];
                    Type type = FindType(typeName);
                    if (type == null)
                    {
                        throw new InvalidOperationException("Prefab '" + defaultName + "': no component type " + typeName);
                    }
                    Component c = go.AddComponent(type);
                    JToken enabled;
                    if (componentData.TryGetValue("enabled", out enabled) && c is Behaviour)
                    {
                        ((Behaviour)c).isEnabled = (bool)enabled;
                    }
                    JToken fields;
                    if (componentData.TryGetValue("fields", out fields))
                    {
                        PendingFields p = new PendingFields();
                        p.component = c;
                        p.fields = (JObject)fields;
                        pending.Add(p);
                    }
                }
            }
            if (data.TryGetValue("children", out token))
            {
                foreach (JObject child in token)
                {
                    Build(child, go, "GameObject", pending, activity);
                }
            }
            return go;
        }

        private static void SetField(Component c, string name, JToken value)
        {
            foreach (FieldInfo f in Serialization.SerializedFields(c.GetType()))
            {
                if (f.Name == name)
                {
                    f.SetValue(c, Convert(value, f.FieldType));
                    return;
                }
            }
            PropertyInfo p = c.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public);
            if (p != null && p.CanWrite && p.DeclaringType.Assembly == typeof(Object).Assembly)
            {
                p.SetValue(c, Convert(value, p.PropertyType));
                return;
            }
            throw new InvalidOperationException("Prefab: " + c.GetType().Name + " has no serialized field " + name);
        }

        private static object Convert(JToken value, Type type)
        {
            if (value.Type == JTokenType.Null)
            {
                return null;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                return ObjectReferenceConverter.Resolve(value, type);
            }
            // 参照の配列とリスト
            Type element = type.IsArray ? type.GetElementType() : Serialization.IsList(type) ? type.GetGenericArguments()[0] : null;
            if (element != null && typeof(Object).IsAssignableFrom(element))
            {
                IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                foreach (JToken item in value)
                {
                    list.Add(Convert(item, element));
                }
                if (!type.IsArray)
                {
                    return list;
                }
                Array array = Array.CreateInstance(element, list.Count);
                list.CopyTo(array, 0);
                return array;
            }
            return value.ToObject(type, JsonUtility.Serializer);
        }

        // 読んでいるプレハブの根からの道筋
        internal static Object ResolvePath(string path, Type type)
        {
            if (current is null)
            {
                return null;
            }
            GameObject go = current;
            if (path.Length > 0 && path != ".")
            {
                foreach (string part in path.Split('/'))
                {
                    GameObject next = null;
                    foreach (Transform child in go.transform.children)
                    {
                        // The first child with the matching name wins, so siblings sharing a name
                        // cannot be told apart; Unity's references point at a specific object
                        // rather than at a name path.
                        if (child.owner.name == part)
                        {
                            next = child.owner;
                            break;
                        }
                    }
                    if (next is null)
                    {
                        throw new InvalidOperationException("Prefab '" + current.name + "': no object at " + path);
                    }
                    go = next;
                }
            }
            if (type == typeof(GameObject))
            {
                return go;
            }
            Component c = go.GetComponent(type);
            if (c is null)
            {
                throw new InvalidOperationException("Prefab '" + current.name + "': no " + type.Name + " at " + path);
            }
            return c;
        }

        private static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        private static Type FindType(string name)
        {
            Type found;
            if (types.TryGetValue(name, out found))
            {
                return found;
            }
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = assembly.GetType(name);
                if (t == null)
                {
                    foreach (Type candidate in SafeTypes(assembly))
                    {
                        // A short name takes the first Component type of that name in assembly
                        // order; Unity binds a prefab's components by script asset, not by type
                        // name.
                        if (candidate.Name == name && typeof(Component).IsAssignableFrom(candidate))
                        {
                            t = candidate;
                            break;
                        }
                    }
                }
                if (t != null && typeof(Component).IsAssignableFrom(t))
                {
                    types[name] = t;
                    return t;
                }
            }
            return null;
        }

        private static Type[] SafeTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                List<Type> list = new List<Type>();
                foreach (Type t in e.Types)
                {
                    if (t != null)
                    {
                        list.Add(t);
                    }
                }
                return list.ToArray();
            }
        }
    }
}
