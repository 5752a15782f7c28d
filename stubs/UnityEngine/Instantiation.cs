// Part of the engine stand-in (not a Unity API): Object.Instantiate, a deep copy of a GameObject hierarchy or a ScriptableObject
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Builds the whole copy while filling a map from each original object to its copy for
    /// Serialization.CopyFields, and activates the clone only after every component's fields are
    /// set; unlike Unity, which can clone any Object, an original that is not a ScriptableObject,
    /// GameObject or Component throws here.
    /// </summary>
    internal static class Instantiation
    {
        internal static Object Instantiate(Object original, Transform parent)
        {
            if (Object.IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            ScriptableObject asset = original as ScriptableObject;
            if (!(asset is null))
            {
                ScriptableObject copy = ScriptableObject.CreateInstance(asset.GetType());
                Serialization.CopyFields(asset, copy, map, 0);
                copy.name = asset.name + "(Clone)";
                return copy;
            }
            GameObject source = original as GameObject;
            if (source is null && original is Component)
            {
                source = ((Component)original).gameObject;
            }
            if (source is null)
            {
                throw new ArgumentException("Instantiate of " + original.GetType().Name + " is not supported.");
            }
            if (source.IsPrefabAsset)
            {
                Wiring.WireTree(source.transform.root.owner);
            }

            GameObject root;
            Engine.suspended++;
            try
            {
                List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
                root = CopyTree(source, map, pairs);
                root.name = source.name + "(Clone)";
                foreach (KeyValuePair<Component, Component> pair in pairs)
                {
                    Serialization.CopyFields(pair.Key, pair.Value, map, 0);
                    Behaviour b = pair.Key as Behaviour;
                    if (!(b is null))
                    {
                        ((Behaviour)pair.Value).isEnabled = b.isEnabled;
                    }
                }
                if (!(parent is null))
                {
                    root.transform.SetParent(parent, false);
                }
            }
            finally
            {
                Engine.suspended--;
            }
            Engine.Activate(root);
            return original is GameObject ? root : (Object)map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject copy = new GameObject(source.name);
            copy.activeSelfValue = source.activeSelfValue;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.CopyFrom(source.transform);
            foreach (Component c in source.components)
            {
                if (c is Transform || c.isDestroyed)
                {
                    continue;
                }
                Component made = (Component)Activator.CreateInstance(c.GetType(), true);
                made.owner = copy;
                copy.components.Add(made);
                map[c] = made;
                pairs.Add(new KeyValuePair<Component, Component>(c, made));
                Engine.OnComponentAdded(made);
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CopyTree(child.owner, map, pairs);
                childCopy.transform.SetParent(copy.transform, false);
            }
            return copy;
        }
    }
}
