// Stand-in for UnityEngine.GameObject (Unity engine): an object in the scene with its components and active state
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        // DontDestroyOnLoad が付いたルート
        internal bool keptOnLoad;
        // シーンの外にあるプレハブのルート (寿命のメッセージを受けない)
        internal bool prefabRoot;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool asPrefab)
        {
            this.name = name;
            prefabRoot = asPrefab;
            // ゲームはすべて UI の上にあるので、どのオブジェクトも RectTransform を持つ
            RectTransform t = new RectTransform();
            t.owner = this;
            // Every object starts with a RectTransform at index 0 of components, which the
            // transform property casts back. Unity instead gives a new GameObject a plain
            // Transform, and a RectTransform only when one is added.
            components.Add(t);
            Engine.OnGameObjectCreated(this);
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public bool activeSelf
        {
            get { return activeSelfValue; }
        }

        // 自分と親がすべてアクティブで、プレハブの中でもない
        public bool activeInHierarchy
        {
            get
            {
                if (isDestroyed)
                {
                    return false;
                }
                GameObject go = this;
                while (true)
                {
                    if (!go.activeSelfValue)
                    {
                        return false;
                    }
                    Transform p = go.transform.parentTransform;
                    if (p is null)
                    {
                        return !go.prefabRoot;
                    }
                    go = p.owner;
                }
            }
        }

        // 自分と親がすべてアクティブか (プレハブの中でも見る; GetComponentsInChildren 用)
        internal bool activeInTree
        {
            get
            {
                for (Transform t = transform; !(t is null); t = t.parentTransform)
                {
                    if (!t.owner.activeSelfValue)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        internal bool IsPrefabAsset
        {
            get { return transform.root.owner.prefabRoot; }
        }

        public void SetActive(bool value)
        {
            if (isDestroyed || activeSelfValue == value)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            activeSelfValue = value;
            Engine.OnActiveChanged(this, wasActive);
        }

        // ---- コンポーネント ----

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            // Transform は最初から一つだけある
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                return transform;
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.owner = this;
            components.Add(c);
            Engine.OnComponentAdded(c);
            return c;
        }

        internal Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c) && !c.isDestroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found && !c.isDestroyed)
                {
                    return found;
                }
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        // 深さ優先、アクティブなものだけ (includeInactive で全部)
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            if (includeInactive || activeInTree)
            {
                CollectInChildren(list, includeInactive);
            }
            return list.ToArray();
        }

        private void CollectOwn<T>(List<T> list)
        {
            foreach (Component c in components)
            {
                if (c is T found && !c.isDestroyed)
                {
                    list.Add(found);
                }
            }
        }

        private void CollectInChildren<T>(List<T> list, bool includeInactive)
        {
            CollectOwn(list);
            foreach (Transform child in transform.children)
            {
                if (includeInactive || child.owner.activeSelfValue)
                {
                    child.owner.CollectInChildren(list, includeInactive);
                }
            }
        }
    }
}
