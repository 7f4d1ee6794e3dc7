// Stand-in for the object-pool library (PathologicalGames): a SpawnPool component registers itself
// under its object's name; Spawn reuses a despawned copy of the prefab or makes one, activates it and
// sends OnSpawned; Despawn sends OnDespawned and deactivates it.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();
    }

    public class SpawnPool : MonoBehaviour
    {
        private readonly List<(Transform prefab, Transform copy)> items = new List<(Transform, Transform)>();

        void Awake()
        {
            PoolManager.Pools[name] = this;
        }

        public Transform Spawn(Transform prefab)
        {
            var item = items.Find(i => i.prefab == prefab && i.copy != null && !i.copy.gameObject.activeSelf);
            Transform t = item.copy;
            if (t == null)
            {
                t = Instantiate(prefab);
                items.Add((prefab, t));
            }
            t.SetParent(transform);
            t.gameObject.SetActive(true);
            t.gameObject.SendMessage("OnSpawned", SendMessageOptions.DontRequireReceiver);
            return t;
        }

        public void Despawn(Transform instance)
        {
            if (!instance.gameObject.activeSelf) return;
            instance.gameObject.SendMessage("OnDespawned", SendMessageOptions.DontRequireReceiver);
            instance.gameObject.SetActive(false);
        }
    }
}
