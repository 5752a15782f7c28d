// Part of the engine stand-in (not a Unity API): blank wiring, in place of the references that scene and prefab files would hold
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    // シーンやプレハブを作ったあと、null のまま残ったシリアライズされるフィールドを埋める:
    // GameObject には白紙の子、コンポーネントには自分か親にある同じ型のもの (なければその型を持つ新しい子)、
    // [Serializable] のクラスには新しいインスタンス、配列とリストは空、文字列は ""。
    // Sprite、AudioClip、ScriptableObject などの資源は null のまま。
    internal static class Wiring
    {
        // 新しいオブジェクトを作る深さの上限
        internal const int MaxDepth = 5;

        // 配線を済ませたコンポーネント (どれも一度だけ)
        private static readonly HashSet<Component> wired = new HashSet<Component>(ReferenceEqualityComparer.Instance);

        // シーンの構築が済んだとき: 構築で作られたものすべて
        internal static void WireBuilt(List<GameObject> made)
        {
            wired.RemoveWhere(c => c.isDestroyed);
            foreach (GameObject go in made.ToArray())
            {
                WireObjectComponents(go);
            }
        }

        // ひとつの木 (ホストが構築の途中で、プレハブなら最初の Instantiate の前か読み込んだとき)
        internal static void WireTree(GameObject root)
        {
            List<GameObject> tree = new List<GameObject>();
            Collect(root, tree);
            foreach (GameObject go in tree)
            {
                WireObjectComponents(go);
            }
        }

        internal static void Clear()
        {
            wired.Clear();
        }

        private static void Collect(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go.transform.children)
            {
                Collect(child.owner, list);
            }
        }

        private static void WireObjectComponents(GameObject go)
        {
            if (go.isDestroyed)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is Transform) && !wired.Contains(c))
                {
                    WireComponent(c, go, 0);
                }
            }
        }

        private static void WireComponent(Component c, GameObject owner, int depth)
        {
            wired.Add(c);
            Wire(c, c, owner, depth);
        }

        private static void Wire(object target, Component self, GameObject owner, int depth)
        {
            foreach (FieldInfo f in Serialization.WiredFields(target.GetType()))
            {
                object value = f.GetValue(target);
                Type t = f.FieldType;
                if (value == null)
                {
                    object blank = Blank(t, f.Name, self, owner, depth);
                    if (blank != null)
                    {
                        f.SetValue(target, blank);
                    }
                }
                else if (depth < MaxDepth && !t.IsValueType && Serialization.IsSerializableValue(t))
                {
                    Wire(value, self, owner, depth + 1);
                }
                else if (depth < MaxDepth && (t.IsArray || Serialization.IsList(t)))
                {
                    foreach (object item in (IEnumerable)value)
                    {
                        if (item != null && !item.GetType().IsValueType && Serialization.IsSerializableValue(item.GetType()))
                        {
                            Wire(item, self, owner, depth + 1);
                        }
                    }
                }
            }
        }

        private static object Blank(Type t, string fieldName, Component self, GameObject owner, int depth)
        {
            if (t == typeof(string))
            {
                return "";
            }
            if (t.IsArray)
            {
                return Array.CreateInstance(t.GetElementType(), 0);
            }
            if (Serialization.IsList(t))
            {
                return Activator.CreateInstance(t);
            }
            // Unity leaves an unassigned GameObject or component reference null; here it gets a
            // new blank child, or for components first a matching one on this object or a parent.
            if (t == typeof(GameObject))
            {
                return depth < MaxDepth ? NewChild(fieldName, owner) : null;
            }
            if (typeof(Component).IsAssignableFrom(t))
            {
                // 自分か親にあればそれ (Transform の欄はいつも別の子)
                if (!typeof(Transform).IsAssignableFrom(t))
                {
                    for (Transform p = owner.transform; !(p is null); p = p.parentTransform)
                    {
                        foreach (Component c in p.owner.components)
                        {
                            if (t.IsInstanceOfType(c) && !ReferenceEquals(c, self) && !c.isDestroyed)
                            {
                                return c;
                            }
                        }
                    }
                }
                if (depth >= MaxDepth || t.IsAbstract)
                {
                    return null;
                }
                GameObject child = NewChild(fieldName, owner);
                if (typeof(Transform).IsAssignableFrom(t))
                {
                    return t.IsInstanceOfType(child.transform) ? child.transform : null;
                }
                Component made = child.AddComponent(t);
                WireComponent(made, child, depth + 1);
                return made;
            }
            // Nested serializable classes stop being created once MaxDepth (5) is reached, while
            // Unity's serializer fills them down to ten levels.
            if (depth < MaxDepth && !t.IsValueType && Serialization.IsSerializableValue(t))
            {
                object instance = Serialization.New(t);
                Wire(instance, self, owner, depth + 1);
                return instance;
            }
            return null;
        }

        private static GameObject NewChild(string name, GameObject owner)
        {
            GameObject child = new GameObject(name);
            child.transform.SetParent(owner.transform, false);
            return child;
        }
    }
}
