using System.Collections.Generic;
using UnityEngine;
using CalriRio;

/// <summary>
/// Object pools. Each named pool has a holder object in the scene; spawning takes a despawned
/// copy of the same prefab from the pool, or instantiates one under the holder. Despawning only
/// deactivates the copy and makes it free again; it stays where it is in the hierarchy. The
/// "Lots" calls use one shared pool for bullets, effects, props and maps.
/// </summary>
public static class ObjectsGenerator
{
    private const string LOTS_POOL_NAME = "Lots";

    private class Pool
    {
        public Transform holder;
        public Dictionary<Transform, List<Transform>> freeDict = new Dictionary<Transform, List<Transform>>();
        public Dictionary<Transform, Transform> prefabDict = new Dictionary<Transform, Transform>();
        public HashSet<Transform> spawned = new HashSet<Transform>();
    }

    private static readonly Dictionary<string, Pool> _pools = new Dictionary<string, Pool>();

    /// <summary>
    /// A pool whose holder was destroyed (with its scene) is made again, empty.
    /// </summary>
    private static Pool GetPool(string poolName)
    {
        Pool pool;
        if (!_pools.TryGetValue(poolName, out pool) || pool.holder == null)
        {
            pool = new Pool();
            pool.holder = new GameObject("Pool " + poolName).transform;
            _pools[poolName] = pool;
        }
        return pool;
    }

    public static bool ContainsPool(string poolName)
    {
        Pool pool;
        return _pools.TryGetValue(poolName, out pool) && pool.holder != null;
    }

    public static Transform GetPoolTransform(string poolName)
    {
        return GetPool(poolName).holder;
    }

    public static bool IsSpawned(Transform tf, string poolName)
    {
        return tf != null && ContainsPool(poolName) && _pools[poolName].spawned.Contains(tf);
    }

    /// <summary>
    /// Places a copy of the prefab at the position, with the prefab's rotation, under the pool
    /// holder, and activates it. Null for a null prefab.
    /// </summary>
    public static Transform Spawn(Transform prefab, Vector3 position, string poolName)
    {
        if (prefab == null)
        {
            return null;
        }

        Pool pool = GetPool(poolName);
        Transform tf = TakeFree(pool, prefab);
        if (tf == null)
        {
            tf = Object.Instantiate(prefab, position, prefab.rotation, pool.holder);
            pool.prefabDict[tf] = prefab;
        }
        else
        {
            tf.SetParent(pool.holder, false);
            tf.position = position;
            tf.rotation = prefab.rotation;
            tf.gameObject.SetActive(true);
        }

        pool.spawned.Add(tf);
        return tf;
    }

    /// <summary>
    /// As Spawn, at a position local to the pool holder.
    /// </summary>
    public static Transform SpawnLocal(Transform prefab, Vector3 localPosition, string poolName)
    {
        Transform holder = GetPool(poolName).holder;
        return Spawn(prefab, holder.TransformPoint(localPosition), poolName);
    }

    public static Transform SpawnLots(Transform prefab, Vector3 position)
    {
        return Spawn(prefab, position, LOTS_POOL_NAME);
    }

    /// <summary>
    /// Deactivates the object and frees it for the next spawn of its prefab, at once or after the
    /// given seconds. An object the pool did not spawn is only deactivated.
    /// </summary>
    public static void Despawn(Transform tf, string poolName, float delay = 0f)
    {
        if (delay > 0f)
        {
            TimeManager.Invoke(() => Despawn(tf, poolName), delay);
            return;
        }

        if (tf == null)
        {
            return;
        }

        Pool pool;
        if (_pools.TryGetValue(poolName, out pool) && pool.spawned.Remove(tf))
        {
            Transform prefab = pool.prefabDict[tf];
            if (!pool.freeDict.ContainsKey(prefab))
            {
                pool.freeDict.Add(prefab, new List<Transform>());
            }
            pool.freeDict[prefab].Add(tf);
        }
        tf.gameObject.SetActive(false);
    }

    public static void DespawnLots(Transform tf)
    {
        Despawn(tf, LOTS_POOL_NAME);
    }

    public static void DespawnAll(string poolName)
    {
        Pool pool;
        if (!_pools.TryGetValue(poolName, out pool))
        {
            return;
        }

        foreach (Transform tf in new List<Transform>(pool.spawned))
        {
            if (tf == null)
            {
                pool.spawned.Remove(tf);
                pool.prefabDict.Remove(tf);
                continue;
            }
            Despawn(tf, poolName);
        }
    }

    public static void DespawnAllLots()
    {
        DespawnAll(LOTS_POOL_NAME);
    }

    /// <summary>
    /// Destroys every copy of the pool, spawned or free, and empties it.
    /// </summary>
    public static void DestroyAll(string poolName)
    {
        Pool pool;
        if (!_pools.TryGetValue(poolName, out pool))
        {
            return;
        }

        foreach (Transform tf in pool.prefabDict.Keys)
        {
            if (tf != null)
            {
                Object.Destroy(tf.gameObject);
            }
        }
        pool.prefabDict.Clear();
        pool.freeDict.Clear();
        pool.spawned.Clear();
    }

    /// <summary>
    /// A free copy of the prefab, skipping copies destroyed meanwhile; null when none is left.
    /// </summary>
    private static Transform TakeFree(Pool pool, Transform prefab)
    {
        List<Transform> free;
        if (!pool.freeDict.TryGetValue(prefab, out free))
        {
            return null;
        }

        while (free.Count > 0)
        {
            Transform tf = free[free.Count - 1];
            free.RemoveAt(free.Count - 1);
            if (tf != null)
            {
                return tf;
            }
            pool.prefabDict.Remove(tf);
        }
        return null;
    }
}
