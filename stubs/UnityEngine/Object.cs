// Stand-in for UnityEngine.Object (Unity engine): names, Unity's null rule, Instantiate, Destroy, DontDestroyOnLoad, FindObjectOfType(s)
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private static int nextInstanceId = 1;

        private readonly int instanceId = nextInstanceId++;
        private string objectName = "";

        // Destroy が済んだもの (Unity ではネイティブ側が消えた状態)
        internal bool isDestroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public int GetInstanceID()
        {
            return instanceId;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        // Unity の null 規則: 破棄されたオブジェクトは null と等しい
        internal static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.isDestroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a);
            bool bNull = IsNull(b);
            // If either side is missing or destroyed, equality holds only when both are, so two
            // different destroyed objects compare equal here; Unity compares their instance IDs
            // instead and finds them unequal.
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object exists)
        {
            return !IsNull(exists);
        }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (o is null && other != null)
            {
                return false;
            }
            return this == o;
        }

        public override int GetHashCode()
        {
            return instanceId;
        }

        // ---- 生成 ----

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiation.Instantiate(original, null);
        }

        // 親の下に、プレハブでの位置を親からの位置として置く
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Instantiation.Instantiate(original, parent);
        }

        // ---- 破棄 ----

        // フレームの終わりに破棄する
        public static void Destroy(Object obj)
        {
            if (IsNull(obj))
            {
                return;
            }
            Engine.QueueDestroy(obj);
        }

        // シーンを読み替えても消さない (ルートのゲームオブジェクトごと残す)
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go is null && target is Component)
            {
                go = ((Component)target).gameObject;
            }
            if (IsNull(go))
            {
                return;
            }
            go.transform.root.gameObject.keptOnLoad = true;
        }

        // ---- 検索 (シーンの中で動いているものだけ、プレハブは含まない) ----

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in Engine.FindLive(type))
            {
                return o;
            }
            return null;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> list = new List<Object>(Engine.FindLive(type));
            return list.ToArray();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> list = new List<T>();
            foreach (Object o in Engine.FindLive(typeof(T)))
            {
                list.Add((T)o);
            }
            return list.ToArray();
        }
    }
}
