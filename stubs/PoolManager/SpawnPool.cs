// Stand-in for PoolManager (PathologicalGames.SpawnPool): a pool of named prefabs; despawned instances are deactivated and reused
//
// The prefabs a pool holds are the Transforms of its serialized list "prefabs", each known by its name. In a prefab
// file they are the pool's own children, given inactive so that they stay templates:
//
//   { "name": "GameEffectPool",
//     "components": [ { "type": "PathologicalGames.SpawnPool", "fields": { "prefabs": [ "BreakEffect", "FixEffect" ] } } ],
//     "children": [ { "name": "BreakEffect", "active": false, "components": [ ... ] },
//                   { "name": "FixEffect", "active": false } ] }
//
// Spawn copies a prefab (or takes back a despawned copy) under the pool and activates it; Despawn deactivates it.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class SpawnPool : MonoBehaviour
    {
        // 名前で呼び出すプレハブ
        public List<Transform> prefabs = new List<Transform>();

        // 出ているインスタンスとそのプレハブの名前
        private readonly Dictionary<Transform, string> spawned = new Dictionary<Transform, string>();

        // 回収されて次を待つインスタンス (プレハブの名前ごと)
        private readonly Dictionary<string, List<Transform>> despawned = new Dictionary<string, List<Transform>>();

        public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot)
        {
            Transform instance = null;
            List<Transform> waiting;
            if (despawned.TryGetValue(prefabName, out waiting) && waiting.Count > 0)
            {
                instance = waiting[0];
                waiting.RemoveAt(0);
            }
            else
            {
                instance = Instantiate(GetPrefab(prefabName));
                instance.SetParent(transform, true);
            }

            instance.position = pos;
            instance.rotation = rot;
            spawned[instance] = prefabName;
            instance.gameObject.SetActive(true);
            return instance;
        }

        // seconds 秒後に回収する (その前に非アクティブになったらやめる)
        public void Despawn(Transform instance, float seconds)
        {
            StartCoroutine(DespawnAfterSeconds(instance, seconds));
        }

        public void Despawn(Transform instance)
        {
            string prefabName;
            if (!spawned.TryGetValue(instance, out prefabName))
            {
                Debug.LogError(string.Format("SpawnPool {0}: {1} not found in the spawned instances", name, instance.name));
                return;
            }
            spawned.Remove(instance);

            List<Transform> waiting;
            if (!despawned.TryGetValue(prefabName, out waiting))
            {
                waiting = new List<Transform>();
                despawned[prefabName] = waiting;
            }
            waiting.Add(instance);
            instance.gameObject.SetActive(false);
        }

        private IEnumerator DespawnAfterSeconds(Transform instance, float seconds)
        {
            GameObject go = instance.gameObject;
            while (seconds > 0f)
            {
                yield return null;
                if (!go.activeInHierarchy)
                {
                    yield break;
                }
                seconds -= Time.deltaTime;
            }
            Despawn(instance);
        }

        private Transform GetPrefab(string prefabName)
        {
            foreach (Transform prefab in prefabs)
            {
                if (prefab.name == prefabName)
                {
                    return prefab;
                }
            }
            throw new KeyNotFoundException(string.Format("SpawnPool {0}: no prefab named {1}", name, prefabName));
        }
    }
}
