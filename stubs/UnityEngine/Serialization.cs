// Part of the engine stand-in (not a Unity API): Unity's serialization rules (which fields are serialized) and the deep copy that Instantiate makes
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Serialization
    {
        private static readonly Assembly standIn = typeof(Object).Assembly;
        private static readonly Dictionary<Type, FieldInfo[]> serializedCache = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<Type, FieldInfo[]> wiredCache = new Dictionary<Type, FieldInfo[]>();
        private const int MaxCopyDepth = 10;

        // エンジンの基底クラス (その中の状態はシリアライズしない)
        private static bool IsEngineBase(Type t)
        {
            return t == typeof(object) || t == typeof(ValueType) || t == typeof(Object) || t == typeof(Component)
                || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(Transform)
                || t == typeof(RectTransform) || t == typeof(GameObject);
        }

        // シリアライズされるフィールド (基底クラスのものから): public か [SerializeField]、[NonSerialized] でなく、型がシリアライズできるもの。
        // 代役自身のクラス (UI など) は Unity の内部の m_ フィールドのように、状態をすべて持ち運ぶ
        internal static FieldInfo[] SerializedFields(Type type)
        {
            FieldInfo[] fields;
            if (!serializedCache.TryGetValue(type, out fields))
            {
                fields = Collect(type, false);
                serializedCache[type] = fields;
            }
            return fields;
        }

        // 白紙の配線をするフィールド: public か [SerializeField]、[HideInInspector] でないもの
        internal static FieldInfo[] WiredFields(Type type)
        {
            FieldInfo[] fields;
            if (!wiredCache.TryGetValue(type, out fields))
            {
                fields = Collect(type, true);
                wiredCache[type] = fields;
            }
            return fields;
        }

        private static FieldInfo[] Collect(Type type, bool forWiring)
        {
            List<Type> chain = new List<Type>();
            for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType)
            {
                chain.Insert(0, t);
            }
            List<FieldInfo> list = new List<FieldInfo>();
            foreach (Type t in chain)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
                    {
                        continue;
                    }
                    bool marked = f.IsPublic || f.IsDefined(typeof(SerializeField), false);
                    if (forWiring)
                    {
                        if (!marked || f.IsDefined(typeof(HideInInspector), false))
                        {
                            continue;
                        }
                    }
                    else if (!marked && t.Assembly != standIn)
                    {
                        continue;
                    }
                    if (IsSerializableType(f.FieldType))
                    {
                        list.Add(f);
                    }
                }
            }
            return list.ToArray();
        }

        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && IsElementType(t.GetElementType());
            }
            if (IsList(t))
            {
                return IsElementType(t.GetGenericArguments()[0]);
            }
            return IsSerializableValue(t);
        }

        private static bool IsElementType(Type e)
        {
            return !e.IsArray && !IsList(e) && IsSerializableType(e);
        }

        internal static bool IsList(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        // 値として中身ごとシリアライズされる型: [Serializable] のクラスと構造体、エンジンの構造体 (Vector3 など)
        internal static bool IsSerializableValue(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsArray || typeof(Object).IsAssignableFrom(t))
            {
                return false;
            }
            if (t.IsAbstract || t.IsInterface || t.IsGenericType || t.IsPointer || typeof(Delegate).IsAssignableFrom(t))
            {
                return false;
            }
            if (t.Assembly == typeof(object).Assembly)
            {
                return false;
            }
            if (t.IsValueType && t.Assembly == standIn)
            {
                return true;
            }
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        // 引数なしのコンストラクタがあれば走らせて作る
        internal static object New(Type t)
        {
            if (t.IsValueType)
            {
                return Activator.CreateInstance(t);
            }
            ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
        }

        // ---- Instantiate の複製 ----

        // シリアライズされるフィールドを写す: 配列とリストは新しく、[Serializable] のものは中身ごと、
        // 複製した階層の中を指す参照は複製のほうへ、外を指すものはそのまま
        internal static void CopyFields(object source, object target, IDictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields(source.GetType()))
            {
                f.SetValue(target, CopyValue(f.GetValue(source), map, depth));
            }
        }

        private static object CopyValue(object value, IDictionary<object, object> map, int depth)
        {
            // A null copies as null, while Unity's serializer does not keep null for
            // [Serializable] class fields and would give the clone a fresh instance.
            if (value == null)
            {
                return null;
            }
            Object o = value as Object;
            if (!(o is null))
            {
                object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || (t.IsValueType && t.Assembly == standIn))
            {
                return value;
            }
            if (t.IsArray)
            {
                Array source = (Array)value;
                Array copy = Array.CreateInstance(t.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++)
                {
                    copy.SetValue(CopyValue(source.GetValue(i), map, depth), i);
                }
                return copy;
            }
            if (IsList(t))
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value)
                {
                    copy.Add(CopyValue(item, map, depth));
                }
                return copy;
            }
            if (IsSerializableValue(t))
            {
                if (depth >= MaxCopyDepth)
                {
                    return null;
                }
                object copy = New(t);
                CopyFields(value, copy, map, depth + 1);
                return copy;
            }
            return value;
        }
    }
}
