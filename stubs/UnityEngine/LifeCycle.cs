// Part of the engine stand-in (not a Unity API): finds and calls the life-cycle messages (Awake, Start, Update...) by name, as Unity does
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class LifeCycle
    {
        internal sealed class Methods
        {
            internal MethodInfo awake;
            internal MethodInfo onEnable;
            internal MethodInfo start;
            internal MethodInfo update;
            internal MethodInfo lateUpdate;
            internal MethodInfo onDisable;
            internal MethodInfo onDestroy;
            internal MethodInfo onApplicationQuit;
            internal MethodInfo onApplicationPause;
        }

        private static readonly Dictionary<Type, Methods> cache = new Dictionary<Type, Methods>();
        private static readonly object[] NoArgs = new object[0];

        internal static Methods For(MonoBehaviour mb)
        {
            if (mb.methods == null)
            {
                Type type = mb.GetType();
                Methods m;
                if (!cache.TryGetValue(type, out m))
                {
                    m = new Methods();
                    m.awake = Find(type, "Awake");
                    m.onEnable = Find(type, "OnEnable");
                    m.start = Find(type, "Start");
                    m.update = Find(type, "Update");
                    m.lateUpdate = Find(type, "LateUpdate");
                    m.onDisable = Find(type, "OnDisable");
                    m.onDestroy = Find(type, "OnDestroy");
                    m.onApplicationQuit = Find(type, "OnApplicationQuit");
                    m.onApplicationPause = Find(type, "OnApplicationPause", typeof(bool));
                    cache[type] = m;
                }
                mb.methods = m;
            }
            return mb.methods;
        }

        // 一番派生したクラスから基底へ、private も含めて探す
        internal static MethodInfo Find(Type type, string name, params Type[] parameters)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                    null, parameters, null);
                if (m != null)
                {
                    return m;
                }
            }
            return null;
        }

        // Unity と同じく、例外はログに出して続ける
        internal static void Call(MonoBehaviour mb, MethodInfo method, params object[] args)
        {
            if (method == null)
            {
                return;
            }
            object result;
            try
            {
                result = method.Invoke(mb, args.Length == 0 ? NoArgs : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return;
            }
            // Start はコルーチンにもできる
            IEnumerator routine = result as IEnumerator;
            if (routine != null)
            {
                mb.StartCoroutine(routine);
            }
        }
    }
}
