// Part of the engine stand-in (not a Unity API): the object registry, the life cycle, the frame loop, destruction and scene loading
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    internal static class Engine
    {
        /// <summary>
        /// Each Step moves time forward by exactly this amount, 1/30 s, however much real time has
        /// passed, unlike Unity, where frame length follows the real clock.
        /// </summary>
        internal const float FrameSeconds = 1f / 30f;

        internal static double time;
        internal static int frameCount;
        internal static bool inFrame;
        internal static bool inEndOfFrame;
        internal static string activeScene = "";
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();

        // シーンのルート (作った順)、プレハブのルート、すべての MonoBehaviour (作った順)
        private static readonly List<GameObject> roots = new List<GameObject>();
        private static readonly List<GameObject> prefabs = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly List<InvokeCall> invokes = new List<InvokeCall>();
        private static string pendingScene;

        // シーンの構築中 (寿命のメッセージは構築が済んでから)
        internal static bool building;
        private static List<GameObject> built;
        // Instantiate の複製中
        internal static int suspended;

        private static MainThreadContext context;

        private sealed class InvokeCall
        {
            internal MonoBehaviour target;
            internal string methodName;
            internal double due;
        }

        // ---- 登録 ----

        internal static void OnGameObjectCreated(GameObject go)
        {
            if (go.prefabRoot)
            {
                prefabs.Add(go);
            }
            else
            {
                roots.Add(go);
            }
            if (building)
            {
                built.Add(go);
            }
        }

        internal static void AddRoot(GameObject go)
        {
            if (!go.prefabRoot && !roots.Contains(go))
            {
                roots.Add(go);
            }
        }

        internal static void RemoveRoot(GameObject go)
        {
            roots.Remove(go);
        }

        internal static GameObject CreatePrefab(string name)
        {
            return new GameObject(name, true);
        }

        internal static void OnComponentAdded(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb is null)
            {
                return;
            }
            behaviours.Add(mb);
            ActivateComponent(mb);
        }

        // ---- 寿命 ----

        internal static void OnActiveChanged(GameObject go, bool wasActive)
        {
            if (suspended > 0)
            {
                return;
            }
            bool now = go.activeInHierarchy;
            if (!wasActive && now)
            {
                Activate(go);
            }
            else if (wasActive && !now)
            {
                Deactivate(go);
            }
        }

        internal static void OnEnabledChanged(MonoBehaviour mb)
        {
            if (mb.isDestroyed)
            {
                return;
            }
            if (mb.enabled)
            {
                if (!building && suspended == 0 && mb.awoken && !mb.enableCalled && mb.owner.activeInHierarchy)
                {
                    mb.enableCalled = true;
                    LifeCycle.Call(mb, LifeCycle.For(mb).onEnable);
                }
            }
            else if (mb.enableCalled)
            {
                mb.enableCalled = false;
                LifeCycle.Call(mb, LifeCycle.For(mb).onDisable);
            }
        }

        // 階層の中でアクティブになったものに Awake (初めてなら) と OnEnable
        internal static void Activate(GameObject go)
        {
            if (building || suspended > 0 || !go.activeInHierarchy)
            {
                return;
            }
            List<GameObject> tree = new List<GameObject>();
            CollectActive(go, tree);
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (!(mb is null))
                    {
                        ActivateComponent(mb);
                    }
                }
            }
        }

        private static void ActivateComponent(MonoBehaviour mb)
        {
            if (building || suspended > 0 || mb.isDestroyed || !mb.owner.activeInHierarchy)
            {
                return;
            }
            if (!mb.awoken)
            {
                mb.awoken = true;
                LifeCycle.Call(mb, LifeCycle.For(mb).awake);
            }
            if (mb.enabled && !mb.enableCalled && !mb.isDestroyed && mb.owner.activeInHierarchy)
            {
                mb.enableCalled = true;
                LifeCycle.Call(mb, LifeCycle.For(mb).onEnable);
            }
        }

        private static void CollectActive(GameObject go, List<GameObject> list)
        {
            if (!go.activeSelf)
            {
                return;
            }
            list.Add(go);
            foreach (Transform child in go.transform.children)
            {
                CollectActive(child.owner, list);
            }
        }

        private static void CollectAll(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go.transform.children)
            {
                CollectAll(child.owner, list);
            }
        }

        // 階層の中で非アクティブになったもの: コルーチンを止め、OnDisable
        private static void Deactivate(GameObject go)
        {
            List<GameObject> tree = new List<GameObject>();
            CollectAll(go, tree);
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb is null || mb.isDestroyed)
                    {
                        continue;
                    }
                    Coroutines.StopAll(mb);
                    if (mb.enableCalled && !g.activeInHierarchy)
                    {
                        mb.enableCalled = false;
                        LifeCycle.Call(mb, LifeCycle.For(mb).onDisable);
                    }
                }
            }
        }

        private static bool Running(MonoBehaviour mb)
        {
            return !mb.isDestroyed && mb.awoken && mb.enabled && mb.owner.activeInHierarchy;
        }

        private static void CallStart(MonoBehaviour mb)
        {
            mb.started = true;
            LifeCycle.Call(mb, LifeCycle.For(mb).start);
        }

        // ---- フレーム ----

        internal static void Step()
        {
            EnsureContext();
            inFrame = true;
            try
            {
                frameCount++;
                time += FrameSeconds;

                MonoBehaviour[] snapshot = behaviours.ToArray();
                foreach (MonoBehaviour mb in snapshot)
                {
                    if (!mb.started && Running(mb))
                    {
                        CallStart(mb);
                    }
                }
                // Update runs in the order the behaviours were created, a fixed order that Unity
                // does not promise between scripts unless an execution order is configured.
                foreach (MonoBehaviour mb in snapshot)
                {
                    MethodInfo update = LifeCycle.For(mb).update;
                    if (update != null && Running(mb))
                    {
                        if (!mb.started)
                        {
                            CallStart(mb);
                        }
                        LifeCycle.Call(mb, update);
                    }
                }
                RunInvokes();
                Coroutines.RunUpdatePhase();
                context.RunPosts();
                foreach (MonoBehaviour mb in snapshot)
                {
                    MethodInfo lateUpdate = LifeCycle.For(mb).lateUpdate;
                    if (lateUpdate != null && mb.started && Running(mb))
                    {
                        LifeCycle.Call(mb, lateUpdate);
                    }
                }
                EngineHost.RaiseFrame();

                inEndOfFrame = true;
                Coroutines.RunEndOfFramePhase();
                inEndOfFrame = false;

                // Objects queued by Destroy are destroyed only here, after the end-of-frame
                // coroutines, so those coroutines still find them alive; Unity destroys them
                // before rendering, which comes ahead of its end-of-frame coroutines.
                ProcessDestroyQueue();
                if (pendingScene != null)
                {
                    string next = pendingScene;
                    pendingScene = null;
                    LoadSceneNow(next);
                }
                behaviours.RemoveAll(b => b.isDestroyed);
            }
            finally
            {
                inFrame = false;
                inEndOfFrame = false;
            }
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour mb, string methodName, float seconds)
        {
            InvokeCall call = new InvokeCall();
            call.target = mb;
            call.methodName = methodName;
            call.due = time + seconds;
            invokes.Add(call);
        }

        internal static void CancelInvoke(MonoBehaviour mb, string methodName)
        {
            invokes.RemoveAll(i => ReferenceEquals(i.target, mb) && (methodName == null || i.methodName == methodName));
        }

        private static void RunInvokes()
        {
            List<InvokeCall> due = invokes.FindAll(i => i.due <= time + 1e-6);
            invokes.RemoveAll(i => due.Contains(i));
            foreach (InvokeCall call in due)
            {
                if (call.target.isDestroyed)
                {
                    continue;
                }
                MethodInfo m = LifeCycle.Find(call.target.GetType(), call.methodName);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + call.target.GetType().Name + "." + call.methodName + " couldn't be called.");
                    continue;
                }
                LifeCycle.Call(call.target, m);
            }
        }

        // ---- 破棄 ----

        internal static void QueueDestroy(Object obj)
        {
            if (!destroyQueue.Contains(obj))
            {
                destroyQueue.Add(obj);
            }
        }

        private static void ProcessDestroyQueue()
        {
            while (destroyQueue.Count > 0)
            {
                Object[] queued = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in queued)
                {
                    DestroyNow(o);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.isDestroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (!(go is null))
            {
                DestroyTree(go);
                return;
            }
            Component c = obj as Component;
            if (!(c is null))
            {
                if (c is Transform)
                {
                    Debug.LogError("Destroying the transform component is not allowed.");
                    return;
                }
                MonoBehaviour mb = c as MonoBehaviour;
                if (!(mb is null))
                {
                    Unhook(mb);
                    if (mb.enableCalled)
                    {
                        mb.enableCalled = false;
                        LifeCycle.Call(mb, LifeCycle.For(mb).onDisable);
                    }
                    if (mb.awoken)
                    {
                        LifeCycle.Call(mb, LifeCycle.For(mb).onDestroy);
                    }
                }
                c.owner.components.Remove(c);
                c.isDestroyed = true;
                return;
            }
            obj.isDestroyed = true;
        }

        // OnDisable をすべて、次に OnDestroy をすべて、それから階層から外す
        private static void DestroyTree(GameObject go)
        {
            List<GameObject> tree = new List<GameObject>();
            CollectAll(go, tree);
            List<MonoBehaviour> all = new List<MonoBehaviour>();
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.components)
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (!(mb is null) && !mb.isDestroyed)
                    {
                        all.Add(mb);
                    }
                }
            }
            foreach (MonoBehaviour mb in all)
            {
                Unhook(mb);
                if (mb.enableCalled)
                {
                    mb.enableCalled = false;
                    LifeCycle.Call(mb, LifeCycle.For(mb).onDisable);
                }
            }
            foreach (MonoBehaviour mb in all)
            {
                if (mb.awoken)
                {
                    LifeCycle.Call(mb, LifeCycle.For(mb).onDestroy);
                }
            }
            Transform parent = go.transform.parentTransform;
            if (parent is null)
            {
                roots.Remove(go);
                prefabs.Remove(go);
            }
            else
            {
                parent.children.Remove(go.transform);
            }
            foreach (GameObject g in tree)
            {
                MarkDestroyed(g);
            }
        }

        private static void Unhook(MonoBehaviour mb)
        {
            Coroutines.StopAll(mb);
            CancelInvoke(mb, null);
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.isDestroyed = true;
            foreach (Component c in go.components)
            {
                c.isDestroyed = true;
            }
        }

        // ---- 検索 ----

        // シーンで階層の中でアクティブなものを、ルートの順に深さ優先で
        internal static IEnumerable<Object> FindLive(Type type)
        {
            List<GameObject> tree = new List<GameObject>();
            foreach (GameObject root in roots.ToArray())
            {
                if (!root.isDestroyed)
                {
                    CollectActive(root, tree);
                }
            }
            bool wantGameObject = type == typeof(GameObject);
            foreach (GameObject g in tree)
            {
                if (wantGameObject)
                {
                    yield return g;
                    continue;
                }
                foreach (Component c in g.components.ToArray())
                {
                    if (type.IsInstanceOfType(c) && !c.isDestroyed)
                    {
                        yield return c;
                    }
                }
            }
        }

        // ---- シーン ----

        internal static void RequestScene(string name)
        {
            pendingScene = name;
        }

        internal static void LoadSceneNow(string name)
        {
            EnsureContext();
            Action build;
            if (!builders.TryGetValue(name, out build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            pendingScene = null;
            ProcessDestroyQueue();
            foreach (GameObject root in roots.ToArray())
            {
                if (!root.keptOnLoad && !root.isDestroyed)
                {
                    DestroyTree(root);
                }
            }
            activeScene = name;

            building = true;
            built = new List<GameObject>();
            try
            {
                build();
                Wiring.WireBuilt(built);
            }
            finally
            {
                building = false;
                built = null;
            }
            foreach (GameObject root in roots.ToArray())
            {
                if (!root.isDestroyed)
                {
                    Activate(root);
                }
            }
        }

        // ---- アプリケーション ----

        internal static void Quit()
        {
            EnsureContext();
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.isDestroyed && mb.awoken)
                {
                    LifeCycle.Call(mb, LifeCycle.For(mb).onApplicationQuit);
                }
            }
            // Unity も終了時に PlayerPrefs を書き出す
            PlayerPrefs.Save();
        }

        internal static void Pause(bool paused)
        {
            EnsureContext();
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.isDestroyed && mb.awoken)
                {
                    LifeCycle.Call(mb, LifeCycle.For(mb).onApplicationPause, paused);
                }
            }
        }

        // メッセージを送らずにすべて消す
        internal static void Reset()
        {
            List<GameObject> all = new List<GameObject>();
            foreach (GameObject root in roots)
            {
                CollectAll(root, all);
            }
            foreach (GameObject prefab in prefabs)
            {
                CollectAll(prefab, all);
            }
            foreach (GameObject go in all)
            {
                MarkDestroyed(go);
            }
            foreach (MonoBehaviour mb in behaviours)
            {
                mb.isDestroyed = true;
            }
            roots.Clear();
            prefabs.Clear();
            behaviours.Clear();
            destroyQueue.Clear();
            invokes.Clear();
            Coroutines.Clear();
            if (context != null)
            {
                context.Clear();
            }
            pendingScene = null;
            building = false;
            built = null;
            suspended = 0;
            time = 0;
            frameCount = 0;
            activeScene = "";
            Wiring.Clear();
            Resources.ClearCache();
            PlayerPrefs.ClearCache();
        }

        // ---- メインスレッド ----

        internal static void EnsureContext()
        {
            if (context == null)
            {
                context = new MainThreadContext();
            }
            context.mainThread = Thread.CurrentThread;
            if (SynchronizationContext.Current != context)
            {
                SynchronizationContext.SetSynchronizationContext(context);
            }
        }
    }
}
