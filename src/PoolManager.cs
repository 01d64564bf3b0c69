/*
 * Keeps named spawn pools in a static dictionary and creates or destroys their GameObjects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PoolManager : MSingleton<PoolManager>
{
    public static Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();

    void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Parents a new pool GameObject under this manager; this method does not add it to Pools.
    /// </summary>
    public SpawnPool Create(string poolName)
    {
        GameObject go = new GameObject(poolName);
        go.transform.parent = transform;
        SpawnPool pool = go.AddComponent<SpawnPool>();
        pool.InitAwake();
        return pool;
    }

    public SpawnPool Create(string poolName, GameObject owner)
    {
        string originalName = owner.gameObject.name;
        try
        {
            // The temporary rename lasts only while AddComponent runs the new component's Awake;
            // finally restores the name even if that throws.
            owner.gameObject.name = poolName;
            return owner.AddComponent<SpawnPool>();
        }
        finally
        {
            owner.gameObject.name = originalName;
        }
    }

    /// <summary>
    /// Returns false for an unknown name; otherwise destroys the GameObject but leaves its Pools
    /// entry in place.
    /// </summary>
    public Boolean Destroy(string poolName)
    {
        SpawnPool spawnPool;
        if (!Pools.TryGetValue(poolName, out spawnPool))
        {
            return false;
        }

        UnityEngine.Object.Destroy(spawnPool.gameObject);
        return true;
    }

    /// <summary>
    /// Destroy does not modify Pools, so iterating it here is allowed.
    /// </summary>
    public void DestroyAll()
    {
        foreach (KeyValuePair<string, SpawnPool> pair in Pools)
        {
            Destroy(pair.Key);
        }

        Pools.Clear();
    }
}
